/*
 * Handles video motion keyframes and their four-corner bounds, addressed through an
 * IVideoMotionContext by list type and keyframe ID. VideoMotionBounds holds four vertices;
 * ContextGet fills their coordinates from the context, and ContextSet sends them back and returns
 * the host's result code. A VideoMotionKeyframe either wraps an existing keyframe or, when built
 * from a Timecode, stays detached with only a position until VideoMotionKeyframes.Add creates it
 * in the host and binds it through SetTo. Keyframe properties go to the context on every call, and
 * setting Position can change the stored keyframe ID.
 */
namespace ValvaVel.Vegas
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Holds four corner vertices. It talks to the host only when a keyframe calls ContextGet or
    /// ContextSet.
    /// </summary>
    [ComVisible(false)]
    public class VideoMotionBounds
    {
        //
        // storage
        //
        VideoMotionVertex myTopLeft;
        VideoMotionVertex myTopRight;
        VideoMotionVertex myBottomRight;
        VideoMotionVertex myBottomLeft;

        //
        // construction
        //
        internal VideoMotionBounds()
        {
            // Creates zeroed vertices so that ContextGet has existing fields to write into by ref;
            // null vertices would make that call fail.
            myTopLeft = new VideoMotionVertex(0, 0);
            myTopRight = new VideoMotionVertex(0, 0);
            myBottomLeft = new VideoMotionVertex(0, 0);
            myBottomRight = new VideoMotionVertex(0, 0);
       }

        /// <summary>
        /// Each vertex goes through CheckVertex, so a null corner throws ArgumentNullException.
        /// </summary>
        public VideoMotionBounds( VideoMotionVertex topLeft,
                            VideoMotionVertex topRight,
                            VideoMotionVertex bottomRight,
                            VideoMotionVertex bottomLeft )
        {
            myTopLeft     = CheckVertex( topLeft );
            myTopRight    = CheckVertex( topRight );
            myBottomRight = CheckVertex( bottomRight );
            myBottomLeft  = CheckVertex( bottomLeft );
        }

        /// <summary>
        /// Arguments run clockwise from the top left, matching the vertex overload, although the
        /// fields are assigned in a different order.
        /// </summary>
        public VideoMotionBounds( float topLeftX, float topLeftY,
                            float topRightX, float topRightY,
                            float bottomRightX, float bottomRightY,
                            float bottomLeftX, float bottomLeftY )
        {
            myTopLeft = new VideoMotionVertex(topLeftX, topLeftY);
            myTopRight = new VideoMotionVertex(topRightX, topRightY);
            myBottomLeft = new VideoMotionVertex(bottomLeftX, bottomLeftY);
            myBottomRight = new VideoMotionVertex(bottomRightX, bottomRightY);
        }

        //
        // private
        //
        VideoMotionVertex CheckVertex( VideoMotionVertex value )
        {
            if( value == null) 
                throw new System.ArgumentNullException();
            return value;
        }
	
        //
        // public properties
        //

        public VideoMotionVertex TopLeft 
        {
            get { return myTopLeft; }
            set { myTopLeft = CheckVertex(value); }
        }

        public VideoMotionVertex TopRight  
        {
            get { return myTopRight; }
            set { myTopRight = CheckVertex(value); }
        }

        public VideoMotionVertex BottomRight 
        {
            get { return myBottomRight; }
            set { myBottomRight = CheckVertex(value); }
        }

        public VideoMotionVertex BottomLeft  
        {
            get { return myBottomLeft; }
            set { myBottomLeft = CheckVertex(value); }
        }

        //
        // internal
        //

        internal void ContextGet( IVideoMotionContext     context, 
                              VMKeyframeType listType,
                              int            keyframeID )
        {
            // The coordinate fields are passed by ref, so the host writes straight into these
            // vertices.
            context.GetKeyframeBounds( (int) listType, 
                                       keyframeID, 
                                       ref myTopLeft.myX,     ref myTopLeft.myY,
                                       ref myTopRight.myX,    ref myTopRight.myY,
                                       ref myBottomRight.myX, ref myBottomRight.myY,
                                       ref myBottomLeft.myX,  ref myBottomLeft.myY );
        }

        internal int ContextSet( IVideoMotionContext     context, 
                         VMKeyframeType  listType,
                         int             keyframeID )
        {
            // Starts at -1 and is returned as written by the host. The Bounds setter treats
            // anything but 0 as failure.
            int rc = -1;

            context.SetKeyframeBounds         ( (int) listType, 
                                    keyframeID, 
                                    myTopLeft.myX,     myTopLeft.myY,
                                    myTopRight.myX,    myTopRight.myY,
                                    myBottomRight.myX, myBottomRight.myY,
                                    myBottomLeft.myX,  myBottomLeft.myY,
                                   ref rc );
            return rc;
        }
    }

    //////////////////////////////////////////////////////////////////////
    // video motion keyframe
    //////////////////////////////////////////////////////////////////////

    [ ComVisible( false ) ]
    public class VideoMotionKeyframe
    {
        /// <summary>
        /// An ID of -1 means the keyframe is detached.
        /// </summary>
        internal const int INVALID_VMKEYFRAME_ID = -1;

        //
        // storage
        //
        IVideoMotionContext myContext;
        VMKeyframeType      myListType;
        int                 myKeyframeID;

        //
        // internal
        //

        internal VideoMotionKeyframe( IVideoMotionContext context,
                                  VMKeyframeType  listType,
                                  int             keyframeID )
        {
            myContext    = context;
            myListType   = listType;
            myKeyframeID = keyframeID;
        }

        /// <summary>
        /// Stays -1 for keyframes wrapped from the host. For detached ones it holds the position
        /// that Add sends to the context.
        /// </summary>
        internal long addPosition = -1;

        /// <summary>
        /// The list type defaults to position keyframes, and the context stays null until Add binds
        /// it through SetTo.
        /// </summary>
        public VideoMotionKeyframe( Timecode position )
        {
            myContext    = null;
            myListType   = VMKeyframeType.VM_KEYFRAME_POS;
            myKeyframeID = INVALID_VMKEYFRAME_ID;
            addPosition = position.Nanos;
        }

        public bool IsValid()
        {
            // Only the ID is checked; a detached keyframe has no context.
            return myKeyframeID != INVALID_VMKEYFRAME_ID;
        }

        internal void Validate()
        {
            if( !IsValid() )
                throw new System.Exception( "invalid video motion keyframe" );
        }

        /// <summary>
        /// Compares the list type and then the unique ID and owner ID each context reports. Two
        /// different context objects for the same host motion therefore count as the same owner.
        /// </summary>
        internal bool IsOwner( IVideoMotionContext context,
                                VMKeyframeType  listType )
        {
            if( !IsValid() )
                return false;
            
            if( myListType != listType )
                return false;

            long uniqueID = 0;
            uint ownerID = 0;
            myContext.GetUniqueID(ref uniqueID, ref ownerID); 

            long otherUniqueID = 0;
            uint otherOwnerID = 0;
            context.GetUniqueID(ref otherUniqueID, ref otherOwnerID); 
            
            if(uniqueID != otherUniqueID)
                return false;

            if(ownerID != otherOwnerID)
                return false;
            
            return true;

        }

        internal void SetTo( IVideoMotionContext context,
                          VMKeyframeType  listType,
                          int             keyframeID)
        {
            // Binds a detached keyframe once the host has created it; Add uses this to make the
            // caller's object valid.
            myContext    = context;
            myListType   = listType;
            myKeyframeID = keyframeID;
        }

        internal void RemoveSelf()
        {            
            Validate();
            // Removes the keyframe through the context by its list type and ID.
            myContext.RemoveKeyframe( (int) myListType, myKeyframeID );
        }
    
        //
        // public properties
        //

        public Timecode Position 
        {
            get 
            { 
                Validate(); 
                long nanos = 0; 
                myContext.GetKeyframePosition( (int) myListType, myKeyframeID, ref nanos );
                // The position comes from the context, but the Timecode is built with the global
                // COM handle.
                return new Timecode( Vegas.TheVegasCOM, nanos);
            } 

            set 
            { 
                Validate(); 
                int newKeyframeID = -1;
                // Moving a keyframe can change its ID, for example when it moves past another
                // keyframe. The host returns the new ID, and the stored ID must follow it, or
                // later calls would address the wrong keyframe.
                myContext.SetKeyframePosition((int)myListType, myKeyframeID, value.Nanos, ref newKeyframeID );
                myKeyframeID = newKeyframeID;
            } 
        }

        public float Smoothness
        {
            get
            { 
                Validate(); 
                float tension = 0f;
                myContext.GetKeyframeTension( (int) myListType, myKeyframeID, ref tension );
                return tension; 
            }

            set
            { 
                Validate(); 
                // Clamps to 0 through 1 before sending. For example, 1.5 becomes 1.0 and -0.2
                // becomes 0.0.
                if( value > 1.0 ) value = 1.0f;
                if( value < 0.0 ) value = 0.0f;
                myContext.SetKeyframeTension( (int) myListType, myKeyframeID, value );
            }
        }

        internal VideoMotionVertex GetVertex( VertexID vertexID )
        { 
            Validate(); 
            float x = 0f, y = 0f;
            myContext.GetKeyframeVertex( (int) myListType, myKeyframeID, (int) vertexID, ref x, ref y );
            // Each read returns a new vertex built from the coordinates the host wrote.
            return new VideoMotionVertex( x, y ); 
        }

        internal void SetVertex( VertexID vertexID, VideoMotionVertex loc )
        { 
            Validate(); 
            myContext.SetKeyframeVertex( (int) myListType, myKeyframeID, (int) vertexID, loc.X, loc.Y ); 
        }

        /// <summary>
        /// The corners are read-only one by one and can be changed together through Bounds; only
        /// Center has a single-vertex setter.
        /// </summary>
        public VideoMotionVertex TopLeft     
        { 
            get { return GetVertex( VertexID.TopLeft ); }
        }
        
        public VideoMotionVertex TopRight    
        { 
            get { return GetVertex( VertexID.TopRight ); }
        }

        public VideoMotionVertex BottomRight 
        { 
            get { return GetVertex( VertexID.BottomRight ); }
        }

        public VideoMotionVertex BottomLeft  
        { 
            get { return GetVertex( VertexID.BottomLeft ); }
        }

        public VideoMotionVertex Center      
        { 
            get { return GetVertex( VertexID.Center ); }
            set { SetVertex( VertexID.Center, value ); }
        }

        public VideoMotionBounds Bounds
        {
            get
            { 
                Validate(); 
                // Starts with zeroed vertices, which ContextGet then overwrites with the host's
                // values.
                VideoMotionBounds bounds = new VideoMotionBounds();
                bounds.ContextGet( myContext, myListType, myKeyframeID ); 
                return bounds;
            }
            
            set
            { 
                Validate(); 

                if( value == null )   
                    throw new System.ArgumentNullException();
                
                // The host's result code decides success, and any non-zero value throws.
                int rc = value.ContextSet( myContext, myListType, myKeyframeID ); 
                if( rc != 0 )
                    throw new System.Exception("Failed to set bounds. One or more vertices invalid.");
            }
        }

        public double Rotation
        {
            get
            { 
                Validate(); 
                double angle = 0;
                myContext.GetKeyframeAngle( (int) myListType, myKeyframeID, ref angle );
                return angle; 
            }
            set
            { 
                Validate(); 
                myContext.SetKeyframeAngle( (int) myListType, myKeyframeID, value ); 
            }
        }

        public void MoveBy( VideoMotionVertex delta )
        { 
            Validate(); 
            // Moves the keyframe by the vertex's X and Y.
            myContext.TranslateKeyframe( (int) myListType, myKeyframeID, delta.X, delta.Y ); 
        }
        
        public void ScaleBy( VideoMotionVertex delta )
        { 
            Validate(); 
            // Sends X and Y to the host's ScaleKeyframe call.
            myContext.ScaleKeyframe( (int) myListType, myKeyframeID, delta.X, delta.Y ); 
        }
        
        public void RotateBy( double delta )
        { 
            Validate(); 
            myContext.RotateKeyframe( (int) myListType, myKeyframeID, delta ); 
        }

        public VideoKeyframeType Type
        {
            get
            {
                Validate();
                int type = 0;
                myContext.GetKeyframeType((int) myListType, myKeyframeID, ref type);
                // The host's integer is cast directly to VideoKeyframeType.
                return (VideoKeyframeType) type;
            }

            set
            {
                Validate();
                myContext.SetKeyframeType((int)myListType, myKeyframeID, (int)value);
            }
        }
    }

    /// <summary>
    /// Lists the keyframes of one list type within one motion context. Count and items come from
    /// the context on each access.
    /// </summary>
    [ComVisible(false)]
    public class VideoMotionKeyframes : BaseList
    {
        //
        // storage
        //
        IVideoMotionContext myContext;
        VMKeyframeType      myListType;

        //
        // internal
        //
        internal VideoMotionKeyframes( IVideoMotionContext context, VMKeyframeType listType)
        {
            myContext  = context;
            myListType = listType;
        }

        //
        // overrides
        //
        internal sealed override int GetCount()
        {
            int count = 0;
            myContext.GetKeyframeCount( (int) myListType, ref count );
            return count;
        }

        internal sealed override object GetItem( int index )
        {
            // The list position is passed directly as the keyframe ID, and each read builds a new
            // wrapper.
            return new VideoMotionKeyframe( myContext, myListType, index);
        }

        public override int Add( object item )
        {
            if (item == null)
                throw new System.ArgumentNullException();
                
            VideoMotionKeyframe keyframe = (VideoMotionKeyframe) item;
            // A keyframe that already has an ID is refused, so one object cannot be added twice.
            if (keyframe.IsValid() )
                throw new System.Exception("video motion keyframe is already added");

            int keyframeID = VideoMotionKeyframe.INVALID_VMKEYFRAME_ID;
            // The host creates the keyframe at the stored position and writes its ID. That ID
            // binds the caller's object and is also the return value.
            myContext.AddKeyframe((int) myListType, keyframe.addPosition, ref keyframeID);
            keyframe.SetTo(myContext, myListType, keyframeID);
            return keyframeID;
        }
        
        public override void Remove( object item )
        {
            // Null throws a plain Exception here, unlike the ArgumentNullException thrown by Add.
            if( item == null )
                throw new System.Exception( "can't remove null object" );
            
            VideoMotionKeyframe keyframe = (VideoMotionKeyframe) item;

            // Ownership is decided by list type and context identity through IsOwner, and the
            // keyframe is then removed through its own context.
            if( !keyframe.IsOwner( myContext, myListType ) )
                throw new System.Exception( "item does not belong to this collection" );
            
            keyframe.RemoveSelf();
        }

        public override void Clear() 
        {
            // Removes at position 1 while more than one keyframe remains, so the first keyframe is
            // kept. For example, a count of 4 leads to three removals, leaving 1.
            while(1 < Count)
                RemoveAt(1);
        }
    }
}
