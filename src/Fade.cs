using System;

namespace ValvaVel.Vegas
{
	/// <summary>
	/// Represents a fade of an audio or video event (IEventFade Interface).
	/// </summary>
	[System.Runtime.InteropServices.ComVisibleAttribute(false)]
	public class Fade
	{
		private VegasCOMClass myCOM = null;
		private uint myTrackID;
		private long myEventID;
		private OwnerType myType;
		/// <summary>
		/// Loaded on first use by GetFadesCollection, and only for video events.
		/// </summary>
		private Effects myFades;


		/// <summary>
		/// Constructor of internal use.
		/// </summary>
		/// <param name="vegasCOM"></param>
		/// <param name="trackID"></param>
		/// <param name="eventID"></param>
		/// <param name="ownerType"></param>
		internal Fade(VegasCOMClass vegasCOM, uint trackID, long eventID, OwnerType ownerType)
		{
			myCOM = vegasCOM;
			this.myTrackID = trackID;
			this.myEventID = eventID;
			this.myType = ownerType;
		}

		private bool IsVideoFade()
		{
			int mediaType = 0;
			myCOM.Event_GetMediaType(myTrackID, myEventID, ref mediaType);
			return ((int)MediaType.Video == mediaType);
		}

		private Effects GetFadesCollection()
		{
			// Audio events have no transition context, so null is returned and the callers treat
			// that as no transition.
			if(!IsVideoFade()) return null;
			if(myFades == null) {
				IEffectContext context = null;
				myCOM.Event_GetFadeEffectContext(myTrackID, myEventID, (int)myType, ref context);
				myFades = new Effects(context);
			}
			return myFades;
		}

        public Timecode Length
		{
			get {
				long rawValue = 0;
				myCOM.Event_GetFadeLength(myTrackID, myEventID, (int)myType, ref rawValue);
				return new Timecode(myCOM, rawValue);
			}
			set {
				// A null Timecode is refused before its Nanos are read.
				if(null == value) throw new ArgumentNullException();
				myCOM.Event_SetFadeLength(myTrackID, myEventID, (int)myType, value.Nanos);
			}
		}

		/// <summary>
		/// Read-write property to get or set the interpolation type to used for the fade-in or fade-out curve.
		/// </summary>
		public CurveType Curve
		{
			get { return GetCurve(0); }
			set { SetCurve(value, 0); }
		}

		/// <summary>
		/// Read-write property to get or set the interpolation type to used for the reciprocal of the fade-in or fade-out curve (e.g. to make video fade on top of other layers).
		/// </summary>
		public CurveType ReciprocalCurve
		{
			get { return GetCurve(1); }
			set { SetCurve(value, 1); }
		}

		/// <summary>
		/// Argument 0 selects the main curve and 1 the reciprocal curve.
		/// </summary>
		private CurveType GetCurve(int reciprocal)
		{
			int curveType = (int)CurveType.Invalid;
			myCOM.Event_GetFadeCurve(myTrackID, myEventID, (int)myType, reciprocal, ref curveType);
			return (CurveType)curveType;
		}

		private void SetCurve(CurveType value, int reciprocal)
		{
			// Only the five listed curve types can be set; any other enum value, including one
			// cast from a number, throws before the host is called.
			switch(value) {
				case CurveType.Sharp: break;
				case CurveType.Slow: break;
				case CurveType.Linear: break;
				case CurveType.Fast: break;
				case CurveType.Smooth: break;
				default: throw new Exception("invalid curve type");
			}
			myCOM.Event_SetFadeCurve(myTrackID, myEventID, (int)myType, reciprocal, (int)value);
		}

		/// <summary>
		/// Read-write property to get or set the volume (as a multiplier) at the most-faded level (must be 0.0 to 1.0).
		/// </summary>
		public float Gain
		{
			get {
				float rawValue = 0.0f;
				myCOM.Event_GetFadeGain(myTrackID, myEventID, (int)myType, ref rawValue);
				return rawValue;
			}
			set {
				// The gain must lie from 0.0 to 1.0 inclusive, where 0.0 is full silence at the
				// most-faded point.
				if(0.0f > value || 1.0f < value) throw new ArgumentOutOfRangeException();
				myCOM.Event_SetFadeGain(myTrackID, myEventID, (int)myType, value);
			}
		}

		/// <summary>
		/// Read-write property to get or set the transition effect (video only).
		/// </summary>
		public object Transition
		{
			get 
			{
				GetFadesCollection();
				if(myFades == null) return null;
				if(myFades.Count == 0) return null;
				return myFades[0];
			}
			set 
			{
				GetFadesCollection();
				if(myFades == null) throw new Exception("only video events can have their transition set");
				// A fade holds at most one transition: the old one is removed before the new one
				// is added, and a null value only clears it.
				if(myFades.Count > 0) myFades.RemoveAt(0);
				if(value != null) myFades.Add(value);
			}
		}

		/// <summary>
		/// Method meant to remove an object reference to any video transitions.
		/// </summary>
		/// <returns>True if transition was successfully removed; false if this is an audio fade.</returns>
		public bool RemoveTransition()
		{
			GetFadesCollection();
			if(myFades == null) return false;
			if(myFades.Count == 0) return false;
			myFades.RemoveAt(0);
			return true;
		}
	}
}
