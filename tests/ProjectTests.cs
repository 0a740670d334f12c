using System.IO;
using Xunit;

public class ProjectTests
{
	static string Refused(string statement)
	{
		return "(function () { try { " + statement + "; return 'accepted'; } catch (e) { return 'refused'; } })()";
	}

	[Fact]
	public void MarkersAreKeptInTimeOrderPerList()
	{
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
		Assert.Equal("T|A|E|C|M|refused|refused|accepted|012345678905|3\n", Scripts.Js(
			"var s = Vegas.Project.Summary; s.Title = 'T'; s.Artist = 'A'; s.Engineer = 'E'; s.Copyright = 'C'; s.Comments = 'M';" +
			"var long = new Array(262).join('x'); var cd = Vegas.Project.AudioCD; cd.UPC = '012345678905'; cd.FirstTrack = 3;" +
			"print([s.Title, s.Artist, s.Engineer, s.Copyright, s.Comments, " + Refused("s.Title = long") + ", " + Refused("s.Comments = long + new Array(800).join('x')") + "," +
			" " + Refused("s.Comments = long") + ", cd.UPC, cd.FirstTrack].join('|'));"));
	}

	[Fact]
	public void PropertiesAreKeptAndTimecodeFollowsThem()
	{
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
}
