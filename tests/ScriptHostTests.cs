/*
 * Exercises ScriptHost end to end. Most tests write a script into a fresh temporary folder through
 * the Scripts helpers, which run it and read back what JScript printed to out.txt. VB scripts
 * write their own result file beside ScriptFile instead. Application state such as the selection
 * outlives a run: ProgrammaticApiCompilesAndRunsCode relies on this, and ApplicationStateIsKept
 * sets its flags back.
 */
using System;
using System.IO;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.VisualBasic;
using ValvaVel.Vegas;
using Xunit;

public class ScriptHostTests
{
	[Fact]
	public void JScriptSeesVegasScriptFileAndTypes()
	{
		string folder = Scripts.Folder();
		// new Timecode(1500) is in milliseconds and prints as 00:00:01.500, ScriptFile is the full
		// path of the running script, and print ends its output with a newline.
		string output = Scripts.Js("print(Vegas.Version + '|' + new Timecode(1500) + '|' + ScriptFile);", folder);
		Assert.Equal("ValvaVel host stand-in 1.0|00:00:01.500|" + Path.Combine(folder, "script.js") + "\n", output);
	}

	[Fact]
	public void VBScriptRunsMainModuleWithVegasApp()
	{
		string folder = Scripts.Folder();
		// VB reaches the application as VegasApp and needs a MainModule with a Sub Main. With no
		// print output to read back, the script writes its result to script.vb.txt itself, and the
		// count of 1 shows the added track stayed in the project.
		Scripts.Run("Imports System.IO\nModule MainModule\nPublic Sub Main()\nVegasApp.Project.Tracks.Add(New AudioTrack(0, \"A\"))\n" +
			"File.WriteAllText(ScriptFile & \".txt\", VegasApp.Version & \"|\" & VegasApp.Project.Tracks.Count)\nEnd Sub\nEnd Module\n", ".vb", folder);
		Assert.Equal("ValvaVel host stand-in 1.0|1", File.ReadAllText(Path.Combine(folder, "script.vb.txt")));
	}

	[Fact]
	public void SettingsFileAddsAnAssemblyReference()
	{
		string folder = Scripts.Folder();
		// a library of the script's own, beside it and nowhere else
		VisualBasicCompilation.Create("helper", new[] { VisualBasicSyntaxTree.ParseText("Namespace Helpers\nPublic Class Helper\n" +
			"Public Shared Function Twice(x As Integer) As Integer\nReturn 2 * x\nEnd Function\nEnd Class\nEnd Namespace\n") },
			new[] { MetadataReference.CreateFromFile(typeof(object).Assembly.Location) },
			new VisualBasicCompilationOptions(OutputKind.DynamicallyLinkedLibrary)).Emit(Path.Combine(folder, "helper.dll"));
		// Scripts.Run writes its default script.xml only when none exists, so this one takes its
		// place. It keeps PrintOption so the JScript run below still prints to out.txt.
		File.WriteAllText(Path.Combine(folder, "script.xml"), "<ScriptSettings><AssemblyReference IsLocal=\"true\" Name=\"Helper\">helper.dll</AssemblyReference>" +
			"<PrintOption>out.txt</PrintOption></ScriptSettings>");
		// VB first, before the JScript engine has loaded the library into the process
		Scripts.Run("Imports Helpers\nModule MainModule\nPublic Sub Main()\nSystem.IO.File.WriteAllText(ScriptFile & \".txt\", CStr(Helper.Twice(21)))\n" +
			"End Sub\nEnd Module\n", ".vb", folder);
		Assert.Equal("42", File.ReadAllText(Path.Combine(folder, "script.vb.txt")));
		Assert.Equal("42\n", Scripts.Js("import Helpers; print(Helper.Twice(21));", folder));
	}

	[Fact]
	public void ErrorsAreReportedAndTheEngineClosed()
	{
		Exception syntax = Assert.ThrowsAny<Exception>(() => Scripts.Js("var a = 1;\nvar b = ;"));
		Assert.Contains("line 2", syntax.Message);
		Exception running = Assert.ThrowsAny<Exception>(() => Scripts.Js("throw new Error('boom');"));
		Assert.Contains("boom", running.Message);
		Exception unknown = Assert.ThrowsAny<Exception>(() => Scripts.Run("x", ".txt", Scripts.Folder()));
		Assert.Contains("Unknown script engine type", unknown.Message);
		// A successful run after three failures shows that no failure left an engine open to block
		// the next script.
		Assert.Equal("after\n", Scripts.Js("print('after');"));
	}

