namespace ValvaVel.Vegas
{
	using System;
	using System.Runtime.InteropServices;

	/// <summary>
	/// Encapsulation of a single effect element.
	/// </summary>
	[ComVisible(false)]
	public class Effect
	{
		internal const int INVALID_EFFECT_ID = -1;

		private IEffectContext myContext;
		private int myEffectID;
		internal PlugInNode addPlugInNode = null;

		/// <summary>
		/// Compares host identity by unique id and type, not by object reference. Two wrappers of
		/// one host object therefore match.
		/// </summary>
		internal static bool IsSameContext (IEffectContext one, IEffectContext another)
		{
			if (null == one)
				return false;

			if (null == another)
				return false;

			long oneID = 0;
			long anotherID = 0;
			int oneType = 0;
			int anotherType = 0;

			one.GetUniqueID (ref oneID, ref oneType);
			another.GetUniqueID (ref anotherID, ref anotherType);

			if (oneID != anotherID)
				return false;

			if (oneType != anotherType)
				return false;

			return true;
		}

		internal Effect (IEffectContext context, int effectID)
		{
			myContext = context;
			myEffectID = effectID;
		}

		public Effect (PlugInNode plugIn)
		{
			myContext = null;
			// A script-built effect stays invalid until it is bound; addPlugInNode names the
			// plug-in to add.
			myEffectID = INVALID_EFFECT_ID;
			addPlugInNode = plugIn;
		}

		public bool IsValid ()
		{
			if (INVALID_EFFECT_ID == myEffectID)
				return false;

			if (null == myContext)
				return false;

			return true;
		}

		internal void Validate ()
		{
			if (IsValid ())
				return;

			throw new Exception ("invalid effect");
		}

		internal void SetTo (Effect other)
		{
			myContext = other.myContext;
			myEffectID = other.myEffectID;
		}

		internal bool IsOwner (IEffectContext context)
		{
			return IsSameContext (myContext, context);
		}

		internal void RemoveSelf ()
		{
			// No validation here; the caller is expected to have checked ownership first.
			myContext.RemoveEffect (myEffectID);
		}

		/// <summary>
		/// Gets the plug-in node associated with this effect.
		/// </summary>
	
		public PlugInNode PlugIn {
			get {
				int nodeType = 0;
				uint nodeID = 0;
				myContext.GetEffectPlugIn (myEffectID, ref nodeType, ref nodeID);
				return new PlugInNode (Vegas.TheVegasCOM, (PlugInType) nodeType,
					nodeID);
			}
		}

		/// <summary>
		/// Gets the effect description.
		/// </summary>

		public string Description {
			get {
				return PlugIn.Name;
			}
		}

		/// <summary>
		/// Gets or sets whether the effect is applied to the event before or
		/// after image placement.
		/// </summary>
	
		public bool ApplyBeforePanCrop {
			get {
				long uniqueID = 0;
				int uniqueType = 0;
				myContext.GetUniqueID (ref uniqueID, ref uniqueType);  

				// The pre/post switch applies only when the context's unique type is 1. For other
				// types the getter reports false and the setter does nothing.
				if (uniqueType == 1)
				{
				   bool prePostSwitch = false;
				    myContext.GetPrePostSwitch (myEffectID, ref prePostSwitch);
				    return prePostSwitch;
				}
				else
				    return false;
			}
			set {
				long uniqueID = 0;
				int uniqueType = 0;
				myContext.GetUniqueID (ref uniqueID, ref uniqueType);  

				if (uniqueType == 1)
					myContext.SetPrePostSwitch (value, ref myEffectID);
			}
		}

		/// <summary>
		/// Gets a collection of automation keyframes associated with this
		/// effect.
		/// </summary>
	
		public Keyframes Keyframes {
			get {
				// A new collection is built on each access; an unbound effect produces a
				// collection that throws on use.
				return new Keyframes (myContext, myEffectID);
			}
		}
	
		/// <summary>
		/// Gets the preset list for this effect.
		/// </summary>

		public EffectPresets Presets {
			get {
				return new EffectPresets (myContext, myEffectID);
			}
		}

		/// <summary>
		/// Sets the active effect preset.
		/// </summary>

		public string Preset {
			set {
				// -1 as the position sets the effect-wide preset rather than a keyframe's preset.
				myContext.SetPreset (myEffectID, -1, value);
			}
		}
	}
}
