using System;

namespace ValvaVel.Vegas
{
	/// <summary>
	/// Base interface class for AudioStream or VideoStream.
	/// </summary>
	[System.Runtime.InteropServices.ComVisibleAttribute(false)]
	public class MediaStream 
	{
		/// <summary>
		/// Constant used for internal purposes.
		/// </summary>
		internal const uint INVALID_STREAM_ID = 0;
		/// <summary>
		/// Every stream is addressed by the pair of media ID and stream ID; neither identifies a
		/// stream alone.
		/// </summary>
		internal VegasCOMClass myCOM = null;
		internal uint myMediaID = Media.INVALID_MEDIA_ID;
		internal uint myStreamID = INVALID_STREAM_ID;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="vegasCOM"></param>
		/// <param name="mediaID"></param>
		/// <param name="streamID"></param>
		internal MediaStream(VegasCOMClass vegasCOM, uint mediaID, uint streamID)
		{
			myCOM = vegasCOM;
			myMediaID = mediaID;
			myStreamID = streamID;
		}

		/// <summary>
		/// Read-Only property to get the Media Type for a media stream.
		/// </summary>
		public MediaType MediaType
		{
			get 
			{
				// The type starts at zero, which is MediaType.Unknown, so a call that writes
				// nothing yields Unknown.
				int type = 0;
				myCOM.Stream_GetMediaType(myMediaID, myStreamID, ref type);
				return (MediaType)type;
			}
		}

		/// <summary>
		/// The timecode of the start of this stream.
		/// </summary>
		public Timecode Offset
		{
			get 
			{
				long start = 0;
				long end = 0;
				// The region call fills both ends; Offset keeps only the start and discards the
				// end.
				myCOM.Stream_GetRegion(myMediaID, myStreamID, ref start, ref end);
				return new Timecode(myCOM, start);
			}
		}

		/// <summary>
		/// The length of this stream.
		/// </summary>
		public Timecode Length
		{
			get 
			{
				long start = 0;
				long end = 0;
				// The region's end less its start: a start of 2 s and an end of 10 s give 8 s.
				myCOM.Stream_GetRegion(myMediaID, myStreamID, ref start, ref end);
				return new Timecode(myCOM, end - start);
			}
		}
	}

	/// <summary>
	/// Interface that wraps IAudioStream.
	/// </summary>
	[System.Runtime.InteropServices.ComVisibleAttribute(false)]
	public class AudioStream : MediaStream
	{
		/// <summary>
		/// constructor for internal purposes
		/// </summary>
		/// <param name="vegasCOM"></param>
		/// <param name="mediaID"></param>
		/// <param name="streamID"></param>
		internal AudioStream(VegasCOMClass vegasCOM, uint mediaID, uint streamID):base(vegasCOM, mediaID, streamID) {}

		/// <summary>
		/// Read-only property to get the sample rate for a media audio stream.
		/// </summary>
		public uint SampleRate
		{
			get 
			{
				uint sampleRate = 0;
				myCOM.Stream_GetAudioSampleRate(myMediaID, myStreamID, ref sampleRate);
				return sampleRate;
			}
		}

		/// <summary>
		/// Read-only property to get the bit depth for a media audio stream.
		/// </summary>
		public uint BitDepth
		{
			get 
			{
				uint bitDepth = 0;
				myCOM.Stream_GetAudioBitDepth(myMediaID, myStreamID, ref bitDepth);
				return bitDepth;
			}
		}

		/// <summary>
		/// Read-only property to get the number of channels for a media audio stream.
		/// </summary>
		public int Channels
		{
			get {
				int channels = 0;
				myCOM.Stream_GetAudioChannels(myMediaID, myStreamID, ref channels);
				return channels;
			}
		}

		/// <summary>
		/// Read-only property to get the media format for a media audio stream.
		/// </summary>
		public string Format
		{
			get {
				// The format starts null, so a stream with no reported format gives null rather
				// than an empty string.
				string format = null;
				myCOM.Stream_GetAudioFormat(myMediaID, myStreamID, ref format);
				return format;
			}
		}

		/// <summary>
		/// Read-only property to get the average data rate for a media audio stream.
		/// </summary>
		public long AverageDataRate
		{
			get {
				long dataRate = 0;
				myCOM.Stream_GetAudioDataRate(myMediaID, myStreamID, ref dataRate);
				return dataRate;
			}
		}
	}

