/*
 * Wraps the host's marker lists. Each Markers list reads counts and IDs through one
 * IMarkerContext, and each Marker pairs that context with an ID. A Marker built by a public
 * constructor only holds its add parameters until Markers.Add calls AddSelf. AddSelf has the
 * context create the marker and write back its ID. Remove checks ownership before RemoveSelf
 * deletes the marker and clears the pair.
 */
namespace ValvaVel.Vegas
{
	using System;
	using System.Runtime.InteropServices;

	/// <summary>
	/// A marker, region, CD index, CD track or command marker. A region has a length; a marker's
	/// length is 0.
	/// </summary>
	[ComVisible(false)]
	public class Marker
	{
		/// <summary>
		/// ID 0 marks a marker that is in no list; IsValid tests for it and GetItem starts from it.
		/// </summary>
		internal const uint INVALID_MARKER_ID = 0;

		private IMarkerContext myContext;
		private uint myMarkerID;
		/// <summary>
		/// The add parameters, kept until Markers.Add places the marker.
		/// </summary>
		private Timecode myAddPosition;
		private Timecode myAddLength;
		private string myAddLabel;

		internal Marker (IMarkerContext context, uint markerID)
		{
			myContext = context;
			myMarkerID = markerID;
		}

		/// <summary>
		/// Leaves the marker unplaced (no context, ID 0) so that AddSelf accepts it.
		/// </summary>
		public Marker (Timecode position, Timecode length, string label)
		{
			myContext = null;
			myMarkerID = INVALID_MARKER_ID;
			myAddPosition = position;
			myAddLength = length;
			myAddLabel = label;
		}

		/// <summary>
		/// A null length is placed as 0 by AddSelf, making a marker rather than a region.
		/// </summary>
		public Marker (Timecode position, string label) : this (position, null, label) {}

		public bool IsValid ()
		{
			return (null != myContext && INVALID_MARKER_ID != myMarkerID);
		}

		internal void Validate ()
		{
			if (!IsValid ())
				throw new Exception ("invalid marker");
		}

		internal bool IsOwner (IMarkerContext context)
		{
			if (!IsValid ())
				return false;
			bool matches = false;
			// The host compares the contexts, so a different Marker object for the same list still
			// counts as owned.
			myContext.IsEqual (context, ref matches);
			return matches;
		}

		internal int AddSelf (IMarkerContext context)
		{
			if (IsValid ())
				throw new Exception ("marker already added");
			if (null == myAddPosition)
				throw new ArgumentException ("marker position not specified");
			long length = (null == myAddLength) ? 0 : myAddLength.Nanos;
			// The host writes the new ID through the ref; if it leaves 0, the Index call below
			// fails Validate and throws.
			context.AddMarker (myAddPosition.Nanos, length, myAddLabel, ref myMarkerID);
			myContext = context;
			return Index;
		}

		internal void RemoveSelf ()
		{
			Validate ();
			myContext.RemoveMarker (myMarkerID);
			myContext = null;
			// Resetting to ID 0 lets the object be added again, but only if it was built with a
			// position; one read from a list has none, and AddSelf throws.
			myMarkerID = INVALID_MARKER_ID;
		}

		/// <summary>
		/// The marker's index in its list, which is in time order.
		/// </summary>
		public int Index {
			get {
				Validate ();
				int count = 0;
				myContext.GetCount (ref count);
				// A linear scan gives -1 when the host no longer lists this ID.
				for (int index = 0; index < count; index++)
				{
					uint markerID = INVALID_MARKER_ID;
					myContext.GetMarkerID (index, ref markerID);
					if (markerID == myMarkerID)
						return index;
				}
				return -1;
			}
		}

		public Timecode Position {
			get {
				Validate ();
				long nanos = 0;
				myContext.GetPosition (myMarkerID, ref nanos);
				return new Timecode (Vegas.TheVegasCOM, nanos);
			}
		}

		public Timecode Length {
			get {
				Validate ();
				long nanos = 0;
				myContext.GetLength (myMarkerID, ref nanos);
				return new Timecode (Vegas.TheVegasCOM, nanos);
			}
		}

		public string Label {
			get {
				Validate ();
				string label = null;
				myContext.GetLabel (myMarkerID, ref label);
				return label;
			}
		}
	}

	/// <summary>
	/// The markers of one kind (markers, regions, CD indices, CD tracks or command markers).
	/// </summary>
	[ComVisible(false)]
	public class Markers : BaseList
	{
		private IMarkerContext myContext;

		internal Markers (IMarkerContext context)
		{
			myContext = context;
		}

		internal sealed override int GetCount ()
		{
			int count = 0;
			myContext.GetCount (ref count);
			return count;
		}

		internal sealed override object GetItem (int index)
		{
			uint markerID = Marker.INVALID_MARKER_ID;
			myContext.GetMarkerID (index, ref markerID);
			// Each call makes a new wrapper, so two reads of one index give distinct objects.
			return new Marker (myContext, markerID);
		}

		public override int Add (object item)
		{
			if (null == item)
				throw new ArgumentNullException ();
			Marker marker = (Marker) item;
			return marker.AddSelf (myContext);
		}

		public override void Remove (object item)
		{
			Marker marker = (Marker) item;
			if (!marker.IsOwner (myContext))
				throw new Exception ("item not member of this collection");
			marker.RemoveSelf ();
		}
	}
}
