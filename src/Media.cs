using System;
using System.IO;

namespace ValvaVel.Vegas
{
	/// <summary>
	/// Interface class representing media(file).
	/// </summary>
	[System.Runtime.InteropServices.ComVisibleAttribute(false)]
	public class Media
	{
		/// <summary>
		/// Constant of internal use.
		/// </summary>
		internal const uint INVALID_MEDIA_ID = 0;
		private VegasCOMClass myCOM = null;
		private uint myMediaID = INVALID_MEDIA_ID;

		/// <summary>
		/// Constant of internal use. 
		/// </summary>
		private const uint MEDIA_FLAG_CUSTOM_OFFSET      = 0x00000200;	// Bit 9

		/// <summary>
		/// Constructor for internal use.
		/// </summary>
		/// <param name="vegasCOM"></param>
		/// <param name="id"></param>
		internal Media(VegasCOMClass vegasCOM, uint id)
		{
			myCOM = vegasCOM;
			myMediaID = id;
		}

		/// <summary>
		/// Constructor for internal use.
		/// </summary>
		/// <param name="vegasCOM"></param>
		/// <param name="path"></param>
		internal Media(VegasCOMClass vegasCOM, string path)
		{	//autoAdd
			myCOM = vegasCOM;
			// This constructor adds the path to the pool straight away; if adding fails the ID
			// stays 0 and IsValid reports false.
			myCOM.Media_AddToPool(path, ref myMediaID);
		}

