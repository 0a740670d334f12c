/*
 * Walks a BaseList by index and asks the list for its count and items on each call instead of
 * copying them, so changes to the list during enumeration show up in later steps.
 */
namespace ValvaVel.Vegas
{
        using System;
        using System.Collections;
        using System.Runtime.InteropServices;

	/// <summary>
	/// Enumerator class that can iterate contents of a collection.
	/// </summary>

	[ComVisible(false)]
	public class BaseListEnumerator : IEnumerator
	{
		private int myCurrentIndex;
		private BaseList myList = null;

		internal BaseListEnumerator (BaseList list)
		{
			myList = list;
			// Starts before the first item, so the first MoveNext moves to index 0.
			myCurrentIndex = -1;
		}

		public object Current {
			get {
				if (0 > myCurrentIndex || myList.Count <= myCurrentIndex)
					throw new InvalidOperationException ();

				return myList.GetItem (myCurrentIndex);
			}
		}

		public bool MoveNext ()
		{
			++myCurrentIndex;

			if (myCurrentIndex >= myList.Count)
				return false;
			else
				return true;
		}

		public void Reset ()
		{
			myCurrentIndex = -1;
		}
	}
}
