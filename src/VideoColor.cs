namespace ValvaVel.Vegas
{
	using System.Runtime.InteropServices;

	/// <summary>
	/// Defines an RGBA color (R = red, G = green, B = blue, A = alpha).
	/// </summary>
	[ComVisible(false)]
	public class VideoColor
	{
		private uint myARGB;

		internal uint MakeColor (byte r, byte g, byte b, byte a)
		{
			// Packs as 0xAARRGGBB, alpha in the top byte. For example r=0x12, g=0x34, b=0x56,
			// a=0xFF gives 0xFF123456.
			return (uint) a << 24 | (uint) r << 16 | (uint) g << 8 | b;
		}

		public VideoColor (uint argb)
		{
			myARGB = argb;
		}

		public VideoColor (byte r, byte g, byte b, byte a)
		{
			myARGB = MakeColor (r, g, b, a);
		}

		public VideoColor (byte r, byte g, byte b)
		{
			// The three-component form is always fully opaque (alpha 255).
			myARGB = MakeColor (r, g, b, 255);
		}
	

		public override string ToString ()
		{
			return "VideoColor: {R=" + R + ", G=" + G + ", B=" + B + ", A=" + A + "}";
		}

		public uint ToArgb ()
		{
			return myARGB;
		}

		/// <summary>
		/// Returns the alpha component of this color.
		/// </summary>

		public byte A
		{
			get{
				return ((byte) ((myARGB >> 24) & 255));
			}
			set {
				// Clears the alpha byte (mask 0x00FFFFFF) before OR-ing in the new value, so old
				// bits cannot survive the OR.
				myARGB &= 0x00FFFFFF;
				myARGB |= ((uint) value) << 24;
			}
		}

		/// <summary>
		/// Returns the red component of this color.
		/// </summary>

		public byte R
		{
			get {
				return ((byte) ((myARGB >> 16) & 255));
			}
			set {
				// Mask 0xFF00FFFF clears only the red byte. The same clear-then-OR pattern is used
				// for G (0xFFFF00FF) and B (0xFFFFFF00).
				myARGB &= 0xFF00FFFF;
				myARGB |= ((uint) value) << 16;
			}
		}

		/// <summary>
		/// Returns the green component of this color.
		/// </summary>

		public byte G
		{
			get {
				return ((byte) ((myARGB >> 8) & 255));
			}
			set {
				myARGB &= 0xFFFF00FF;
				myARGB |= ((uint) value) << 8;
			}
		}

		/// <summary>
		/// Returns the blue component of this color.
		/// </summary>

		public byte B
		{
			get {
				return ((byte) (myARGB & 255));
			}
			set {
				myARGB &= 0xFFFFFF00;
				myARGB |= value;
			}
		}
	}
}
