namespace ValvaVel.Vegas
{
	using System;
	using System.Runtime.InteropServices;

	/// <summary>
	/// Defines a plug-in node (media, video, or audio).
	/// </summary>
	[ComVisible(false)]
	public class PlugInNode : BaseList
	{
		/// <summary>
		/// The host reports 0 for a lookup that finds no node.
		/// </summary>
		internal const uint INVALID_NODE_ID = 0;

		private const uint PLUGINNODE_FLAG_VIDEO = 0x00000001;
		private const uint PLUGINNODE_FLAG_CONTAINER = 0x00000002;
		private const uint PLUGINNODE_FLAG_READONLY = 0x00000004;
		private const uint PLUGINNODE_FLAG_FERTILE = 0x00000008;
		private const uint PLUGINNODE_FLAG_EXPANDED = 0x00000010;
		private const uint PLUGINNODE_FLAG_DISABLED = 0x00000020;
		private const uint PLUGINNODE_FLAG_SELECTED = 0x00000040;
		private const uint PLUGINNODE_FLAG_PACKAGE = 0x00000080;
		private const uint PLUGINNODE_FLAG_AUTOMATABLE = 0x00000100;
		private const uint PLUGINNODE_FLAG_SHORTNAME = 0x00000200;

		internal static System.Guid INVALID_PLUGIN_CLASSID;
	
		private VegasCOMClass myCOM;
		private PlugInType myType;
		private uint myNodeID;

		/// <summary>
		/// Child nodes inherit the parent's tree type, so every id is always queried within a
		/// single type tree.
		/// </summary>
		internal PlugInNode (VegasCOMClass vegasCOM, PlugInType type,
			uint nodeID)
		{
			myCOM = vegasCOM;
			myType = type;
			myNodeID = nodeID;
		}

		internal PlugInNode (VegasCOMClass vegasCOM, uint nodeID)
		{
			myCOM = vegasCOM;
			myType = PlugInType.Root;
			myNodeID = nodeID;
		}

		/// <summary>
		/// Searches from node 0 of the Root tree for the given class id. The constructor throws
		/// instead of producing a node with id 0.
		/// </summary>
		internal PlugInNode (System.Guid classID)
		{
			myCOM = Vegas.TheVegasCOM;
			myType = PlugInType.Root;
			myCOM.PlugInNode_GetChildIDByClassID ((int) myType, 0, ref classID,
				ref myNodeID);

			if (INVALID_NODE_ID == myNodeID)
				throw new Exception ("PluInNode not found");
		}

		internal sealed override int GetCount ()
		{
			int count = 0;

			myCOM.PlugInNode_GetCount ((int) myType, myNodeID, ref count);
			return count;
		}

		internal sealed override object GetItem (int index)
		{
			uint nodeID = 0;

			myCOM.PlugInNode_GetChildID ((int) myType, myNodeID, index, 
				ref nodeID);

			return new PlugInNode (myCOM, myType, nodeID);
		}

		public sealed override bool IsFixedSize {
			get {
				// True when the node cannot take new children.
				return !CanCreateSubnodes;
			}
		}
		
		internal PlugInType Type {
			get {
				return myType;
			}
		}	
	
		internal uint NodeID {
			get {
				return myNodeID;
			}
		}	

		/// <summary>
		/// Gets a child node by index.
		/// </summary>
	
		public PlugInNode GetChild (int index)
		{
			return (PlugInNode) this [index];
		}

		/// <summary>
		/// Gets a child node by its name.
		/// </summary>
	
		public PlugInNode GetChildByName (string name)
		{
			// An empty or null name returns null without calling the host.
			if (null == name || 0 == name.Length)
				return null;

			uint childID = 0;

			myCOM.PlugInNode_GetChildIDByName ((int) myType, myNodeID, name, 
				ref childID);

			if (INVALID_NODE_ID == childID)
				return null;

			return new PlugInNode (myCOM, myType, childID);
		}

		/// <summary>
		/// Gets the name of the plug-in node.
		/// </summary>

		public string Name {
			get {
				string name = null;
				myCOM.PlugInNode_GetName ((int) myType, myNodeID, ref name);
				return name;
			}
		}
		
		internal System.Guid ClassID {
			get {
				System.Guid classID = INVALID_PLUGIN_CLASSID;

				myCOM.PlugInNode_GetClassID ((int) myType, myNodeID,
					ref classID);

				return classID;
			}
		}	

		/// <summary>
		/// Gets whether or not this is a video plug-in node.
		/// </summary>
	
		public bool IsVideo {
			get {
				return (0 != (GetFlags () & PLUGINNODE_FLAG_VIDEO));
			}
		}

		/// <summary>
		/// Gets whether or not this is an audio plug-in node.
		/// </summary>
	
		public bool IsAudio {
			get {
				// This is just the negation of IsVideo. Any node without the video flag counts as
				// audio, including containers.
				return (0 == (GetFlags () & PLUGINNODE_FLAG_VIDEO));
			}
		}
		
		/// <summary>
		/// Gets whether or not this is a "container" element
		/// (e.g. a "video FX" directory).
		/// </summary>
	
		public bool IsContainer {
			get {
				return (0 != (GetFlags () & PLUGINNODE_FLAG_CONTAINER));
			}
		}
 
		/// <summary>
		/// Gets whether or not this is a "read only" element.
		/// </summary>
	
		public override bool IsReadOnly {
			get {
				return (0 != (GetFlags () & PLUGINNODE_FLAG_READONLY));
			}
		}	
	
		/// <summary>
		/// Gets whether or not this node may have child nodes added to it.
		/// </summary>

		public bool CanCreateSubnodes {
			get {
				return (0 != (GetFlags () & PLUGINNODE_FLAG_FERTILE));
			}
		}	
	
		/// <summary>
		/// Gets whether or not this node is currently disabled.
		/// </summary>
	
		public bool IsDisabled {
			get {
				return (0 != (GetFlags () & PLUGINNODE_FLAG_DISABLED));
			}
		}
					
		/// <summary>
		/// Gets whether or not this node can be packaged
		/// with Mediasafe proejcts.
		/// </summary>
	
		public bool IsPackage {
			get {
				return (0 != (GetFlags () & PLUGINNODE_FLAG_PACKAGE));
			}
		}	
	
		/// <summary>
		/// Gets whether or not this FX plug-in can be be referenced
		/// as an automatable FX.
		/// </summary>
	
		public bool IsAutomatable {
			get{
				return (0 != (GetFlags () & PLUGINNODE_FLAG_AUTOMATABLE));
			}
		}

		/// <summary>
		/// Each flag property makes a fresh host call, so flags are never cached and always reflect
		/// the host's current state.
		/// </summary>
		private uint GetFlags ()
		{
			uint flags = 0;
			myCOM.PlugInNode_GetFlags ((int) myType, myNodeID, ref flags);
			return flags;
		}

		internal string GetMetaPath (string presetName)
		{
			string path = null;

			myCOM.PlugInNode_GetMetaPath ((int) myType, myNodeID, presetName,
				ref path);

			return path;
		}
	}
}
