/*
 * Tests of envelopes on tracks and events, of envelope points and their interpolation, and of
 * video motion keyframes. Each passes one script to Scripts.Js, with one expected line per print
 * call and its values joined by '|'. The expected text reads 'refused' or 'accepted' where
 * Refused(...) stands, and enum values such as envelope and curve types print as numbers.
 */
using static Scripts;
using Xunit;

public class EnvelopeTests
{
	/// <summary>
	/// e runs from 0 to 4 s on track v, and the audio track a starts the tests with a Volume
	/// envelope, vol.
	/// </summary>
	const string SETUP = "var p = Vegas.Project; var v = new VideoTrack(); p.Tracks.Add(v); var e = new VideoEvent(new Timecode(0), new Timecode(4000)); v.Events.Add(e);" +
		"var a = new AudioTrack(); p.Tracks.Add(a); var vol = new Envelope(EnvelopeType.Volume); a.Envelopes.Add(vol);";

	[Fact]
	public void EnvelopesAreAddedNamedAndRemoved()
	{
		// The track holds vol, pan and the numbered envelope, so Count is 3, and pan, added
		// second, has Index 1 and Type 1. The Composite envelope went to the event, so the track
		// reports none. Pan ranges from -1 to 1 around 0. A second Volume envelope is refused, as
		// is removing comp through the track's list. Removing pan leaves 2.
		Assert.Equal("3|true|false|1|Volume|Automation 5|1|-1|1|0|1|refused|refused\n2|false\n", Scripts.Js(SETUP +
			"var env = a.Envelopes; var pan = new Envelope(EnvelopeType.Pan); env.Add(pan); var auto = new Envelope(305); env.Add(auto);" +
			"var comp = new Envelope(EnvelopeType.Composite); e.Envelopes.Add(comp);" +
			"print([env.Count, env.HasEnvelope(EnvelopeType.Pan), env.HasEnvelope(EnvelopeType.Composite), env[1].Type, vol.Name, auto.Name, pan.Index," +
			" pan.Min, pan.Max, pan.Neutral, e.Envelopes.Count, " + Refused("env.Add(new Envelope(EnvelopeType.Volume))") + ", " + Refused("env.Remove(comp)") + "].join('|'));" +
			"env.Remove(pan); print([env.Count, env.HasEnvelope(EnvelopeType.Pan)].join('|'));"));
	}

	[Fact]
	public void PointsAreAddedMovedAndInterpolated()
	{
		// Count is 3 after two Adds, so the list starts with a point of its own. ValueAt(500) =
		// 1.5 is the straight-line midpoint from a value of 1 at time 0 up to p1's 2.
		// ValueAt(1500) = 2.75 lies on p1's Fast curve, which at halfway has covered 0.75 of the
		// rise from 2 to 3 rather than the linear 2.5. Points stay sorted by X: p2 moved to 500
		// leaves p1 at index 2, and moving p2 onto 1000 is refused like adding a point there. The
		// first point cannot be removed and Clear keeps it, so Count ends at 1.
		Assert.Equal("3|1.5|2.75|refused|00:00:00.500|00:00:01.000|refused|1.25|-2|2|true|true|false|refused|1\n", Scripts.Js(SETUP +
			"var pts = vol.Points; var p1 = new EnvelopePoint(new Timecode(1000), 2, CurveType.Fast); pts.Add(p1); var p2 = new EnvelopePoint(new Timecode(2000), 3); pts.Add(p2);" +
			"var added = " + Refused("pts.Add(new EnvelopePoint(new Timecode(1000), 1))") + "; var linear = vol.ValueAt(new Timecode(500)), fast = vol.ValueAt(new Timecode(1500));" +
			"p2.X = new Timecode(500); var moved = " + Refused("p2.X = new Timecode(1000)") + "; p2.Y = 1.25; p2.Curve = CurveType.Slow;" +
			"var result = [pts.Count, linear, fast, added, p2.X, pts[2].X, moved, p2.Y, p2.Curve, pts.GetPointAtX(new Timecode(1000)).Y, pts.Contains(p2)," +
			" pts.Contains(new Timecode(1000)), pts.Contains(new Timecode(1234)), " + Refused("pts.Remove(pts[0])") + "]; pts.Clear(); result.push(pts.Count); print(result.join('|'));"));
	}

	[Fact]
	public void VideoMotionKeyframesMoveScaleAndRotate()
	{
		// The default keyframe spans the 1920 by 1080 frame. Keyframes stay sorted: k2, moved from
		// 3 s to 1 s, lands at index 1, and Smoothness 1.5 reads back as 1. Bounds whose bottom
		// edge (90 wide) differs from the top (100 wide) are refused. On the 100 by 50 box,
		// centring at (60,30) gives TopLeft (10,5), MoveBy(10,10) gives (20,15), and ScaleBy(2,2)
		// about the centre (70,40) gives (-30,-10). RotateBy(PI/2) from 0 gives 1.57. Removing k1
		// through another event's list is refused, removing k2 leaves 2, and Clear keeps the first
		// keyframe.
		Assert.Equal("false|true|0|1920|1080|refused|00:00:01.000|1|refused|10,5|20,15|-30,-10|1.57|4\nrefused|2|1\n", Scripts.Js(SETUP +
			"var vm = e.VideoMotion; vm.ScaleToFill = false; var off = vm.ScaleToFill; vm.ScaleToFill = true; var ks = vm.Keyframes; var b = ks[0].Bounds;" +
			"var k1 = new VideoMotionKeyframe(new Timecode(2000)); ks.Add(k1); var twice = " + Refused("ks.Add(k1)") + ";" +
			"var k2 = new VideoMotionKeyframe(new Timecode(3000)); ks.Add(k2); k2.Position = new Timecode(1000); k1 = ks[2]; k1.Smoothness = 1.5;" +
			"k1.Bounds = new VideoMotionBounds(0, 0, 100, 0, 100, 50, 0, 50); var bad = " + Refused("k1.Bounds = new VideoMotionBounds(0, 0, 100, 0, 90, 50, 0, 50)") + ";" +
			"function at(vertex) { return Math.round(vertex.X) + ',' + Math.round(vertex.Y); }" +
			"k1.Center = new VideoMotionVertex(60, 30); var centered = at(k1.TopLeft); k1.MoveBy(new VideoMotionVertex(10, 10)); var moved = at(k1.TopLeft);" +
			"k1.ScaleBy(new VideoMotionVertex(2, 2)); var scaled = at(k1.TopLeft); k1.Rotation = 0; k1.RotateBy(Math.PI / 2); k1.Type = VideoKeyframeType.Smooth;" +
			"print([off, vm.ScaleToFill, b.TopLeft.X, b.BottomRight.X, b.BottomRight.Y, twice, ks[1].Position, k1.Smoothness, bad, centered, moved, scaled," +
			" k1.Rotation.toFixed(2), k1.Type].join('|'));" +
			"var other = new VideoEvent(); v.Events.Add(other); var foreign = " + Refused("other.VideoMotion.Keyframes.Remove(k1)") + "; ks.Remove(k2); var left = ks.Count; ks.Clear();" +
			"print([foreign, left, ks.Count].join('|'));"));
	}
}
