/*
 * Tests of the project as a whole: marker lists, summary and audio CD fields, video, audio and
 * ruler properties with timecode text, NewProject, saving and reopening, InsertTime, rendering and
 * snapshots. Each passes a script to Scripts.Js, often with a folder from Scripts.Folder() whose
 * files the test then checks from C#. Each print call matches one expected line of '|'-joined
 * values, with 'refused' or 'accepted' where Refused(...) stands. Enum values print as numbers.
 */
using static Scripts;
using System.IO;
using Xunit;

public class ProjectTests
{
	[Fact]
	public void MarkersAreKeptInTimeOrderPerList()
	{
		// B is added after A but sits at 1 s, and it comes first, so each list is sorted by
		// position rather than by the order of Add. Each of the five lists counts only its own
		// marker, and the region from 0 to 3 s has Length 3 s. A marker from Markers cannot be
		// removed through Regions.
		Assert.Equal("2,1,1,1,1|B@00:00:01.000,A@00:00:02.000|00:00:03.000|refused\n1\n", Scripts.Js(
			"var p = Vegas.Project; var a = new Marker(new Timecode(2000), 'A'); p.Markers.Add(a); p.Markers.Add(new Marker(new Timecode(1000), 'B'));" +
			"var r = new Marker(new Timecode(0), new Timecode(3000), 'R'); p.Regions.Add(r); p.CDIndices.Add(new Marker(new Timecode(0), 'I'));" +
			"p.CDTracks.Add(new Marker(new Timecode(0), new Timecode(1000), 'T')); p.CommandMarkers.Add(new Marker(new Timecode(0), 'C'));" +
			"var all = [p.Markers.Count, p.Regions.Count, p.CDIndices.Count, p.CDTracks.Count, p.CommandMarkers.Count].join(',');" +
			"print([all, p.Markers[0].Label + '@' + p.Markers[0].Position + ',' + p.Markers[1].Label + '@' + p.Markers[1].Position, p.Regions[0].Length," +
			" " + Refused("p.Regions.Remove(a)") + "].join('|')); p.Markers.Remove(a); print(p.Markers.Count);"));
	}

	[Fact]
	public void SummaryAndAudioCDAreKept()
	{
		// new Array(262).join('x') is 261 characters. A Title of 261 characters is refused, while
		// a Comments of 261 characters is accepted. A Comments of 261 + 799 = 1060 characters is
		// refused, so the Comments limit lies between 261 and 1059.
		Assert.Equal("T|A|E|C|M|refused|refused|accepted|012345678905|3\n", Scripts.Js(
			"var s = Vegas.Project.Summary; s.Title = 'T'; s.Artist = 'A'; s.Engineer = 'E'; s.Copyright = 'C'; s.Comments = 'M';" +
			"var long = new Array(262).join('x'); var cd = Vegas.Project.AudioCD; cd.UPC = '012345678905'; cd.FirstTrack = 3;" +
			"print([s.Title, s.Artist, s.Engineer, s.Copyright, s.Comments, " + Refused("s.Title = long") + ", " + Refused("s.Comments = long + new Array(800).join('x')") + "," +
			" " + Refused("s.Comments = long") + ", cd.UPC, cd.FirstTrack].join('|'));"));
	}

	[Fact]
	public void PropertiesAreKeptAndTimecodeFollowsThem()
	{
		// The second line traces Timecode(1480) at the 25 fps set above. 1.48 × 25 = 37 frames,
		// and 480 ms is 12 frames, so TimeAndFrames gives 00:00:01:12. With the ruler in Seconds
		// the text starts 1.48, and the SmpteEBU text from index 6 is 01:12. So ToString() follows
		// the ruler format, while ToString(format) uses the format it is given.
		Assert.Equal("720|576|25|1.5|1|3|2|4|44100|2|2|0|0|8\n00:00:01:12|37|1.48|01:12\n", Scripts.Js(
			"var p = Vegas.Project; var v = p.Video; v.Width = 720; v.Height = 576; v.FrameRate = 25; v.PixelAspectRatio = 1.5; v.FieldOrder = VideoFieldOrder.UpperFieldFirst;" +
			"v.MotionBlurType = MotionBlurType.AsymmetricGaussian; v.DeinterlaceMethod = VideoDeinterlaceMethod.InterpolateFields; p.Preview.RenderQuality = VideoRenderQuality.Best;" +
			"var au = p.Audio; au.SampleRate = 44100; au.MasterBusMode = AudioBusMode.Surround; au.ResampleQuality = AudioResampleQuality.Best; au.LowPassFilterQuality = LowPassFilterQuality.Preview;" +
			"p.Ruler.BeatValue = BeatValue.Eighth; p.Ruler.Format = RulerFormat.Samples;" +
			"print([v.Width, v.Height, v.FrameRate, v.PixelAspectRatio, v.FieldOrder, v.MotionBlurType, v.DeinterlaceMethod, p.Preview.RenderQuality, au.SampleRate," +
			" au.MasterBusMode, au.ResampleQuality, au.LowPassFilterQuality, p.Ruler.Format, p.Ruler.BeatValue].join('|'));" +
			"var t = new Timecode(1480); p.Ruler.Format = RulerFormat.TimeAndFrames; var tf = t.ToString(); p.Ruler.Format = RulerFormat.Seconds;" +
			"print([tf, t.FrameCount, t.ToString().substring(0, 4), t.ToString(RulerFormat.SmpteEBU).substring(6)].join('|'));"));
	}

