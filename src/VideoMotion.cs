namespace ValvaVel.Vegas
{
	/// <summary>
	/// Class representing a video motion (IVideoMotion Interface).
	/// </summary>
	[System.Runtime.InteropServices.ComVisibleAttribute(false)]
	public class VideoMotion
	{
		private IVideoMotionContext myContext;

		/// <summary>
		/// A set bit means no scale to fit, so ScaleToFill reads as true when this bit is clear.
		/// </summary>
		private const uint VMOTION_NO_SCALE_TO_FIT = 0x00000002;

		/// <summary>
		/// Constructor for internal use.
		/// </summary>
		/// <param name="context"></param>
		internal VideoMotion(IVideoMotionContext context) { myContext = context; }

		private uint GetFlags()
		{
			uint flags = 0;
			myContext.GetFlags(ref flags);
			return flags;
		}

		/// <summary>
		/// Read-write property returning whether the scaleToFit flag is set or not.
		/// </summary>
		public bool ScaleToFill
		{
			get { 
				uint flags = GetFlags();
				return 0 == (flags & VMOTION_NO_SCALE_TO_FIT);
			}
			// The setter passes the value to SetScaleToFit, while the getter tests the inverted
			// flag.
			set { myContext.SetScaleToFit(value);}
		}

		/// <summary>
		/// Read-only property containing the list of video key frames(keyframes).
		/// </summary>
		public VideoMotionKeyframes Keyframes
		{
			// Each read builds a new keyframe list bound to the context, and only for position
			// keyframes.
			get { return new VideoMotionKeyframes(myContext, VMKeyframeType.VM_KEYFRAME_POS); }
		}
	}
}
