/*
 * Lists the keyframes of one effect. Items are fetched by index and wrapped as Keyframe objects
 * keyed by their position in nanos. Add and Remove validate the collection and then pass the work
 * to Keyframe.AddSelf and Keyframe.RemoveSelf.
 */
namespace ValvaVel.Vegas
{
	using System;
	using System.Runtime.InteropServices;

	[ComVisible(false)]
	public class Keyframes : BaseList
	{
		private IEffectContext myContext;
		private int myEffectID;

		internal Keyframes (IEffectContext context, int effectID)
		{
			myContext = context;
			myEffectID = effectID;
		}

		/// <summary>
		/// An effect built from a plug-in node has no context and the invalid effect id, so its
		/// keyframe list throws on every validating call.
		/// </summary>
		internal bool IsValid ()
		{
			if (null == myContext)
				return false;

			if (Effect.INVALID_EFFECT_ID == myEffectID)
				return false;

			return true;
		}

		internal void Validate ()
		{
			if (false == IsValid ())
				throw new Exception ("invalid keyframe collection");
		}

		internal sealed override int GetCount ()
		{
			Validate ();
			int count = 0;
			myContext.GetKeyframeCount (myEffectID, ref count);
			return count;
		}

		internal sealed override object GetItem (int index)
		{
			Validate ();
			long position = Keyframe.INVALID_KEYFRAME_POSITION;
			myContext.GetKeyframePosition (myEffectID, index, ref position);
			return new Keyframe (myContext, myEffectID, position);
		}

		public override int Add (object item)
		{
			Validate ();

			if (null == item)
				throw new ArgumentNullException ();

			Keyframe frame = (Keyframe) item;

			return frame.AddSelf (myContext, myEffectID);
		}

		public override void Remove (object item)
		{
			Validate ();

			if (null == item)
				throw new ArgumentNullException ();

			Keyframe frame = (Keyframe) item;
			// Ownership needs a bound keyframe with the same effect id and a context that reports
			// the same unique id and type.
			if (false == frame.IsOwner (myContext, myEffectID))
				throw new ArgumentException (
					"key frame not member of target collection");

			frame.RemoveSelf ();
		}
	}
}
