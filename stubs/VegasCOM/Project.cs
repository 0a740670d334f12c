// Stand-in for the host application: markers, the project's properties, summary and audio CD
// values, new, open and save, insert time, the renderers and snapshots (a render writes a plain
// file, a snapshot a blank image of the project frame).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;

namespace ValvaVel.Vegas
{
	public interface IMarkerContext
	{
		void IsEqual(IMarkerContext other, ref bool equal);
		void GetCount(ref int count);
		void GetMarkerID(int index, ref uint markerID);
		void AddMarker(long position, long length, string label, ref uint markerID);
		void RemoveMarker(uint markerID);
		void GetPosition(uint markerID, ref long position);
		void GetLength(uint markerID, ref long length);
		void GetLabel(uint markerID, ref string label);
	}

	/// <summary>
	/// The markers of one MarkerType, in time order.
	/// </summary>
	internal class MarkerContext : IMarkerContext
	{
		int myType;

		internal MarkerContext(int type) { myType = type; }

		static List<MarkerData> Markers(int type) { return VegasCOMClass.Project.Markers[type]; }

		MarkerData Marker(uint markerID)
		{
			MarkerData marker = Markers(myType).Find(m => m.ID == markerID);
			if (null == marker)
				throw new ArgumentException("unknown marker");
			return marker;
		}

		public void IsEqual(IMarkerContext other, ref bool equal) { equal = other is MarkerContext && ((MarkerContext)other).myType == myType; }
		public void GetCount(ref int count) { count = Markers(myType).Count; }
		public void GetMarkerID(int index, ref uint markerID) { markerID = Markers(myType)[index].ID; }

		public void AddMarker(long position, long length, string label, ref uint markerID)
		{
			MarkerData marker = new MarkerData { ID = VegasCOMClass.Project.NewID(), Position = position, Length = length, Label = label };
			List<MarkerData> markers = Markers(myType);
			markers.Insert(markers.Count(m => m.Position <= position), marker);
			markerID = marker.ID;
		}

		public void RemoveMarker(uint markerID) { Markers(myType).Remove(Marker(markerID)); }
		public void GetPosition(uint markerID, ref long position) { position = Marker(markerID).Position; }
		public void GetLength(uint markerID, ref long length) { length = Marker(markerID).Length; }
		public void GetLabel(uint markerID, ref string label) { label = Marker(markerID).Label; }
	}

	public partial class VegasCOMClass
	{
		internal static ProjectData Project { get { return theProject; } }

		public void Project_GetMarkerContext(int type, ref IMarkerContext context) { context = new MarkerContext(type); }

		public void Project_GetSummaryItem(uint item, ref string value) { P.Summary.TryGetValue(item, out value); }
		public void Project_SetSummaryItem(uint item, string value) { P.Summary[item] = value; }
		public void Project_GetAudioCDUPC(ref string upc) { upc = P.UPC; }
		public void Project_SetAudioCDUPC(string upc) { P.UPC = upc; }
		public void Project_GetAudioCDFirstTrack(ref uint track) { track = P.FirstTrack; }
		public void Project_SetAudioCDFirstTrack(uint track) { P.FirstTrack = track; }

		//
		// properties: the type is VideoPropertiesType or AudioPropertiesType (Project 1, Preview 2)
		//

		public void VideoProperties_GetWidth(int type, ref int width) { width = P.Video[type].Width; }
		public void VideoProperties_SetWidth(int type, int width) { P.Video[type].Width = width; }
		public void VideoProperties_GetHeight(int type, ref int height) { height = P.Video[type].Height; }
		public void VideoProperties_SetHeight(int type, int height) { P.Video[type].Height = height; }
		public void VideoProperties_GetFrameRate(int type, ref double rate) { rate = P.Video[type].FrameRate; }
		public void VideoProperties_SetFrameRate(int type, double rate) { P.Video[type].FrameRate = rate; }
		public void VideoProperties_GetPixelAspectRatio(int type, ref double ratio) { ratio = P.Video[type].PixelAspectRatio; }
		public void VideoProperties_SetPixelAspectRatio(int type, double ratio) { P.Video[type].PixelAspectRatio = ratio; }
		public void VideoProperties_GetFieldOrder(int type, ref int order) { order = P.Video[type].FieldOrder; }
		public void VideoProperties_SetFieldOrder(int type, int order) { P.Video[type].FieldOrder = order; }
		public void VideoProperties_GetMotionBlurType(int type, ref int blur) { blur = P.Video[type].MotionBlurType; }
		public void VideoProperties_SetMotionBlurType(int type, int blur) { P.Video[type].MotionBlurType = blur; }
		public void VideoProperties_GetDeinterlaceMethod(int type, ref int method) { method = P.Video[type].DeinterlaceMethod; }
		public void VideoProperties_SetDeinterlaceMethod(int type, int method) { P.Video[type].DeinterlaceMethod = method; }
		public void VideoProperties_GetRenderQuality(int type, ref int quality) { quality = P.Video[type].RenderQuality; }
		public void VideoProperties_SetRenderQuality(int type, int quality) { P.Video[type].RenderQuality = quality; }
		public void AudioProperties_GetSampleRate(int type, ref uint rate) { rate = P.Audio[type].SampleRate; }
		public void AudioProperties_SetSampleRate(int type, uint rate) { P.Audio[type].SampleRate = rate; }
		public void AudioProperties_GetBusMode(int type, ref int mode) { mode = P.Audio[type].BusMode; }
		public void AudioProperties_SetBusMode(int type, int mode) { P.Audio[type].BusMode = mode; }
		public void AudioProperties_GetResampleQuality(int type, ref int quality) { quality = P.Audio[type].ResampleQuality; }
		public void AudioProperties_SetResampleQuality(int type, int quality) { P.Audio[type].ResampleQuality = quality; }
		public void AudioProperties_GetLowPassFilterQuality(int type, ref int quality) { quality = P.Audio[type].LowPassFilterQuality; }
		public void AudioProperties_SetLowPassFilterQuality(int type, int quality) { P.Audio[type].LowPassFilterQuality = quality; }
		public void Ruler_GetFormat(ref int format) { format = P.RulerFormat; }
		public void Ruler_SetFormat(int format) { P.RulerFormat = format; }
		public void Ruler_GetBeatValue(ref int beat) { beat = P.BeatValue; }
		public void Ruler_SetBeatValue(int beat) { P.BeatValue = beat; }

