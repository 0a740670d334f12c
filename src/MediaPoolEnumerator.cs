using System;
using System.Collections;

namespace ValvaVel.Vegas
{
	/// <summary>
	/// Class representing a media pool enumerator, inherits IDictionaryEnumerator.
	/// </summary>
	[System.Runtime.InteropServices.ComVisibleAttribute(false)]
	public class MediaPoolEnumerator : IDictionaryEnumerator
	{
		/// <summary>
		/// The state is -1 before the first item, 0 while positioned on an item, and 1 once the
		/// iterator is finished.
		/// </summary>
		private int myCurState;
		private IMediaPoolIterator myIterator = null;
		internal MediaPoolEnumerator(IMediaPoolIterator iterator) { myIterator = iterator; myCurState = -1; }

		// only for ICollection containing media objects
		/// <summary>
		/// Read only property. Gets the current element in the collection.
		/// </summary>
		public object Current
		{
			get {
				if(myCurState != 0) throw new InvalidOperationException();
				uint mediaID = 0;
				myIterator.GetCurrent(ref mediaID);
				return new Media(Vegas.TheVegasCOM, mediaID);
			}
		}

		//should only be used by IEnumerable
		/// <summary>
		/// Advances enumerator to next element of the collection. Returns true if successful
		/// </summary>
		/// <returns>True if the enumerator was successfully advanced to the next element; false if the enumerator has passed the end of the collection</returns>
		public bool MoveNext()
		{
			// The first MoveNext does not advance the host iterator; it takes the position the
			// iterator already holds, which is media ID 0 for an empty pool.
			if(myCurState < 0) { uint mediaID = 0; myIterator.GetCurrent(ref mediaID); myCurState = (Media.INVALID_MEDIA_ID == mediaID) ? 1 : 0; return 0 == myCurState; }
			if(myCurState > 0) return false;
			bool finished = false;
			myIterator.MoveNext(ref finished);
			// After the end is reached the state stays at 1, so later MoveNext calls return false
			// without calling the host.
			if(finished) { myCurState = 1; return false; }
			return true;
		}

		/// <summary>
		/// Resets collection to the original copy/sets enumerator before the first element
		/// </summary>
		public void Reset()
		{
			myIterator.Reset();
			// Reset rewinds the host iterator as well, so the next MoveNext again takes the first
			// position without advancing.
			myCurState = -1;
		}


		// only for IDictionary containing media objects
		public DictionaryEntry Entry
		{
			get {
				Media media = (Media)Current;
				// Each call to Current builds a new Media, so Entry, Key and Value return distinct
				// objects for the same pool item.
				return new DictionaryEntry(media.FilePath, media);
			}
		}
		//should only be used by IDictionary
		public object Key
		{
			get {
				Media media = (Media)Current;
				return media.FilePath;
			}
		}
		//should only be used by IDictionary
		public object Value
		{
			get { return Current; }
		}
	}
}
