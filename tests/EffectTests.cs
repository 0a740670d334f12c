/*
 * Tests of plug-in trees, effect chains, presets, effect keyframes, fade transitions and generated
 * media. Each test passes one script to Scripts.Js and compares the whole returned text. Each
 * print call in a script matches one newline-ended line of the expected text, with its values
 * joined by '|'. Where a Refused(...) call stands, the expected text reads 'refused' or
 * 'accepted'.
 */
using static Scripts;
using Xunit;

public class EffectTests
{
	/// <summary>
	/// Builds the names the scripts use: p, blur, a video track v with event e, an audio track a,
	/// f1 on v's chain and f2 on e's chain. The tests rely on f1 and f2 sitting in different
	/// chains.
	/// </summary>
	const string SETUP = "var p = Vegas.Project; var blur = Vegas.VideoFX.GetChildByName('Blur'); var v = new VideoTrack(); p.Tracks.Add(v);" +
		"var e = new VideoEvent(); v.Events.Add(e); var a = new AudioTrack(); p.Tracks.Add(a);" +
		"var f1 = new Effect(blur); v.Effects.Add(f1); var f2 = new Effect(blur); e.Effects.Add(f2);";

	[Fact]
	public void PlugInTreesReportTheirNodes()
	{
		// Read left to right, there are four plug-in groups, three video effects, and two each of
		// audio effects, transitions and generators. The two empty fields are the lookups of
		// 'Nope' and '', because Array.join writes null and undefined as empty. A group is not
		// fixed-size and can create subnodes, while a single plug-in such as Blur is fixed-size.
		Assert.Equal("4|Plug-Ins|3|2|2|2|Blur|||Blur|true|false|true|true|true|false|true|true|true|true\n", Scripts.Js(
			"var fx = Vegas.VideoFX; var blur = fx.GetChildByName('Blur');" +
			"print([Vegas.PlugIns.Count, Vegas.PlugIns.Name, fx.Count, Vegas.AudioFX.Count, Vegas.Transitions.Count, Vegas.Generators.Count, fx.GetChild(0).Name," +
			" fx.GetChildByName('Nope'), fx.GetChildByName(''), blur.Name, blur.IsVideo, blur.IsAudio, fx.IsContainer, Vegas.PlugIns.IsReadOnly, fx.CanCreateSubnodes," +
			" fx.IsFixedSize, blur.IsFixedSize, fx.GetChildByName('Sepia').IsDisabled, Vegas.AudioFX.GetChildByName('Graphic EQ').IsPackage, blur.IsAutomatable].join('|'));"));
	}

	[Fact]
	public void EffectsAreAddedToEachChainAndRemoved()
	{
		// f3.Description reads 'Reverb', the plug-in's name, since none was set. The three
		// refusals are removing f2 through v's chain though it sits in e's, adding e's effect to a
		// second chain, and putting a video plug-in on an audio track. Removing f1, v's only
		// effect, leaves 0.
		Assert.Equal("1|Blur|Reverb|1|1|refused|refused|refused\n0\n", Scripts.Js(SETUP +
			"var f3 = new Effect(Vegas.AudioFX.GetChildByName('Reverb')); a.Effects.Add(f3); p.Effects.Add(new Effect(blur));" +
			"var m = new Media(Vegas.Generators.GetChildByName('Solid Color'), 'Black'); m.Effects.Add(new Effect(blur));" +
			"print([v.Effects.Count, e.Effects[0].PlugIn.Name, f3.Description, p.Effects.Count, m.Effects.Count, " + Refused("v.Effects.Remove(f2)") + "," +
			" " + Refused("v.Effects.Add(e.Effects[0])") + ", " + Refused("a.Effects.Add(new Effect(blur))") + "].join('|'));" +
			"v.Effects.Remove(f1); print(v.Effects.Count);"));
	}

