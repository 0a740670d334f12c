namespace ValvaVel.Vegas
{
	using System;
	using System.Runtime.InteropServices;

	/// <summary>
	/// The tracks of the project, in timeline order.
	/// </summary>
	[ComVisible(false)]
	public class Tracks : BaseList
	{
		private VegasCOMClass myCOM;

		internal Tracks (VegasCOMClass vegasCOM)
		{
			myCOM = vegasCOM;
		}

		internal sealed override int GetCount ()
		{
			int count = 0;
			myCOM.Project_GetTrackCount (ref count);
			return count;
		}

		internal sealed override object GetItem (int index)
		{
			uint trackID = Track.INVALID_TRACK_ID;
			myCOM.Project_GetTrackID (index, ref trackID);
			return Track.CreateInstance (myCOM, trackID);
		}

		public override int Add (object item)
		{
			Track track = (Track) item;
			return track.AddSelf ();
		}

		public override void Remove (object item)
		{
			Track track = (Track) item;
			// A track of this project has a non-negative index in it.
			int index = -1;
			myCOM.Track_GetIndex (track.TrackID, ref index);
			if (!track.IsValid () || 0 > index)
				throw new Exception ("item not member of this collection");

			track.RemoveSelf ();
		}
	}
}
