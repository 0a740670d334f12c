// Replacement of the VSA script-engine interfaces (Microsoft.Vsa): only the members that the
// script host calls. The two engines beside this file hand the work on to Jint and Roslyn VB.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Microsoft.Vsa
{
	public enum VsaItemType
	{
		Reference,
		AppGlobal,
		Code
	}

	public enum VsaItemFlag
	{
		None,
		Module,
		Class
	}

	public interface IVsaItem
	{
	}

	public interface IVsaCodeItem : IVsaItem
	{
		string SourceText { get; set; }
	}

	public interface IVsaReferenceItem : IVsaItem
	{
		string AssemblyName { get; set; }
	}

	public interface IVsaGlobalItem : IVsaItem
	{
		string TypeString { get; set; }
	}

	public interface IVsaError
	{
		int Line { get; }
		string Description { get; }
	}

	public interface IVsaItems
	{
		IVsaItem CreateItem(string name, VsaItemType itemType, VsaItemFlag itemFlag);
		void Remove(string name);
	}

	public interface IVsaSite
	{
		object GetGlobalInstance(string name);
		object GetEventSourceInstance(string itemName, string eventSourceName);
		bool OnCompilerError(IVsaError error);
	}

	public abstract class BaseVsaSite : IVsaSite
	{
		public virtual object GetGlobalInstance(string name)
		{
			return null;
		}

		public virtual object GetEventSourceInstance(string itemName, string eventSourceName)
		{
			return null;
		}

		public virtual bool OnCompilerError(IVsaError error)
		{
			return false;
		}
	}

	public interface IVsaEngine
	{
		string Name { get; set; }
		string RootMoniker { get; set; }
		string RootNamespace { get; set; }
		IVsaSite Site { get; set; }
		IVsaItems Items { get; }
		bool IsCompiled { get; }
		bool IsRunning { get; }
		Assembly Assembly { get; }
		void RevokeCache();
		void InitNew();
		void Reset();
		bool Compile();
		void Run();
		void Close();
		void SetOption(string name, object value);
	}

	/// <summary>
	/// One item of an engine: script code, an assembly reference or an application global.
	/// </summary>
	internal class VsaItem : IVsaCodeItem, IVsaReferenceItem, IVsaGlobalItem
	{
		internal string myName;
		internal VsaItemType myType;

		internal VsaItem(string name, VsaItemType type)
		{
			myName = name;
			myType = type;
		}

		public string SourceText { get; set; }
		public string AssemblyName { get; set; }
		public string TypeString { get; set; }
	}

	internal class VsaError : IVsaError
	{
		internal VsaError(int line, string description)
		{
			Line = line;
			Description = description;
		}

		public int Line { get; private set; }
		public string Description { get; private set; }
	}

	/// <summary>
	/// What both engines share: the items, the site and the compiled and running states.
	/// </summary>
	public abstract class VsaEngineBase : IVsaEngine, IVsaItems
	{
		internal List<VsaItem> myItems = new List<VsaItem>();
		protected Dictionary<string, object> myOptions = new Dictionary<string, object>();

		public string Name { get; set; }
		public string RootMoniker { get; set; }
		public string RootNamespace { get; set; }
		public IVsaSite Site { get; set; }
		public IVsaItems Items { get { return this; } }
		public bool IsCompiled { get; protected set; }
		public bool IsRunning { get; protected set; }
		public Assembly Assembly { get; protected set; }

		public void RevokeCache()
		{
			// nothing is cached between runs
		}

		public void InitNew()
		{
			if (null == Site)
				throw new InvalidOperationException("engine site not set");
			myItems.Clear();
			Reset();
		}

		public void Reset()
		{
			IsCompiled = false;
			IsRunning = false;
		}

		public void Close()
		{
			Reset();
			myItems.Clear();
			Site = null;
			Assembly = null;
		}

		public void SetOption(string name, object value)
		{
			myOptions[name] = value;
		}

		public IVsaItem CreateItem(string name, VsaItemType itemType, VsaItemFlag itemFlag)
		{
			if (null != Find(name))
				throw new ArgumentException("item '" + name + "' already exists");
			VsaItem item = new VsaItem(name, itemType);
			myItems.Add(item);
			return item;
		}

		public void Remove(string name)
		{
			myItems.Remove(Find(name));
		}

		VsaItem Find(string name)
		{
			return myItems.Find(item => item.myName == name);
		}

		internal IEnumerable<VsaItem> ItemsOf(VsaItemType type)
		{
			return myItems.FindAll(item => item.myType == type);
		}

		protected string SourceText()
		{
			string text = "";
			foreach (VsaItem item in ItemsOf(VsaItemType.Code))
				text += item.SourceText;
			return text;
		}

		/// <summary>
		/// A reference names a file of the runtime's own folder (System.dll) or a path.
		/// </summary>
		protected IEnumerable<string> ReferencePaths()
		{
			foreach (VsaItem item in ItemsOf(VsaItemType.Reference))
			{
				string path = item.AssemblyName;
				if (path.IndexOf(Path.DirectorySeparatorChar) < 0 && path.IndexOf('/') < 0)
					path = Path.Combine(RuntimeEnvironment.GetRuntimeDirectory(), path);
				yield return path;
			}
		}

		/// <summary>
		/// Reports an error to the site; the compile throws when the site does not take it.
		/// </summary>
		protected void ReportError(int line, string description)
		{
			if (!Site.OnCompilerError(new VsaError(line, description)))
				throw new Exception("Error on line " + line + ": " + description);
		}

		public abstract bool Compile();
		public abstract void Run();
	}
}
