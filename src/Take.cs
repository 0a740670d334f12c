using System;

namespace ValvaVel.Vegas
{
	/// <summary>
	/// Parameters of a take that is yet to be added to an event.
	/// </summary>
	[System.Runtime.InteropServices.ComVisibleAttribute(false)]
	internal class TakeAddParams 
	{	// Parameters for Take
		/// <summary>
		/// The pending take's settings are kept here until AddSelf turns them into a real take on
		/// an event.
		/// </summary>
		internal MediaStream stream = null;
		internal bool active = true;
		internal string name = null;
		internal TakeAddParams(MediaStream mediaStream, bool makeActive, string takeName)
		{
			stream = mediaStream;
			active = makeActive;
			name = takeName;
		}
	}

	/// <summary>
	/// Class representing take interface (IVegasTake Interface).
	/// </summary>
	[System.Runtime.InteropServices.ComVisibleAttribute(false)]
	public class Take
	{
		/// <summary>
		/// Constant used for internal purposes.
		/// </summary>
		internal const int INVALID_TAKE_ID = -1;

		private VegasCOMClass myCOM = null;
		private uint myTrackID = Track.INVALID_TRACK_ID;
		private long myEventID = TrackEvent.INVALID_EVENT_ID;
		/// <summary>
		/// For a take that exists in the host, the take ID is its index in the event.
		/// </summary>
		private int myTakeID = INVALID_TAKE_ID;

		/// <summary>
		/// Attribute of internal use, null if take is auto added.
		/// </summary>
		internal TakeAddParams addParams = null;

		/// <summary>
		/// Constructor for internal use.
		/// </summary>
		/// <param name="vegasCOM"></param>
		/// <param name="trackID"></param>
		/// <param name="eventID"></param>
		/// <param name="takeID"></param>
		internal Take(VegasCOMClass vegasCOM, uint trackID, long eventID, int takeID)
		{	// getItem()
			myCOM = vegasCOM;
			myTrackID = trackID;
			myEventID = eventID;
			myTakeID = takeID;
		}

		/// <summary>
		/// Constructor (autoAdd)
		/// </summary>
		/// <param name="mediaStream">You can create a take from an existing VideoStream or AudioStream.</param>
		/// <param name="makeActive">If true, the created take becomes the active take of the event. If false, it does not.</param>
		/// <param name="name">Name of the new take. If not specified or null, the file name of the source will be used.</param>
		public Take(MediaStream mediaStream, bool makeActive, string name)
		{	// addParam: audiostream / videostream , bool / , String
			AddInit(mediaStream, makeActive, name);
		}

		/// <summary>
		/// Constructor (autoAdd)
		/// </summary>
		/// <param name="mediaStream">You can create a take from an existing VideoStream or AudioStream.</param>
		/// <param name="makeActive">If true, the created take becomes the active take of the event. If false, it does not.</param>
		public Take(MediaStream mediaStream, bool makeActive)
		{	// addParam: audiostream / videostream , bool / , String
			AddInit(mediaStream, makeActive, null);
		}

		/// <summary>
		/// Constructor (autoAdd)
		/// </summary>
		/// <param name="mediaStream">You can create a take from an existing VideoStream or AudioStream.</param>
		public Take(MediaStream mediaStream)
		{	// addParam: audiostream / videostream , bool / , String
			AddInit(mediaStream, true, null);
		}

		/// <summary>
		/// The public constructors make a detached take with no track or event, so it is invalid
		/// until Takes.Add attaches it.
		/// </summary>
		private void AddInit(MediaStream mediaStream, bool makeActive, string name)
		{
			myCOM = Vegas.TheVegasCOM;
			myTrackID = Track.INVALID_TRACK_ID;
			myEventID = TrackEvent.INVALID_EVENT_ID;
			myTakeID = INVALID_TAKE_ID;
			addParams = new TakeAddParams(mediaStream, makeActive, name);
		}

		/// <summary>
		/// Returns a boolean value based on if the Take object is a valid take interface.
		/// </summary>
		/// <returns>(Boolean) true if valid take, else false</returns>
		public bool IsValid() { return (myTakeID != INVALID_TAKE_ID); }

		internal void Validate()
		{
			if(!IsValid()) throw new Exception("invalid Take object");
		}

		internal bool IsOwner(uint trackID, long eventID) { return (myTrackID == trackID) && (myEventID == eventID); }