		//
		// project files
		//

		public void Project_GetFilePath(ref string path) { path = theFilePath; }
		public void Project_IsModified(ref bool modified) { modified = !P.ToBytes().SequenceEqual(theSavedState); }
		public void Project_GetLength(ref long length) { length = P.Tracks.Select(TrackLength).DefaultIfEmpty(0).Max(); }

		static void Load(ProjectData project, string path)
		{
			project.LastID = Math.Max(project.LastID, P.LastID);
			theProject = project;
			theSavedState = project.ToBytes();
			theFilePath = path;
		}

		/// <summary>
		/// promptSave and showDialog are ignored here: this stub never asks to save the open
		/// project and never shows a dialog before it replaces the project, where the host acts on
		/// both flags.
		/// </summary>
		public void NewProject(bool promptSave, bool showDialog, ref bool created)
		{
			Load(new ProjectData(P.LastID), "");
			theCursor = theSelectionStart = theSelectionLength = 0;
			created = true;
		}

		/// <summary>
		/// An empty path saves to the current path; a null path asks for a dialog, which is not done.
		/// </summary>
		public void SaveProject(string path, ref bool saved)
		{
			if ("" == path)
				path = theFilePath;
			if (string.IsNullOrEmpty(path))
				return;
			File.WriteAllBytes(path, P.ToBytes());
			Load(P, path);
			saved = true;
		}

		public void OpenProject(string path, ref bool opened)
		{
			if (null == path || !File.Exists(path))
				return;
			Load((ProjectData)ProjectData.FromBytes(File.ReadAllBytes(path)), path);
			opened = true;
		}

		/// <summary>
		/// -1, -1 inserts one second at the cursor; every event and marker at or after the start
		/// moves.
		/// </summary>
		public void Project_InsertTime(long start, long length)
		{
			if (-1 == start && -1 == length)
			{
				start = theCursor;
				length = (long)TICKS_PER_SECOND;
			}
			foreach (EventData e in P.Tracks.SelectMany(t => t.Events).Where(e => e.Start >= start))
				e.Start += length;
			foreach (MarkerData marker in P.Markers.Values.SelectMany(m => m).Where(m => m.Position >= start))
				marker.Position += length;
		}

		//
		// rendering
		//

		static readonly string[][] theRenderers =
		{
			new[] { "Wave (Microsoft)", ".wav", "44,100 Hz, 16 Bit, Stereo, PCM", "48,000 Hz, 16 Bit, Stereo, PCM" },
			new[] { "Video for Windows", ".avi", "Default template", "HD 1080p" },
		};

		public void Renderer_GetCount(ref int count) { count = theRenderers.Length; }

		public void Renderer_GetStrings(uint rendererID, ref string fileTypeName, ref string fileExtension)
		{
			fileTypeName = theRenderers[rendererID][0];
			fileExtension = theRenderers[rendererID][1];
		}

		public void Renderer_GetTemplateCount(uint rendererID, ref int count) { count = theRenderers[rendererID].Length - 2; }
		public void Renderer_GetTemplateName(uint rendererID, uint templateID, ref string name) { name = theRenderers[rendererID][templateID + 2]; }

		/// <summary>
		/// The token is "FileTypeName;TemplateName"; status is a RenderStatus (0 Complete, 2 Failed).
		/// Length -1 renders to the project end.
		/// </summary>
		public void Render(string path, string token, long start, long length, ref int status)
		{
			string[] parts = token.Split(new[] { ';' }, 2);
			string[] renderer = theRenderers.FirstOrDefault(r => r[0] == parts[0] && r.Skip(2).Contains(parts[1]));
			if (null == renderer)
			{
				status = 2;
				return;
			}
			if (-1 == length)
			{
				Project_GetLength(ref length);
				length = Math.Max(0, length - start);
			}
			if (".wav" == renderer[1])
				RiffFile.WriteSilence(path, parts[1].StartsWith("44") ? 44100u : 48000u, 2, length);
			else
				File.WriteAllText(path, token + "\n" + start + "\n" + length + "\n");
			status = 0;
		}

		/// <summary>
		/// A blank image of the project frame; format 1 PNG, 2 JPEG, 0 by the file extension.
		/// </summary>
		public void SaveSnapshot(string path, int format, long seek, ref int status)
		{
			if (null == path)
			{
				status = 1;
				return;
			}
			string extension = Path.GetExtension(path).ToLowerInvariant();
			if (0 == format)
				format = ".png" == extension ? 1 : ".jpg" == extension || ".jpeg" == extension ? 2 : 0;
			if (0 == format)
			{
				status = 2;
				return;
			}
			using (Bitmap image = new Bitmap(P.Video[1].Width, P.Video[1].Height))
				image.Save(path, 1 == format ? ImageFormat.Png : ImageFormat.Jpeg);
			status = 0;
		}
	}
}
