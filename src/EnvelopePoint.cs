/*
 * Represents one envelope point, which is either unbound or bound. A point built by script holds
 * only its requested X, Y and curve in addParams, with no context and an invalid id.
 * EnvelopePoints.Add sends those values to the host, and SetTo then binds the point to the
 * context, envelope type and id that came back. A bound point forwards every property read and
 * write to the host by envelope type and point id.
 */
namespace ValvaVel.Vegas
{
	using System;
	using System.Runtime.InteropServices;

	/// <summary>
	/// Encapsulation of the parameters needed to add an envelope
	/// point.
	/// </summary>
	[ComVisible(false)]
	internal class EnvelopePointAddParams
	{
		internal Timecode X = null;
		internal double Y = 0.0;
		/// <summary>
		/// Invalid means no curve was given; EnvelopePoints.Add still passes it to the host as its
		/// integer value.
		/// </summary>
		internal CurveType Curve = CurveType.Invalid;

		internal EnvelopePointAddParams (Timecode x, double y)
		{
			X = x;
			Y = y;
		}

		internal EnvelopePointAddParams (Timecode x, double y,
			CurveType curveType)
		{
			X = x;
			Y = y;
			Curve = curveType;
		}
	}

	/// <summary>
	/// Encapsulates a a single envelope point element.
	/// </summary>
	[ComVisible(false)]
	public class EnvelopePoint
	{
		internal const int INVALID_POINT_ID = -1;

		private IEnvelopeContext myContext;
		private EnvelopeType myType;
		private int myPointID;
		/// <summary>
		/// Set only by the public constructors, and kept after binding because SetTo does not clear
		/// it.
		/// </summary>
		internal EnvelopePointAddParams addParams = null;

		internal EnvelopePoint (IEnvelopeContext context, EnvelopeType type,
			int pointID)
		{
			myContext = context;
			myType = type;
			myPointID = pointID;
		}

		public EnvelopePoint (Timecode x, double y, CurveType curveType)
		{
			myContext = null;
			myType = EnvelopeType.Unknown;
			myPointID = INVALID_POINT_ID;
			addParams = new EnvelopePointAddParams (x, y, curveType);
		}

		public EnvelopePoint (Timecode x, double y)
		{
			myContext = null;
			myType = EnvelopeType.Unknown;
			myPointID = INVALID_POINT_ID;
			addParams = new EnvelopePointAddParams (x, y);
		}
	
		internal void SetTo (EnvelopePoint other)
		{
			myContext = other.myContext;
			myType = other.myType;
			myPointID = other.myPointID;
		}

		internal bool IsOwner (IEnvelopeContext context, EnvelopeType type)
		{
			if (null == context)
				return false;

			if (null == myContext)
				return false;

			if (myType != type)
				return false;

			bool matches = false;
			myContext.IsEqual (context, ref matches);
			return matches;
		}

		/// <summary>
		/// Validity rests on the id alone. RemoveSelf resets the id to the invalid value, so every
		/// property access on a removed point throws.
		/// </summary>
		public bool IsValid ()
		{
			if (myPointID == INVALID_POINT_ID)
				return false;

			return true;
		}

		internal void Validate ()
		{
			if (IsValid ())
				return;

			throw new Exception ("invalid envelope point");
		}

		internal void RemoveSelf ()
		{
			Validate ();

			// Ids double as indexes, because EnvelopePoints.GetItem builds a point from its index.
			// Id 0 is therefore the first point, which this refuses to remove before any host
			// call.
			if (0 == myPointID)
				throw new Exception ("the first envelope point can not be removed");
			else
				myContext.RemovePoint ((int) myType, myPointID);

			myType = EnvelopeType.Unknown;
			myPointID = INVALID_POINT_ID;
		}

		/// <summary>
		/// The envelope point's X location (x is time).
		/// </summary>

		public Timecode X {
			get {
				Validate ();
				long nanos = 0;
				myContext.GetPointX ((int) myType, myPointID, ref nanos);
				return new Timecode (Vegas.TheVegasCOM, nanos);
			}
			set {
				if (null == value)
					throw new ArgumentNullException ();

				Validate ();
				// The host may give the point a new id when its position moves, so the id is
				// passed by reference. It is stored only when it comes back non-negative; a
				// negative result leaves myPointID unchanged.
				int newPointID = myPointID;
				myContext.SetPointX ((int) myType, ref newPointID, value.Nanos);

				if (0 > newPointID)
					throw new Exception ("failed to set envelope point position (point already exists at that location)");

				myPointID = newPointID;
			}
		}

		/// <summary>
		/// The envelope's value at that point (y is magnitude).
		/// </summary>
	
		public double Y {
			get {
				Validate ();
				double value = 0.0;
				myContext.GetPointY ((int) myType, myPointID, ref value);
				return value;
			}
			set {
				Validate ();
				myContext.SetPointY ((int) myType, myPointID, value);
			}
		}	

		/// <summary>
		/// Returns a description of the envelope curve between this point
		/// and the following point.
		/// </summary>
	
		public CurveType Curve {
			get {
				Validate ();
				int curveType = 0;
				myContext.GetPointCurve ((int) myType, myPointID,
					ref curveType);
				return (CurveType) curveType;
			}
			set {
				Validate ();
				myContext.SetPointCurve ((int) myType, myPointID, (int) value);
			}
		}
	}
}