	[Fact]
	public void NewProjectEmptiesTheProject()
	{
		// Adding a track makes IsModified true. NewProject returns true, empties the tracks and
		// clears IsModified. The last two fields show that constructing a Project also empties the
		// project that p still refers to.
		Assert.Equal("true|true|0|false|0|false\n", Scripts.Js(
			"var p = Vegas.Project; p.Tracks.Add(new AudioTrack()); var modified = p.IsModified; var made = Vegas.NewProject(); var count = p.Tracks.Count, clear = p.IsModified;" +
			"p.Tracks.Add(new AudioTrack()); new Project(); print([modified, made, count, clear, p.Tracks.Count, p.IsModified].join('|'));"));
	}

	[Fact]
	public void SavedProjectOpensInALaterRun()
	{
		string folder = Scripts.Folder();
		string wav = MediaFiles.Wav(Path.Combine(folder, "tone.wav"), 8000, 1, 1.0, 0.5);
		// The first script writes this file and the second script opens it.
		string project = Path.Combine(folder, "saved.vvp");
		// SaveProject sets FilePath and clears IsModified. SaveProject('') returns true after the
		// rename, and the second script reads 'Voice 2', so it wrote to the same file. Saving
		// under a folder that does not exist is refused. The last field is false because opening a
		// missing file is refused.
		Assert.Equal("true|true|false|true|true|refused|false\n", Scripts.Js(
			"var p = Vegas.Project; var t = new AudioTrack(0, 'Voice'); p.Tracks.Add(t); var e = new AudioEvent(new Timecode(1000), new Timecode(500), 'Hello'); t.Events.Add(e);" +
			"e.Takes.Add(new Take(new Media('" + wav + "').Streams[0])); p.Markers.Add(new Marker(new Timecode(250), 'M')); p.Video.Width = 640;" +
			"var saved = Vegas.SaveProject('" + project + "'); var path = p.FilePath == '" + project + "', clean = p.IsModified; t.Name = 'Voice 2';" +
			"var again = Vegas.SaveProject(''); print([saved, path, clean, again, Vegas.OpenProject('" + project + "'), " + Refused("Vegas.SaveProject('/nowhere/at/all.vvp')") + "," +
			" " + Refused("Vegas.OpenProject('" + project + ".missing')") + " == 'accepted'].join('|'));", folder));
		// The reopened project is unmodified and gives back the track and event names, the 1 s
		// start, the take named after tone.wav, one pooled media, the marker and the 640 width.
		Assert.Equal("true|false|Voice 2|Hello|00:00:01.000|tone|1|M|640\n", Scripts.Js(
			"var opened = Vegas.OpenProject('" + project + "'); var p = Vegas.Project; var t = p.Tracks[0], e = t.Events[0];" +
			"print([opened, p.IsModified, t.Name, e.Name, e.Start, e.ActiveTake.Name, p.MediaPool.Count, p.Markers[0].Label, p.Video.Width].join('|'));", folder));
	}