	/// <summary>
	/// Interface class that wraps IVideoStream.
	/// </summary>
	[System.Runtime.InteropServices.ComVisibleAttribute(false)]
	public class VideoStream : MediaStream
	{
		/// <summary>
		/// constructor for internal purposes.
		/// </summary>
		/// <param name="vegasCOM"></param>
		/// <param name="mediaID"></param>
		/// <param name="streamID"></param>
		internal VideoStream(VegasCOMClass vegasCOM, uint mediaID, uint streamID):base(vegasCOM, mediaID, streamID) {}

		/// <summary>
		/// Read-only property to get the frame width for a media video stream.
		/// </summary>
		public int Width
		{
			get 
			{
				int width = 0;
				myCOM.Stream_GetWidth(myMediaID, myStreamID, ref width);
				return width;
			}
		}

		/// <summary>
		/// Read-only property to get the frame height for a media video stream.
		/// </summary>
		public int Height
		{
			get 
			{
				int height = 0;
				myCOM.Stream_GetHeight(myMediaID, myStreamID, ref height);
				return height;
			}
		}

		/// <summary>
		/// Read-only property to get the frame rate for a media video stream (frames per second).
		/// </summary>
		public double FrameRate
		{
			get 
			{
				double rate = 0;
				myCOM.Stream_GetFrameRate(myMediaID, myStreamID, ref rate);
				return rate;
			}
		}

		/// <summary>
		/// Read-write property to get or set the video field order for a media video stream.
		/// </summary>
		public VideoFieldOrder FieldOrder 
		{
			get 
			{
				// The field order starts at -1, which is VideoFieldOrder.Unknown, so a call that
				// writes nothing yields Unknown.
				int fieldOrder = -1;
				myCOM.Stream_GetFieldOrder(myMediaID, myStreamID, ref fieldOrder);
				return (VideoFieldOrder)fieldOrder;
			}
			set 
			{
				// The enum is passed as its integer: ProgressiveScan is 0, UpperFieldFirst is 1 and
				// LowerFieldFirst is 2.
				myCOM.Stream_SetFieldOrder(myMediaID, myStreamID, (int)value);
			}
		}

		/// <summary>
		/// Read-write property to get or set the pixel aspect ratio for a media video stream.
		/// </summary>
		public double PixelAspectRatio
		{
			get
			{
				double ratio = 0;
				myCOM.Stream_GetPixelAspectRatio(myMediaID, myStreamID, ref ratio);
				return ratio;
			}
			set 
			{
				myCOM.Stream_SetPixelAspectRatio(myMediaID, myStreamID, value);
			}
		}

		/// <summary>
		/// Read-only property to get the bit depth for a media video stream.
		/// </summary>
		public int ColorDepth
		{
			get 
			{
				int colorDepth = 0;
				myCOM.Stream_GetColorDepth(myMediaID, myStreamID, ref colorDepth);
				return colorDepth;
			}
		}

		/// <summary>
		/// Read-write property to get or set the presence and type of alpha channel for a media video stream.
		/// </summary>
		public VideoAlphaType AlphaChannel
		{
			get
			{
				// The alpha type starts at -1, which is VideoAlphaType.Undefined; None is 0.
				int alphaType = -1;
				myCOM.Stream_GetAlphaType(myMediaID, myStreamID, ref alphaType);
				return (VideoAlphaType)alphaType;
			}
			set
			{
				myCOM.Stream_SetAlphaType(myMediaID, myStreamID, (int)value);
			}
		}

		/// <summary>
		/// Read-only property to get the average data rate for a media video stream.
		/// </summary>
		public long AverageDataRate
		{
			get 
			{
				long dataRate = 0;
				myCOM.Stream_GetVideoDataRate(myMediaID, myStreamID, ref dataRate);
				return dataRate;
			}
		}

		/// <summary>
		/// Read-only property to get the media format for a media video stream.
		/// </summary>
		public string Format
		{
			get 
			{
				string format = null;
				myCOM.Stream_GetVideoFormat(myMediaID, myStreamID, ref format);
				return format;
			}
		}

		/// <summary>
		/// Read-write property to get or set the background color (i.e. color that will 
		/// be displayed anywhere this streams video is transparent) for a media video stream.
		/// </summary>
		public VideoColor BackgroundColor
		{
			get
			{
				uint rgba = 0;
				myCOM.Stream_GetVideoBackgroundColor(myMediaID, myStreamID, ref rgba);
				// The host returns the color packed into one 32-bit value, and it is unpacked by
				// the VideoColor constructor.
				return new VideoColor(rgba);
			}
			set
			{
				// The setter sends the ToArgb packing back to the host, so the getter and setter
				// must agree on the channel order.
				uint rgba = value.ToArgb();
				myCOM.Stream_SetVideoBackgroundColor(myMediaID, myStreamID, rgba);
			}
		}
	}
}
