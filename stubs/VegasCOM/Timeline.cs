// Stand-in for the host application: tracks, bus tracks, events, takes and fades.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ValvaVel.Vegas
{
	public partial class VegasCOMClass
	{
		const long DEFAULT_EVENT_LENGTH = 50000000;
		// the buses: 0 master, 1 and 2 the busses A and B, -2 the video bus
		static readonly int[] theBusTracks = { 0, 1, 2, -2 };

		static TrackData FindTrack(uint trackID) { return P.Tracks.Find(t => t.ID == trackID); }

		static TrackData T(uint trackID)
		{
			TrackData track = FindTrack(trackID);
			if (null == track)
				throw new ArgumentException("unknown track");
			return track;
		}

		static EventData E(uint trackID, long eventID)
		{
			EventData e = T(trackID).Events.Find(ev => ev.ID == eventID);
			if (null == e)
				throw new ArgumentException("unknown event");
			return e;
		}

		static void SortEvents(TrackData track) { track.Events = track.Events.OrderBy(e => e.Start).ToList(); }

		static long TrackLength(TrackData track) { return track.Events.Select(e => e.Start + e.Length).DefaultIfEmpty(0).Max(); }

		//
		// tracks
		//

		public void Project_AddTrack(int mediaType, ref uint trackID, ref int index)
		{
			TrackData track = new TrackData { ID = P.NewID(), MediaType = mediaType };
			if (index < 0 || index > P.Tracks.Count)
				index = P.Tracks.Count;
			P.Tracks.Insert(index, track);
			trackID = track.ID;
		}

		public void Project_RemoveTrack(uint trackID) { P.Tracks.Remove(T(trackID)); }
		public void Project_GetTrackCount(ref int count) { count = P.Tracks.Count; }
		public void Project_GetTrackID(int index, ref uint trackID) { trackID = P.Tracks[index].ID; }
		public void Project_GetBusTrackCount(ref int count) { count = theBusTracks.Length; }
		public void Project_GetBusTrackID(int index, ref int busTrackID) { busTrackID = theBusTracks[index]; }
		public void BusTrack_GetIndex(int busTrackID, ref int index) { index = Array.IndexOf(theBusTracks, busTrackID); }

		public void Track_GetMediaType(uint trackID, ref int mediaType)
		{
			TrackData track = FindTrack(trackID);
			mediaType = null == track ? 0 : track.MediaType;
		}

		public void Track_GetIndex(uint trackID, ref int index) { index = P.Tracks.FindIndex(t => t.ID == trackID); }
		public void Track_GetDisplayIndex(uint trackID, ref int displayIndex) { displayIndex = P.Tracks.IndexOf(T(trackID)) + 1; }
		public void Track_GetName(uint trackID, ref string name) { name = T(trackID).Name; }
		public void Track_SetName(uint trackID, string name) { T(trackID).Name = name; }
		public void Track_GetLength(uint trackID, ref long length) { length = TrackLength(T(trackID)); }
		public void Track_GetState(uint trackID, ref uint state) { state = T(trackID).State; }
		public void Track_SetState(uint trackID, uint mask, bool value) { T(trackID).State = SetBits(T(trackID).State, mask, value); }
		public void Track_GetAudioState(uint trackID, ref uint state) { state = T(trackID).AudioState; }
		public void Track_SetInvertPhase(uint trackID, bool value) { T(trackID).AudioState = SetBits(T(trackID).AudioState, 1, value); }
		public void Track_GetBusTrack(uint trackID, ref int busTrackID) { busTrackID = T(trackID).Bus; }
		public void Track_SetBusTrack(uint trackID, int busTrackID) { T(trackID).Bus = busTrackID; }

		public void Track_GetColor(uint trackID, int colorType, ref uint color)
		{
			if (!T(trackID).Colors.TryGetValue(colorType, out color))
				color = 0xFF000000;
		}

		public void Track_SetColor(uint trackID, int colorType, uint color) { T(trackID).Colors[colorType] = color; }
		public void Track_GetEventCount(uint trackID, ref int count) { count = T(trackID).Events.Count; }
		public void Track_GetEventID(uint trackID, int index, ref long eventID) { eventID = T(trackID).Events[index].ID; }

		static uint SetBits(uint state, uint mask, bool value) { return value ? state | mask : state & ~mask; }

		//
		// events
		//

		public void Track_AddEvent(uint trackID, long start, long length, ref long eventID, ref int index)
		{
			TrackData track = T(trackID);
			EventData e = new EventData { ID = P.NewID(), Start = start, Length = length < 0 ? DEFAULT_EVENT_LENGTH : length };
			// a video event starts with one motion keyframe at 0 whose bounds are the project frame
			if (3 == track.MediaType)
				e.Motion.Add(VideoMotionContext.Frame(0, P.Video[1]));
			track.Events.Add(e);
			SortEvents(track);
			eventID = e.ID;
			index = track.Events.IndexOf(e);
		}

		public void Event_Remove(uint trackID, long eventID) { T(trackID).Events.Remove(E(trackID, eventID)); }
		public void Event_GetMediaType(uint trackID, long eventID, ref int mediaType) { mediaType = T(trackID).MediaType; }
		public void Event_GetIndex(uint trackID, long eventID, ref int index) { index = T(trackID).Events.IndexOf(E(trackID, eventID)); }
		public void Event_GetName(uint trackID, long eventID, ref string name) { name = E(trackID, eventID).Name; }
		public void Event_SetName(uint trackID, long eventID, string name) { E(trackID, eventID).Name = name; }
		public void Event_GetStart(uint trackID, long eventID, ref long start) { start = E(trackID, eventID).Start; }
		public void Event_GetLength(uint trackID, long eventID, ref long length) { length = E(trackID, eventID).Length; }

		/// <summary>
		/// trimBehavior is TimeTrimBehavior: AdjustLeftEdge (0) keeps the media in place on the
		/// timeline, so the take offsets move with the start; AdjustRightEdge keeps the offsets.
		/// </summary>
		public void Event_SetStartLength(uint trackID, long eventID, long start, long length, int trimBehavior)
		{
			EventData e = E(trackID, eventID);
			if (0 == trimBehavior)
				foreach (TakeData take in e.Takes)
					take.Offset += start - e.Start;
			e.Start = start;
			e.Length = length;
			SortEvents(T(trackID));
		}

		public void Event_SetTrack(uint trackID, uint newTrackID, ref long eventID)
		{
			EventData e = E(trackID, eventID);
			TrackData target = T(newTrackID);
			T(trackID).Events.Remove(e);
			target.Events.Add(e);
			SortEvents(target);
		}

		public void Event_Split(uint trackID, long eventID, long offset, ref long newEventID)
		{
			EventData e = E(trackID, eventID);
			if (offset <= 0 || offset >= e.Length)
				return;
			EventData right = ProjectData.Clone(e);
			right.ID = P.NewID();
			right.Start = e.Start + offset;
			right.Length = e.Length - offset;
			right.FadeIn = new FadeData();
			foreach (TakeData take in right.Takes)
				take.Offset += offset;
			e.Length = offset;
			e.FadeOut = new FadeData();
			T(trackID).Events.Add(right);
			SortEvents(T(trackID));
			newEventID = right.ID;
		}

		public void Event_Copy(uint trackID, long eventID, uint destTrackID, long start, ref long newEventID)
		{
			TrackData target = T(destTrackID);
			if (target.MediaType != T(trackID).MediaType)
				return;
			EventData copy = ProjectData.Clone(E(trackID, eventID));
			copy.ID = P.NewID();
			copy.Start = start;
			target.Events.Add(copy);
			SortEvents(target);
			newEventID = copy.ID;
		}

		public void Event_GetPlaybackRate(uint trackID, long eventID, ref double rate) { rate = E(trackID, eventID).PlaybackRate; }
		public void Event_SetPlaybackRate(uint trackID, long eventID, double rate, bool adjustStart) { E(trackID, eventID).PlaybackRate = rate; }
		public void Event_GetState(uint trackID, long eventID, ref uint state) { state = E(trackID, eventID).State; }
		public void Event_SetState(uint trackID, long eventID, uint mask, bool value) { E(trackID, eventID).State = SetBits(E(trackID, eventID).State, mask, value); }
		public void Event_GetAudioState(uint trackID, long eventID, ref uint state) { state = E(trackID, eventID).AudioState; }
		public void Event_SetAudioState(uint trackID, long eventID, uint mask, bool value) { E(trackID, eventID).AudioState = SetBits(E(trackID, eventID).AudioState, mask, value); }
		public void Event_GetChannelRemapping(uint trackID, long eventID, ref int mapping) { mapping = E(trackID, eventID).Channels; }
		public void Event_SetChannelRemapping(uint trackID, long eventID, int mapping) { E(trackID, eventID).Channels = mapping; }
		public void Event_GetVideoState(uint trackID, long eventID, ref uint state) { state = E(trackID, eventID).VideoState; }

		/// <summary>
		/// The EventSwitch values 0 (maintain aspect), 6 (resample), 7 (reduce interlace) and 8
		/// (smart resample) set the state bits 0x1, 0x80, 0x100 and 0x200.
		/// </summary>
		public void Event_SetVideoState(uint trackID, long eventID, int eventSwitch, bool value)
		{
			uint mask;
			switch (eventSwitch)
			{
				case 0: mask = 0x1; break;
				case 6: mask = 0x80; break;
				case 7: mask = 0x100; break;
				case 8: mask = 0x200; break;
				default: throw new ArgumentException("unknown event switch");
			}
			EventData e = E(trackID, eventID);
			e.VideoState = SetBits(e.VideoState, mask, value);
		}

		public void Event_GetUnderSampleRate(uint trackID, long eventID, ref double rate) { rate = E(trackID, eventID).UnderSampleRate; }
		public void Event_SetUnderSampleRate(uint trackID, long eventID, double rate) { E(trackID, eventID).UnderSampleRate = rate; }

		//
		// fades: owner type 7 is the fade-in, 8 the fade-out
		//

		static FadeData F(uint trackID, long eventID, int ownerType)
		{
			return 7 == ownerType ? E(trackID, eventID).FadeIn : E(trackID, eventID).FadeOut;
		}

		public void Event_GetFadeLength(uint trackID, long eventID, int ownerType, ref long length) { length = F(trackID, eventID, ownerType).Length; }
		public void Event_SetFadeLength(uint trackID, long eventID, int ownerType, long length) { F(trackID, eventID, ownerType).Length = length; }
		public void Event_GetFadeCurve(uint trackID, long eventID, int ownerType, int reciprocal, ref int curve) { curve = F(trackID, eventID, ownerType).Curves[reciprocal]; }
		public void Event_SetFadeCurve(uint trackID, long eventID, int ownerType, int reciprocal, int curve) { F(trackID, eventID, ownerType).Curves[reciprocal] = curve; }
		public void Event_GetFadeGain(uint trackID, long eventID, int ownerType, ref float gain) { gain = F(trackID, eventID, ownerType).Gain; }
		public void Event_SetFadeGain(uint trackID, long eventID, int ownerType, float gain) { F(trackID, eventID, ownerType).Gain = gain; }

		//
		// takes
		//

		static TakeData Take(uint trackID, long eventID, int index) { return E(trackID, eventID).Takes[index]; }

		public void Event_AddTake(uint trackID, long eventID, uint mediaID, uint streamID, bool active, ref int index)
		{
			EventData e = E(trackID, eventID);
			e.Takes.Add(new TakeData { MediaID = mediaID, StreamID = streamID });
			index = e.Takes.Count - 1;
			if (active || e.ActiveTake < 0)
				e.ActiveTake = index;
		}

		public void Event_RemoveTake(uint trackID, long eventID, int index)
		{
			EventData e = E(trackID, eventID);
			e.Takes.RemoveAt(index);
			if (e.ActiveTake >= index)
				e.ActiveTake = Math.Min(Math.Max(e.ActiveTake - 1, 0), e.Takes.Count - 1);
		}

		public void Event_GetTakeCount(uint trackID, long eventID, ref int count) { count = E(trackID, eventID).Takes.Count; }
		public void Event_GetActiveTake(uint trackID, long eventID, ref int index) { index = E(trackID, eventID).ActiveTake; }
		public void Event_SetActiveTake(uint trackID, long eventID, int index) { E(trackID, eventID).ActiveTake = index; }
		public void Take_GetName(uint trackID, long eventID, int index, ref string name) { name = Take(trackID, eventID, index).Name; }
		public void Take_SetName(uint trackID, long eventID, int index, string name) { Take(trackID, eventID, index).Name = name; }
		public void Take_GetMediaPath(uint trackID, long eventID, int index, ref string path) { path = M(Take(trackID, eventID, index).MediaID).Path; }
		public void Take_GetOffset(uint trackID, long eventID, int index, ref long offset) { offset = Take(trackID, eventID, index).Offset; }
		public void Take_SetOffset(uint trackID, long eventID, int index, long offset) { Take(trackID, eventID, index).Offset = offset; }
		public void Take_GetLength(uint trackID, long eventID, int index, ref long length) { length = E(trackID, eventID).Length; }
		public void Take_IsActive(uint trackID, long eventID, int index, ref bool active) { active = E(trackID, eventID).ActiveTake == index; }

		public void Take_GetStreamIndex(uint trackID, long eventID, int index, ref int streamIndex)
		{
			TakeData take = Take(trackID, eventID, index);
			streamIndex = M(take.MediaID).Streams.FindIndex(s => s.ID == take.StreamID);
		}

		public void Take_GetAvailableLength(uint trackID, long eventID, int index, ref long length)
		{
			TakeData take = Take(trackID, eventID, index);
			length = S(take.MediaID, take.StreamID).Length - take.Offset;
		}

		/// <summary>
		/// The gain that brings the peak of the active take's PCM WAV samples to full scale.
		/// </summary>
		public void Event_RecalculateNorm(uint trackID, long eventID, ref double gain)
		{
			EventData e = E(trackID, eventID);
			if (e.ActiveTake < 0)
				return;
			double peak = RiffFile.PeakLevel(M(e.Takes[e.ActiveTake].MediaID).Path);
			if (peak > 0)
				gain = 1.0 / peak;
		}
	}
}
