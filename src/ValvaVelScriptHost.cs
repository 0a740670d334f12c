namespace ValvaVel.Vegas
{
	using System;
	using System.IO;
	using System.Windows.Forms;
	using System.Runtime.InteropServices;

	/// <summary>
	/// Motion blur filter curve types
	/// </summary>
	[ComVisible(false)]
	public enum MotionBlurType
	{
		Gaussian,
		Pyramid,
		Box,
		AsymmetricGaussian,
		AsymmetricPyramid,
		AsymmetricBox,

		/// <summary>
		/// Gaussian starts at 0, so Unknown is set to -1 to stay apart from every real curve.
		/// </summary>
		Unknown = -1
	}

	/// <summary>
	/// Types used by AudioPan for its PanLaw (behind the scenes)
	/// </summary>
	/// <seealso cref="AudioPan"/>
	[ComVisible(false)]
	public enum PanType
	{
		Add,
		ConstantPower,
		Balance,
		Notch3Db,
		Notch6Db,

		/// <summary>
		/// Unknown is 666, not -1, so a check for a negative value does not catch it.
		/// </summary>
		Unknown = 666
	}

	/// <summary>
	/// Ruler format values.  When converting from a string to this enum, make sure to exclude non-alpha-numeric characters
	/// </summary>
	[ComVisible(false)]
	public enum RulerFormat
	{
		Samples,
		Time,
		Seconds,
		TimeAndFrames,
		AbsoluteFrames,
		MeasuresAndBeats,
		SmpteNonDrop,
		Smpte30,
		SmpteDrop,
		SmpteEBU,
		SmpteFilmSync,
		Nanoseconds,
		Microseconds,
		/// <summary>
		/// Explicit 15 leaves 13 and 14 unused, so FeetAndFrames35mm is 16, AudioCDTime 17 and
		/// SmpteFilmSyncIVTC 18.
		/// </summary>
		FeetAndFrames16mm = 15,
		FeetAndFrames35mm,
		AudioCDTime,
		SmpteFilmSyncIVTC,

		Unknown = -1
	}

	/// <summary>
	/// Enum used by Event, Take, and Stream for their RenderStatus property.
	/// </summary>
	/// <seealso cref="Event.RenderStatus"/>
	/// <seealso cref="Take.RenderStatus"/>
	/// <seealso cref="Stream.RenderStatus"/>
	/// <seealso cref="Project.RenderStatus"/>
	[ComVisible(false)]
	public enum RenderStatus
	{
		/// <summary>
		/// Unknown is -1, which puts Complete at 0, Canceled at 1, Failed at 2 and Quit at 3.
		/// </summary>
		Unknown = -1,
		Complete,
		Canceled,
		Failed,
		Quit
	}

	/// <summary>
	/// The types of interlaced video field order.
	/// </summary>
	[ComVisible(false)]
	public enum VideoFieldOrder
	{
		ProgressiveScan = 0,
		UpperFieldFirst,
		LowerFieldFirst,

		Unknown = -1
	}

	/// <summary>
	/// Enum of the different Keyframe types allowed in Vegas.
	/// </summary>
	/// <seealso cref="VideoMotionVertexKeyframes.Add"/>
	/// <seealso cref="VideoMotionVertexKeyframe.Type"/>
	[ComVisible(false)]
	public enum VideoKeyframeType
	{
		Linear,
		Hold,
		Slow,
		Fast,
		Smooth,
		Sharp
	}

	[ComVisible(false)]
	public enum VideoAlphaType
	{
		/// <summary>
		/// Undefined is -1, apart from None at 0, so an unset alpha type differs from having no
		/// alpha.
		/// </summary>
		Undefined = -1,
		None = 0,
		Straight = 1,
		Premultiplied = 2,
		PremultipliedDirty = 3
	}

	[ComVisible(false)]
	public enum VideoDeinterlaceMethod
	{
		None = 0,
		BlendFields,		
		InterpolateFields		
	}

	/// <summary>
	/// Video rendering quality.
	/// </summary>
	[ComVisible(false)]
	public enum VideoRenderQuality
	{
		/// <summary>
		/// Starts at 1, so a zero value matches no quality level.
		/// </summary>
		Draft = 1,
		Preview = 2,
		Good = 3,
		Best = 4,
	}

	[ComVisible(false)]
	public enum VideoResampleMode
	{
		Smart = 0,
		Force = 1,
		Disable = 2
	}

}
