using System;

namespace ValvaVel.Vegas
{
	/// <summary>
	/// Takes interface class to wrap IVegasTakes
	/// </summary>
	[System.Runtime.InteropServices.ComVisibleAttribute(false)]
	public class Takes : BaseList
	{	//not autoAdd
		private VegasCOMClass myCOM = null;
		private uint myTrackID = Track.INVALID_TRACK_ID;
		private long myEventID = TrackEvent.INVALID_EVENT_ID;

		/// <summary>
		/// Constructor for internal use
		/// </summary>
		/// <param name="vegasCOM"></param>
		/// <param name="trackID"></param>
		/// <param name="eventID"></param>
		internal Takes(VegasCOMClass vegasCOM, uint trackID, long eventID)
		{
			myCOM = vegasCOM;
			this.myTrackID = trackID;
			this.myEventID = eventID;
		}

		internal sealed override int GetCount()
		{
			int count = 0;
			myCOM.Event_GetTakeCount(myTrackID, myEventID, ref count);
			return count;
		}
		internal sealed override object GetItem(int index)
		{	// IEnumerable
			// A Take holds only an index, not an identity, so it follows whatever take sits at
			// that position after adds or removals.
			return new Take(myCOM, myTrackID, myEventID, index);
		}

		/// <summary>
		/// Add a take to the take list.
		/// </summary>
		/// <param name="item">Takes to be added.</param>
		/// <returns>Index of added take.</returns>
		public override int Add(object item)
		{
			Take take = (Take)item;
			// The take's own AddSelf checks that the take is new and its stream type matches, and
			// then binds it to this track and event.
			return take.AddSelf(myCOM, myTrackID, myEventID);
		}

		/// <summary>
		/// Remove/delete a take to the take list.
		/// </summary>
		/// <param name="item">Takes to be removed.</param>
		public override void Remove(object item)
		{
			Take take = (Take)item;
			// Ownership is compared by track and event only, so a detached take fails here before
			// RemoveSelf can throw.
			if(!take.IsOwner(myTrackID, myEventID)) throw new Exception("object not member of this collection");
			take.RemoveSelf();
		}
	}
}
