/*
 * Wraps tracks in the host the same way events are wrapped: each object holds a COM handle and a
 * track ID, and ID 0 means the track is not in the project. Public constructors make a detached
 * track that keeps the wanted index and name until AddSelf asks the host to create it.
 * CreateInstance turns a host ID into an AudioTrack or VideoTrack by media type. The Events and
 * Envelopes lists are cached per object and dropped by RemoveSelf, while other properties query
 * the host on every access. Boolean states are bits tested in a state word returned by the host.
 */
namespace ValvaVel.Vegas
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// index defaults to -1. AddSelf passes it by ref, so after adding it holds the position the
    /// host wrote back.
    /// </summary>
    [ComVisible(false)]
    internal class TrackAddParams
    { 
        internal int index = -1;
        internal string name = null;
    }

    //////////////////////////////////////////////////////////////////////
    // track
    //////////////////////////////////////////////////////////////////////

    [ ComVisible( false ) ]

    public abstract class Track
    {
        /// <summary>
        /// Tracks mark "not added" with 0, whereas events use -1.
        /// </summary>
        internal const uint INVALID_TRACK_ID = 0;
        //
        // state flags
        //

        protected const uint STATEF_SOLO     = 0x00000001;
        protected const uint STATEF_MUTE     = 0x00000002;
        protected const uint STATEF_HIDDEN   = 0x00000004;
        protected const uint STATEF_LOCKED   = 0x00000008;
        protected const uint STATEF_SELECTED = 0x00000010;

        /// <summary>
        /// Tested only against the separate audio state word, so it may share a bit value with
        /// STATEF_SOLO.
        /// </summary>
        protected const uint STATEF_AUDIO_INVERTPHASE = 0x00000001;

        //
        // storage
        //

        protected uint myTrackID;

        public abstract bool IsAudio();
        public abstract bool IsVideo();

        //
        // internal
        //

        internal static MediaType GetMediaType( VegasCOMClass vegasCOM, uint trackID )
        {
            // Takes any track ID without validation and casts the host's integer to MediaType.
            // CreateInstance and the event code use it before creating or moving events.
            int type = 0;
            vegasCOM.Track_GetMediaType( trackID, ref type );
            return (MediaType) type;
        }
	
        //
        // storage
        //

        protected VegasCOMClass myCOM       = null;
        /// <summary>
        /// Lazily created caches bound to the track ID current at creation, so RemoveSelf clears
        /// them.
        /// </summary>
        protected TrackEvents   myEvents    = null;
        protected Envelopes     myEnvelopes = null;

        //
        // construction
        
        internal TrackAddParams addParams = null;

        protected Track( VegasCOMClass vegasCOM, uint id )
        {
            myCOM     = vegasCOM;
            myTrackID = id;
        }
        protected Track( int index, string name )
        {
            // Takes the global COM handle so that AddSelf can reach the host later; the invalid ID
            // makes AddSelf accept the track.
            myCOM     = Vegas.TheVegasCOM;
            myTrackID = INVALID_TRACK_ID;
            addParams = new TrackAddParams();
            addParams.index = index;
            addParams.name = name;
        }

        //
        // non-public members
        //

        internal static Track CreateInstance( VegasCOMClass vegasCOM, uint trackID )
        {
            MediaType media = GetMediaType( vegasCOM, trackID );

            // Media types other than Audio or Video give null, so callers such as TrackEvent.Track
            // can receive null.
            if( MediaType.Audio == media )
                return new AudioTrack( vegasCOM, trackID );
            else if( MediaType.Video == media )
                return new VideoTrack( vegasCOM, trackID );

            return null;
        }
        
        //
        // public members
        //

        public virtual MediaType MediaType { get { return MediaType.Unknown; } }
        /// <summary>
        /// A local check that does not ask the host whether the track still exists.
        /// </summary>
        public bool IsValid() { return INVALID_TRACK_ID != myTrackID; }

        internal void Validate()
        {
            if( myCOM == null )
                throw new System.Exception( "object not linked to application" );
            
            if( !IsValid() )
                throw new System.Exception( "invalid track" );
        }

        internal int AddSelf()
        {
            if( this.IsValid() )
                throw new System.Exception( "track already added" );

            // The host writes the new ID and the actual index back. addParams.index then holds the
            // real position, which is returned even if -1 was requested. A track that came from
            // the host has no add params, so it is appended.
            if( addParams == null )
                addParams = new TrackAddParams();
            // The media type tells the host which kind of track to make. The name is set
            // afterwards because the Name setter calls Validate, which needs the ID just written.
            myCOM.Project_AddTrack( (int) this.MediaType, ref myTrackID, ref addParams.index );
            if(addParams.name != null)
                this.Name = addParams.name;

            return addParams.index;
        }

        internal void RemoveSelf()
        {
            Validate();
            
            myCOM.Project_RemoveTrack( myTrackID );
            // Resetting the ID makes the object look detached; the cached lists held the old ID.
            myTrackID = INVALID_TRACK_ID;
            myEvents = null;
            myEnvelopes = null;
        }

        internal uint TrackID
        {
            // Not validated: it returns 0 for a detached track. TrackEvent.Track validates the
            // track before reading it.
            get { return myTrackID; }
        }

        //
        // public properties
        //

        public TrackEvents Events 
        { 
            get 
            { 
                Validate(); 
                // Created once per object, so repeated reads return the same collection.
                if( null == myEvents )
                    myEvents = new TrackEvents( myCOM, myTrackID ); 
                return myEvents; 
            } 
        }

        public Envelopes Envelopes
        {
            get
            {
                Validate();
                if( myEnvelopes == null)
                {
                    // The envelope context is fetched from the host only on the first read and
                    // then reused.
                    IEnvelopeContext envelopeContext = null;
                    myCOM.Track_GetEnvelopeContext( myTrackID, ref envelopeContext );
                    myEnvelopes = new Envelopes( envelopeContext );
                }
                return myEnvelopes;
            }
        }
        
        public Effects Effects
        {
            get
            {
                Validate();
                // Not cached: each read fetches a new context and wrapper.
                IEffectContext context = null;
                myCOM.Track_GetEffectContext( myTrackID, ref context );
                return new Effects( context );
            }
        }

        public string Name
        { 
            get
            {
                Validate();
                System.String name = null;
                myCOM.Track_GetName( myTrackID, ref name );
                return name;
            }

            set
            {
                Validate();
                myCOM.Track_SetName( myTrackID, value );
            }
        }
        
        public Timecode Length 
        { 
            get 
            { 
                Validate(); 
                long tcNanos = 0;
                myCOM.Track_GetLength( myTrackID, ref tcNanos );
                // Built from the nanosecond length the host reports.
                return new Timecode( myCOM, tcNanos ); 
            } 
        }

        public int Index      
        { 
            get 
            { 
                Validate(); 
                int index = -1;
                myCOM.Track_GetIndex( myTrackID, ref index );
                // A negative index from the host, including the initial -1 left unwritten, is
                // turned into an exception.
                if( index < 0 )
                    throw new System.Exception( "invalid track");

                return index;
            } 
        }

        public int DisplayIndex  
        { 
            get
            {
                Validate();
                int displayIndex = 0;
                // A separate host query from Index. A value the host leaves unwritten stays 0, and
                // there is no range check.
                myCOM.Track_GetDisplayIndex( myTrackID, ref displayIndex );
                return displayIndex;
            }
        }
        
        public bool Solo      
        {
            get { return GetSwitch( STATEF_SOLO); }
            set { SetSwitch( STATEF_SOLO, value); }
        }

        public bool Mute      
        {
            get { return GetSwitch( STATEF_MUTE); }
            set { SetSwitch( STATEF_MUTE, value); }
        }

        public bool Hidden    
        {
            get { return GetSwitch( STATEF_HIDDEN); }
            set { SetSwitch( STATEF_HIDDEN, value); }
        }

        public bool Locked    
        {
            get { return GetSwitch( STATEF_LOCKED); }
            set { SetSwitch( STATEF_LOCKED, value); }
        }
        
        public bool Selected  
        {
            get { return GetSwitch( STATEF_SELECTED); }
            set { SetSwitch( STATEF_SELECTED, value); }
        }
        
        public BusTrack BusTrack 
        {
            get
            {
                Validate();
                int busTrackID = -1;
                // The host writes the bus track ID, and BusTrack.CreateInstance turns it into an
                // object.
                myCOM.Track_GetBusTrack( myTrackID, ref busTrackID );
                return BusTrack.CreateInstance( myCOM, busTrackID );
            }
            
            set 
            {
                Validate();    

                // Video tracks are refused before the value is looked at.
                if( IsVideo() )
                    throw new System.NotSupportedException( "only audio tracks have assignable bus tracks" );

                int busTrackID = 0; // reset to default
                if( value != null )
                {
                    value.Validate();
                    busTrackID = value.ID;
                }

                // This check only matters for a non-null value, since null leaves 0. The ID -2 is
                // refused with the message shown.
                if( -2 == busTrackID )
                    throw new System.ArgumentException( "cannot assign video bus track to an audio track" );

                myCOM.Track_SetBusTrack(myTrackID, busTrackID );
            }
        }
        protected bool GetSwitch( uint mask )
        {
            Validate();
            uint state = 0;
            // Any set bit of the mask gives true. For example, state 0x05 reads Solo (0x01) and
            // Hidden (0x04) as true and Mute (0x02) as false.
            myCOM.Track_GetState( myTrackID, ref state );
            if( ( mask & state ) == 0 ) return false;
            return true;
        }

        protected void SetSwitch( uint mask, bool val )
        {
            Validate();
            myCOM.Track_SetState( myTrackID, mask, val );
        }
    }

    //////////////////////////////////////////////////////////////////////
    // audio track
    //////////////////////////////////////////////////////////////////////

    [ ComVisible( false ) ]

    public class AudioTrack : Track
    {
        //
        // constructor
        //
        internal AudioTrack( VegasCOMClass vegasCOM, uint id ) : base( vegasCOM, id )
        { 
        }
        
        /// <summary>
        /// The default index of -1 is passed on to the host by AddSelf.
        /// </summary>
        public AudioTrack( int index, string name)  : base( index, name) {}
        public AudioTrack( int index )              : base( index, null ) {}
        public AudioTrack()                         : base( -1, null) {}

        //
        // overrides
        //
        public override bool IsAudio(){ return true; }
        public override bool IsVideo(){ return false; }

        public override MediaType MediaType { get{ return MediaType.Audio; } }

        //
        // public properties
        //

        public bool InvertPhase 
        {
            get 
            {
                Validate();
                uint state = 0;
                myCOM.Track_GetAudioState( myTrackID, ref state );
                // Reads the bit from the audio state word, but writes through a dedicated host
                // call instead of a mask.
                if( ( STATEF_AUDIO_INVERTPHASE & state ) != 0 )
                    return true;

                return false;
            }
            
            set
            {
                Validate();
                myCOM.Track_SetInvertPhase( myTrackID, value );
            }
        }
    }

    //////////////////////////////////////////////////////////////////////
    // video track
    //////////////////////////////////////////////////////////////////////

    [ ComVisible( false ) ]

    public class VideoTrack : Track
    {
        //
        // constructor
        //
        internal VideoTrack( VegasCOMClass vegasCOM, uint id ) : base( vegasCOM, id )
        { 
        }
        
        public VideoTrack( int index, string name ) : base( index, name ) {}
        public VideoTrack( int index )              : base( index, null ) {}
        public VideoTrack()                         : base( -1, null ) {}

        //
        // overrides
        //
        public override bool IsAudio(){ return false; }
        public override bool IsVideo(){ return true; }
        
        public override MediaType MediaType { get{ return MediaType.Video; } }
       
        internal VideoColor GetColor( VideoColorType colorType )
        {
            uint color = 0;
            
            Validate(); 
            
            // The host writes a packed colour value, which VideoColor wraps.
            myCOM.Track_GetColor( myTrackID, (int) colorType, ref color ); 
            
            return new VideoColor( color );
        }
       
        internal void SetColor( VideoColorType colorType, VideoColor newColor )
        {
            // The null check comes before Validate, so a null colour throws ArgumentNullException
            // even on a detached track.
            if( newColor == null) 
                throw new System.ArgumentNullException();
            Validate(); 
            
            // The colour is packed with ToArgb before it is sent.
            uint argb = newColor.ToArgb();
            
            myCOM.Track_SetColor( myTrackID, (int) colorType, argb ); 
        }

        //
        // public properties
        //

        public VideoColor TopFadeColor 
        { 
            get { return GetColor( VideoColorType.FadeTop ); } 
            set { SetColor( VideoColorType.FadeTop, value ); } 
        }
        
        public VideoColor BottomFadeColor 
        { 
            get { return GetColor( VideoColorType.FadeBottom ); } 
            set { SetColor( VideoColorType.FadeBottom, value ); } 
        }
    }
}
