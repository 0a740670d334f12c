/*
 * Lists the envelopes held by one envelope context, each identified by its EnvelopeType. Add binds
 * a script-built Envelope to this context after checking that its type is not already present.
 * Remove deletes by type through the envelope.
 */
namespace ValvaVel.Vegas
{
	using System;
	using System.Runtime.InteropServices;

	/// <summary>
	/// Collection of envelopes.
	/// </summary>
	[ComVisible(false)]
	public class Envelopes : BaseList
	{
		private IEnvelopeContext myContext;

		internal Envelopes (IEnvelopeContext context)
		{
			myContext = context;
		}

		internal sealed override int GetCount ()
		{
			int count = 0;
			myContext.GetCount (ref count);
			return count;
		}

		internal sealed override object GetItem (int index)
		{
			int type = 0;
			myContext.GetEnvelopeID (index, ref type);
			return new Envelope (myContext, (EnvelopeType) type);
		}

		public override int Add (object item)
		{
			Envelope env = (Envelope) item;

			EnvelopeType type = env.Type;

			if (HasEnvelope (type))
				throw new Exception ("envelope already exists");

			int index = -1;
			myContext.Add ((int) type, ref index);

			// The host reports back an index that must equal the type's integer value. Any other
			// result throws after the host call, and the caller's envelope stays unbound.
			if (index != (int) type)
				throw new Exception ("bad envelope type");

			env.SetTo (new Envelope (myContext, type));
			return env.Index;
		}

		public override void Remove (object item)
		{
			Envelope env = (Envelope) item;
			if (false == env.IsOwner (myContext))
				throw new Exception ("object not member of this collection");

			env.RemoveSelf ();
		}

		public bool HasEnvelope (EnvelopeType type)
		{
			int index = -1;
			myContext.GetIndex ((int) type, ref index);
			return (index >= 0);
		}		
	}
}
