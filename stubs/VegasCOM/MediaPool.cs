// Stand-in for the host application: the media pool, streams, media bins and the pool iterator.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ValvaVel.Vegas
{
	public interface IMediaPoolIterator
	{
		void GetCurrent(ref uint mediaID);
		void MoveNext(ref bool finished);
		void Reset();
	}

	/// <summary>
	/// Walks a copy of the pool's media IDs; it starts on the first media, and 0 means none.
	/// </summary>
	internal class MediaPoolIterator : IMediaPoolIterator
	{
		uint[] myIDs;
		int myIndex;

		internal MediaPoolIterator(IEnumerable<uint> ids) { myIDs = ids.ToArray(); }

		public void GetCurrent(ref uint mediaID) { mediaID = myIndex < myIDs.Length ? myIDs[myIndex] : 0; }

		public void MoveNext(ref bool finished)
		{
			if (myIndex < myIDs.Length)
				myIndex++;
			finished = myIndex >= myIDs.Length;
		}

		public void Reset() { myIndex = 0; }
	}

	public partial class VegasCOMClass
	{
		const uint MEDIA_FLAG_CUSTOM_OFFSET = 0x200;

		static MediaData FindMedia(uint mediaID) { return P.Media.Find(m => m.ID == mediaID); }

		static MediaData M(uint mediaID)
		{
			MediaData media = FindMedia(mediaID);
			if (null == media)
				throw new ArgumentException("unknown media");
			return media;
		}

		static StreamData S(uint mediaID, uint streamID)
		{
			StreamData stream = M(mediaID).Streams.Find(s => s.ID == streamID);
			if (null == stream)
				throw new ArgumentException("unknown stream");
			return stream;
		}

		static IEnumerable<TakeData> AllTakes()
		{
			return P.Tracks.SelectMany(t => t.Events).SelectMany(e => e.Takes);
		}

		/// <summary>
		/// A path already in the pool gives its ID; a generator meta path makes generated media; a
		/// PCM WAV or AVI file is read from its headers; anything else leaves the ID at 0.
		/// </summary>
		public void Media_AddToPool(string path, ref uint mediaID)
		{
			if (null == path)
				return;
			MediaData media = P.Media.Find(m => m.Path == path);
			if (null == media)
			{
				media = GeneratedMedia(path) ?? RiffFile.Read(path);
				if (null == media)
					return;
				media.ID = P.NewID();
				media.Path = path;
				foreach (StreamData stream in media.Streams)
					stream.ID = P.NewID();
				P.Media.Add(media);
				P.Bins[0].Children.Add(new KeyValuePair<uint, int>(media.ID, 2));
			}
			mediaID = media.ID;
		}

		public void Media_GetCount(ref int count) { count = P.Media.Count; }

		public void Media_GetMediaID(string path, ref uint mediaID)
		{
			MediaData media = P.Media.Find(m => m.Path == path);
			mediaID = null == media ? 0 : media.ID;
		}

		public void Media_GetPoolIterator(ref IMediaPoolIterator iterator) { iterator = new MediaPoolIterator(P.Media.Select(m => m.ID)); }

		public void Media_Remove(uint mediaID, ref int refCount)
		{
			refCount = AllTakes().Count(t => t.MediaID == mediaID);
			if (refCount > 0)
				return;
			P.Media.Remove(M(mediaID));
			foreach (BinData bin in P.Bins)
				bin.Children.RemoveAll(c => c.Key == mediaID && 2 == c.Value);
		}

		public void Media_GetFilePath(uint mediaID, ref string path) { path = M(mediaID).Path; }
		public void Media_IsOffline(uint mediaID, ref bool offline) { offline = 0 == M(mediaID).MetaPathType && !File.Exists(M(mediaID).Path); }
		public void Media_GetMetaPathType(uint mediaID, ref int type) { type = M(mediaID).MetaPathType; }
		public void Media_GetKeyString(uint mediaID, ref string key) { key = M(mediaID).KeyString; }
		public void Media_GetComment(uint mediaID, ref string comment) { comment = M(mediaID).Comment; }
		public void Media_SetComment(uint mediaID, string comment) { M(mediaID).Comment = comment; }
		public void Media_GetTapeName(uint mediaID, ref string name) { name = M(mediaID).TapeName; }
		public void Media_SetTapeName(uint mediaID, string name) { M(mediaID).TapeName = name; }
		public void Media_GetRulerFormat(uint mediaID, ref int format) { format = M(mediaID).RulerFormat; }
		public void Media_SetRulerFormat(uint mediaID, int format) { M(mediaID).RulerFormat = format; }
		public void Media_GetAverageDataRate(uint mediaID, ref long rate) { rate = M(mediaID).Streams.Sum(s => s.DataRate); }
		public void Media_GetUseCount(uint mediaID, ref int count) { count = AllTakes().Count(t => t.MediaID == mediaID); }
		public void Media_GetFlags(uint mediaID, ref uint flags) { flags = M(mediaID).CustomTimecode ? MEDIA_FLAG_CUSTOM_OFFSET : 0; }
		public void Media_GetTimecodeIn(uint mediaID, ref long nanos) { nanos = M(mediaID).TimecodeIn; }

		public void Media_SetTimecodeIn(uint mediaID, long nanos)
		{
			M(mediaID).TimecodeIn = nanos;
			M(mediaID).CustomTimecode = true;
		}

		public void Media_RestoreTimecodeIn(uint mediaID)
		{
			M(mediaID).TimecodeIn = 0;
			M(mediaID).CustomTimecode = false;
		}

		public void Media_GetTimecodeOut(uint mediaID, ref long nanos)
		{
			nanos = M(mediaID).TimecodeIn + M(mediaID).Streams.Select(s => s.Length).DefaultIfEmpty(0).Max();
		}

		/// <summary>
		/// Type 0 counts streams of every type.
		/// </summary>
		public void Media_GetStreamCount(uint mediaID, int type, ref int count)
		{
			count = M(mediaID).Streams.Count(s => 0 == type || s.MediaType == type);
		}

		public void Media_GetStreamID(uint mediaID, int index, ref int type, ref uint streamID)
		{
			int filter = type;
			StreamData stream = M(mediaID).Streams.Where(s => 0 == filter || s.MediaType == filter).ElementAtOrDefault(index);
			streamID = null == stream ? 0 : stream.ID;
			if (null != stream)
				type = stream.MediaType;
		}

		public void Stream_GetMediaType(uint mediaID, uint streamID, ref int type) { type = S(mediaID, streamID).MediaType; }
		public void Stream_GetRegion(uint mediaID, uint streamID, ref long start, ref long end) { start = 0; end = S(mediaID, streamID).Length; }
		public void Stream_GetAudioSampleRate(uint mediaID, uint streamID, ref uint rate) { rate = S(mediaID, streamID).SampleRate; }
		public void Stream_GetAudioBitDepth(uint mediaID, uint streamID, ref uint depth) { depth = S(mediaID, streamID).BitDepth; }
		public void Stream_GetAudioChannels(uint mediaID, uint streamID, ref int channels) { channels = S(mediaID, streamID).Channels; }
		public void Stream_GetAudioFormat(uint mediaID, uint streamID, ref string format) { format = S(mediaID, streamID).Format; }
		public void Stream_GetAudioDataRate(uint mediaID, uint streamID, ref long rate) { rate = S(mediaID, streamID).DataRate; }
		public void Stream_GetVideoFormat(uint mediaID, uint streamID, ref string format) { format = S(mediaID, streamID).Format; }
		public void Stream_GetVideoDataRate(uint mediaID, uint streamID, ref long rate) { rate = S(mediaID, streamID).DataRate; }
		public void Stream_GetWidth(uint mediaID, uint streamID, ref int width) { width = S(mediaID, streamID).Width; }
		public void Stream_GetHeight(uint mediaID, uint streamID, ref int height) { height = S(mediaID, streamID).Height; }
		public void Stream_GetFrameRate(uint mediaID, uint streamID, ref double rate) { rate = S(mediaID, streamID).FrameRate; }
		public void Stream_GetColorDepth(uint mediaID, uint streamID, ref int depth) { depth = S(mediaID, streamID).ColorDepth; }
		public void Stream_GetFieldOrder(uint mediaID, uint streamID, ref int order) { order = S(mediaID, streamID).FieldOrder; }
		public void Stream_SetFieldOrder(uint mediaID, uint streamID, int order) { S(mediaID, streamID).FieldOrder = order; }
		public void Stream_GetPixelAspectRatio(uint mediaID, uint streamID, ref double ratio) { ratio = S(mediaID, streamID).PixelAspectRatio; }
		public void Stream_SetPixelAspectRatio(uint mediaID, uint streamID, double ratio) { S(mediaID, streamID).PixelAspectRatio = ratio; }
		public void Stream_GetAlphaType(uint mediaID, uint streamID, ref int type) { type = S(mediaID, streamID).AlphaType; }
		public void Stream_SetAlphaType(uint mediaID, uint streamID, int type) { S(mediaID, streamID).AlphaType = type; }
		public void Stream_GetVideoBackgroundColor(uint mediaID, uint streamID, ref uint color) { color = S(mediaID, streamID).BackgroundColor; }
		public void Stream_SetVideoBackgroundColor(uint mediaID, uint streamID, uint color) { S(mediaID, streamID).BackgroundColor = color; }

		//
		// media bins: the root bin is the first; child type 1 is a bin, 2 is media
		//

		static BinData Bin(uint binID)
		{
			BinData bin = P.Bins.Find(b => b.ID == binID);
			if (null == bin)
				throw new ArgumentException("unknown media bin");
			return bin;
		}

		public void MediaBin_GetRoot(ref uint binID) { binID = P.Bins[0].ID; }
		public void MediaBin_GetCount(uint binID, ref int count) { count = Bin(binID).Children.Count; }
		public void MediaBin_GetName(uint binID, ref string name) { name = Bin(binID).Name; }
		public void MediaBin_SetName(uint binID, string name) { Bin(binID).Name = name; }

		public void MediaBin_GetChildID(uint binID, int index, ref uint childID, ref int childType)
		{
			childID = Bin(binID).Children[index].Key;
			childType = Bin(binID).Children[index].Value;
		}

		public void MediaBin_GetChildIndex(uint binID, uint childID, int childType, ref int index)
		{
			index = Bin(binID).Children.IndexOf(new KeyValuePair<uint, int>(childID, childType));
		}

		public void MediaBin_GetParentID(uint binID, ref uint parentID)
		{
			Bin(binID); // an unknown bin has no parent, and is not the root either
			BinData parent = P.Bins.Find(b => b.Children.Contains(new KeyValuePair<uint, int>(binID, 1)));
			parentID = null == parent ? 0 : parent.ID;
		}

		public void MediaBin_AddBin(uint parentID, string name, ref uint binID, ref int index)
		{
			BinData bin = new BinData { ID = P.NewID(), Name = name };
			P.Bins.Add(bin);
			binID = bin.ID;
			index = AddChild(parentID, binID, 1);
		}

		public void MediaBin_AddMedia(uint binID, uint mediaID, ref int index) { index = AddChild(binID, M(mediaID).ID, 2); }

		int AddChild(uint binID, uint childID, int childType)
		{
			List<KeyValuePair<uint, int>> children = Bin(binID).Children;
			KeyValuePair<uint, int> child = new KeyValuePair<uint, int>(childID, childType);
			if (!children.Contains(child))
				children.Add(child);
			return children.IndexOf(child);
		}

		/// <summary>
		/// The bins inside the bin go with it.
		/// </summary>
		public void MediaBin_RemoveBin(uint binID)
		{
			BinData removed = Bin(binID);
			P.Bins.Remove(removed);
			foreach (BinData bin in P.Bins)
				bin.Children.Remove(new KeyValuePair<uint, int>(binID, 1));
			foreach (KeyValuePair<uint, int> child in removed.Children.Where(c => 1 == c.Value))
				MediaBin_RemoveBin(child.Key);
		}

		public void MediaBin_RemoveMedia(uint binID, uint mediaID) { Bin(binID).Children.Remove(new KeyValuePair<uint, int>(mediaID, 2)); }
	}
}