		/// <summary>
		/// Constructor 
		/// </summary>
		/// <param name="path">path to media</param>
		public Media(string path)	//autoAdd
		{
			myCOM = Vegas.TheVegasCOM;
			myCOM.Media_AddToPool(path, ref myMediaID);
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="generator">Object representing desired generator(i.e. Supernova)</param>
		/// <param name="presetName">Optional generator preset.</param>
		public Media(PlugInNode generator, string presetName)
		{
			myCOM = Vegas.TheVegasCOM;
			string metaPath = generator.GetMetaPath(presetName);
			// Generators enter the pool through a meta path built from the plug-in and preset, not
			// through a file path.
			myCOM.Media_AddToPool(metaPath, ref myMediaID);
		}

		/// <summary>
		/// Method indicating whether this object is a valid media.
		/// </summary>
		/// <returns> True if this media pointer is valid.</returns>
		public bool IsValid() { return (myMediaID != INVALID_MEDIA_ID); }
		internal void Validate()
		{
			// Validate also requires a COM reference, so a Media with no host connection is
			// rejected even if it holds an ID.
			if(myCOM == null || !IsValid())
				throw new Exception("invalid media object");
		}

		internal void RemoveSelf()
		{
			Validate();
			int refCount = 0;
			myCOM.Media_Remove(myMediaID, ref refCount);
			// The host reports how many references remain; any nonzero count throws, and the ID is
			// kept, so the object stays usable.
			if(0 < refCount) throw new Exception("failed to remove media (object in use)");
			// Clearing the ID last means every later call fails in Validate instead of touching a
			// freed pool entry.
			this.myMediaID = INVALID_MEDIA_ID;
		}

		/// <summary>
		/// Return the mediaID for this media object. (However, mediaIDs are internal numbers used by the Vegas Pro Program.)
		/// </summary>
		internal uint MediaID
		{
			get { return myMediaID; }
		}

		internal static string GetDefaultTakeName(VegasCOMClass vegasCOM, uint mediaID)
		{
			string path = null;
			vegasCOM.Media_GetFilePath(mediaID, ref path);
			// The default take name is the file name with no folder or extension, so
			// "C:\clips\intro.avi" gives "intro".
			return Path.GetFileNameWithoutExtension(path);
		}

		/// <summary>
		/// Method to determine whether a media object refers to an offline source.
		/// </summary>
		/// <returns>True if the object references an offline source. Otherwise, false.</returns>
		public bool IsOffline()
		{
			Validate();
			bool val = false;
			myCOM.Media_IsOffline(myMediaID, ref val);
			return val;
		}

		/// <summary>
		/// Read only property returning an object reference to the media object's streams.
		/// </summary>
		/// <returns>MediaStreams interface of the streams.</returns>
		public MediaStreams Streams
		{
			get {
				Validate();
				return new MediaStreams(myCOM, myMediaID);
			}
		}

		/// <summary>
		/// Read only property returning an object reference to the media object's IEffectContext.
		/// </summary>
		/// <returns>Object reference to the media object's IEffectContext.</returns>
		public Effects Effects
		{
			get {
				Validate();
				IEffectContext context = null;
				myCOM.Media_GetEffectContext(myMediaID, ref context);
				return new Effects(context);
			}
		}

		/// <summary>
		/// Read only property returning path to the media object.
		/// </summary>
		public string FilePath
		{
			get
			{
				Validate();
				string filePath = null;
				myCOM.Media_GetFilePath(myMediaID, ref filePath);
				return filePath;
			}
		}

		internal MetaPathType GetMetaPathType()
		{
			Validate();
			int type = 0;
			myCOM.Media_GetMetaPathType(myMediaID, ref type);
			return (MetaPathType)type;
		}

		/// <summary>
		/// Method to determine whether this media object is a generator.
		/// </summary>
		/// <returns>True if this media object is a generator. Otherwise, false.</returns>
		public bool IsGenerated()
		{
			return (GetMetaPathType() == MetaPathType.Generator);
		}

		/// <summary>
		/// Method to determin weghter this media object is an image sequence
		/// </summary>
		/// <returns></returns>
		public bool IsImageSequence()
		{
			return (GetMetaPathType() == MetaPathType.Sequence);
		}

		/// <summary>
		/// Read only property returning an Effect object reference to the media object's generator. If this media object is not a generator, NULL is returned. 
		/// </summary>
		public Effect Generator
		{
			get {
				Validate();
				IEffectContext context = null;
				myCOM.Media_GetGeneratorEffectContext(myMediaID, ref context);
				if(context == null) return null;
				// A generator has exactly one effect in its context, so index 0 is always the one
				// used.
				return new Effect(context, 0);
			}
		}


		/// <summary>
		/// Read only property returning generator metadata key.
		/// </summary>
		public string KeyString
		{
			get
			{
				Validate();
				string key = null;
				myCOM.Media_GetKeyString(myMediaID, ref key);
				return key;
			}
		}

		/// <summary>
		/// Read-write property determining whether a custom timecode is applied to in/out points
		/// </summary>
		/// <returns>True if this media object uses absolute timecode. Otherwise, false.</returns>
		public bool UseCustomTimecode
		{
			get 
			{
				Validate();
				uint flags = 0;
				myCOM.Media_GetFlags(myMediaID, ref flags);
				return 0 != (flags & MEDIA_FLAG_CUSTOM_OFFSET);
			}
			set 
			{
				Validate();
				// Only false is acted on: it restores the original timecode in. Setting true does
				// nothing; a custom timecode appears only by writing TimecodeIn.
				if(!value) myCOM.Media_RestoreTimecodeIn(myMediaID);
			}
		}

		/// <summary>
		/// Read-write property of media object's in point. 
		/// </summary>
		public Timecode TimecodeIn
		{
			get {
				Validate();
				long rawValue = 0;
				myCOM.Media_GetTimecodeIn(myMediaID, ref rawValue);
				return new Timecode(myCOM, rawValue);
			}
			set {
				Validate();
				// Setting TimecodeIn sends the nanosecond value to the host.
				myCOM.Media_SetTimecodeIn(myMediaID, value.Nanos);
			}
		}

		/// <summary>
		/// Read only property returning media object's out point.
		/// </summary>
		public Timecode TimecodeOut
		{
			get {
				Validate();
				long rawValue = 0;
				myCOM.Media_GetTimecodeOut(myMediaID, ref rawValue);
				return new Timecode(myCOM, rawValue);
			}
		}

		/// <summary>
		/// Read only property returning media object's length. 
		/// Note the length is derived from the maximum length of all streams contained in this media object.
		/// </summary>
		public Timecode Length
		{
			get {
				Validate();
				long length = 0;
				// The length is the longest stream, so a 10 s audio stream and a 12 s video stream
				// give 12 s. With no streams it gives zero.
				MediaStreams streams = Streams;
				int streamCount = streams.Count;
				for(int i = 0; i < streamCount; i++) {
					// GetItem can return null for a stream type other than audio or video, and
					// then this line throws.
					MediaStream stream = (MediaStream)streams[i];
					long streamLength = stream.Length.Nanos;
					if(length < streamLength) length = streamLength;
				}
				return new Timecode(myCOM, length);
			}
		}

		/// <summary>
		/// Read-write property of the timeline ruler format for this media object.
		/// </summary>
		public RulerFormat RulerFormat
		{
			get 
			{
				// RulerFormat does not call Validate, unlike its neighbours, so an invalid media
				// object is passed to the host unchecked.
				int format = -1;
				myCOM.Media_GetRulerFormat(myMediaID, ref format);
				return (RulerFormat)format;
			}
			set 
			{
				myCOM.Media_SetRulerFormat(myMediaID, (int)value);
			}
		}

		/// <summary>
		/// Read-write property returning the user-defined comment.
		/// </summary>
		public string Comment
		{
			get
			{
				Validate();
				string val = null;
				myCOM.Media_GetComment(myMediaID, ref val);
				return val;
			}
			set
			{
				Validate();
				myCOM.Media_SetComment(myMediaID, value);
			}
		}

		/// <summary>
		/// Read-write property returning the user-defined tape name.
		/// </summary>
		public string TapeName
		{
			get
			{
				Validate();
				string val = null;
				myCOM.Media_GetTapeName(myMediaID, ref val);
				return val;
			}
			set
			{
				Validate();
				myCOM.Media_SetTapeName(myMediaID, value);
			}
		}

		/// <summary>
		/// Method to find the number of streams in this media object which have the given MediaType.
		/// </summary>
		/// <param name="type">Type of media to be counted.</param>
		/// <returns>the number of streams in this media object which have the given MediaType.</returns>
		public int StreamCount(MediaType type)
		{
			Validate();
			int count = 0;
			// The type is passed as its integer; MediaStreams.GetCount passes 0 here to count
			// streams of every type.
			myCOM.Media_GetStreamCount(myMediaID, (int)type, ref count);
			return count;
		}

		/// <summary>
		/// Method to determine if this {@ Media} has at least one audio stream.
		/// </summary>
		/// <returns>True if there is at least one audio stream in this media. Otherwise, false.</returns>
		public bool HasAudio()
		{
			return 0 < StreamCount(MediaType.Audio);
		}

		/// <summary>
		/// Method to determine if this {@ Media} has at least one video stream.
		/// </summary>
		/// <returns>True if there is at least one video stream in this media. Otherwise, false.</returns>
		public bool HasVideo()
		{
			return 0 < StreamCount(MediaType.Video);
		}

		/// <summary>
		/// Read only property giving the average data rate of streams in the media.
		/// </summary>
		public long AverageDataRate
		{
			get
			{
				Validate();
				long dataRate = 0;
				myCOM.Media_GetAverageDataRate(myMediaID, ref dataRate);
				return dataRate;
			}
		}

		/// <summary>
		/// Read only property returning the number of timeline clips that refer to this media object.
		/// </summary>
		public int UseCount
		{
			get {
				Validate();
				int refCount = 0;
				myCOM.Media_GetUseCount(myMediaID, ref refCount);
				return refCount;
			}
		}
	}
}
