// Stand-in for the host application: the in-memory model of the one open project. Everything the
// script host sets is stored here and handed back; SaveProject writes this whole graph to a file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace ValvaVel.Vegas
{
	[Serializable]
	internal class EffectData
	{
		internal int NodeType;
		internal uint NodeID;
		internal bool PrePost;
		internal string Preset;
		internal List<EffectKeyframeData> Keyframes = new List<EffectKeyframeData>();
	}

	[Serializable]
	internal class EffectKeyframeData
	{
		internal long Position;
		internal int Type;
		internal string Preset;
	}

	[Serializable]
	internal class EnvelopeData
	{
		internal int Type;
		internal List<EnvelopePointData> Points = new List<EnvelopePointData>();
	}

	[Serializable]
	internal class EnvelopePointData
	{
		internal long X;
		internal double Y;
		internal int Curve;
	}

	[Serializable]
	internal class MotionKeyframeData
	{
		internal long Position;
		internal float Tension;
		internal int Type;
		internal double CenterX, CenterY, Width, Height, Angle;
	}

	[Serializable]
	internal class FadeData
	{
		internal long Length;
		internal int[] Curves = { 1, 1 };
		internal float Gain;
		internal List<EffectData> Transition = new List<EffectData>();
	}

	[Serializable]
	internal class TakeData
	{
		internal uint MediaID, StreamID;
		internal long Offset;
		internal string Name;
	}

	[Serializable]
	internal class EventData
	{
		internal long ID;
		internal long Start, Length;
		internal string Name = "";
		internal uint State, AudioState, VideoState;
		internal double PlaybackRate = 1.0, UnderSampleRate = 1.0;
		internal int Channels = 1000;
		internal FadeData FadeIn = new FadeData(), FadeOut = new FadeData();
		internal List<TakeData> Takes = new List<TakeData>();
		internal int ActiveTake = -1;
		internal List<EffectData> Effects = new List<EffectData>();
		internal List<EnvelopeData> Envelopes = new List<EnvelopeData>();
		internal List<MotionKeyframeData> Motion = new List<MotionKeyframeData>();
		internal uint MotionFlags;
	}

	[Serializable]
	internal class TrackData
	{
		internal uint ID;
		internal int MediaType;
		internal string Name = "";
		internal uint State, AudioState;
		internal int Bus;
		internal Dictionary<int, uint> Colors = new Dictionary<int, uint>();
		internal List<EventData> Events = new List<EventData>();
		internal List<EffectData> Effects = new List<EffectData>();
		internal List<EnvelopeData> Envelopes = new List<EnvelopeData>();
	}

	[Serializable]
	internal class StreamData
	{
		internal uint ID;
		internal int MediaType;
		internal long Length;
		internal long DataRate;
		internal string Format;
		internal uint SampleRate, BitDepth;
		internal int Channels;
		internal int Width, Height, ColorDepth, FieldOrder, AlphaType;
		internal double FrameRate, PixelAspectRatio = 1.0;
		internal uint BackgroundColor = 0xFF000000;
	}

	[Serializable]
	internal class MediaData
	{
		internal uint ID;
		internal string Path;
		internal int MetaPathType;
		internal string KeyString;
		internal List<StreamData> Streams = new List<StreamData>();
		internal string Comment = "", TapeName = "";
		internal long TimecodeIn;
		internal bool CustomTimecode;
		internal int RulerFormat = 1;
		internal List<EffectData> Effects = new List<EffectData>();
		internal List<EffectData> Generator = new List<EffectData>();
	}

	[Serializable]
	internal class BinData
	{
		internal uint ID;
		internal string Name;
		/// <summary>
		/// Children in the order added: type 1 is a bin, 2 is media.
		/// </summary>
		internal List<KeyValuePair<uint, int>> Children = new List<KeyValuePair<uint, int>>();
	}

	[Serializable]
	internal class MarkerData
	{
		internal uint ID;
		internal long Position, Length;
		internal string Label;
	}

	[Serializable]
	internal class VideoPropertiesData
	{
		internal int Width = 1920, Height = 1080;
		internal double FrameRate = 30.0, PixelAspectRatio = 1.0;
		internal int FieldOrder, MotionBlurType, DeinterlaceMethod, RenderQuality = 3;
	}

	[Serializable]
	internal class AudioPropertiesData
	{
		internal uint SampleRate = 48000;
		internal int BusMode = 1, ResampleQuality = 1, LowPassFilterQuality = 1;
	}

	[Serializable]
	internal class ProjectData
	{
		internal List<TrackData> Tracks = new List<TrackData>();
		internal List<MediaData> Media = new List<MediaData>();
		internal List<BinData> Bins = new List<BinData>();
		internal List<EffectData> Effects = new List<EffectData>();
		internal Dictionary<int, List<MarkerData>> Markers = new Dictionary<int, List<MarkerData>>();
		internal Dictionary<uint, string> Summary = new Dictionary<uint, string>();
		internal string UPC = "";
		internal uint FirstTrack = 1;
		internal Dictionary<int, VideoPropertiesData> Video = new Dictionary<int, VideoPropertiesData>();
		internal Dictionary<int, AudioPropertiesData> Audio = new Dictionary<int, AudioPropertiesData>();
		internal int RulerFormat = 1;
		internal int BeatValue = 4;
		internal uint LastID;

		internal ProjectData(uint lastID)
		{
			LastID = lastID;
			Bins.Add(new BinData { ID = NewID(), Name = "Media" });
			// VideoPropertiesType / AudioPropertiesType: Project 1, Preview 2
			Video[1] = new VideoPropertiesData();
			Video[2] = new VideoPropertiesData();
			Audio[1] = new AudioPropertiesData();
			Audio[2] = new AudioPropertiesData();
			// MarkerType: Marker 1, Region 2, CDMarker 3, CDRegion 4, Command 5
			for (int type = 1; type <= 5; type++)
				Markers[type] = new List<MarkerData>();
		}

		/// <summary>
		/// IDs are unique, never 0 and never reused, also across new and opened projects.
		/// </summary>
		internal uint NewID()
		{
			return ++LastID;
		}

		internal byte[] ToBytes()
		{
			return ToBytes(this);
		}

		static byte[] ToBytes(object data)
		{
			MemoryStream stream = new MemoryStream();
			new BinaryFormatter().Serialize(stream, data);
			return stream.ToArray();
		}

		internal static object FromBytes(byte[] bytes)
		{
			return new BinaryFormatter().Deserialize(new MemoryStream(bytes));
		}

		internal static T Clone<T>(T data)
		{
			return (T)FromBytes(ToBytes(data));
		}
	}
}
