/*
 * Lists the points of one envelope, identified by a context and an envelope type, and uses a
 * point's index as its id. Add turns a script-built EnvelopePoint into a host point and rebinds
 * the caller's object. Remove and Clear delete through the point itself, and Contains and
 * GetPointAtX look points up by time.
 */
namespace ValvaVel.Vegas
{
	using System;
	using System.Runtime.InteropServices;

	/// <summary>
	/// Collection of envelope points.
	/// </summary>
	[ComVisible(false)]
	public class EnvelopePoints : BaseList
	{
		private IEnvelopeContext myContext;
		private EnvelopeType myType;

		internal EnvelopePoints (IEnvelopeContext context, EnvelopeType type)
		{
			myContext = context;
			myType = type;
		}

		internal sealed override int GetCount ()
		{
			int count = 0;
			myContext.GetPointCount ((int) myType, ref count);
			return count;
		}

		internal sealed override object GetItem (int index)
		{
			return new EnvelopePoint (myContext, myType, index);
		}

		/// <summary>
		/// Needs an EnvelopePoint that carries addParams with a position, and returns the new
		/// point's id.
		/// </summary>
		public override int Add (object item)
		{
			EnvelopePoint point = (EnvelopePoint) item;
			if (null == point.addParams)
				throw new ArgumentException ("envelope point parameters not specified");

			if (null == point.addParams.X)
				throw new ArgumentException ("envelope point position not specified");

			long x = point.addParams.X.Nanos;
			double y = point.addParams.Y;
			int curveType = (int) point.addParams.Curve;

			// add new point

			int pointID = EnvelopePoint.INVALID_POINT_ID;
			myContext.AddPoint ((int) myType, x, y, curveType, ref pointID);

			if (EnvelopePoint.INVALID_POINT_ID == pointID)
				throw new Exception ("failed to add envelope point (point may already exist at that location");

			// return added point to caller:

			point.SetTo (new EnvelopePoint (myContext, myType, pointID));
			return pointID;
		}

		public override void Remove (object item)
		{
			EnvelopePoint point = (EnvelopePoint) item;
			if (false == point.IsOwner (myContext, myType))
				throw new Exception ("object not member of this collection");

			point.RemoveSelf ();
		}

		public override void Clear ()
		{
			// Stops at one point because RemoveSelf throws for id 0. Removing index 1 each time
			// leaves only the first point; with 4 points, index 1 is removed three times.
			while (1 < Count)
			{
				RemoveAt (1);
			}
		}

		public override bool Contains (object item)
		{
			Timecode x = null;

			if (item is EnvelopePoint)
			{
				EnvelopePoint point = (EnvelopePoint) item;

				// A bound point is matched by owner, not looked up by time, and an unbound one
				// falls back to its requested X. Any item that is neither an EnvelopePoint nor a
				// Timecode leaves x null, so GetPointAtX returns null and the result is false.
				if (point.IsValid ())
					return point.IsOwner (myContext, myType);

				if (null == point.addParams || null == point.addParams.X)
					return false;

				x = point.addParams.X;
			}
			else if (item is Timecode)
				x = (Timecode) item;

			EnvelopePoint foundPoint = GetPointAtX (x);
			return (null != foundPoint);
		}

		public EnvelopePoint GetPointAtX (Timecode x)
		{
			if (null == x)
				return null;

			int pointID = EnvelopePoint.INVALID_POINT_ID;

			myContext.ContainsPoint ((int) myType, x.Nanos, ref pointID);

			if (EnvelopePoint.INVALID_POINT_ID == pointID)
				return null;

			return new EnvelopePoint (myContext, myType, pointID);
		}
	}
}
