using System;
using System.Runtime.InteropServices;

namespace ValvaVel.Vegas
{
	[ComVisible(false)]
	public enum AudioBusMode
	{
		/// <summary>
		/// The int values are exchanged with the host application as-is, so existing values must
		/// not be renumbered.
		/// </summary>
		Internal_00 = 0,
		Stereo = 1,
		Surround = 2,
		Internal03 = 3,
		Internal04 = 4,
		Internal05 = 5,
		Internal06 = 6,
		Undefined = 7
	}

	[ComVisible(false)]
	internal enum AudioPropertiesType
	{
		None = 0,
		Project = 1,
		Preview = 2,
		Stream = 3
	}

	[ComVisible(false)]
	public enum AudioResampleQuality
	{
		Preview = 0,
		Good = 1,
		Best = 2
	}

	[ComVisible(false)]
	public enum BeatValue
	{
		Invalid = 0,
		Whole = 1,
		Half = 2,
		/// <summary>
		/// Each value is the note's denominator, so Quarter = 4 means 1/4 of a whole note.
		/// </summary>
		Quarter = 4,
		Eighth = 8,
		Sixteenth = 16,
		ThirtySecond = 32
	}

	[ComVisible(false)]
	public enum ChannelRemapping
	{
		/// <summary>
		/// These values start at 1000, so they cannot be confused with the lower-numbered values
		/// passed through the same COM calls.
		/// </summary>
		None = 1000,
		DisableLeft = 1001,
		DisableRight = 1002,
		MuteLeft = 1003,
		MuteRight = 1004,
		Mono = 1005,
		Swap = 1006
	}

	[ComVisible(false)]
	public enum CurveType
	{
		/// <summary>
		/// Negative and positive curve shapes sit on either side of None = 0.
		/// </summary>
		Invalid = -10,
		Sharp = -4,
		Slow = -2,
		None = 0,
		Linear = 1,
		Fast = 2,
		Smooth = 4
	}

	/// <summary>
	/// Type of script engine used to compile and run a script
	/// </summary>
	[Guid("463DE36B-63D5-448f-B143-5C5CD6300758")]
	public enum EngineType
	{
		None = 0,
		VBScript = 1,
		JScript = 2
	}

	[ComVisible(false)]
	public enum EnvelopeType
	{
		Unknown = -1,
		Volume = 0,
		Pan = 1,
		BusA = 3,
		BusB = 4,
		BusC = 5,
		BusD = 6,
		BusE = 7,
		BusF = 8,
		BusG = 9,
		BusH = 10,
		BusI = 11,
		BusJ = 12,
		BusK = 13,
		BusL = 14,
		BusM = 15,
		BusN = 16,
		BusO = 17,
		BusP = 18,
		BusQ = 19,
		BusR = 20,
		BusS = 21,
		BusT = 22,
		BusU = 23,
		BusV = 24,
		BusW = 25,
		BusX = 26,
		BusY = 27,
		BusZ = 28,
		Composite = 29,
		FadeToColor = 30,
		MotionBlurLength = 32,
		VideoSupersampling = 33,
		Fade = 201,
		Velocity = 202,
		/// <summary>
		/// AutomationMin and AutomationMax bound a range of 100 automation envelope ids, 301 to 400
		/// inclusive.
		/// </summary>
		AutomationMin = 301,
		AutomationMax = 400
	}

	[ComVisible(false)]
	internal enum EventSwitch
	{
		VIDEO_MAINTAINASPECT = 0,
		VIDEO_BYPASSMOTION = 1,
		VIDEO_BYPASSEFFECTS = 2,
		VIDEO_BYPASSFADEASR = 3,
		VIDEO_TRANSITIONBTOA = 4,
		VIDEO_AUTOZOOMTOFILL = 5,
		VIDEO_RESAMPLE = 6,
		VIDEO_INTERLACEFILTER = 7,
		VIDEO_SMARTRESAMPLE = 8
	}

	/// <summary>
	/// Which edge of an event a new start and length trim (TrackEvent.AdjustStartLength).
	/// </summary>
	[ComVisible(false)]
	public enum TimeTrimBehavior
	{
		AdjustLeftEdge = 0,
		AdjustRightEdge = 1
	}

	[ComVisible(false)]
	public enum ImageFileFormat
	{
		/// <summary>
		/// Unknown makes SaveSnapshot choose the format from the file extension.
		/// </summary>
		Unknown = 0,
		PNG = 1,
		JPEG = 2
	}

	[ComVisible(false)]
	public enum LowPassFilterQuality
	{
		Preview = 0,
		Good = 1,
		Best = 2
	}

	/// <summary>
	/// Defines the type of marker.  Markers and CD markers are points on the timeline,
	/// regions and CD regions also have a length, and command markers execute an action
	/// when playback reaches their position.
	/// </summary>
	[ComVisible(false)]
	internal enum MarkerType
	{
		/// <summary>
		/// These values are cast to int for Project_GetMarkerContext, so they must match the host's
		/// marker kinds.
		/// </summary>
		Unknown = 0,
		Marker = 1,
		Region = 2,
		CDMarker = 3,
		CDRegion = 4,
		Command = 5
	}

	[ComVisible(false)]
	internal enum MediaBinType
	{
		Unknown = 0,
		Bin = 1,
		Ref = 2
	}

	[ComVisible(false)]
	public enum MediaType
	{
		Unknown = 0,
		Stream = 1,
		Audio = 2,
		Video = 3,
		Midi = 4,
		Text = 5,
		/// <summary>
		/// Max is one past the last real media type and is not a type in its own right.
		/// </summary>
		Max = 6
	}

	[ComVisible(false)]
	internal enum MetaPathType
	{
		Invalid = 0,
		Generator = 1,
		Sequence = 2
	}
}
