// Replacement of the JScript VSA engine: the script is parsed and run by Jint.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Jint;
using Jint.Native;
using Jint.Runtime.Interop;
using Microsoft.Vsa;

namespace Microsoft.JScript
{
	public class ScriptStream
	{
		public static TextWriter Out = Console.Out;
	}
}

namespace Microsoft.JScript.Vsa
{
	public class VsaEngine : VsaEngineBase
	{
		// JScript's "import Some.Namespace;" statement
		static readonly Regex ImportStatement = new Regex(@"\bimport[ \t]+([A-Za-z_][\w.]*)[ \t]*;");

		Prepared<Acornima.Ast.Script> myScript;
		List<string> myImports = new List<string>();

		public override bool Compile()
		{
			myImports.Clear();
			string source = ImportStatement.Replace(SourceText(), match =>
			{
				myImports.Add(match.Groups[1].Value);
				return "";
			});
			try
			{
				myScript = Engine.PrepareScript(source);
			}
			catch (Exception ex)
			{
				// Jint wraps the parser's error in its own exception
				Acornima.ParseErrorException error = ex as Acornima.ParseErrorException ?? ex.InnerException as Acornima.ParseErrorException;
				if (null == error)
					throw;
				ReportError(error.LineNumber, error.Description);
				return false;
			}
			IsCompiled = true;
			return true;
		}

		public override void Run()
		{
			// A script that has not been compiled gives an InvalidOperationException in this stub,
			// unlike the JScript engine, which throws a VsaException.
			if (!IsCompiled)
				throw new InvalidOperationException("script not compiled");
			Assembly[] assemblies = ReferencePaths().Select(Assembly.LoadFrom).ToArray();
			Engine engine = new Engine(options =>
			{
				options.AllowClr(assemblies);
				options.CatchClrExceptions();
				options.Interop.AllowOperatorOverloading = true;
			});
			ExposeTypes(engine, assemblies, RootNamespace);
			foreach (string ns in myImports)
				ExposeTypes(engine, assemblies, ns);
			foreach (VsaItem item in ItemsOf(VsaItemType.AppGlobal))
				engine.SetValue(item.myName, Site.GetGlobalInstance(item.myName));
			object print;
			if (myOptions.TryGetValue("print", out print) && true.Equals(print))
				engine.SetValue("print", new Action<JsValue>(value => ScriptStream.Out.WriteLine(value.ToString())));
			IsRunning = true;
			engine.Execute(myScript);
		}

		/// <summary>
		/// Makes the public types of a namespace globals; a name the script already has stays.
		/// </summary>
		static void ExposeTypes(Engine engine, Assembly[] assemblies, string ns)
		{
			foreach (Assembly assembly in assemblies)
				foreach (Type type in assembly.GetExportedTypes())
					if (type.Namespace == ns && !type.IsNested && !engine.Global.HasProperty(type.Name))
						engine.SetValue(type.Name, TypeReference.CreateTypeReference(engine, type));
		}
	}
}
