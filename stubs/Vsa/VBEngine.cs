// Replacement of the VB VSA engine: the script is compiled by Roslyn into an in-memory assembly.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.VisualBasic;
using Microsoft.Vsa;

namespace Microsoft.VisualBasic.Vsa
{
	public class VsaEngine : VsaEngineBase
	{
		const string GLOBALS_MODULE = "VsaGlobals";

		static VsaEngine()
		{
			// the script is loaded from memory, so the runtime finds its references among the
			// assemblies that Run loads
			AppDomain.CurrentDomain.AssemblyResolve += (sender, e) =>
				AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(assembly => assembly.FullName == e.Name);
		}

		public override bool Compile()
		{
			string globals = "Public Module " + GLOBALS_MODULE + "\n";
			foreach (VsaItem item in ItemsOf(VsaItemType.AppGlobal))
				globals += "Public " + item.myName + " As Global." + item.TypeString + "\n";
			globals += "End Module\n";

			List<MetadataReference> references = ReferencePaths()
				.Select(path => (MetadataReference)MetadataReference.CreateFromFile(path)).ToList();
			references.Add(MetadataReference.CreateFromFile(
				Path.Combine(RuntimeEnvironment.GetRuntimeDirectory(), "Microsoft.VisualBasic.dll")));
			VisualBasicCompilationOptions options = new VisualBasicCompilationOptions(
				OutputKind.DynamicallyLinkedLibrary,
				rootNamespace: RootNamespace,
				globalImports: GlobalImport.Parse("System", "Microsoft.VisualBasic"));
			VisualBasicCompilation compilation = VisualBasicCompilation.Create(
				"VsaScript" + Guid.NewGuid().ToString("N"),
				new[] { VisualBasicSyntaxTree.ParseText(SourceText()), VisualBasicSyntaxTree.ParseText(globals) },
				references, options);

			MemoryStream image = new MemoryStream();
			var result = compilation.Emit(image);
			if (!result.Success)
			{
				foreach (Diagnostic error in result.Diagnostics.Where(d => d.Severity == DiagnosticSeverity.Error))
					ReportError(error.Location.GetLineSpan().StartLinePosition.Line + 1, error.GetMessage());
				return false;
			}
			Assembly = Assembly.Load(image.ToArray());
			IsCompiled = true;
			return true;
		}

		public override void Run()
		{
			if (!IsCompiled)
				throw new InvalidOperationException("script not compiled");
			foreach (string path in ReferencePaths())
				Assembly.LoadFrom(path);
			Type module = Assembly.GetType(RootNamespace + "." + GLOBALS_MODULE);
			foreach (VsaItem item in ItemsOf(VsaItemType.AppGlobal))
				module.GetField(item.myName).SetValue(null, Site.GetGlobalInstance(item.myName));
			IsRunning = true;
		}
	}
}
