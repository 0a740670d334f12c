/*
 * Represents one keyframe of an effect, identified by effect context, effect id and position in
 * nanos. A script builds it from a Timecode held in addPosition. Keyframes.Add calls AddSelf,
 * which asks the host to create the keyframe at that time and then binds the object. A bound
 * keyframe addresses the host by its position, so setting Position also updates the stored
 * position once the host accepts the move.
 */
namespace ValvaVel.Vegas
{
	using System;
	using System.Runtime.InteropServices;

	[ComVisible(false)]
	public class Keyframe
	{
		internal const long INVALID_KEYFRAME_POSITION = long.MinValue;

		private IEffectContext myContext;
		private int myEffectID;
		private long myPosition;
		internal Timecode addPosition = null;

		internal Keyframe (IEffectContext context, int effectID, long position)
		{
			myContext = context;
			myEffectID = effectID;
			myPosition = position;
		}

		public Keyframe (Timecode position)
		{
			myContext = null;
			myEffectID = Effect.INVALID_EFFECT_ID;
			myPosition = INVALID_KEYFRAME_POSITION;
			addPosition = position;
		}

		public bool IsValid ()
		{
			if (Effect.INVALID_EFFECT_ID == myEffectID)
				return false;

			if (INVALID_KEYFRAME_POSITION == myPosition)
				return false;

			if (null == myContext)
				return false;

			return true;
		}

		internal void Validate ()
		{
			if (IsValid ())
				return;

			throw new Exception ("invalid keyframe");
		}

		internal bool IsOwner (IEffectContext context, int effectID)
		{
			// An unbound keyframe owns no collection, so Keyframes.Remove rejects it.
			if (false == IsValid ())
				return false;

			if (myEffectID != effectID)
				return false;

			return Effect.IsSameContext (context, myContext);
		}

		/// <summary>
		/// Get the key frame time (in the context of the project).
		/// </summary>
	
		public Timecode Position {
			get {
				Validate ();
				return new Timecode (Vegas.TheVegasCOM, myPosition);
			}
			set {
				Validate ();

				if (null == value)
					throw new ArgumentNullException ();

				int result = -1;
				myContext.SetKeyframePosition (myEffectID, myPosition, 
					value.Nanos, ref result);

				// The stored position changes only after a non-negative result, because every
				// later call looks the keyframe up by myPosition.
				if (0 > result)
					throw new ArgumentException ("failed to set key frame position");

				myPosition = value.Nanos;
			}
		}	
	
		/// <summary>
		/// Gets or sets the key frame type.
		/// </summary>

		public VideoKeyframeType Type {
			get {
				Validate ();
				int type = 0;
				myContext.GetKeyframeType (myEffectID, myPosition, ref type);
				return (VideoKeyframeType) type;
			}
			set {
				Validate ();
				myContext.SetKeyframeType (myEffectID, myPosition, (int) value);
			}
		}

		/// <summary>
		/// Sets the key frame preset.
		/// </summary>
	
		public string Preset {
			set {
				Validate ();
				myContext.SetPreset (myEffectID, myPosition, value);
			}
		}

		/// <summary>
		/// Returns the index the host reports. On a negative index it throws and leaves the object
		/// unbound.
		/// </summary>
		internal int AddSelf (IEffectContext context, int effectID)
		{
			if (null == addPosition)
				throw new ArgumentException ("unknown keyframe position");

			int index = -1;

			// add new keyframe.  return error if point already exists
			// at position.

			context.AddKeyframe (effectID, addPosition.Nanos, ref index);

			if (0 > index)
				throw new ArgumentException ("failed to add key frame");

			myContext = context;
			myEffectID = effectID;
			myPosition = addPosition.Nanos;
			return index;
		}

		internal void RemoveSelf ()
		{
			Validate ();
			int result = -1;

			myContext.RemoveKeyframe (myEffectID, myPosition, ref result);

			// After a successful removal the object keeps its context and position, so IsValid
			// still returns true.
			if (0 > result)
				throw new ArgumentException ("failed to delete key frame");
		}	
	}
}
