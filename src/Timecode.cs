namespace ValvaVel.Vegas
{
	using System;
	using System.Runtime.InteropServices;

	/// <summary> 
	/// Class to store a vegas timecode value
	/// </summary> 
	[ComVisible(false)]
	public class Timecode : IComparable
	{
		private VegasCOMClass myCOM;
		/// <summary>
		/// The time is held in units of 1/10000 ms (100 ns ticks), despite the field name.
		/// </summary>
		private long myNanos;

		internal Timecode (VegasCOMClass vegasCOM, long nanos)
		{
			myCOM = vegasCOM;
			myNanos = nanos;
		}

		public Timecode ()
		{
			myCOM = Vegas.TheVegasCOM;
			myNanos = 0;
		}

		public Timecode (double milliseconds)
		{
			myCOM = Vegas.TheVegasCOM;
			// Rounds half up to the nearest tick. For example 1.5 ms gives 15000; 0.00004 ms gives
			// Floor(0.9), which is 0, and -0.00016 ms gives Floor(-1.1), which is -2.
			myNanos = (long) Math.Floor (milliseconds * 10000 + 0.5);
		}

		public Timecode (string timestamp)
		{
			myCOM = Vegas.TheVegasCOM;
			FromString (timestamp);
		}

		internal long Nanos {
			get {
				return myNanos;
			}
		}

		public override string ToString ()
		{
			// RulerFormat.Unknown lets the host choose the format used for parsing and printing.
			return ToString (RulerFormat.Unknown);
		}

		public string ToString (RulerFormat format)
		{
			string text = null;

			myCOM.Project_NanoToString (myNanos, (int) format, ref text);
			return text;
		}

		public void FromString (string timestamp)
		{
			FromString (timestamp, RulerFormat.Unknown);
		}

		public void FromString (string timestamp, RulerFormat format)
		{
			myCOM.Project_StringToNano (timestamp, (int) format, ref myNanos);
		}

		public double ToMilliseconds ()
		{
			// Inverse of the millisecond constructor: 15000 ticks gives 1.5 ms.
			return myNanos * 0.0001;
		}

		public long FrameCount {
			get {
				long count = 0;
				myCOM.Project_NanoToFrameCount (myNanos, ref count);
				return count;
			}
			set {
				myCOM.Project_FrameCountToNano (value, ref myNanos);
			}
		}

		/// <summary>
		/// Determine if this object is less than some other object.
		/// </summary>

		public static bool operator < (Timecode left, Timecode right)
		{
			// The comparison operators dereference both operands, so a null Timecode throws
			// NullReferenceException.
			return (left.myNanos < right.myNanos);
		}

		/// <summary>
		/// Determine if this object is greater than some other object.
		/// </summary>

		public static bool operator > (Timecode left, Timecode right)
		{
			return (left.myNanos > right.myNanos);
		}

		/// <summary>
		/// Determine if this object is less than or equal to some other object.
		/// </summary>

		public static bool operator <= (Timecode left, Timecode right)
		{
			return (left.myNanos <= right.myNanos);
		}

		/// <summary>
		/// Determine if this object is greater than or equal to some other object.
		/// </summary>

		public static bool operator >= (Timecode left, Timecode right)
		{
			return (left.myNanos >= right.myNanos);
		}

		/// <summary>
		/// Add two time code values.
		/// </summary>

		public static Timecode operator + (Timecode left, Timecode right)
		{
			// The result is bound to the global host object, not to the operands' own host object.
			return new Timecode (Vegas.TheVegasCOM, left.myNanos + right.myNanos);
		}

		/// <summary>
		/// Subtract two time code values.
		/// </summary>

		public static Timecode operator - (Timecode left, Timecode right)
		{
			return new Timecode (Vegas.TheVegasCOM, left.myNanos - right.myNanos);
		}

		/// <summary>
		/// Increment this timecode by one frame:
		/// </summary>

		public static Timecode operator ++ (Timecode value)
		{
			// Converts one frame to ticks through the host. The step size therefore follows the
			// project frame rate.
			Timecode inc = new Timecode (Vegas.TheVegasCOM, 0);
			inc.FrameCount = 1;
			// Builds a new object instead of modifying value, so the original Timecode is left
			// unchanged.
			inc.myNanos = value.myNanos + inc.myNanos;
			return inc;
		}

		/// <summary>
		/// Decrement this timecode by one frame:
		/// </summary>

		public static Timecode operator -- (Timecode value)
		{
			Timecode inc = new Timecode (Vegas.TheVegasCOM, 0);
			inc.FrameCount = 1;
			inc.myNanos = value.myNanos - inc.myNanos;
			return inc;
		}

		public int CompareTo (object other)
		{
			// A non-Timecode argument throws InvalidCastException; a null argument throws
			// NullReferenceException.
			Timecode otherTimecode = (Timecode) other;

			if (myNanos == otherTimecode.myNanos)
				return 0;

			if (myNanos < otherTimecode.myNanos)
				return -1;

			return 1;
		}
	}
}
