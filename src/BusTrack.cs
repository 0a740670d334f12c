namespace ValvaVel.Vegas
{
	using System;
	using System.Runtime.InteropServices;

	/// <summary>
	/// A bus of the project. ID 0 is the default (master) bus and -2 the video bus.
	/// </summary>
	[ComVisible(false)]
	public class BusTrack
	{
		private VegasCOMClass myCOM;
		private int myBusTrackID;

		internal BusTrack (VegasCOMClass vegasCOM, int busTrackID)
		{
			myCOM = vegasCOM;
			myBusTrackID = busTrackID;
		}

		/// <summary>
		/// Gives null for an ID the host does not know.
		/// </summary>
		internal static BusTrack CreateInstance (VegasCOMClass vegasCOM, int busTrackID)
		{
			BusTrack busTrack = new BusTrack (vegasCOM, busTrackID);
			if (!busTrack.IsValid ())
				return null;
			return busTrack;
		}

		public bool IsValid ()
		{
			if (null == myCOM)
				return false;
			int index = -1;
			myCOM.BusTrack_GetIndex (myBusTrackID, ref index);
			return (0 <= index);
		}

		internal void Validate ()
		{
			if (!IsValid ())
				throw new Exception ("invalid bus track");
		}

		public int ID {
			get {
				return myBusTrackID;
			}
		}
	}

	/// <summary>
	/// The bus tracks of the project (read only).
	/// </summary>
	[ComVisible(false)]
	public class BusTracks : BaseList
	{
		private VegasCOMClass myCOM;

		internal BusTracks (VegasCOMClass vegasCOM)
		{
			myCOM = vegasCOM;
		}

		internal sealed override int GetCount ()
		{
			int count = 0;
			myCOM.Project_GetBusTrackCount (ref count);
			return count;
		}

		internal sealed override object GetItem (int index)
		{
			int busTrackID = 0;
			myCOM.Project_GetBusTrackID (index, ref busTrackID);
			return BusTrack.CreateInstance (myCOM, busTrackID);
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
