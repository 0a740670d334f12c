/*
 * Drives the timeline object model from JScript. Each test starts from TRACKS, which adds an audio
 * track a and a video track v to a new project, then prints joined property values and compares
 * them with one expected line per print call. Refused wraps a statement that must throw, so
 * invalid moves and out-of-range values show up as 'refused' instead of ending the script.
 */
using static Scripts;
using Xunit;

public class TimelineTests
{
	/// <summary>
	/// Though a is added first, the expected indices put v at 0 and a at 1.
	/// </summary>
	const string TRACKS = "var p = Vegas.Project; var a = new AudioTrack(); p.Tracks.Add(a); var v = new VideoTrack(0, 'V'); p.Tracks.Add(v);";

	[Fact]
	public void TracksAreAddedSetAndRemoved()
	{
		// a.Length is 00:00:03.000 because its only event ends at 1000 + 2000 ms, and DisplayIndex
		// is Index plus one. A removed track reports IsValid false. After re-adding, v takes new
		// events, and removing and re-adding p.Tracks[1] returns it to index 1.
		Assert.Equal("2|0|1|2|V|A|00:00:03.000|2|3|true|true|true|true|true|true|255|128|refused\n1|A|false\n1|0\n1|2|true\n", Scripts.Js(TRACKS +
			"a.Name = 'A'; a.Solo = true; a.Mute = true; a.Hidden = true; a.Locked = true; a.Selected = true; a.InvertPhase = true;" +
			"v.TopFadeColor = new VideoColor(255, 0, 0); v.BottomFadeColor = new VideoColor(0, 0, 255, 128);" +
			"a.Events.Add(new AudioEvent(new Timecode(1000), new Timecode(2000)));" +
			"print([p.Tracks.Count, v.Index, a.Index, a.DisplayIndex, v.Name, a.Name, a.Length, a.MediaType, v.MediaType, a.Solo, a.Mute," +
			" a.Hidden, a.Locked, a.Selected, a.InvertPhase, v.TopFadeColor.R, v.BottomFadeColor.A, " + Refused("p.Tracks.Add(v)") + "].join('|'));" +
			"var events = v.Events, envelopes = v.Envelopes; p.Tracks.Remove(v); print([p.Tracks.Count, p.Tracks[0].Name, v.IsValid()].join('|'));" +
			"p.Tracks.Add(v); v.Events.Add(new VideoEvent()); print([v.Events.Count, v.Envelopes.Count].join('|'));" +
			"var h = p.Tracks[1]; p.Tracks.Remove(h); p.Tracks.Add(h); print([h.Index, p.Tracks.Count, h.IsValid()].join('|'));"));
	}

	[Fact]
	public void AudioTracksTakeABusTrackAndVideoTracksRefuse()
	{
		// BusTracks IDs come out as 0, 1, 2 and -2, and setting BusTrack to null falls back to the
		// bus with ID 0.
		Assert.Equal("0,1,2,-2|1|0|refused\n", Scripts.Js(TRACKS +
			"var ids = []; for (var i = 0; i < p.BusTracks.Count; i++) ids.push(p.BusTracks[i].ID);" +
			"a.BusTrack = p.BusTracks[1]; var set = a.BusTrack.ID; a.BusTrack = null;" +
			"print([ids.join(','), set, a.BusTrack.ID, " + Refused("v.BusTrack = p.BusTracks[1]") + "].join('|'));"));
	}

