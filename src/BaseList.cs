namespace ValvaVel.Vegas
{
	using System;
	using System.Collections;
	using System.Runtime.InteropServices;

	/// <summary>
	/// Internal base class for all collection containers.
	/// </summary>
	[ComVisible(false)]
	public abstract class BaseList : IList
	{
		//
		// abstractly defined elsewhere
		//

		internal abstract int GetCount ();
		/// <summary>
		/// Subclasses may assume 0 &lt;= index &lt; GetCount(). The indexer checks the lower and
		/// upper bounds before calling; the enumerator checks index &lt; Count.
		/// </summary>
		internal abstract object GetItem (int index);
	
		//
		// implemenation
		//

		internal BaseList ()
		{
		}

		/// <summary>
		/// Gets the number of items containined in the collection.
		/// </summary>

		public int Count{
			get {
				return GetCount ();
			}
		}

		/// <summary>
		/// Returns whether or not this collection is synchronized (thread-safe).
		/// </summary>

		public bool IsSynchronized {
			get {
				// No locking is done here. Callers that lock SyncRoot lock on this list object.
				return false;
			}
		}

		/// <summary>
		/// Returns an object that can be used to synchronize
		/// access to this collection.
		/// </summary>

		public object SyncRoot {
			get {
				return this;
			}
		}

		/// <summary>
		/// Copies the contents of this collection into a specific
		/// arraym, starting at a specific target index.
		/// </summary>

		public void CopyTo (System.Array array, int index)
		{
			if (null == array)
				throw new ArgumentNullException ();

			if (0 > index)
				throw new ArgumentOutOfRangeException ();

			if (1 != array.Rank)
				throw new ArgumentException ("cannot copy collection to a multi-dimensional array");

			int arrayCount = array.Length;

			if (arrayCount <= index)
				throw new ArgumentException ("start index too large");

			// Checks the whole collection fits before anything is written, so a failing call
			// leaves the array untouched.
			if (GetCount () > arrayCount - index)
				throw new ArgumentException ("array too small");

			foreach (object item in this)
			{
				// Guards against the count growing between the size check and the enumeration,
				// since each count and item is read from the host on demand.
				if (index >= arrayCount)
					break;

				array.SetValue (item, index++);
			}
		}

		/// <summary>
		/// Gets an enumerator that can iterate through the
		/// contents of this collection.
		/// </summary>

		public IEnumerator GetEnumerator ()
		{
			return new BaseListEnumerator (this);
		}	

		/// <summary>
		/// Returns whether or not this is a "fixed size" collection
		/// (IList interface).
		/// </summary>

		public virtual bool IsFixedSize {
			get {
				return false;
			}
		}	

		/// <summary>
		/// Returns whether or not this collection is "read only"
		/// (IList interface).
		/// </summary>

		public virtual bool IsReadOnly {
			get {
				return false;
			}
		}	

		/// <summary>
		/// Gets an item from thiss collection by its numeric index
		/// (0, 1, 2, ...).
		/// </summary>

		public object this [int index] {
			get {
				if (0 > index)
					throw new ArgumentOutOfRangeException ();

				if (GetCount () <= index)
					throw new ArgumentOutOfRangeException ();
		
				return GetItem (index);
			}
			set {
				// Setting by index is routed to Insert, so it throws unless a subclass overrides
				// Insert.
				Insert (index, value);
			}
		}

		/// <summary>
		/// Adds something to the collection.
		/// </summary>

		public virtual int Add (object item)
		{
			throw new NotSupportedException ();
		}

		/// <summary>
		/// Removes all contents from the collection.
		/// </summary>
	
		public virtual void Clear ()
		{
			// Re-reads Count each pass and always removes index 0. This relies on RemoveAt
			// shifting later items down.
			while (0 < Count)
			{
				RemoveAt (0);
			}
		}

		/// <summary>
		/// Determine if a specific object is a member the collection.
		/// </summary>

		public virtual bool Contains (object item)
		{
			return (0 <= IndexOf (item));
		}

		/// <summary>
		/// Obtains the fixed numeric index of a specific object
		/// within the collection.
		/// </summary>

		public virtual int IndexOf (object item)
		{
			throw new NotSupportedException ();
		}

		/// <summary>
		/// Inserst an object into the collection at a specific index.
		/// </summary>

		public virtual void Insert (int index, object item)
		{
			throw new NotSupportedException (); // override me to support item insertion
		}

		/// <summary>
		/// Removes a specific object from the collection.
		/// </summary>

		public virtual void Remove (object item)
		{
			throw new NotSupportedException (); // override me to support item deletion
		}

		/// <summary>
		/// Removes an item from the collection at a specific index.
		/// </summary>

		public virtual void RemoveAt (int index)
		{
			// RemoveAt fetches the item and delegates to Remove, so a subclass only needs to
			// override Remove to support both calls.
			object item = this [index];
			Remove (item);
		}
	}
}
