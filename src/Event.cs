/*
 * Wraps timeline events in the host behind objects that hold only a COM handle, a track ID and an
 * event ID, so nearly every property reads or writes through the host by those IDs instead of
 * keeping values locally. An event built by a public constructor starts detached, with both IDs
 * invalid and its wanted start, length and name held in add params. It joins the host when
 * TrackEvents.Add calls AddSelf, which creates it and stores the IDs the host returns. Events read
 * from the host come from CreateInstance, which picks AudioEvent or VideoEvent by asking the host
 * for the track's media type. Members that use the IDs mostly call Validate first, so a detached
 * or removed event throws instead of sending invalid IDs. Boolean states are single bits tested in
 * a state word that the host returns.
 */
namespace ValvaVel.Vegas
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Holds what a public constructor was given until AddSelf sends it to the host. A null field
    /// means the value was not given, and AddSelf then chooses the default.
    /// </summary>
    [ComVisible(false)]
    internal class TrackEventAddParams

    {
        internal Timecode start  = null;
        internal Timecode length = null;
        internal String name = null;
    }

    //////////////////////////////////////////////////////////////////////
    // track event
    //////////////////////////////////////////////////////////////////////

    [ComVisible(false)]
    public abstract class TrackEvent
    {
        /// <summary>
        /// Marks an event that has no counterpart in the host. Tracks use their own marker, so
        /// IsValid has to check both IDs.
        /// </summary>
        internal const long INVALID_EVENT_ID = -1;
        
        //
        // state flags
        //
        protected const uint STATEF_MUTE          = 0x00000002;
        protected const uint STATEF_LOCKED        = 0x00000008;
        protected const uint STATEF_SELECTED      = 0x00000010;
        protected const uint STATEF_LOOP          = 0x00000100;
        protected const uint STATEF_NORMALIZE     = 0x00000200;
        protected const uint STATEF_PUSHPINNED    = 0x00080000;

        /// <summary>
        /// Audio and video flags are tested against separate state words, read by the audio and
        /// video subclasses, so their bit values may overlap the general flags and each other. For
        /// example, STATEF_AUDIO_INVERTPHASE and STATEF_VIDEO_MAINTAINASPECT are both 1.
        /// </summary>
        protected const uint STATEF_AUDIO_INVERTPHASE    = 0x00000001;

        protected const uint STATEF_VIDEO_MAINTAINASPECT = 0x00000001;
        protected const uint STATEF_VIDEO_RESAMPLEFRAMERATE = 0x00000080;
        protected const uint STATEF_VIDEO_REDUCEINTERLACE   = 0x00000100;
        protected const uint STATEF_VIDEO_SMARTRESAMPLE = 0x00000200;

        //
        // storage
        //
        protected VegasCOMClass myCOM;
        /// <summary>
        /// Together with myEventID this identifies the event in the host. AddSelf, the Track setter
        /// and RemoveSelf are the places that change these IDs.
        /// </summary>
        protected uint    myTrackID;
        protected long    myEventID;
        //
        // construction
        //

        public abstract bool IsAudio();
        public abstract bool IsVideo();

        /// <summary>
        /// Set by the detached constructor. It stays set after the event is added, and AddSelf
        /// creates an empty one when it is null.
        /// </summary>
        internal TrackEventAddParams addParams = null;

        /// <summary>
        /// Binds to an event that already exists in the host. It is used by CreateInstance and by
        /// the subclasses' internal constructors.
        /// </summary>
        protected TrackEvent( VegasCOMClass vegasCOM, uint trackID, long eventID )
        {
            myCOM     = vegasCOM;
            myTrackID = trackID;
            myEventID = eventID;
        }
        
        /// <summary>
        /// Takes the global COM handle so that a later AddSelf can reach the host. The invalid IDs
        /// make IsValid false, which is what AddSelf requires.
        /// </summary>
        protected TrackEvent( Timecode start, Timecode length, string name )
        {
            myCOM = Vegas.TheVegasCOM;
            myTrackID = Track.INVALID_TRACK_ID;
            myEventID = INVALID_EVENT_ID;
            addParams = new TrackEventAddParams();
            addParams.start = start;
            addParams.length = length;
            addParams.name = name;
        }

        /// <summary>
        /// AddSelf and the Track setter compare this value with the target track's media type,
        /// which keeps audio events off video tracks and the reverse.
        /// </summary>
        public virtual MediaType MediaType 
        {
            get { return MediaType.Unknown; }
        }

        /// <summary>
        /// Any media type other than Audio or Video gives null. Because of this, TrackEvents items,
        /// Split and Copy can also yield null.
        /// </summary>
        internal static TrackEvent CreateInstance( VegasCOMClass vegasCOM, uint trackID, long eventID )
        {
            MediaType media = Track.GetMediaType( vegasCOM, trackID );

            if( MediaType.Audio == media )
                return new AudioEvent( vegasCOM, trackID, eventID );
            else if( MediaType.Video == media )
                return new VideoEvent( vegasCOM, trackID, eventID );

            return null;
        }

        /// <summary>
        /// Only the track ID is compared, so any event object bound to that track counts as owned.
        /// </summary>
        internal bool IsOwner( uint trackID )
        {
            return myTrackID == trackID;
        }
        
        /// <summary>
        /// A purely local check: it does not ask the host whether the event still exists.
        /// </summary>
        public bool IsValid() 
        {
            if( myTrackID == Track.INVALID_TRACK_ID ) return false;
            if( INVALID_EVENT_ID == myEventID ) return false;
            return true;
        }

        /// <summary>
        /// The link check runs first, so an object with no COM handle reports that error rather
        /// than "invalid event".
        /// </summary>
        internal void Validate()
        {
            if( myCOM == null )
                throw new System.Exception( "object not linked to application" );
            
            if( !IsValid() )
                throw new System.Exception( "invalid event" );
        }

        /// <summary>
        /// Creates the event in the host and binds this object to it. It throws if the event is
        /// already bound or if the track's media type differs. The host writes the event ID and the
        /// index back through the ref parameters, and the return value is that index.
        /// </summary>
        internal int AddSelf( uint trackID )
        {
            if( this.IsValid() )
                throw new System.Exception( "event already added" );
            
            MediaType media = Track.GetMediaType( myCOM, trackID );
            if( media != this.MediaType )
                throw new System.ArgumentException( "media type mismatch" );

            // A missing start means time 0. A missing length is sent as -1, which leaves the
            // length to the host. An event that came from the host has no add params at all.
            if( addParams == null )
                addParams = new TrackEventAddParams();
            long start = (addParams.start == null)   ? 0 : addParams.start.Nanos;
            long length = (addParams.length == null)  ? -1 : addParams.length.Nanos;
            
            int  index = -1;
            // The call uses the requested track ID directly, because myTrackID is still invalid at
            // this point and is stored only afterwards.
            myCOM.Track_AddEvent( trackID, start, length, ref myEventID, ref index );
            myTrackID = trackID;

            // The name is applied only after both IDs are stored, because the Name setter calls
            // Validate and would throw on a detached event.
            if(addParams.name != null)
                this.Name = addParams.name;

            return index;
        }

        /// <summary>
        /// After the host removes the event, both IDs are reset, so IsValid is false again. The
        /// kept add params then let the same object be added once more with its original start,
        /// length and name.
        /// </summary>
        internal void RemoveSelf()
        {
            Validate();
            myCOM.Event_Remove( myTrackID, myEventID );
            myTrackID = Track.INVALID_TRACK_ID;
            myEventID = INVALID_EVENT_ID;
        }
    
        //
        // public properties
        //

        public Track Track 
        { 
            // Builds a new Track object on each read, so two reads are distinct objects for the
            // same ID. The result is null if the track's media type is neither audio nor video.
            get
            { 
                Validate(); 
                return Track.CreateInstance( myCOM, myTrackID ); 
            }
            
            // The move is refused when the target track's media type differs from this event's.
            // Event_SetTrack receives the old track ID and may rewrite the event ID, so myTrackID
            // is updated only after the call.
            set
            {
                Validate(); 
                
                if( value == null )   
                    throw new System.ArgumentNullException();
                
                value.Validate();
                uint trackID = value.TrackID;
                MediaType media = Track.GetMediaType( myCOM, trackID );
                
                if( media != this.MediaType )
                    throw new System.ArgumentException( "media type mismatch" );
                else
                {
                    myCOM.Event_SetTrack( myTrackID, trackID, ref myEventID );
                    myTrackID = trackID;
                }
            }
        }

        public Takes Takes
        {
            get
            {
                Validate();
                // A new Takes wrapper for this event's IDs on each read.
                return new Takes( myCOM, myTrackID, myEventID );
            }
        }

        public Take ActiveTake
        {
            get
            {
                Validate();
                int index = -1;
                // The host writes the index of the active take, and the Take is built from that
                // index together with this event's IDs.
                myCOM.Event_GetActiveTake( myTrackID, myEventID, ref index );
                return new Take( myCOM, myTrackID, myEventID, index );
            }

            set
            {
                if( value == null )   
                    throw new System.ArgumentNullException();
                
                // Ownership is decided by Take.IsOwner against this event's IDs. Only the take's
                // index is then sent to the host.
                if( !value.IsOwner( myTrackID, myEventID) )
                    throw new System.Exception( "take not owned by this event" );

                myCOM.Event_SetActiveTake( myTrackID, myEventID, value.Index );
            }
        }

        public Fade FadeIn
        {
            get
            {
                Validate();
                // FadeIn and FadeOut share the event's IDs and differ only by the OwnerType passed
                // to Fade.
                return new Fade( myCOM, myTrackID, myEventID, OwnerType.EventFadeIn );
            }
        }

        public Fade FadeOut
        {
            get
            {
                Validate();
                return new Fade( myCOM, myTrackID, myEventID, OwnerType.EventFadeOut );
            }
        }

        public int Index
        {
            get
            { 
                // Starts at -1, which is returned unchanged if the host writes nothing.
                int index = -1;
                myCOM.Event_GetIndex( myTrackID, myEventID, ref index ); 
                return index; 
            }
        }

        public string Name
        { 
            get
            {
                Validate();
                System.String name = null;
                myCOM.Event_GetName( myTrackID, myEventID, ref name );
                return name;
            }

            set
            {
                Validate();
                myCOM.Event_SetName( myTrackID, myEventID, value );
            }
        }

        public Timecode Start
        { 
            get 
            { 
                Validate(); 
                long tcNanos = 0;
                myCOM.Event_GetStart( myTrackID, myEventID, ref tcNanos );
                
                // Builds a new Timecode from the nanosecond count the host reports.
                return new Timecode( myCOM, tcNanos ); 
            }
            
            set
            { 
                // Keeps the current length and sends the new start with the right edge as the trim
                // behaviour.
                this.AdjustStartLength( value, this.Length, false ); 
            }
        }
        
        public Timecode Length 
        {
            get 
            { 
                Validate(); 
                long tcNanos = 0;
                myCOM.Event_GetLength( myTrackID, myEventID, ref tcNanos );
                
                return new Timecode( myCOM, tcNanos ); 
            }
            
            set     
            { 
                // Keeps the current start, so only the length changes.
                this.AdjustStartLength( this.Start, value, false ); 
            }
        }

        /// <summary>
        /// Sends start and length in one host call. A null argument is replaced by the event's
        /// current value, so passing null for one of them changes only the other. adjustLeft
        /// selects AdjustLeftEdge, otherwise AdjustRightEdge, and the choice is sent as an int.
        /// </summary>
        public void AdjustStartLength( Timecode start, Timecode length, bool adjustLeft )
        {
            Validate();
            
            if( start  == null ) start  = this.Start;
            if( length == null ) length = this.Length;
            int trimBehavior = adjustLeft ? (int)TimeTrimBehavior.AdjustLeftEdge : (int)TimeTrimBehavior.AdjustRightEdge;
            myCOM.Event_SetStartLength( myTrackID, myEventID, start.Nanos, length.Nanos, trimBehavior );
        }
        
        public TrackEvent Split( Timecode offset )
        {
            Validate();
            
            if( offset  == null ) 
                throw new System.ArgumentNullException();
            
            long newEventID = INVALID_EVENT_ID;
            
            // The host writes the ID of the new second part. If it stays INVALID_EVENT_ID, no
            // split happened and null is returned.
            myCOM.Event_Split( myTrackID, myEventID, offset.Nanos, ref newEventID );
            if( newEventID == INVALID_EVENT_ID )
                return null;

            // The new part is on the same track, so it is created with this event's track ID.
            return TrackEvent.CreateInstance( myCOM, myTrackID, newEventID );
        }

        public TrackEvent Copy( Track destination, Timecode startTime )
        {
            Validate();
            if( destination == null ) throw new System.ArgumentNullException();
            if( startTime   == null ) throw new System.ArgumentNullException();

            uint newTrackID = destination.TrackID;
            long newEventID = INVALID_EVENT_ID;
            
            // The copy goes to the destination track at startTime. As with Split, an ID left at
            // INVALID_EVENT_ID means no copy and gives null.
            myCOM.Event_Copy( myTrackID, myEventID, newTrackID, startTime.Nanos, ref newEventID );
            
            if( newEventID == INVALID_EVENT_ID )
                return null;

            return TrackEvent.CreateInstance( myCOM, newTrackID, newEventID );
        }

        public double PlaybackRate
        {
            get
            {
                Validate();
                double val = 0;      
                myCOM.Event_GetPlaybackRate( myTrackID, myEventID, ref val );
                return val;
            }

            set
            {
                // The setter goes through AdjustPlaybackRate with adjustStart false.
                this.AdjustPlaybackRate( value, false );
            }
        }
        
        public void AdjustPlaybackRate( double rate, bool adjustStart)
        {
            Validate();
            myCOM.Event_SetPlaybackRate( myTrackID, myEventID, rate, adjustStart );
        }

        //
        // state accessors
        //

        public bool Mute      
        {
            get { return GetSwitch( STATEF_MUTE ); }
            set { SetSwitch( STATEF_MUTE, value ); }
        }

        public bool Locked    
        {
            get { return GetSwitch( STATEF_LOCKED ); }
            set { SetSwitch( STATEF_LOCKED, value ); }
        }
    
        public bool Loop      
        {
            get { return GetSwitch( STATEF_LOOP ); }
            set { SetSwitch( STATEF_LOOP, value ); }
        }

        public bool Selected  
        {
            get { return GetSwitch( STATEF_SELECTED ); }
            set { SetSwitch( STATEF_SELECTED, value ); }
        }
      
        /// <summary>
        /// Reads the whole state word and reports whether any bit of the mask is set. For example,
        /// with state 0x12, STATEF_SELECTED (0x10) and STATEF_MUTE (0x02) read true, and
        /// STATEF_LOCKED (0x08) reads false.
        /// </summary>
        protected bool GetSwitch( uint mask )
        {
            Validate();
            uint state = 0;
            myCOM.Event_GetState( myTrackID, myEventID, ref state );
            if( ( mask & state ) == 0 ) return false;
            return true;
        }

        protected void SetSwitch( uint mask, bool val )
        {
            Validate();
            // Only the mask and the wanted value are sent, and the host updates those bits. No
            // read-modify-write is done here.
            myCOM.Event_SetState( myTrackID, myEventID, mask, val );
        }
    }

    //////////////////////////////////////////////////////////////////////
    // audio event
    //////////////////////////////////////////////////////////////////////

    [ ComVisible( false ) ]
    public class AudioEvent : TrackEvent
    {
        //
        // constructor
        //
        internal AudioEvent( VegasCOMClass vegasCOM, uint trackID, long eventID ) : base( vegasCOM, trackID, eventID ) 
        { 
        }
        
        /// <summary>
        /// Detached constructors; omitted arguments become null. AddSelf then uses start 0, a
        /// length of -1 (left to the host) and no name.
        /// </summary>
        public AudioEvent( Timecode start, Timecode length, string name )   : base( start, length, name ) {}
        public AudioEvent( Timecode start, Timecode length )                : base( start, length, null ) {}
        public AudioEvent( Timecode start )                                 : base( start, null,   null ) {}
        public AudioEvent()                                                 : base( null,  null,   null ) {}

        //
        // overrides
        //
        public override MediaType MediaType { get{ return MediaType.Audio; } }

        public override bool IsAudio() { return true; }
        public override bool IsVideo() { return false; }

        //
        // public properties
        //

        public bool Normalize     
        {
            get { return GetSwitch( STATEF_NORMALIZE ); }
            set { SetSwitch( STATEF_NORMALIZE, value ); }
        }

        public double RecalculateNorm()
        {
            Validate();
            double val = 0;
            // The host recomputes the value and writes the result, which is returned.
            myCOM.Event_RecalculateNorm( myTrackID, myEventID, ref val );
            return val;
        }

        public bool InvertPhase
        {
            // Uses the audio state word, which has its own bit layout, not the general one that
            // GetSwitch reads.
            get { return GetAudioSwitch( STATEF_AUDIO_INVERTPHASE ); }
            set { SetAudioSwitch( STATEF_AUDIO_INVERTPHASE, value ); }
        }

        public ChannelRemapping Channels
        {
            get
            {
                Validate();    

                int mapping = 0;
                myCOM.Event_GetChannelRemapping( myTrackID, myEventID, ref mapping );

                // The host's integer is cast straight to ChannelRemapping, and the setter sends
                // the enum back as an int.
                return (ChannelRemapping)mapping;
            }
            set
            {
                Validate();    
                myCOM.Event_SetChannelRemapping( myTrackID, myEventID, (int)value );
            }
        }

        /// <summary>
        /// Same bit test as GetSwitch, applied to the audio state word.
        /// </summary>
        bool GetAudioSwitch( uint mask )
        {
            Validate();
            uint state = 0;
            myCOM.Event_GetAudioState( myTrackID, myEventID, ref state );
            if( ( mask & state ) == 0 )
                return false;
            return true;
        }

        void SetAudioSwitch( uint mask, bool val )
        {
            Validate();
            myCOM.Event_SetAudioState( myTrackID, myEventID, mask, val );
        }
    }

    //////////////////////////////////////////////////////////////////////
    // video event
    //////////////////////////////////////////////////////////////////////

    [ ComVisible( false ) ]

    public class VideoEvent : TrackEvent
    {
        //
        // constructor
        //
        
        internal VideoEvent( VegasCOMClass vegasCOM, uint trackID, long eventID ) : base( vegasCOM, trackID, eventID )  
        { 
        }
        
        /// <summary>
        /// Detached constructors with the same defaults as AudioEvent's.
        /// </summary>
        public VideoEvent( Timecode start, Timecode length, string name )  : base( start, length, name ) {}
        public VideoEvent( Timecode start, Timecode length )   : base( start, length, null ) {}
        public VideoEvent( Timecode start )                    : base( start, null,   null ) {}
        public VideoEvent()                                    : base( null,  null,   null ) {}
    
        //
        // overrides
        //
        public override MediaType MediaType { get{ return MediaType.Video; } }

        public override bool IsAudio() { return false; }
        public override bool IsVideo() { return true; }

        //
        // public properties
        //

        public Envelopes Envelopes
        {
            get
            {
                // A new Envelopes wrapper on each read; unlike Track.Envelopes, it is not cached.
                Validate();
                IEnvelopeContext context = null;
                myCOM.Event_GetEnvelopeContext( myTrackID, myEventID, ref context );
                return new Envelopes( context );
            }
        }

        public Effects Effects
        {
            get
            {
                Validate();
                IEffectContext context = null;
                myCOM.Event_GetEffectContext( myTrackID, myEventID, ref context );
                return new Effects( context );
            }
        }

        public double UnderSampleRate
        {
            get
            {
                Validate();
                double val = 0;
                myCOM.Event_GetUnderSampleRate( myTrackID, myEventID, ref val );
                return val;
            }
            set
            {
                Validate();

                // Accepts 0.1 to 1.0 inclusive. For example, 0.05 or 1.01 throws, while 0.1 and
                // 1.0 are sent.
                if( 0.1 > value || 1.0 < value )
                    throw new System.ArgumentOutOfRangeException();

                myCOM.Event_SetUnderSampleRate( myTrackID, myEventID, value );
            }
        }

        public bool MaintainAspectRatio
        {
            // The getter tests a bit mask in the video state word, but the setter names the switch
            // by an EventSwitch value; the two use different numbering.
            get { return GetVideoSwitch( STATEF_VIDEO_MAINTAINASPECT ); }
            set { SetVideoSwitch( EventSwitch.VIDEO_MAINTAINASPECT, value ); }
        }

        public bool ReduceInterlace
        {
            get { return GetVideoSwitch( STATEF_VIDEO_REDUCEINTERLACE ); }
            set { SetVideoSwitch( EventSwitch.VIDEO_INTERLACEFILTER, value ); }
        }

        public VideoResampleMode ResampleMode
        {
            get 
            {
                Validate();
                uint state = 0;
                myCOM.Event_GetVideoState( myTrackID, myEventID, ref state );
                // Smart is tested first, so it wins when both bits are set. State 0x280 reads
                // Smart, 0x080 reads Force and 0 reads Disable.
                if( STATEF_VIDEO_SMARTRESAMPLE == ( STATEF_VIDEO_SMARTRESAMPLE & state ) )
                    return VideoResampleMode.Smart;
                else if( STATEF_VIDEO_RESAMPLEFRAMERATE == ( STATEF_VIDEO_RESAMPLEFRAMERATE & state ) )
                    return VideoResampleMode.Force;

                return VideoResampleMode.Disable; 
            }
            set
            {
                switch( value )
                {
                   // Each case makes two separate host calls, so the order decides which switch is
                   // cleared before the other is set.
                   case VideoResampleMode.Smart:
                      SetVideoSwitch( EventSwitch.VIDEO_RESAMPLE, false );
                      SetVideoSwitch( EventSwitch.VIDEO_SMARTRESAMPLE, true );
                      break;
                   case VideoResampleMode.Force:
                      SetVideoSwitch( EventSwitch.VIDEO_SMARTRESAMPLE, false );
                      SetVideoSwitch( EventSwitch.VIDEO_RESAMPLE, true );
                      break;
                   case VideoResampleMode.Disable:
                      // Disable clears both switches; Smart and Force each clear the other's.
                      SetVideoSwitch( EventSwitch.VIDEO_SMARTRESAMPLE, false );
                      SetVideoSwitch( EventSwitch.VIDEO_RESAMPLE, false );
                      break;
                   // Reached by values cast from integers that no enum member names.
                   default:
                      throw new System.ArgumentException( "unknown video resample mode" );
                }
            }
        }

        public VideoMotion VideoMotion
        {
            get 
            {
                Validate();
                IVideoMotionContext context = null;
                // The host supplies the motion context, and a new VideoMotion wraps it on each
                // read.
                myCOM.Event_GetVideoMotionContext( myTrackID, myEventID, ref context );

                return new VideoMotion( context );
            }
        }

        //
        // set switches
        //

        bool GetVideoSwitch( uint mask )
        {
            Validate();            
            
            uint state = 0;
            myCOM.Event_GetVideoState( myTrackID, myEventID, ref state );
            if( ( mask & state ) == 0 )
                return false;
            return true;
        }

        void SetVideoSwitch( EventSwitch state, bool val )
        {
            Validate();
            // The EventSwitch value is sent as an int, together with the wanted state.
            myCOM.Event_SetVideoState( myTrackID, myEventID, (int)state, val );
        }
    }

    //////////////////////////////////////////////////////////////////////
    // track events
    //////////////////////////////////////////////////////////////////////

    [ ComVisible( false ) ]
    public class TrackEvents : BaseList
    {
        //
        // storage
        //
        VegasCOMClass myCOM;
        /// <summary>
        /// Fixed at construction. A collection keeps addressing this track ID even after the track
        /// is removed, which is why Track drops its cached instance at that point.
        /// </summary>
        uint    myTrackID;

        //
        // internal
        //

        internal TrackEvents( VegasCOMClass vegasCOM, uint trackID )
        {
            myCOM     = vegasCOM;
            myTrackID = trackID;
        }

        //
        // overrides
        //

        internal sealed override int GetCount()
        {
            int count = 0;
            // Asks the host on each call, so the count follows changes made elsewhere.
            myCOM.Track_GetEventCount( myTrackID, ref count );
            return count;
        }

        internal sealed override object GetItem( int index )
        {
            long eventID = 0;
            // Maps a position to an event ID through the host. Each call builds a new event
            // object, so two reads of the same index are distinct objects with the same IDs.
            myCOM.Track_GetEventID( myTrackID, index, ref eventID );
            return TrackEvent.CreateInstance( myCOM, myTrackID, eventID );
        }

        public override int Add( object item )
        {
            // A non-event item fails the cast with InvalidCastException. The index returned is the
            // one the host reported in AddSelf.
            var evnt = (TrackEvent) item;
            return evnt.AddSelf( myTrackID );
        }
        
        public override void Remove( object item )
        {
            var evnt = (TrackEvent)item;

            // Ownership is checked by track ID only, before the host is asked to remove the event.
            if( !evnt.IsOwner( myTrackID ) )
                throw new System.Exception( "item not member of this collection" );
            
            evnt.RemoveSelf();
        }
    }
}
