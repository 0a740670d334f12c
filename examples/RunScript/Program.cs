using System;

// The host's part: create the script host and run the script file named on the command line, by
// its full path as the host hands it.
static class Program
{
	[STAThread]
	static void Main(string[] args)
	{
		new ValvaVel.Vegas.ScriptHost().RunScriptFile(System.IO.Path.GetFullPath(args[0]));
	}
}
