/*
 * Exposes project video, preview video, project audio and ruler settings as properties that
 * forward each get or set to the shared host object and keep no values themselves. The video and
 * audio classes pass a fixed type code, so the same host calls address project defaults or preview
 * settings. Each getter seeds a local with a default, lets the host overwrite it through ref, then
 * casts it; a value the host leaves untouched comes back as that seed.
 */
namespace ValvaVel.Vegas
{
	using System;
	using System.Runtime.InteropServices;

	/// <summary>
	/// Default video properties of the project.
	/// </summary>
	[ComVisible(false)]
	public class ProjectVideoProperties
	{
		/// <summary>
		/// Selects the project defaults among the video property sets that the host calls share.
		/// </summary>
		private const int myType = (int) VideoPropertiesType.Project;
		private VegasCOMClass myCOM;

		internal ProjectVideoProperties (VegasCOMClass vegasCOM)
		{
			myCOM = vegasCOM;
		}

		public int Width {
			get {
				int width = 0;
				myCOM.VideoProperties_GetWidth (myType, ref width);
				return width;
			}
			// The value goes to the host without any check here.
			set { myCOM.VideoProperties_SetWidth (myType, value); }
		}

		public int Height {
			get {
				int height = 0;
				myCOM.VideoProperties_GetHeight (myType, ref height);
				return height;
			}
			set { myCOM.VideoProperties_SetHeight (myType, value); }
		}

		/// <summary>
		/// Frames per second; timecode frames follow it.
		/// </summary>
		public double FrameRate {
			get {
				double rate = 0;
				myCOM.VideoProperties_GetFrameRate (myType, ref rate);
				return rate;
			}
			set { myCOM.VideoProperties_SetFrameRate (myType, value); }
		}

		public double PixelAspectRatio {
			get {
				double ratio = 0;
				myCOM.VideoProperties_GetPixelAspectRatio (myType, ref ratio);
				return ratio;
			}
			set { myCOM.VideoProperties_SetPixelAspectRatio (myType, value); }
		}

		public VideoFieldOrder FieldOrder {
			get {
				// Seeded with Unknown, which the getter returns if the host writes nothing.
				int order = (int) VideoFieldOrder.Unknown;
				myCOM.VideoProperties_GetFieldOrder (myType, ref order);
				return (VideoFieldOrder) order;
			}
			// The enum is passed as its integer, so any int cast to VideoFieldOrder reaches the
			// host unchanged.
			set { myCOM.VideoProperties_SetFieldOrder (myType, (int) value); }
		}

		public MotionBlurType MotionBlurType {
			get {
				int blur = (int) MotionBlurType.Unknown;
				myCOM.VideoProperties_GetMotionBlurType (myType, ref blur);
				return (MotionBlurType) blur;
			}
			set { myCOM.VideoProperties_SetMotionBlurType (myType, (int) value); }
		}

		public VideoDeinterlaceMethod DeinterlaceMethod {
			get {
				// Seeded with 0, so an untouched value casts to the enum value 0.
				int method = 0;
				myCOM.VideoProperties_GetDeinterlaceMethod (myType, ref method);
				return (VideoDeinterlaceMethod) method;
			}
			set { myCOM.VideoProperties_SetDeinterlaceMethod (myType, (int) value); }
		}
	}

	/// <summary>
	/// Video preview properties of the project.
	/// </summary>
	[ComVisible(false)]
	public class PreviewVideoProperties
	{
		/// <summary>
		/// Uses the same calls as ProjectVideoProperties, but addressed to the preview set.
		/// </summary>
		private const int myType = (int) VideoPropertiesType.Preview;
		private VegasCOMClass myCOM;

		internal PreviewVideoProperties (VegasCOMClass vegasCOM)
		{
			myCOM = vegasCOM;
		}

		public VideoRenderQuality RenderQuality {
			get {
				int quality = 0;
				myCOM.VideoProperties_GetRenderQuality (myType, ref quality);
				return (VideoRenderQuality) quality;
			}
			set { myCOM.VideoProperties_SetRenderQuality (myType, (int) value); }
		}
	}

	/// <summary>
	/// Default audio properties of the project.
	/// </summary>
	[ComVisible(false)]
	public class ProjectAudioProperties
	{
		/// <summary>
		/// Picks the project set from the shared AudioProperties_ calls.
		/// </summary>
		private const int myType = (int) AudioPropertiesType.Project;
		private VegasCOMClass myCOM;

		internal ProjectAudioProperties (VegasCOMClass vegasCOM)
		{
			myCOM = vegasCOM;
		}

		/// <summary>
		/// Samples per second; the Samples ruler format counts in them.
		/// </summary>
		public uint SampleRate {
			get {
				uint rate = 0;
				myCOM.AudioProperties_GetSampleRate (myType, ref rate);
				return rate;
			}
			set { myCOM.AudioProperties_SetSampleRate (myType, value); }
		}

		public AudioBusMode MasterBusMode {
			get {
				// Undefined is returned if the host leaves the mode alone.
				int mode = (int) AudioBusMode.Undefined;
				myCOM.AudioProperties_GetBusMode (myType, ref mode);
				return (AudioBusMode) mode;
			}
			set { myCOM.AudioProperties_SetBusMode (myType, (int) value); }
		}

		public AudioResampleQuality ResampleQuality {
			get {
				int quality = 0;
				myCOM.AudioProperties_GetResampleQuality (myType, ref quality);
				return (AudioResampleQuality) quality;
			}
			set { myCOM.AudioProperties_SetResampleQuality (myType, (int) value); }
		}

		public LowPassFilterQuality LowPassFilterQuality {
			get {
				int quality = 0;
				myCOM.AudioProperties_GetLowPassFilterQuality (myType, ref quality);
				return (LowPassFilterQuality) quality;
			}
			set { myCOM.AudioProperties_SetLowPassFilterQuality (myType, (int) value); }
		}
	}

	/// <summary>
	/// Time and beat ruler properties of the project.
	/// </summary>
	[ComVisible(false)]
	public class RulerProperties
	{
		private VegasCOMClass myCOM;

		internal RulerProperties (VegasCOMClass vegasCOM)
		{
			myCOM = vegasCOM;
		}

		/// <summary>
		/// The format Timecode prints and parses in by default.
		/// </summary>
		public RulerFormat Format {
			get {
				int format = (int) RulerFormat.Unknown;
				// The ruler calls are project-wide and take no type code.
				myCOM.Ruler_GetFormat (ref format);
				return (RulerFormat) format;
			}
			set { myCOM.Ruler_SetFormat ((int) value); }
		}

		public BeatValue BeatValue {
			get {
				// Invalid is what a caller sees when the host writes no beat value.
				int beat = (int) BeatValue.Invalid;
				myCOM.Ruler_GetBeatValue (ref beat);
				return (BeatValue) beat;
			}
			set { myCOM.Ruler_SetBeatValue ((int) value); }
		}
	}
}