	[Fact]
	public void ProgrammaticApiCompilesAndRunsCode()
	{
		ScriptHost host = new ScriptHost();
		host.EngineType = EngineType.JScript;
		host.Open();
		// AddCode appends its text with no separator, hence the leading space.
		host.Code = "Vegas.NewProject();";
		host.AddCode(" Vegas.SelectionLength = new Timecode(3000);");
		Assert.Equal("Vegas.NewProject(); Vegas.SelectionLength = new Timecode(3000);", host.Code);
		host.Compile();
		host.Run();
		host.Close();
		// Run is called directly rather than Js, so no NewProject precedes the print. The 3 s
		// selection set through the closed host is still there, so it belongs to the application,
		// not to the host.
		Assert.Equal("00:00:03.000\n", Scripts.Run("print(Vegas.SelectionLength);", ".js", Scripts.Folder()));
	}

	[Fact]
	public void ApplicationStateIsKept()
	{
		Assert.Equal("00:00:01.000|00:00:02.000|00:00:03.000|true|true\n", Scripts.Js(
			"Vegas.Cursor = new Timecode(1000); Vegas.SelectionStart = new Timecode(2000); Vegas.SelectionLength = new Timecode(3000);" +
			"Vegas.LoopPlayback = true; Vegas.BypassAllAudioFX = true;" +
			"print([Vegas.Cursor, Vegas.SelectionStart, Vegas.SelectionLength, Vegas.LoopPlayback, Vegas.BypassAllAudioFX].join('|'));" +
			"Vegas.LoopPlayback = false; Vegas.BypassAllAudioFX = false;"));
	}

	[Fact]
	public void TimecodeConvertsFormatsFramesAndOperators()
	{
		// Frames run at 30 per second here. 62.5 s gives 1875 absolute frames and 15 frames past
		// 00:01:02, and one frame up from 1000 ms is 00:00:01.033. In drop-frame, 60060 ms reads
		// 00:01:00;02 because frame numbers 0 and 1 are skipped at that minute. FromString with
		// null or an empty string leaves keep at 1000 ms.
		Assert.Equal("00:01:02.500|62.500|00:01:02:15|1875|3000000|62500000|true|00:01:00;02|32.2.000|00:00:01.000\n" +
			"30|1000|00:00:01.033|00:00:00.967|00:00:01.500|00:00:00.500|true|false|true|true|-1\n", Scripts.Js(
			"var t = new Timecode('00:01:02.500'); var ok = true;" +
			// every RulerFormat value, with the length of one of its frames in milliseconds
			"var formats = [0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 15, 16, 17, 18];" +
			"var frames = [1 / 48, 1, 1, 100 / 3, 100 / 3, 500 / 960, 100 / 3, 100 / 3, 1001 / 30, 40, 1000 / 24, 1e-4, 1e-3, 1000 / 24, 1000 / 24, 1000 / 75, 1001 / 24];" +
			"for (var i = 0; i < formats.length; i++) { var back = new Timecode(0); back.FromString(t.ToString(formats[i]), formats[i]);" +
			" ok = ok && Math.abs(back.ToMilliseconds() - t.ToMilliseconds()) < frames[i]; }" +
			"var keep = new Timecode(1000); keep.FromString(null, RulerFormat.Time); keep.FromString('', RulerFormat.SmpteDrop);" +
			"print([t, t.ToString(RulerFormat.Seconds), t.ToString(RulerFormat.SmpteNonDrop), t.ToString(RulerFormat.AbsoluteFrames)," +
			" t.ToString(RulerFormat.Samples), t.ToString(RulerFormat.Microseconds), ok, new Timecode(60060).ToString(RulerFormat.SmpteDrop)," +
			" t.ToString(RulerFormat.MeasuresAndBeats), keep].join('|'));" +
			"var s = new Timecode(1000); var f = new Timecode(0); f.FrameCount = 30; var up = s; up++; var down = s; down--;" +
			"print([s.FrameCount, f.ToMilliseconds(), up, down, s + new Timecode(500), s - new Timecode(500), s > f - new Timecode(1)," +
			" s < f, s <= f, s >= f, new Timecode(1).CompareTo(s)].join('|'));"));
	}
}