	[Fact]
	public void EventsAreAddedMovedSplitCopiedAndRemoved()
	{
		// Events are ordered by start: e1 is at 0 with a default 5 s length and e4 is at 500 ms,
		// so e4 has Index 1. Splitting a 1000 ms event at 1000 ms gives null, which prints empty.
		// Splitting 4000 ms at 2000 leaves 2000 ms on each side. A copy that is removed and added
		// again comes back at 00:00:00.000 with Index 0.
		Assert.Equal("00:00:05.000|B|1|0|00:00:02.000|00:00:03.000|refused|refused\n" +
			"00:00:01.000|00:00:04.000|00:00:04.000|00:00:01.000|3\n" +
			"|00:00:02.000|00:00:02.000|00:00:10.000|2|0.5|2|true|true|true|true|true\n" +
			"1|00:00:01.000\n2|0|00:00:00.000\n", Scripts.Js(TRACKS +
			"var e1 = new AudioEvent(); var e2 = new AudioEvent(new Timecode(1000)); var e3 = new AudioEvent(new Timecode(2000), new Timecode(3000));" +
			"var e4 = new AudioEvent(new Timecode(500), new Timecode(500), 'B'); a.Events.Add(e1); a.Events.Add(e2); a.Events.Add(e3); a.Events.Add(e4);" +
			"print([e1.Length, e4.Name, e4.Index, e1.Index, e3.Start, e3.Length, " + Refused("v.Events.Add(new AudioEvent())") + ", " + Refused("e3.Track = v") + "].join('|'));" +
			"e3.Start = new Timecode(1000); e3.Length = new Timecode(4000); var s1 = e3.Start, l1 = e3.Length;" +
			"e3.AdjustStartLength(new Timecode(4000), new Timecode(1000), true); print([s1, l1, e3.Start, e3.Length, e3.Index].join('|'));" +
			"var none = e3.Split(new Timecode(1000)); e3.Length = new Timecode(4000); var right = e3.Split(new Timecode(2000));" +
			"var b = new AudioTrack(); p.Tracks.Add(b); var copy = e4.Copy(b, new Timecode(10000)); e2.Track = b;" +
			"e1.PlaybackRate = 2; e2.AdjustPlaybackRate(0.5, true); e1.Mute = true; e1.Locked = true; e1.Loop = true; e1.Selected = true; e1.Normalize = true;" +
			"print([none, right.Length, e3.Length, copy.Start, b.Events.Count, e2.PlaybackRate, e1.PlaybackRate, e1.Mute, e1.Locked, e1.Loop, e1.Selected, e1.Normalize].join('|'));" +
			"b.Events.Remove(copy); print([b.Events.Count, b.Events[0].Start].join('|'));" +
			"b.Events.Add(copy); print([b.Events.Count, copy.Index, copy.Start].join('|'));"));
	}

	[Fact]
	public void AudioEventsInvertPhaseAndRemapChannels()
	{
		// Channels prints as a raw number, both before and after it is set to Mono.
		Assert.Equal("false|true|1000|1005\n", Scripts.Js(TRACKS +
			"var e = new AudioEvent(); a.Events.Add(e); var before = e.InvertPhase, channels = e.Channels; e.InvertPhase = true; e.Channels = ChannelRemapping.Mono;" +
			"print([before, e.InvertPhase, channels, e.Channels].join('|'));"));
	}

	[Fact]
	public void VideoEventsSetTheirVideoSwitches()
	{
		// 0.5 is kept while 0.05 and 1.2 are refused, so UnderSampleRate is range-checked on both
		// sides.
		Assert.Equal("true|true|0|1|2|0.5|refused|refused\n", Scripts.Js(TRACKS +
			"var e = new VideoEvent(); v.Events.Add(e); e.MaintainAspectRatio = true; e.ReduceInterlace = true;" +
			"e.ResampleMode = VideoResampleMode.Smart; var smart = e.ResampleMode;" +
			"e.ResampleMode = VideoResampleMode.Force; var force = e.ResampleMode; e.ResampleMode = VideoResampleMode.Disable; e.UnderSampleRate = 0.5;" +
			"print([e.MaintainAspectRatio, e.ReduceInterlace, smart, force, e.ResampleMode, e.UnderSampleRate, " + Refused("e.UnderSampleRate = 0.05") + ", " + Refused("e.UnderSampleRate = 1.2") + "].join('|'));"));
	}

	[Fact]
	public void FadesKeepLengthCurvesAndGain()
	{
		// Curves print as numbers. A fade-in refuses CurveType.None and a gain of 1.5. With no
		// transition set, Transition prints empty and RemoveTransition returns false.
		Assert.Equal("00:00:01.000|2|-4|00:00:00.500|4|0.25|refused|refused||false\n", Scripts.Js(TRACKS +
			"var e = new AudioEvent(); a.Events.Add(e); e.FadeIn.Length = new Timecode(1000); e.FadeIn.Curve = CurveType.Fast; e.FadeIn.ReciprocalCurve = CurveType.Sharp;" +
			"e.FadeOut.Length = new Timecode(500); e.FadeOut.Curve = CurveType.Smooth; e.FadeOut.Gain = 0.25;" +
			"print([e.FadeIn.Length, e.FadeIn.Curve, e.FadeIn.ReciprocalCurve, e.FadeOut.Length, e.FadeOut.Curve, e.FadeOut.Gain, " +
			Refused("e.FadeIn.Curve = CurveType.None") + ", " + Refused("e.FadeIn.Gain = 1.5") + ", e.FadeIn.Transition, e.FadeOut.RemoveTransition()].join('|'));"));
	}
}
