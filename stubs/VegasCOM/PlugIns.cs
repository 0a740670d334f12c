// Stand-in for the host application: a small registry of the stand-in's own plug-ins, one tree
// per PlugInType, the effect chains (IEffectContext) and generated media.
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValvaVel.Vegas
{
	public interface IEffectContext
	{
		void GetUniqueID(ref long uniqueID, ref int uniqueType);
		void GetEffectCount(ref int count);
		void AddEffect(int nodeType, uint nodeID, ref int index);
		void RemoveEffect(int effectID);
		void GetEffectPlugIn(int effectID, ref int nodeType, ref uint nodeID);
		void GetPrePostSwitch(int effectID, ref bool prePost);
		void SetPrePostSwitch(bool prePost, ref int effectID);
		void GetPresetCount(int effectID, ref int count);
		void GetPresetName(int effectID, int index, ref string name);
		void SetPreset(int effectID, long position, string name);
		void GetKeyframeCount(int effectID, ref int count);
		void GetKeyframePosition(int effectID, int index, ref long position);
		void AddKeyframe(int effectID, long position, ref int index);
		void SetKeyframePosition(int effectID, long position, long newPosition, ref int result);
		void GetKeyframeType(int effectID, long position, ref int type);
		void SetKeyframeType(int effectID, long position, int type);
		void RemoveKeyframe(int effectID, long position, ref int result);
	}

	[Serializable]
	internal class PlugInNodeData
	{
		internal uint ID, Parent;
		internal string Name;
		internal Guid ClassID;
		internal uint Flags;
		internal string[] Presets = new string[0];
		/// <summary>
		/// The PlugInType tree the plug-in belongs to: 2 audio FX, 9 video FX, 11 transitions,
		/// 13 generators.
		/// </summary>
		internal int Kind;
	}

	/// <summary>
	/// One chain of effects. Unique types: 1 event, 2 track, 3 media, 4 project, 5 and 6 the
	/// fade-in and fade-out transition, 7 a generator.
	/// </summary>
	internal class EffectContext : IEffectContext
	{
		List<EffectData> myEffects;
		int myKind, myUniqueType;
		long myUniqueID;

		internal EffectContext(List<EffectData> effects, int kind, long uniqueID, int uniqueType)
		{
			myEffects = effects;
			myKind = kind;
			myUniqueID = uniqueID;
			myUniqueType = uniqueType;
		}

		public void GetUniqueID(ref long uniqueID, ref int uniqueType) { uniqueID = myUniqueID; uniqueType = myUniqueType; }
		public void GetEffectCount(ref int count) { count = myEffects.Count; }

		/// <summary>
		/// Leaves the index at -1 for a node that is no effect of this chain's kind.
		/// </summary>
		public void AddEffect(int nodeType, uint nodeID, ref int index)
		{
			PlugInNodeData node = VegasCOMClass.PlugInNode(nodeType, nodeID);
			// a fade's transition chain and a generator hold one effect at most
			if (null == node || node.Kind != myKind || (myUniqueType >= 5 && myEffects.Count > 0))
				return;
			EffectData effect = new EffectData { NodeType = nodeType, NodeID = nodeID };
			effect.Keyframes.Add(new EffectKeyframeData());
			myEffects.Add(effect);
			index = myEffects.Count - 1;
		}

		EffectData Effect(int effectID) { return myEffects[effectID]; }

		PlugInNodeData Node(int effectID) { return VegasCOMClass.PlugInNode(Effect(effectID).NodeType, Effect(effectID).NodeID); }

		EffectKeyframeData Keyframe(int effectID, long position)
		{
			EffectKeyframeData keyframe = Effect(effectID).Keyframes.Find(k => k.Position == position);
			if (null == keyframe)
				throw new ArgumentException("no keyframe at that position");
			return keyframe;
		}

		public void RemoveEffect(int effectID) { myEffects.RemoveAt(effectID); }

		public void GetEffectPlugIn(int effectID, ref int nodeType, ref uint nodeID)
		{
			nodeType = Effect(effectID).NodeType;
			nodeID = Effect(effectID).NodeID;
		}

		public void GetPrePostSwitch(int effectID, ref bool prePost) { prePost = Effect(effectID).PrePost; }
		public void SetPrePostSwitch(bool prePost, ref int effectID) { Effect(effectID).PrePost = prePost; }
		public void GetPresetCount(int effectID, ref int count) { count = Node(effectID).Presets.Length; }
		public void GetPresetName(int effectID, int index, ref string name) { name = Node(effectID).Presets[index]; }

		/// <summary>
		/// Position -1 applies the preset to the whole effect.
		/// </summary>
		public void SetPreset(int effectID, long position, string name)
		{
			if (!Node(effectID).Presets.Contains(name))
				throw new ArgumentException("unknown preset");
			if (-1 == position)
			{
				Effect(effectID).Preset = name;
				foreach (EffectKeyframeData keyframe in Effect(effectID).Keyframes)
					keyframe.Preset = name;
			}
			else
				Keyframe(effectID, position).Preset = name;
		}

		public void GetKeyframeCount(int effectID, ref int count) { count = Effect(effectID).Keyframes.Count; }
		public void GetKeyframePosition(int effectID, int index, ref long position) { position = Effect(effectID).Keyframes[index].Position; }

		/// <summary>
		/// Gives a negative index where a keyframe stands at the position already.
		/// </summary>
		public void AddKeyframe(int effectID, long position, ref int index)
		{
			List<EffectKeyframeData> keyframes = Effect(effectID).Keyframes;
			if (keyframes.Exists(k => k.Position == position))
				return;
			EffectKeyframeData keyframe = new EffectKeyframeData { Position = position, Preset = Effect(effectID).Preset };
			keyframes.Add(keyframe);
			Sort(effectID);
			index = Effect(effectID).Keyframes.IndexOf(keyframe);
		}

		void Sort(int effectID) { Effect(effectID).Keyframes = Effect(effectID).Keyframes.OrderBy(k => k.Position).ToList(); }

		public void SetKeyframePosition(int effectID, long position, long newPosition, ref int result)
		{
			EffectKeyframeData keyframe = Keyframe(effectID, position);
			if (newPosition != position && Effect(effectID).Keyframes.Exists(k => k.Position == newPosition))
				return;
			keyframe.Position = newPosition;
			Sort(effectID);
			result = Effect(effectID).Keyframes.IndexOf(keyframe);
		}

		public void GetKeyframeType(int effectID, long position, ref int type) { type = Keyframe(effectID, position).Type; }
		public void SetKeyframeType(int effectID, long position, int type) { Keyframe(effectID, position).Type = type; }

		public void RemoveKeyframe(int effectID, long position, ref int result)
		{
			EffectKeyframeData keyframe = Effect(effectID).Keyframes.Find(k => k.Position == position);
			if (null != keyframe && Effect(effectID).Keyframes.Remove(keyframe))
				result = effectID;
		}
	}

	public partial class VegasCOMClass
	{
		const string GENERATOR_META_PATH = "generator://";

		static readonly PlugInNodeData[] thePlugIns =
		{
			new PlugInNodeData { Name = "Blur", Kind = 9, Flags = 0x101, Presets = new[] { "Light", "Heavy" } },
			new PlugInNodeData { Name = "Brightness and Contrast", Kind = 9, Flags = 0x101, Presets = new[] { "Brighter", "Darker" } },
			new PlugInNodeData { Name = "Sepia", Kind = 9, Flags = 0x21, Presets = new[] { "Default" } },
			new PlugInNodeData { Name = "Reverb", Kind = 2, Flags = 0x100, Presets = new[] { "Small Room", "Hall" } },
			new PlugInNodeData { Name = "Graphic EQ", Kind = 2, Flags = 0x180, Presets = new[] { "Flat", "Bass Boost" } },
			new PlugInNodeData { Name = "Cross Fade", Kind = 11, Flags = 0x1, Presets = new[] { "Default" } },
			new PlugInNodeData { Name = "Wipe", Kind = 11, Flags = 0x1, Presets = new[] { "Left to Right", "Top Down" } },
			new PlugInNodeData { Name = "Solid Color", Kind = 13, Flags = 0x1, Presets = new[] { "Black", "White" } },
			new PlugInNodeData { Name = "Checkerboard", Kind = 13, Flags = 0x81, Presets = new[] { "Default" } },
		};

		static readonly Dictionary<int, List<PlugInNodeData>> theTrees = BuildTrees();

		/// <summary>
		/// Node 0 of every tree is its root. A kind's tree holds its plug-ins as nodes 1, 2, ...;
		/// the Root tree (1) holds one read-only folder per kind, with that kind's plug-ins below.
		/// </summary>
		static Dictionary<int, List<PlugInNodeData>> BuildTrees()
		{
			Dictionary<int, string> kinds = new Dictionary<int, string> { { 9, "Video FX" }, { 2, "Audio FX" }, { 11, "Transitions" }, { 13, "Generators" } };
			Dictionary<int, List<PlugInNodeData>> trees = new Dictionary<int, List<PlugInNodeData>>();
			List<PlugInNodeData> root = new List<PlugInNodeData> { new PlugInNodeData { Name = "Plug-Ins", Flags = 0x6 } };
			trees[1] = root;
			uint folder = 0;
			foreach (KeyValuePair<int, string> kind in kinds)
			{
				uint video = 2 == kind.Key ? 0u : 1u;
				List<PlugInNodeData> tree = new List<PlugInNodeData> { new PlugInNodeData { Name = kind.Value, Flags = 0xA | video } };
				trees[kind.Key] = tree;
				root.Add(new PlugInNodeData { ID = ++folder, Name = kind.Value, Flags = 0x6 | video });
				uint index = 0;
				foreach (PlugInNodeData plugIn in thePlugIns.Where(p => p.Kind == kind.Key))
				{
					plugIn.ClassID = new Guid((int)(folder * 100 + ++index), 0x5641, 0x4C56, 0, 0, 0, 0, 0, 0, 0, 1);
					tree.Add(new PlugInNodeData { ID = index, Name = plugIn.Name, ClassID = plugIn.ClassID, Flags = plugIn.Flags, Presets = plugIn.Presets, Kind = plugIn.Kind });
					root.Add(new PlugInNodeData { ID = folder * 100 + index, Parent = folder, Name = plugIn.Name, ClassID = plugIn.ClassID, Flags = plugIn.Flags, Presets = plugIn.Presets, Kind = plugIn.Kind });
				}
			}
			return trees;
		}

		static List<PlugInNodeData> Tree(int type)
		{
			List<PlugInNodeData> tree;
			return theTrees.TryGetValue(type, out tree) ? tree : new List<PlugInNodeData> { new PlugInNodeData { Name = "Plug-Ins", Flags = 0x6 } };
		}

		internal static PlugInNodeData PlugInNode(int type, uint nodeID) { return Tree(type).Find(n => n.ID == nodeID); }

		static PlugInNodeData Node(int type, uint nodeID)
		{
			PlugInNodeData node = PlugInNode(type, nodeID);
			if (null == node)
				throw new ArgumentException("unknown plug-in node");
			return node;
		}

		static List<PlugInNodeData> Children(int type, uint nodeID) { return Tree(type).FindAll(n => n.Parent == nodeID && n.ID != nodeID); }

		public void PlugInNode_GetCount(int type, uint nodeID, ref int count) { count = Children(type, nodeID).Count; }
		public void PlugInNode_GetChildID(int type, uint nodeID, int index, ref uint childID) { childID = Children(type, nodeID)[index].ID; }
		public void PlugInNode_GetName(int type, uint nodeID, ref string name) { name = Node(type, nodeID).Name; }
		public void PlugInNode_GetFlags(int type, uint nodeID, ref uint flags) { flags = Node(type, nodeID).Flags; }
		public void PlugInNode_GetClassID(int type, uint nodeID, ref Guid classID) { classID = Node(type, nodeID).ClassID; }

		public void PlugInNode_GetChildIDByName(int type, uint nodeID, string name, ref uint childID)
		{
			PlugInNodeData child = Children(type, nodeID).Find(n => n.Name == name);
			childID = null == child ? 0 : child.ID;
		}

		public void PlugInNode_GetChildIDByClassID(int type, uint nodeID, ref Guid classID, ref uint childID)
		{
			Guid wanted = classID;
			PlugInNodeData node = Tree(type).Find(n => n.Kind != 0 && n.ClassID == wanted);
			childID = null == node ? 0 : node.ID;
		}

		/// <summary>
		/// The meta path that Media_AddToPool turns into generated media.
		/// </summary>
		public void PlugInNode_GetMetaPath(int type, uint nodeID, string presetName, ref string path)
		{
			PlugInNodeData node = Node(type, nodeID);
			if (13 == node.Kind)
				path = GENERATOR_META_PATH + node.ClassID.ToString("B") + "/" + presetName;
		}

		static MediaData GeneratedMedia(string path)
		{
			if (!path.StartsWith(GENERATOR_META_PATH))
				return null;
			string[] parts = path.Substring(GENERATOR_META_PATH.Length).Split(new[] { '/' }, 2);
			PlugInNodeData node = Tree(13).Find(n => n.ClassID.ToString("B") == parts[0]);
			if (null == node || (parts[1].Length > 0 && !node.Presets.Contains(parts[1])))
				return null;
			VideoPropertiesData video = P.Video[1];
			MediaData media = new MediaData { MetaPathType = 1, KeyString = parts[0] + "\\" + parts[1] };
			media.Streams.Add(new StreamData { MediaType = 3, Format = node.Name, Length = DEFAULT_EVENT_LENGTH, Width = video.Width, Height = video.Height, FrameRate = video.FrameRate, ColorDepth = 32 });
			media.Generator.Add(new EffectData { NodeType = 13, NodeID = node.ID, Preset = parts[1] });
			return media;
		}

		//
		// effect chains
		//

		public void Project_GetEffectContext(ref IEffectContext context) { context = new EffectContext(P.Effects, 9, 0, 4); }
		public void Track_GetEffectContext(uint trackID, ref IEffectContext context) { context = new EffectContext(T(trackID).Effects, 2 == T(trackID).MediaType ? 2 : 9, trackID, 2); }
		public void Event_GetEffectContext(uint trackID, long eventID, ref IEffectContext context) { context = new EffectContext(E(trackID, eventID).Effects, 9, eventID, 1); }
		public void Media_GetEffectContext(uint mediaID, ref IEffectContext context) { context = new EffectContext(M(mediaID).Effects, 9, mediaID, 3); }

		public void Media_GetGeneratorEffectContext(uint mediaID, ref IEffectContext context)
		{
			if (1 == M(mediaID).MetaPathType)
				context = new EffectContext(M(mediaID).Generator, 13, mediaID, 7);
		}

		/// <summary>
		/// The fade's transition chain holds at most one transition.
		/// </summary>
		public void Event_GetFadeEffectContext(uint trackID, long eventID, int ownerType, ref IEffectContext context)
		{
			context = new EffectContext(F(trackID, eventID, ownerType).Transition, 11, eventID, 7 == ownerType ? 5 : 6);
		}
	}
}
