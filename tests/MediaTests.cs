/*
 * Tests of the media pool, media and stream properties, media bins, takes and normalisation. They
 * run on a WAV file and an AVI file that MediaFiles writes into the folder from Scripts.Folder(),
 * and each test also passes that folder to Scripts.Js. Files writes both files and returns a
 * script prelude that a test puts before its own script, and ON_EVENT can follow it. Each print
 * call matches one expected line of '|'-joined values, with 'refused' or 'accepted' where
 * Refused(...) stands.
 */
using static Scripts;
using System.IO;
using Xunit;

public class MediaTests
{
	/// <summary>
	/// Hands the folder back through the out parameter and returns a prelude that defines wavPath,
	/// aviPath, p, pool, wav and avi.
	/// </summary>
	static string Files(out string folder)
	{
		folder = Scripts.Folder();
		// 8 kHz stereo, 2 s long, peaking at half scale; the 32000 bytes a second, the 2 s length
		// and the gain of 2 checked below all come from these arguments.
		string wav = MediaFiles.Wav(Path.Combine(folder, "tone.wav"), 8000, 2, 2.0, 0.5);
		// 320 by 240 at 25 fps for 75 frames, so 3 s long, with an audio stream. The video carries
		// 320 × 240 × 3 bytes × 25 = 5,760,000 bytes a second.
		string avi = MediaFiles.Avi(Path.Combine(folder, "clip.avi"), 320, 240, 25, 75, true);
		return "var wavPath = '" + wav + "', aviPath = '" + avi + "'; var p = Vegas.Project; var pool = p.MediaPool;" +
			"var wav = new Media(wavPath), avi = new Media(aviPath);";
	}

	/// <summary>
	/// Adds audio track t with event e from 0 to 1 s, using the p defined by the Files prelude, so
	/// it must come after it.
	/// </summary>
	const string ON_EVENT = "var t = new AudioTrack(); p.Tracks.Add(t); var e = new AudioEvent(new Timecode(0), new Timecode(1000)); t.Events.Add(e);";

	[Fact]
	public void PoolAddsFindsEnumeratesAndRemovesMedia()
	{
		string folder;
		string setup = Files(out folder);
		// The first print runs before the prelude, so the pool enumerates nothing and Find gives
		// an empty field. Creating the two Media puts both in the pool in that order, with names
		// cut at the last '/'. The pool refuses to remove a file that a take still uses; once the
		// take is gone it removes the file and Count is 1. So neither the missing file's Media nor
		// the second Media for wavPath added an entry.
		Assert.Equal("0|\n2|true|true|true|false|false|tone.wav,clip.avi|true\nrefused|1\n", Scripts.Js(
			"var it = Vegas.Project.MediaPool.GetEnumerator(); var empty = 0; while (it.MoveNext()) empty++; print([empty, Vegas.Project.MediaPool.Find('x')].join('|'));" +
			setup + "var names = []; it = pool.GetEnumerator(); while (it.MoveNext()) names.push(it.Key.substring(it.Key.lastIndexOf('/') + 1));" +
			"print([pool.Count, pool[wavPath].FilePath == wavPath, pool.Contains(aviPath), pool.Find(aviPath).FilePath == aviPath, pool.Contains('nothing.wav')," +
			" new Media(wavPath + '.missing').IsValid(), names.join(','), new Media(wavPath).IsValid()].join('|'));" +
			ON_EVENT + "e.Takes.Add(new Take(wav.Streams[0]));" +
			"var refused = " + Refused("pool.Remove(wavPath)") + "; e.Takes.Remove(e.Takes[0]); pool.Remove(wavPath); print([refused, pool.Count].join('|'));", folder));
	}

	[Fact]
	public void MediaReportsItsProperties()
	{
		string folder;
		string setup = Files(out folder);
		// Length 3 s is 75 frames at 25 fps. AverageDataRate 5,952,000 is the video's 5,760,000
		// plus 48000 × 2 channels × 2 bytes = 192,000 of audio. MediaType.Unknown counts both
		// streams. Setting TimecodeIn to 1 s turns UseCustomTimecode on and puts TimecodeOut at 4
		// s (in plus length). Turning custom timecode off again reads TimecodeIn back as 0.
		Assert.Equal("false|00:00:03.000|true|true|2|1|5952000|0|c|tape|false|00:00:01.000|00:00:04.000|true|00:00:00.000|false|7\n", Scripts.Js(setup +
			"avi.Comment = 'c'; avi.TapeName = 'tape'; var before = avi.UseCustomTimecode; avi.TimecodeIn = new Timecode(1000);" +
			"var tcIn = avi.TimecodeIn, tcOut = avi.TimecodeOut, custom = avi.UseCustomTimecode; avi.UseCustomTimecode = false; avi.RulerFormat = RulerFormat.Smpte30;" +
			"print([avi.IsOffline(), avi.Length, avi.HasAudio(), avi.HasVideo(), avi.StreamCount(MediaType.Unknown), wav.StreamCount(MediaType.Audio), avi.AverageDataRate," +
			" avi.UseCount, avi.Comment, avi.TapeName, before, tcIn, tcOut, custom, avi.TimecodeIn, avi.UseCustomTimecode, avi.RulerFormat].join('|'));", folder));
	}

