namespace ValvaVel.Vegas
{
	using System;
	using System.IO;
	using System.Windows.Forms;
	using System.Runtime.InteropServices;

	/// <summary>
	/// Enum used internally for the kinds of video properties
	/// </summary>
	/// <seealso cref="NativeClipObjectWrapper"/>
	[ComVisible(false)]
	enum VideoPropertiesType
	{
		None = 0,
		Project,
		Preview,
		Stream,
		Event
	};

	/// <summary>
	/// Enum used internally for the kinds of owning objects
	/// </summary>
	/// <seealso cref="NativeClipObjectWrapper"/>
	[ComVisible(false)]
	enum OwnerType
	{
		None = 0,
		Event,
		Track,
		TrackMask,
		Project,
		Surface,
		Media,
		EventFadeIn,
		EventFadeOut,
		/// <summary>
		/// Values follow declaration order from None at 0, so putting a new member in the middle
		/// shifts every later number.
		/// </summary>
		Track2To1
	};

	/// <summary>
	/// An enum for the types of video keyframes
	/// </summary>
	/// <seealso cref="NativeClipObjectWrapper"/>
	[ComVisible(false)]
	enum VMKeyframeType
	{
		VM_KEYFRAME_POS,
		VM_KEYFRAME_SHADOW,
		VM_KEYFRAME_GLOW,
		/// <summary>
		/// The count is 3 only while it stays last, after every real keyframe type.
		/// </summary>
		VM_KEYFRAME_TYPE_COUNT
	}

	/// <summary>
	/// An enum for the types of video colors in the object model.
	/// </summary>
	/// <seealso cref="NativeClipObjectWrapper"/>
	/// <seealso cref="Track.ApplyPropertiesToTrack"/>
	[ComVisible(false)]
	enum VideoColorType
	{
		Project,
		Track,
		Event,
		FadeTop,
		FadeBottom,
		ErrFill
	}

	/// <summary>
	/// The four corners of the UV surface are the indexes into the matrix
	/// </summary>
	[ComVisible(false)]
	enum VertexID
	{
		TopLeft = 0,
		TopRight,
		BottomRight,
		BottomLeft,
		/// <summary>
		/// Center is 4 and lies past the four corners 0 to 3.
		/// </summary>
		Center
	}

	/// <summary>
	/// An enum containing the different Vegas-supported plug-in types, in the object model.
	/// </summary>
	/// <seealso cref="PlugIn"/>
	/// <seealso cref="PlugInNode.Type"/>
	[ComVisible(false)]
	enum PlugInType
	{
		/// <summary>
		/// Values run in order from 0 to Video2to1 at 15, so a new member must go at the end to
		/// keep the others.
		/// </summary>
		None = 0,
		Root,
		AudioAll,
		AudioSf,
		Audio3rdParty,
		AudioAutomatable,
		AudioTrackOptimized,
		AudioPackage,
		VideoRoot,
		VideoFilter,
		VideoFilterPackage,
		VideoTransition,
		VideoTransitionPackage,
		VideoGenerator,
		VideoGeneratorPackage,
		Video2to1
	};

}
