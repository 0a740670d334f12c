using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ValvaVel.Vegas;

/// <summary>
/// Runs scripts the way the host does, through ScriptHost.RunScriptFile, in a folder of their own.
/// A JScript script's print output goes to out.txt beside it (its settings file says so).
/// </summary>
static class Scripts
{
	public static string Folder()
	{
		string folder = Path.Combine(Path.GetTempPath(), "vvsh-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(folder);
		return folder;
	}

	/// <summary>
	/// A JScript expression that gives 'refused' where the statement throws, else 'accepted'.
	/// </summary>
	public static string Refused(string statement)
	{
		return "(function () { try { " + statement + "; return 'accepted'; } catch (e) { return 'refused'; } })()";
	}

	/// <summary>
	/// Runs JScript code in a new, empty project (on the script's first line, so line numbers
	/// stay) and gives what it printed.
	/// </summary>
	public static string Js(string code, string folder = null)
	{
		return Run("Vegas.NewProject(); " + code, ".js", folder ?? Folder());
	}

	public static string Run(string code, string extension, string folder)
	{
		string script = Path.Combine(folder, "script" + extension);
		File.WriteAllText(script, code);
		if (!File.Exists(Path.Combine(folder, "script.xml")))
			File.WriteAllText(Path.Combine(folder, "script.xml"), "<ScriptSettings><PrintOption>out.txt</PrintOption></ScriptSettings>");
		CloseDialogs(() => new ScriptHost().RunScriptFile(script));
		string output = Path.Combine(folder, "out.txt");
		return File.Exists(output) ? File.ReadAllText(output).Replace("\r", "") : "";
	}

	/// <summary>
	/// Closes every form (the host's message boxes) that opens while the action runs.
	/// </summary>
	public static void CloseDialogs(Action action)
	{
		Timer timer = new Timer { Interval = 100 };
		timer.Tick += (sender, e) =>
		{
			foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
				form.Close();
		};
		timer.Start();
		try
		{
			action();
		}
		finally
		{
			timer.Dispose();
		}
	}
}
