using System;

namespace ValvaVel.Vegas
{
	/// <summary>
	/// Class representing virtual folders used to organize media in the pool.
	/// </summary>
	[System.Runtime.InteropServices.ComVisibleAttribute(false)]
	public class MediaBin : BaseList
	{
		/// <summary>
		/// Constant used for internal purposes
		/// </summary>
		internal const uint INVALID_BIN_ID = 0;
		private VegasCOMClass myCOM = null;
		private uint myNodeID = INVALID_BIN_ID;
		//attributes initialized for constructor
		private string addName = null;	//see "MediaBin(String name)".

		/// <summary>
		/// Constructor for internal use.
		/// </summary>
		/// <param name="vegasCOM"></param>
		/// <param name="nodeID"></param>
		internal MediaBin(VegasCOMClass vegasCOM, uint nodeID)
		{
			myCOM = vegasCOM;
			myNodeID = nodeID;
		}

		/// <summary>
		/// MediaBin constructor(autoAdd)
		/// </summary>
		/// <param name="name">Name of media bin</param>
		public MediaBin(string name)	//autoAdd
		{
			// A bin made by name has no COM reference or ID until it is passed to Add on a parent
			// bin. Until then IsValid is false and every member except Add throws.
			myCOM = null;
			myNodeID = INVALID_BIN_ID;
			this.addName = name;
		}

		/// <summary>
		/// Returns true if this reference refers to a valid media bin
		/// </summary>
		/// <returns>Returns true if this reference refers to a valid media bin, else returns false.</returns>
		public bool IsValid() { return (myNodeID != INVALID_BIN_ID); }

		internal void Validate() {
			if(!IsValid()) throw new Exception("invalid media bin");
		}

		/// <summary>
		/// Method to determine whether this is the object reference to the root MediaBin:
		/// </summary>
		/// <returns>True if this is the root media bin. Otherwise, false.</returns>
		public bool IsRoot()
		{
			Validate();
			uint rootID = 0;
			myCOM.MediaBin_GetRoot(ref rootID);
			return (myNodeID == rootID);
		}

		internal sealed override int GetCount()
		{
			Validate();
			int count = 0;
			myCOM.MediaBin_GetCount(myNodeID, ref count);
			return count;
		}

		internal sealed override object GetItem(int index)
		{	// IEnumerable
			Validate();
			uint childID = 0;
			int childType = 0;
			myCOM.MediaBin_GetChildID(myNodeID, index, ref childID, ref childType);
			// A child is a bin or a media reference; the same codes are passed to
			// MediaBin_GetChildIndex in IndexOf.
			if(childType == (int)MediaBinType.Bin) return new MediaBin(myCOM, childID);
			else if(childType == (int)MediaBinType.Ref) return new Media(myCOM, childID);
			else throw new Exception("unknown media bin object type");
		}

		/// <summary>
		/// Read-write property returning the user-defined name.
		/// </summary>
		public string Name
		{
			get {
				Validate();
				string val = null;
				myCOM.MediaBin_GetName(myNodeID, ref val);
				return val;
			}
			set {
				Validate();
				// The root cannot be renamed; IsRoot asks the host for the root ID each time.
				if(IsRoot()) throw new Exception("cannot rename the root media bin");
				myCOM.MediaBin_SetName(myNodeID, value);
			}
		}

		/// <summary>
		/// Add a Media or MediaBin object to this media bin.
		/// </summary>
		/// <param name="item">An object(either media or mediabin) to be added.</param>
		/// <returns>Index of recently added media or media bin.</returns>
		public override int Add(object item)
		{
			Validate();
			if(item == null) throw new ArgumentNullException();
			if(item is MediaBin) {
				MediaBin bin = (MediaBin)item;
				// A bin can be added only once; an already valid bin would end up with two host
				// nodes.
				if(bin.IsValid()) throw new Exception("media bin already added");
				string name = bin.addName;
				if(name == null || name.Length <= 0) throw new Exception("media bin name not specified");
				uint binID = 0;
				int index = 0;
				myCOM.MediaBin_AddBin(myNodeID, name, ref binID, ref index);
				// The caller's bin object is bound to the new node, so it becomes usable right
				// after Add.
				bin.myCOM = myCOM;
				bin.myNodeID = binID;
				return index;
			}
			else if(item is Media) {
				Media media = (Media)item;
				media.Validate();
				int index = -1;
				// Media is placed by its pool ID, so the Media must already be in the pool (valid)
				// before it can go into a bin.
				myCOM.MediaBin_AddMedia(myNodeID, media.MediaID, ref index);
				return index;
			}
			else throw new Exception("invalid argument type");
		}

		/// <summary>
		/// Remove a Media or MediaBin object from this media bin.
		/// </summary>
		/// <param name="item">An Object(either Media or Mediabin) to be removed.</param>
		public override void Remove(object item)
		{
			Validate();
			if(item == null) throw new ArgumentNullException();
			if(item is MediaBin) {
				MediaBin bin = (MediaBin)item;
				bin.Validate();
				// Only a direct child can be removed; a bin deeper in the tree must be removed
				// through its own parent.
				MediaBin parent = bin.Parent;
				if(parent == null) throw new ArgumentException("cannot remove the root media bin");
				if(parent.myNodeID != this.myNodeID) throw new ArgumentException("specified media bin is not a child of this bin");
				myCOM.MediaBin_RemoveBin(bin.myNodeID);

				// The bin is unbound after removal, so it could be added again later through Add,
				// which reads addName. A bin fetched from the host has no addName, so Add refuses
				// it.
				bin.myCOM = null;	//folder no longer added
				bin.myNodeID = INVALID_BIN_ID;
			}
			else if(item is Media) {
				Media media = (Media)item;
				media.Validate();
				myCOM.MediaBin_RemoveMedia(myNodeID, media.MediaID);
			}
			else throw new Exception("invalid argument type");
		}

		/// <summary>
		/// Returns index of child media bin or media object.
		/// </summary>
		/// <param name="item">An Object(either Media or MediaBin) to be search for</param>
		/// <returns></returns>
		public override int IndexOf(object item)
		{
			Validate();
			if(item == null) throw new ArgumentNullException();
			if(item is MediaBin) {
				MediaBin bin = (MediaBin)item;
				// A bin made by name but never added has ID 0, so this throws instead of searching
				// the tree.
				if(!bin.IsValid()) throw new Exception("media bin not added");
				int index = -1;
				myCOM.MediaBin_GetChildIndex(myNodeID, bin.myNodeID, (int)MediaBinType.Bin, ref index);
				return index;
			}
			else if(item is Media) {
				Media media = (Media)item;
				media.Validate();
				int index = -1;
				myCOM.MediaBin_GetChildIndex(myNodeID, media.MediaID, (int)MediaBinType.Ref, ref index);
				return index;
			}
			else throw new Exception("invalid argument type");
		}

		/// <summary>
		/// Read only property returning an object reference to the parent MediaBin.
		/// </summary>
		public MediaBin Parent
		{
			get {
				Validate();
				uint parentID = 0;
				myCOM.MediaBin_GetParentID(myNodeID, ref parentID);
				// Parent ID 0 means this bin is the root, so null is returned; Remove depends on
				// that to refuse removing the root.
				if(parentID == INVALID_BIN_ID) return null;
				return new MediaBin(myCOM, parentID);
			}
		}
	}
}
