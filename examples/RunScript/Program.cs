using System;

// The host's part: create the script host and run the script file named on the command line.
static class Program
{
	[STAThread]
	static void Main(string[] args)
	{
		new ValvaVel.Vegas.ScriptHost().RunScriptFile(args[0]);
	}
}
