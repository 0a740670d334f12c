namespace ValvaVel.Vegas
{
	using System;
	using System.Runtime.InteropServices;

	/// <summary>
	/// Defines an envelope element.
	/// </summary>
	[ComVisible(false)]
	public class Envelope
	{
		private IEnvelopeContext myContext;
		private EnvelopeType myType;
		/// <summary>
		/// Cached after the first access. It stays tied to the context and type the envelope had at
		/// that time.
		/// </summary>
		private EnvelopePoints myPoints = null;

		internal Envelope (IEnvelopeContext context, EnvelopeType type)
		{
			myContext = context;
			myType = type;
		}

		public Envelope (EnvelopeType type)
		{
			// A script-built envelope has no host context. Only Type, and the Name of a type the
			// host does not name, work until Envelopes.Add binds it.
			myContext = null;
			myType = type;
		}

		internal void SetTo (Envelope other)
		{
			myContext = other.myContext;
			myType = other.myType;
		}

		public bool IsValid ()
		{
			if (null == myContext)
				return false;

			return true;
		}

		internal void Validate ()
		{
			if (false == IsValid ())
				throw new Exception ("invalid envelope");
		}

		internal bool IsOwner (IEnvelopeContext context)
		{
			if (null == context)
				return false;

			if (null == myContext)
				return false;

			bool matches = false;
			myContext.IsEqual (context, ref matches);
			return matches;
		}

		internal void RemoveSelf ()
		{
			Validate ();
			myContext.Remove ((int) myType);
		}

		/// <summary>
		/// Gets the type of this envelope.
		/// </summary>

		public EnvelopeType Type {
			get {
				return myType;
			}
		}

		/// <summary>
		/// Gets the name of the envelope.
		/// </summary>

		public string Name {
			get {
				// Types 301 to 400 are named by the host. Other types use their enum name, which
				// needs no context.
				if (myType >= EnvelopeType.AutomationMin &&
					myType <= EnvelopeType.AutomationMax)
				{
					Validate ();
					string name = null;
					myContext.GetAutomationName ((int) myType, ref name);
					return name;
				}
				else
					return myType.ToString ();
			}
		}	

		/// <summary>
		/// Gets the envelope's index in the collection of envelopes associated
		/// with its parent element.
		/// </summary>

		public int Index {
			get {
				Validate ();
				int index = 0;
				myContext.GetIndex ((int) myType, ref index);
				return index;
			}
		}

		/// <summary>
		/// Gets the envelope's minimum value.
		/// </summary>
	
		public double Min {
			get {
				Validate ();
				double min = 0.0;
				myContext.GetMin ((int) myType, ref min);
				return min;
			}
		}

		/// <summary>
		/// Gets the envelope's maximum value.
		/// </summary>
	
		public double Max {
			get {
				Validate ();
				double max = 0.0;
				myContext.GetMax ((int) myType, ref max);
				return max;
			}
		}

		/// <summary>
		/// Gets the envelope's neutral point (the value the envelope has
		/// when the effect is disabled or not used).
		/// </summary>
	
		public double Neutral {
			get {
				Validate ();
				double mid = 0.0;
				myContext.GetMid ((int) myType, ref mid);
				return mid;
			}
		}

		/// <summary>
		/// Gets the the calculate value of the envelope at some time position.
		/// </summary>

		public double ValueAt (Timecode position)
		{
			Validate ();

			if (null == position)
				throw new ArgumentNullException ();

			double value = 0.0;
			myContext.GetValueAt ((int) myType, position.Nanos, ref value);
			return value;
		}

		/// <summary>
		/// Gets the collection of points that define this envelope.
		/// </summary>
	
		public EnvelopePoints Points {
			get {
				Validate ();

				if (null == myPoints)
					myPoints = new EnvelopePoints (myContext, myType);

				return myPoints;
			}
		}
	}
}
