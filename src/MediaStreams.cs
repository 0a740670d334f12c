namespace ValvaVel.Vegas
{
	/// <summary>
	/// Interface Class for Media Streams
	/// </summary>
	[System.Runtime.InteropServices.ComVisibleAttribute(false)]
	public class MediaStreams : BaseList
	{
		private uint myMediaID;
		private VegasCOMClass myCOM = null;

		/// <summary>
		/// Constructor for internal use.
		/// </summary>
		/// <param name="vegasCOM"></param>
		/// <param name="mediaID"></param>
		internal MediaStreams(VegasCOMClass vegasCOM, uint mediaID)
		{
			myCOM = vegasCOM;
			myMediaID = mediaID;
		}

		/// <summary>
		/// Method for internal use
		/// </summary>
		/// <returns></returns>
		internal sealed override int GetCount()
		{
			int streamCount = 0;
			// MediaType.Unknown counts the streams of every type.
			myCOM.Media_GetStreamCount(myMediaID, (int)MediaType.Unknown, ref streamCount);
			return streamCount;
		}

		internal sealed override object GetItem(int index)
		{
			// Asking with Unknown lets an index run across all streams regardless of type, so the
			// indexer matches GetCount.
			return GetItemByMediaType(MediaType.Unknown, index);
		}

		/// <summary>
		/// Read-only property that indicates the list has a fixed number of elements
		/// </summary>
		public sealed override bool IsFixedSize
		{
			get { return true; }
		}

		/// <summary>
		/// Read-only property that indicates the contents of the list can not be changed
		/// </summary>
		public sealed override bool IsReadOnly
		{
			get { return true; }
		}

		/// <summary>
		/// Get one item of media stream by its media type.
		/// </summary>
		/// <param name="type">The MediaType value to identify the media stream.</param>
		/// <param name="index">An index to identify the media stream.</param>
		/// <returns>AudioStream or VideoStream object or NULL</returns>
		public MediaStream GetItemByMediaType(MediaType type, int index)
		{
			uint streamID = 0;
			int mediaType = (int)type;
			// The media type is passed by reference: it goes in as a filter and comes back as the
			// actual type of the stream found.
			myCOM.Media_GetStreamID(myMediaID, index, ref mediaType, ref streamID);
			// A stream ID of zero means nothing was found at that index, so null is returned
			// instead of throwing.
			if(streamID == MediaStream.INVALID_STREAM_ID) return null;
			if((int)MediaType.Audio == mediaType)
				return new AudioStream(myCOM, myMediaID, streamID);
			if((int)MediaType.Video == mediaType)
				return new VideoStream(myCOM, myMediaID, streamID);
			// A stream that is neither audio nor video gives null, so an index below Count can
			// still produce null.
			return null;
		}
	}
}
