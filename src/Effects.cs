using System;

namespace ValvaVel.Vegas
{
	/// <summary>
	/// Interface that represents a collection of effects.
	/// </summary>
	[System.Runtime.InteropServices.ComVisibleAttribute(false)]
	public class Effects : BaseList
	{
		private IEffectContext myContext;

		/// <summary>
		/// Constructor for internal use.
		/// </summary>
		/// <param name="context"></param>
		internal Effects(IEffectContext context) { myContext = context; }

		/// <summary>
		/// Method of internal use.
		/// </summary>
		/// <returns></returns>
		internal sealed override int GetCount()
		{
			// The count starts at zero, so if the context reports nothing the collection reads as
			// empty.
			int effectCount = 0;
			myContext.GetEffectCount(ref effectCount);
			return effectCount;
		}

		/// <summary>
		/// Internal method of use.
		/// </summary>
		/// <returns>True if collection is valid</returns>
		internal bool IsValid() 
		{ 
			if(myContext == null) return false;
			else return true;
		}

		/// <summary>
		/// Internal method of use.
		/// </summary>
		internal void Validate() 
		{
			// Only a null context is rejected; the context itself is not queried here.
			if(!IsValid()) throw new Exception("invalid effect collection");
		}

		internal sealed override object GetItem(int index)
		{
			// The Effect is bound to the context and a position, not to a snapshot, so it follows
			// whatever effect sits at that index later.
			return new Effect(myContext, index);
		}

		/// <summary>
		/// Method for adding an effect to a mediaStream.
		/// </summary>
		/// <param name="item">An Effect object to be added.</param>
		/// <returns></returns>
		public override int Add(object item)
		{
			Validate();
			Effect effect = (Effect)item;
			// Only an Effect that was built from a plug-in node can be added; an Effect read from
			// a collection carries no node and is refused.
			PlugInNode node = effect.addPlugInNode;
			if(node == null) throw new ArgumentException("unknown PlugIn for effect");

			int index = Effect.INVALID_EFFECT_ID;
			myContext.AddEffect((int)node.Type, node.NodeID, ref index);
			// The index starts invalid, so if the context leaves it untouched the add is treated as
			// a failure rather than returning a bogus position.
			if(Effect.INVALID_EFFECT_ID == index) throw new Exception("bad effect context");

			// The caller's Effect object is rebound to the new slot, so after Add it refers to the
			// live effect.
			effect.SetTo(new Effect(myContext, index));
			return index;
		}

		/// <summary>
		/// Method for removing an effect from a mediaStream.
		/// </summary>
		/// <param name="item">An Effect object to be removed</param>
		public override void Remove(object item)
		{
			Effect effect = (Effect)item;
			// Ownership is checked first, so an effect from another stream or event can never be
			// removed through this collection.
			if(!effect.IsOwner(myContext)) throw new Exception("object not member of this collection");
			effect.RemoveSelf();
		}
	}
}
