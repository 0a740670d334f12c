using System;
using System.IO;
using System.Linq;
using System.Text;

/// <summary>
/// Writes the small PCM WAV and AVI files that the media tests read.
/// </summary>
static class MediaFiles
{
	static byte[] Chunk(string id, params byte[][] parts)
	{
		byte[] body = parts.SelectMany(p => p).ToArray();
		return Encoding.ASCII.GetBytes(id).Concat(BitConverter.GetBytes(body.Length)).Concat(body).ToArray();
	}

	static byte[] Ints(params int[] values) { return values.SelectMany(BitConverter.GetBytes).ToArray(); }
	static byte[] Text(string text) { return Encoding.ASCII.GetBytes(text); }

	static byte[] WaveFormat(int sampleRate, short channels, short bits)
	{
		short align = (short)(channels * bits / 8);
		return new byte[][] { BitConverter.GetBytes((short)1), BitConverter.GetBytes(channels), Ints(sampleRate, sampleRate * align),
			BitConverter.GetBytes(align), BitConverter.GetBytes(bits) }.SelectMany(b => b).ToArray();
	}

	/// <summary>
	/// A 16-bit WAV of the given length whose samples peak at the given level (0 to 1); where
	/// asked, with an odd-sized JUNK chunk (and its pad byte) before the data and a LIST chunk after.
	/// </summary>
	public static string Wav(string path, int sampleRate, short channels, double seconds, double peak, bool moreChunks = false)
	{
		int samples = (int)(sampleRate * seconds) * channels;
		byte[] data = Enumerable.Range(0, samples).SelectMany(i => BitConverter.GetBytes((short)(i % 2 == 0 ? peak * 32767 * Math.Sin(i) : 0))).ToArray();
		byte[] junk = moreChunks ? Chunk("JUNK", Text("abc")).Concat(new byte[1]).ToArray() : new byte[0];
		byte[] list = moreChunks ? Chunk("LIST", Text("INFOISFT"), Ints(12), Text("ScriptTests\0")) : new byte[0];
		File.WriteAllBytes(path, Chunk("RIFF", Text("WAVE"), Chunk("fmt ", WaveFormat(sampleRate, channels, 16)), junk, Chunk("data", data), list));
		return path;
	}

	/// <summary>
	/// An uncompressed 24-bit AVI header (no frames written), with a stereo 48 kHz audio stream
	/// of the same length where asked.
	/// </summary>
	public static string Avi(string path, int width, int height, int fps, int frames, bool audio)
	{
		byte[] video = Chunk("LIST", Text("strl"), Chunk("strh", Text("vidsDIB "), Ints(0, 0, 0, 1, fps, 0, frames, 0, 0, 0, 0, 0)),
			Chunk("strf", Ints(40, width, height), BitConverter.GetBytes((short)1), BitConverter.GetBytes((short)24), Ints(0, 0, 0, 0, 0, 0)));
		byte[] sound = !audio ? new byte[0] : Chunk("LIST", Text("strl"), Chunk("strh", Text("auds\0\0\0\0"), Ints(0, 0, 0, 1, 48000, 0, 48000 * frames / fps, 0, 0, 4, 0, 0)),
			Chunk("strf", WaveFormat(48000, 2, 16)));
		byte[] header = Chunk("avih", Ints(1000000 / fps, 0, 0, 0, frames, 0, audio ? 2 : 1, 0, width, height, 0, 0, 0, 0));
		File.WriteAllBytes(path, Chunk("RIFF", Text("AVI "), Chunk("LIST", Text("hdrl"), header, video, sound), Chunk("LIST", Text("movi"))));
		return path;
	}
}
