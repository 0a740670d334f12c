using System;
using System.IO;
using ValvaVel.Vegas;
using Xunit;

public class ScriptHostTests
{
	[Fact]
	public void JScriptSeesVegasScriptFileAndTypes()
	{
		string folder = Scripts.Folder();
		string output = Scripts.Js("print(Vegas.Version + '|' + new Timecode(1500) + '|' + ScriptFile);", folder);
		Assert.Equal("ValvaVel host stand-in 1.0|00:00:01.500|" + Path.Combine(folder, "script.js") + "\n", output);
	}
}
