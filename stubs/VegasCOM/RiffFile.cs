// Stand-in for the host application's media reading: PCM WAV and AVI files are read from their
// RIFF headers only; nothing is decoded but the WAV samples that normalizing measures.
using System;
using System.IO;
using System.Text;

namespace ValvaVel.Vegas
{
	internal static class RiffFile
	{
		const double TICKS_PER_SECOND = 10000000.0;

		/// <summary>
		/// The media of a WAV (one audio stream) or AVI file (a video stream, and an audio stream
		/// where it has one), or null for a file that cannot be read.
		/// </summary>
		internal static MediaData Read(string path)
		{
			try
			{
				using (BinaryReader reader = new BinaryReader(File.OpenRead(path)))
				{
					if ("RIFF" != Tag(reader))
						return null;
					reader.ReadUInt32();
					string form = Tag(reader);
					MediaData media = new MediaData();
					if ("WAVE" != form && "AVI " != form)
						return null;
					ReadChunks(reader, reader.BaseStream.Length, media, null);
					return 0 == media.Streams.Count ? null : media;
				}
			}
			catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException)
			{
				return null;
			}
		}

		static string Tag(BinaryReader reader) { return Encoding.ASCII.GetString(reader.ReadBytes(4)); }

		static void ReadChunks(BinaryReader reader, long end, MediaData media, byte[] streamHeader)
		{
			while (reader.BaseStream.Position + 8 <= end)
			{
				string id = Tag(reader);
				uint size = reader.ReadUInt32();
				long next = reader.BaseStream.Position + size + (size & 1);
				if ("LIST" == id)
				{
					Tag(reader);
					ReadChunks(reader, reader.BaseStream.Position + size - 4, media, null);
				}
				else if ("strh" == id)
					streamHeader = reader.ReadBytes((int)size);
				else if ("strf" == id && null != streamHeader)
					media.Streams.Add(StreamOf(streamHeader, reader.ReadBytes((int)size)));
				else if ("fmt " == id)
					media.Streams.Add(AudioStream(reader.ReadBytes((int)size)));
				else if ("data" == id && 1 == media.Streams.Count)
					media.Streams[0].Length = (long)(size * TICKS_PER_SECOND / media.Streams[0].DataRate);
				reader.BaseStream.Position = next;
			}
		}

		static StreamData AudioStream(byte[] format)
		{
			if (1 != BitConverter.ToUInt16(format, 0))
				throw new ArgumentException("not PCM audio");
			return new StreamData
			{
				MediaType = 2,
				Format = "PCM",
				Channels = BitConverter.ToUInt16(format, 2),
				SampleRate = BitConverter.ToUInt32(format, 4),
				DataRate = BitConverter.ToUInt32(format, 8),
				BitDepth = BitConverter.ToUInt16(format, 14)
			};
		}

		/// <summary>
		/// An AVI stream: its header (strh) gives scale, rate and length, its format (strf) a
		/// BITMAPINFOHEADER for video or a WAVEFORMATEX for audio.
		/// </summary>
		static StreamData StreamOf(byte[] header, byte[] format)
		{
			double rate = BitConverter.ToUInt32(header, 24) / (double)BitConverter.ToUInt32(header, 20);
			long length = (long)(BitConverter.ToUInt32(header, 32) / rate * TICKS_PER_SECOND);
			StreamData stream;
			if ("vids" == Encoding.ASCII.GetString(header, 0, 4))
			{
				uint compression = BitConverter.ToUInt32(format, 16);
				stream = new StreamData
				{
					MediaType = 3,
					Width = BitConverter.ToInt32(format, 4),
					Height = Math.Abs(BitConverter.ToInt32(format, 8)),
					ColorDepth = BitConverter.ToUInt16(format, 14),
					FrameRate = rate,
					Format = 0 == compression ? "Uncompressed" : Encoding.ASCII.GetString(format, 16, 4)
				};
				stream.DataRate = (long)(stream.Width * stream.Height * stream.ColorDepth / 8 * rate);
			}
			else
				stream = AudioStream(format);
			stream.Length = length;
			return stream;
		}

		/// <summary>
		/// The largest sample magnitude of a PCM WAV file, from 0 to 1.
		/// </summary>
		internal static double PeakLevel(string path)
		{
			MediaData media = Read(path);
			byte[] bytes = File.ReadAllBytes(path);
			int data = 12;
			while (data + 8 <= bytes.Length && "data" != Encoding.ASCII.GetString(bytes, data, 4))
			{
				int size = BitConverter.ToInt32(bytes, data + 4);
				data += 8 + size + (size & 1);
			}
			// only the samples that the data chunk's size gives: a pad byte or chunks may follow
			long end = data + 8 <= bytes.Length ? Math.Min(bytes.Length, data + 8L + BitConverter.ToUInt32(bytes, data + 4)) : 0;
			int bits = (int)media.Streams[0].BitDepth;
			double peak = 0;
			for (int i = data + 8; i + bits / 8 <= end; i += bits / 8)
			{
				double sample = 8 == bits ? (bytes[i] - 128) / 128.0 : 16 == bits ? BitConverter.ToInt16(bytes, i) / 32768.0 : 0;
				peak = Math.Max(peak, Math.Abs(sample));
			}
			return peak;
		}

		/// <summary>
		/// Writes a silent PCM WAV file of the given length.
		/// </summary>
		internal static void WriteSilence(string path, uint sampleRate, int channels, long nanos)
		{
			int blockAlign = channels * 2;
			int dataSize = (int)(nanos * sampleRate / TICKS_PER_SECOND) * blockAlign;
			using (BinaryWriter writer = new BinaryWriter(File.Create(path)))
			{
				writer.Write(Encoding.ASCII.GetBytes("RIFF"));
				writer.Write(36 + dataSize);
				writer.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
				writer.Write(16);
				writer.Write((short)1);
				writer.Write((short)channels);
				writer.Write(sampleRate);
				writer.Write(sampleRate * (uint)blockAlign);
				writer.Write((short)blockAlign);
				writer.Write((short)16);
				writer.Write(Encoding.ASCII.GetBytes("data"));
				writer.Write(dataSize);
				writer.Write(new byte[dataSize]);
			}
		}
	}
}