	[Fact]
	public void StreamsReportTheirFormats()
	{
		string folder;
		string setup = Files(out folder);
		// The WAV rate is 8000 × 2 channels × 2 bytes = 32000. The AVI lists its video stream
		// first, since Streams[1] is the audio one, and asking for a second video stream gives an
		// empty field.
		Assert.Equal("1|8000|16|2|PCM|32000|00:00:00.000|00:00:02.000\n320|240|25|2|2|24|Uncompressed|5760000|1|255||true\n", Scripts.Js(setup +
			"var a = wav.Streams.GetItemByMediaType(MediaType.Audio, 0);" +
			"print([wav.Streams.Count, a.SampleRate, a.BitDepth, a.Channels, a.Format, a.AverageDataRate, a.Offset, a.Length].join('|'));" +
			"var v = avi.Streams.GetItemByMediaType(MediaType.Video, 0); v.FieldOrder = VideoFieldOrder.LowerFieldFirst; v.PixelAspectRatio = 2;" +
			"v.AlphaChannel = VideoAlphaType.Straight; v.BackgroundColor = new VideoColor(255, 0, 0);" +
			"print([v.Width, v.Height, v.FrameRate, v.FieldOrder, v.PixelAspectRatio, v.ColorDepth, v.Format, v.AverageDataRate, v.AlphaChannel," +
			" v.BackgroundColor.R, avi.Streams.GetItemByMediaType(MediaType.Video, 1), avi.Streams[1].MediaType == MediaType.Audio].join('|'));", folder));
	}

	[Fact]
	public void BinsHoldBinsAndMedia()
	{
		string folder;
		string setup = Files(out folder);
		// Refused in turn are a bin with an empty name, adding bin a second time and renaming the
		// root. avi, added after inner, has index 1. The kinds loop tells bins from media by
		// whether IsRoot is a function. The root refuses to remove inner, which is not its direct
		// child, while the comma expression removes inner from bin and then reads bin.Count, which
		// is 1. After bin leaves the root, even its child deep refuses Name and Parent.
		Assert.Equal("true|refused|refused|refused|Clips|1|0|true|Inner,media|refused|1\nrefused|refused\n", Scripts.Js(setup +
			"var root = pool.RootMediaBin; var bin = new MediaBin('Bin'); root.Add(bin); var inner = new MediaBin('Inner'); bin.Add(inner);" +
			"bin.Add(avi); bin.Name = 'Clips'; var kinds = []; for (var i = 0; i < bin.Count; i++) kinds.push(typeof bin[i].IsRoot == 'function' ? bin[i].Name : 'media');" +
			"print([root.IsRoot(), " + Refused("root.Add(new MediaBin(''))") + ", " + Refused("root.Add(bin)") + ", " + Refused("root.Name = 'x'") + "," +
			" bin.Name, bin.IndexOf(avi), bin.IndexOf(inner), bin.Parent.IsRoot(), kinds.join(','), " + Refused("root.Remove(inner)") + ", (bin.Remove(inner), bin.Count)].join('|'));" +
			"var deep = new MediaBin('Deep'); bin.Add(deep); root.Remove(bin); print([" + Refused("deep.Name") + ", " + Refused("deep.Parent") + "].join('|'));", folder));
	}

	[Fact]
	public void TakesAreAddedActivatedAndRemoved()
	{
		string folder;
		string setup = Files(out folder);
		// Of the three takes, t3, added with true, is the active one, and t1 gets the name 'tone'
		// from its file. With Offset 0.5 s, Length is the event's 1 s and AvailableLength is the 2
		// s file minus 0.5 s, so 1.5 s. A video stream is refused as a take of an audio event.
		// AdjustStartLength with a 0.2 s start and true shifts t1's offset by 0.2 s, to 0.7 s.
		// Removing t1 after making t2 active leaves t2 first of 2.
		Assert.Equal("3|tone|second|clip|false|true|00:00:00.500|00:00:01.000|00:00:01.500|true|0|refused|00:00:00.700\nsecond|2|second\n", Scripts.Js(setup + ON_EVENT +
			"var t1 = new Take(wav.Streams[0]); e.Takes.Add(t1); var t2 = new Take(wav.Streams[0], false, 'second'); e.Takes.Add(t2); var t3 = new Take(avi.Streams[1], true); e.Takes.Add(t3);" +
			"var refused = " + Refused("e.Takes.Add(new Take(avi.Streams.GetItemByMediaType(MediaType.Video, 0)))") + "; t1.Offset = new Timecode(500);" +
			"var offset = t1.Offset, length = t1.Length, available = t1.AvailableLength; e.AdjustStartLength(new Timecode(200), new Timecode(800), true);" +
			"print([e.Takes.Count, e.Takes[0].Name, t2.Name, e.ActiveTake.Name, t1.IsActive, t3.IsActive, offset, length, available, t1.MediaPath == wavPath, t2.StreamIndex, refused, t1.Offset].join('|'));" +
			"e.ActiveTake = t2; var active = e.ActiveTake.Name; e.Takes.Remove(t1); print([active, e.Takes.Count, e.Takes[0].Name].join('|'));", folder));
	}

	[Fact]
	public void RecalculateNormGivesTheGainToFullScale()
	{
		string folder;
		string setup = Files(out folder);
		string chunks = MediaFiles.Wav(Path.Combine(folder, "chunks.wav"), 8000, 1, 1.0, 0.25, true);
		// The gain is full scale over the peak: 1 / 0.5 = 2.00 for the tone and 1 / 0.25 = 4.00
		// for chunks.wav. In chunks.wav the samples sit past a padded JUNK chunk and before a LIST
		// chunk.
		Assert.Equal("2.00|4.00\n", Scripts.Js(setup + ON_EVENT + "e.Takes.Add(new Take(wav.Streams[0])); var c = new AudioEvent(new Timecode(1000), new Timecode(1000));" +
			"t.Events.Add(c); c.Takes.Add(new Take(new Media('" + chunks + "').Streams[0])); print(e.RecalculateNorm().toFixed(2) + '|' + c.RecalculateNorm().toFixed(2));", folder));
	}
}
