using System;
using System.Collections;

namespace ValvaVel.Vegas
{
	/// <summary>
	/// Class representing a media pool, inherits IDictionary.
	/// </summary>
	[System.Runtime.InteropServices.ComVisibleAttribute(false)]
	public class MediaPool : IDictionary
	{
		private VegasCOMClass myCOM = null;
		internal MediaPool(VegasCOMClass vegasCOM) { myCOM = vegasCOM; }

		// ICollection interface:

		/// <summary>
		/// Read-only property to get the number of Media objects in the Pool.
		/// </summary>
		public int Count
		{
			get {
				int count = 0;
				myCOM.Media_GetCount(ref count);
				return count;
			}
		}

		/// <summary>
		/// Read-only property to get a boolean value indicating whether synchronized protections are present.
		/// </summary>
		public bool IsSynchronized
		{
			// No locking is done; SyncRoot simply returns this object.
			get { return false; }
		}

		/// <summary>
		/// Read-only property 
		/// </summary>
		public object SyncRoot
		{
			get { return this; }
		}

		/// <summary>
		/// Copies the collection into the array. Not supported.
		/// </summary>
		/// <param name="array">The array to accept</param>
		/// <param name="index">The starting point for elements</param>
		public void CopyTo(Array array, int index)
		{
			throw new NotSupportedException();
		}

		// IDictionary interface:

		/// <summary>
		/// Read-only property that signifies whether a collection is of fixed size
		/// </summary>
		public bool IsFixedSize
		{
			get { return false; }
		}

		/// <summary>
		/// Read-only property that signifies if the collection can be changed.
		/// </summary>
		public bool IsReadOnly
		{
			get { return false; }
		}

		/// <summary>
		/// Gets the corresponding value associated with the key or equal to using "ContainsKey" function.
		/// </summary>
		/// <param name="key">Equals the path of the Media object</param>
		/// <returns>Media object based on path as key</returns>
		public object this[object key]
		{ 
			get {
				// Keys are matched by their ToString form, so any object whose text is a path
				// works, and a null key throws.
				string path = key.ToString();
				uint mediaID = 0;
				myCOM.Media_GetMediaID(path, ref mediaID);
				// ID 0 means the path is not in the pool, so the indexer returns null instead of
				// throwing as IDictionary implementations often do.
				if(mediaID != Media.INVALID_MEDIA_ID) return new Media(myCOM, mediaID);
				return null;
			}
			// Media enters the pool only through the Media constructors, so assigning through the
			// indexer and Add are refused.
			set { throw new NotSupportedException(); }
		}

		/// <summary>
		/// Not supported. Will return a not supported exception.
		/// </summary>
		public ICollection Keys { get { throw new NotSupportedException(); } }

		/// <summary>
		/// Not supported. Will return a not supported exception.
		/// </summary>
		public ICollection Values { get { throw new NotSupportedException(); } }

		/// <summary>
		/// Not supported. Will return a not supported exception.
		/// </summary>
		/// <param name="key">an object that represents a key</param>
		/// <param name="value">an object that represents a value</param>
		public void Add(object key, object value)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Not supported. Will return a not supported exception.
		/// </summary>
		public void Clear()
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Searches for the media object with the "Media Object".FilePath (or the key) and returns true if key is found.
		/// </summary>
		/// <param name="key">a unqiue object that represents a key or path of a Media object.</param>
		/// <returns>true if a match is found. Otherwise, false if no match is found.</returns>
		public bool Contains(object key)
		{
			string path = key.ToString();
			uint mediaID = 0;
			myCOM.Media_GetMediaID(path, ref mediaID);
			if(mediaID == Media.INVALID_MEDIA_ID) return false;
			return true;
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			IMediaPoolIterator iterator = null;
			myCOM.Media_GetPoolIterator(ref iterator);
			return new MediaPoolEnumerator(iterator);
		}

		// Returns IDictionary Enumerator
		/// <summary>
		/// IEnumerable interface instanciator. Will return the enumerator.
		/// </summary>
		/// <returns> IDictionaryEnumerator: MediaPoolEnumerator </returns>
		public IDictionaryEnumerator GetEnumerator()
		{
			IMediaPoolIterator iterator = null;
			myCOM.Media_GetPoolIterator(ref iterator);
			return new MediaPoolEnumerator(iterator);
		}

		/// <summary>
		/// Searches for the media object with the "Media Object".FilePath (or the key) and removes it if found.
		/// </summary>
		/// <param name="key">a unqiue object that represents a key or path of a Media object.</param>
		public void Remove(object key)
		{
			Media media = (Media)this[key];
			if(media == null) throw new Exception("object not found");
			// Removal goes through Media.RemoveSelf, so media still in use on the timeline throws
			// rather than being removed.
			media.RemoveSelf();	
		}


		/// <summary>
		/// Search for a media object based on the file path. Similar to Vegas's Project.MediaPool.GetMediaByFilePath()
		/// </summary>
		/// <param name="path">path to media</param>
		/// <returns>A Media object with the same path. Returns null if none exist.</returns>
		public Media Find(string path)
		{
			// This is a linear scan comparing FilePath exactly, case included; the indexer asks
			// the host to do the lookup instead.
			IDictionaryEnumerator iter = GetEnumerator();
			while(iter.MoveNext()) {
				Media media = (Media)iter.Current;
				if(media.FilePath == path) return media;
			}
			return null;
		}

		/// <summary>
		/// Read-only property that gives the root MediaBin.
		/// </summary>
		public MediaBin RootMediaBin
		{
			get {
				uint binID = 0;
				myCOM.MediaBin_GetRoot(ref binID);
				return new MediaBin(myCOM, binID);
			}
		}
	}
}