	[Fact]
	public void InsertTimeMovesEventsAndMarkers()
	{
		// Inserting 2 s at 1.5 s moves e and the marker from 2 s to 4 s but leaves first at 0.
		// p.InsertTime() with the cursor at 4 s then moves the marker that sits exactly at 4 s to
		// 5 s and e's end from 5 s to 6 s, so it inserts 1 s at the cursor. The marker field is
		// read after both inserts: 5 s − 1 s = 4 s.
		Assert.Equal("00:00:03.000|00:00:04.000|00:00:04.000|00:00:01.000|00:00:06.000|00:00:05.000\n", Scripts.Js(
			"var p = Vegas.Project; var t = new VideoTrack(); p.Tracks.Add(t); var first = new VideoEvent(new Timecode(0), new Timecode(1000)); t.Events.Add(first);" +
			"var e = new VideoEvent(new Timecode(2000), new Timecode(1000)); t.Events.Add(e); p.Markers.Add(new Marker(new Timecode(2000), 'M')); var length = p.Length;" +
			"p.InsertTime(new Timecode(1500), new Timecode(2000)); var moved = e.Start + new Timecode(0); Vegas.Cursor = new Timecode(4000); p.InsertTime();" +
			"print([length, moved, p.Markers[0].Position - new Timecode(1000), first.Start + new Timecode(1000), p.Length, p.Markers[0].Position].join('|'));"));
	}

	[Fact]
	public void RenderWritesFilesWithATemplate()
	{
		string folder = Scripts.Folder();
		string wav = Path.Combine(folder, "out.wav"), avi = Path.Combine(folder, "out.avi");
		// Renderer 0 writes WAV, and its first template is 44,100 Hz 16-bit stereo PCM. Render
		// returns 0 for the whole project and for the part given by the two timecodes with
		// renderer 1's second template. A null start with a zero length is refused, and so is a
		// path under a folder that does not exist.
		Assert.Equal("Wave (Microsoft) (.wav)|.wav|Wave (Microsoft)|44,100 Hz, 16 Bit, Stereo, PCM|0|0|refused|refused\n", Scripts.Js(
			"var p = Vegas.Project; var t = new AudioTrack(); p.Tracks.Add(t); t.Events.Add(new AudioEvent(new Timecode(0), new Timecode(2000)));" +
			"var wave = Vegas.Renderers[0], template = wave.Templates[0]; var video = Vegas.Renderers[1];" +
			"var whole = Vegas.Render('" + wav + "', template), part = Vegas.Render('" + avi + "', video.Templates[1], new Timecode(500), new Timecode(1000));" +
			"print([wave.ToString(), wave.FileExtension, wave.FileTypeName, template.Name, whole, part, " + Refused("Vegas.Render('" + wav + "', template, null, new Timecode(0))") + "," +
			" " + Refused("Vegas.Render('/nowhere/x.wav', template)") + "].join('|'));", folder));
		// The 2 s event is the whole project, so the file is a 44-byte header plus 2 s × 44,100
		// samples × 4 bytes (two 16-bit channels) = 352,844 bytes.
		Assert.Equal(44 + 2 * 44100 * 4, new FileInfo(wav).Length);
		// The partial render is checked only for the file's existence.
		Assert.True(File.Exists(avi));
	}

	[Fact]
	public void SnapshotsWriteImagesOfTheProjectFrame()
	{
		string folder = Scripts.Folder();
		string png = Path.Combine(folder, "frame.png"), jpeg = Path.Combine(folder, "frame.jpg");
		// Both snapshots return 0. The JPEG one, asked for with ImageFileFormat.Unknown at 0.5 s,
		// comes out as JPEG, as the bytes checked below show. A snapshot at 5 s, past the 1 s
		// event, is refused.
		Assert.Equal("0|0|refused\n", Scripts.Js(
			"var p = Vegas.Project; p.Video.Width = 64; p.Video.Height = 48; var t = new VideoTrack(); p.Tracks.Add(t); t.Events.Add(new VideoEvent(new Timecode(0), new Timecode(1000)));" +
			"print([Vegas.SaveSnapshot('" + png + "', ImageFileFormat.PNG), Vegas.SaveSnapshot('" + jpeg + "', ImageFileFormat.Unknown, new Timecode(500))," +
			" " + Refused("Vegas.SaveSnapshot('" + png + "', ImageFileFormat.PNG, new Timecode(5000))") + "].join('|'));", folder));
		// The PNG takes the 64-pixel width the script set on the project.
		using (System.Drawing.Image image = System.Drawing.Image.FromFile(png))
			Assert.Equal(64, image.Width);
		// A JPEG file begins with the start-of-image bytes FF D8.
		Assert.Equal(new byte[] { 0xFF, 0xD8 }, System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Take(File.ReadAllBytes(jpeg), 2)));
	}
}
