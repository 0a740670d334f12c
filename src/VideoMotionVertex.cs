using System;

namespace ValvaVel.Vegas
{
	/// <summary>
	/// Class representing a video motion vertex (IVideoMotionVertex Interface).
	/// </summary>
	[System.Runtime.InteropServices.ComVisibleAttribute(false)]
	public class VideoMotionVertex
	{
		/// <summary>
		/// The coordinates are stored as given, with no range check; the constructor documentation
		/// suggests roughly -1.0 to 2.0.
		/// </summary>
		internal float myX = 0.0f;
		internal float myY = 0.0f;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="x">X value (i.e. -1.0 to 2.0)</param>
		/// <param name="y">Y value (i.e. -1.0 to 2.0)</param>
		public VideoMotionVertex(float x, float y) {
			myX = x;
			myY = y;
		}

		/// <summary>
		/// Read-write property returning x value.
		/// </summary>
		public float X
		{
			get { return myX; }
			set { myX = value; }
		}

		/// <summary>
		/// Read-write property returning y value.
		/// </summary>
		public float Y
		{
			get { return myY; }
			set { myY = value; }
		}

		/// <summary>
		/// Gets the string representing the vertex.
		/// </summary>
		/// <returns>Returns a string representing the video motion vertex.</returns>
		public override String ToString() {
			// The numbers are formatted with the current culture, so the decimal separator may be
			// a comma, for example "Vertex {0,5, 1}".
			return "Vertex {" + myX + ", " + myY + "}";
		}
	}
}