		internal int AddSelf(VegasCOMClass vegasCOM, uint trackID, long eventID)
		{	//autoAdd
			// A take can be added only once; it becomes valid the moment the host assigns an
			// index.
			if(IsValid()) throw new ArgumentException("take already added");
			if(addParams == null) throw new ArgumentException("take parameters not specified");
			if(addParams.stream == null) throw new ArgumentException("media stream not specified");
			// The stream type must match the track, so an audio stream is refused on a video track
			// and the reverse.
			if(addParams.stream.MediaType != Track.GetMediaType(vegasCOM, trackID))
				throw new ArgumentException("invalid stream (bad media type)");

			vegasCOM.Event_AddTake(trackID, eventID, addParams.stream.myMediaID, addParams.stream.myStreamID,
				addParams.active, ref myTakeID);
			// The fields are bound before Name is set, because the Name setter calls Validate and
			// addresses the take by track, event and index.
			myCOM = vegasCOM;
			this.myTrackID = trackID;
			this.myEventID = eventID;
			// With no name given, the take is named after the source file, for example "intro" for
			// "intro.avi".
			if(addParams.name != null) Name = addParams.name;
			else Name = Media.GetDefaultTakeName(myCOM, addParams.stream.myMediaID);
			return myTakeID;
		}

		internal void RemoveSelf()
		{
			Validate();
			// Takes of an event are addressed by index, so other Take objects on the same event
			// may point at a different take after this.
			myCOM.Event_RemoveTake(myTrackID, myEventID, myTakeID);
			this.myTrackID = Track.INVALID_TRACK_ID;
			this.myEventID = TrackEvent.INVALID_EVENT_ID;
			this.myTakeID = INVALID_TAKE_ID;
		}

		/// <summary>
		/// Read-only property returning the take's index.
		/// </summary>
		public int Index
		{
			get {
				Validate();
				return myTakeID;
			}
		}

		/// <summary>
		/// Read-only property returning the mediaPath for which this take is based on.
		/// </summary>
		public string MediaPath
		{
			get {
				Validate();
				string val = null;
				myCOM.Take_GetMediaPath(myTrackID, myEventID, myTakeID, ref val);
				return val;
			}
		}

		/// <summary>
		/// Read/write property for take name.
		/// </summary>
		public string Name
		{
			get {
				Validate();
				string val = null;
				myCOM.Take_GetName(myTrackID, myEventID, myTakeID, ref val);
				return val;
			}
			set {
				Validate();
				myCOM.Take_SetName(myTrackID, myEventID, myTakeID, value);
			}
		}

		/// <summary>
		/// Read-only property returning the index (ID) of the media stream which the take object references.
		/// </summary>
		public int StreamIndex
		{
			get {
				Validate();
				int val = 0;
				myCOM.Take_GetStreamIndex(myTrackID, myEventID, myTakeID, ref val);
				return val;
			}
		}

		/// <summary>
		/// Read/write property returning (and setting) the offset (or start time) in the original media where the take begins.
		/// </summary>
		public Timecode Offset
		{
			get {
				Validate();
				long rawValue = 0;
				myCOM.Take_GetOffset(myTrackID, myEventID, myTakeID, ref rawValue);
				return new Timecode(myCOM, rawValue);
			}
			set {
				Validate();
				myCOM.Take_SetOffset(myTrackID, myEventID, myTakeID, value.Nanos);
			}
		}

		/// <summary>
		/// Read-only property returning the length of the take from its own offset.
		/// </summary>
		public Timecode Length
		{
			get {
				Validate();
				long rawValue = 0;
				myCOM.Take_GetLength(myTrackID, myEventID, myTakeID, ref rawValue);
				return new Timecode(myCOM, rawValue);
			}
		}

		/// <summary>
		/// Read-only property returning the length of this take from take.offset to the end of the corresponding video or audio stream.
		/// </summary>
		public Timecode AvailableLength
		{
			get {
				Validate();
				long rawValue = 0;
				myCOM.Take_GetAvailableLength(myTrackID, myEventID, myTakeID, ref rawValue);
				return new Timecode(myCOM, rawValue);
			}
		}

		/// <summary>
		/// Read only property that tells whether this take is the active take of the event.
		/// </summary>
		public bool IsActive
		{
			get {
				Validate();
				bool ret = false;
				myCOM.Take_IsActive(myTrackID, myEventID, myTakeID, ref ret);
				return ret;
			}
		}
	}
}