	[Fact]
	public void PresetsAreListedAndSet()
	{
		// ApplyBeforePanCrop set to true holds for f2 on the event but reads false for f1 on the
		// track. A preset name from the list ('Heavy') is accepted and an unknown one ('Nope') is
		// refused.
		Assert.Equal("Light,Heavy|accepted|refused|true|false\n", Scripts.Js(SETUP +
			"var names = []; for (var i = 0; i < f2.Presets.Count; i++) names.push(f2.Presets[i].Name); f2.ApplyBeforePanCrop = true; f1.ApplyBeforePanCrop = true;" +
			"print([names.join(','), " + Refused("f2.Preset = 'Heavy'") + ", " + Refused("f2.Preset = 'Nope'") + ", f2.ApplyBeforePanCrop, f1.ApplyBeforePanCrop].join('|'));"));
	}

	[Fact]
	public void EffectKeyframesAreAddedMovedAndRemoved()
	{
		// k.Count is 2 after one Add, so the event effect's keyframe list already holds one
		// keyframe. k1, moved from 1 s to 2 s, is read back at index 1. A second keyframe at 1 s
		// is refused, Hold prints as 1, and reading Keyframes on an effect in no chain is refused.
		Assert.Equal("2|00:00:02.000|1|refused|accepted|refused\n1\n", Scripts.Js(SETUP +
			"var k = f2.Keyframes; var k1 = new Keyframe(new Timecode(1000)); k.Add(k1); var twice = " + Refused("k.Add(new Keyframe(new Timecode(1000)))") + ";" +
			"k1.Position = new Timecode(2000); k1.Type = VideoKeyframeType.Hold;" +
			"print([k.Count, k[1].Position, k1.Type, twice, " + Refused("k1.Preset = 'Light'") + ", " + Refused("new Effect(blur).Keyframes.Count") + "].join('|'));" +
			"k.Remove(k1); print(k.Count);"));
	}

	[Fact]
	public void FadesTakeATransition()
	{
		// Setting a transition where one is already set replaces it, so FadeIn goes from Cross
		// Fade to Wipe. RemoveTransition gives true while one is set, leaves Transition as an
		// empty field, and gives false when called again.
		Assert.Equal("Cross Fade,Wipe|Wipe|true||false\n", Scripts.Js(SETUP +
			"var cross = Vegas.Transitions.GetChildByName('Cross Fade'), wipe = Vegas.Transitions.GetChildByName('Wipe');" +
			"e.FadeIn.Transition = new Effect(cross); e.FadeOut.Transition = new Effect(wipe); var both = e.FadeIn.Transition.PlugIn.Name + ',' + e.FadeOut.Transition.PlugIn.Name;" +
			"e.FadeIn.Transition = new Effect(wipe); var replaced = e.FadeIn.Transition.PlugIn.Name; var removed = e.FadeIn.RemoveTransition();" +
			"print([both, replaced, removed, e.FadeIn.Transition, e.FadeIn.RemoveTransition()].join('|'));"));
	}

	[Fact]
	public void GeneratorsMakeMediaForVideoTakes()
	{
		// In the script, '\\\\' in the C# literal is one escaped backslash, so KeyString must hold
		// a backslash before the 'White' text given to the constructor. The video stream got by
		// type and index 0 becomes e's only take, and the active take's MediaPath matches the
		// media's FilePath.
		Assert.Equal("true|Solid Color|true|1920|1|true\n", Scripts.Js(SETUP +
			"var m = new Media(Vegas.Generators.GetChildByName('Solid Color'), 'White'); var stream = m.Streams.GetItemByMediaType(MediaType.Video, 0); e.Takes.Add(new Take(stream));" +
			"print([m.IsGenerated(), m.Generator.PlugIn.Name, m.KeyString.indexOf('\\\\White') > 0, stream.Width, e.Takes.Count, e.ActiveTake.MediaPath == m.FilePath].join('|'));"));
	}
}
