/*
 * Exposes the named presets of one effect as a read-only list. The count comes from the effect
 * context on each query, and each item is a new EffectPreset built from the name fetched at that
 * index.
 */
namespace ValvaVel.Vegas
{
	using System;
	using System.Runtime.InteropServices;

	/// <summary>
	/// Collection of effect presets.
	/// </summary>
	[ComVisible(false)]
	public class EffectPresets : BaseList
	{
		private IEffectContext myContext;
		private int myEffectID;

		internal EffectPresets (IEffectContext context, int effectID)
		{
			myContext = context;
			myEffectID = effectID;
		}

		internal bool IsValid ()
		{
			if (null == myContext)
				return false;

			// An Effect that has not yet been added has the invalid effect id.
			if (Effect.INVALID_EFFECT_ID == myEffectID)
				return false;

			return true;
		}

		internal void Validate ()
		{
			if (false == IsValid ())
				throw new Exception ("invalid preset collection");
		}

		/// <summary>
		/// Validating here makes Count, indexing and enumeration throw for the preset list of an
		/// effect that was never added, instead of querying the host with the invalid id.
		/// </summary>
		internal sealed override int GetCount ()
		{
			Validate ();

			int count = 0;
			myContext.GetPresetCount (myEffectID, ref count);
			return count;
		}

		internal sealed override object GetItem (int index)
		{
			string name = null;

			myContext.GetPresetName (myEffectID, index, ref name);
			return new EffectPreset (myContext, myEffectID, name);
		}

		public sealed override bool IsFixedSize {
			get {
				return true;
			}
		}

		public sealed override bool IsReadOnly {
			get {
				return true;
			}
		}
	}
}
