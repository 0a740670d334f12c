// Stand-in for the host application's COM object: one application per process, so every instance
// works on the same static project model. No dialogs, no decoding beyond file headers, no real
// rendering.
using System;
using System.Globalization;
using System.IO;
using System.Linq;

namespace ValvaVel.Vegas
{
	public partial class VegasCOMClass
	{
		const double TICKS_PER_SECOND = 10000000.0;

		static ProjectData theProject = new ProjectData(0);
		static byte[] theSavedState = theProject.ToBytes();
		static string theFilePath = "";
		static long theCursor, theSelectionStart, theSelectionLength;
		static bool theLoopPlayback, theBypassAllAudioFX, theInScript;

		static ProjectData P { get { return theProject; } }

		public void GetVersionString(ref string version) { version = "ValvaVel host stand-in 1.0"; }
		public void UpdateUI() { }
		/// <summary>
		/// Closing the application ends the process.
		/// </summary>
		public void Exit() { Environment.Exit(0); }
		public void OnEnterScript() { theInScript = true; }
		public void OnExitScript() { theInScript = false; }

		public void GetCursor(ref long nanos) { nanos = theCursor; }
		public void SetCursor(long nanos) { theCursor = nanos; }
		public void GetSelection(ref long start, ref long length) { start = theSelectionStart; length = theSelectionLength; }
		public void SetSelection(long start, long length) { theSelectionStart = start; theSelectionLength = length; }
		public void GetLoopPlayback(ref bool loop) { loop = theLoopPlayback; }
		public void SetLoopPlayback(bool loop) { theLoopPlayback = loop; }
		public void GetBypassAllAudioFX(ref bool bypass) { bypass = theBypassAllAudioFX; }
		public void SetBypassAllAudioFX(bool bypass) { theBypassAllAudioFX = bypass; }

		//
		// timecode: formats are RulerFormat values, -1 is the project's ruler format
		//

		// the project has no tempo setting: 120 beats a minute, 4 beats a measure, 960 ticks a beat
		const int BEATS_PER_MEASURE = 4, TICKS_PER_BEAT = 960;
		const double BEATS_PER_SECOND = 2.0;

		double FrameRate(int format)
		{
			switch (format)
			{
				case 5: return BEATS_PER_SECOND * TICKS_PER_BEAT; // MeasuresAndBeats: a frame is a tick
				case 7: return 30.0;  // Smpte30
				case 8: return 30000.0 / 1001; // SmpteDrop
				case 9: return 25.0;  // SmpteEBU
				case 10: case 15: case 16: return 24.0; // SmpteFilmSync, FeetAndFrames16mm, FeetAndFrames35mm
				case 17: return 75.0; // AudioCDTime
				case 18: return 24000.0 / 1001; // SmpteFilmSyncIVTC
				default: return P.Video[1].FrameRate;
			}
		}

		static int FramesPerFoot(int format) { return 15 == format ? 40 : 16; }

		static char[] Separators(int format)
		{
			switch (format)
			{
				case 5: return new[] { '.' };
				case 8: return new[] { ':', ';' };
				case 15: case 16: return new[] { '+' };
				default: return new[] { ':' };
			}
		}

		static long ToFrames(long nanos, double fps) { return (long)Math.Floor(nanos * fps / TICKS_PER_SECOND + 1e-6); }
		static long FromFrames(long frames, double fps) { return (long)Math.Round(frames * TICKS_PER_SECOND / fps); }

		public void Project_NanoToFrameCount(long nanos, ref long count) { count = ToFrames(nanos, FrameRate(-1)); }
		public void Project_FrameCountToNano(long count, ref long nanos) { nanos = FromFrames(count, FrameRate(-1)); }

		public void Project_NanoToString(long nanos, int format, ref string text)
		{
			if (-1 == format)
				format = P.RulerFormat;
			CultureInfo c = CultureInfo.InvariantCulture;
			double fps = FrameRate(format);
			long frames = ToFrames(nanos, fps);
			switch (format)
			{
				case 0: // Samples
					text = ((long)Math.Round(nanos * P.Audio[1].SampleRate / TICKS_PER_SECOND)).ToString(c);
					break;
				case 1: // Time
					long ms = (long)Math.Round(nanos / 10000.0);
					text = string.Format(c, "{0:00}:{1:00}:{2:00}.{3:000}", ms / 3600000, ms / 60000 % 60, ms / 1000 % 60, ms % 1000);
					break;
				case 2: // Seconds
					text = (nanos / TICKS_PER_SECOND).ToString("0.000", c);
					break;
				case 3: case 6: case 7: case 8: case 9: case 10: case 18: // time and frames, SMPTE
					if (8 == format) // drop frame: numbers 0 and 1 are skipped each minute but every tenth
						frames += 18 * (frames / 17982) + 2 * Math.Max(0, (frames % 17982 - 2) / 1798);
					long perSecond = (long)Math.Round(fps);
					long seconds = frames / perSecond;
					text = string.Format(c, "{0:00}:{1:00}:{2:00}{4}{3:00}", seconds / 3600, seconds / 60 % 60, seconds % 60, frames % perSecond, 8 == format ? ";" : ":");
					break;
				case 4: // AbsoluteFrames
					text = frames.ToString(c);
					break;
				case 5: // MeasuresAndBeats, from 1.1.000; its frames are ticks
					text = string.Format(c, "{0}.{1}.{2:000}", frames / (TICKS_PER_BEAT * BEATS_PER_MEASURE) + 1, frames / TICKS_PER_BEAT % BEATS_PER_MEASURE + 1, frames % TICKS_PER_BEAT);
					break;
				case 15: case 16: // FeetAndFrames16mm, FeetAndFrames35mm
					text = string.Format(c, "{0}+{1:00}", frames / FramesPerFoot(format), frames % FramesPerFoot(format));
					break;
				case 17: // AudioCDTime, minutes:seconds:frames
					text = string.Format(c, "{0:00}:{1:00}:{2:00}", frames / 4500, frames / 75 % 60, frames % 75);
					break;
				case 11: // Nanoseconds
					text = (nanos * 100).ToString(c);
					break;
				case 12: // Microseconds
					text = (nanos / 10).ToString(c);
					break;
			}
		}

		public void Project_StringToNano(string text, int format, ref long nanos)
		{
			if (-1 == format)
				format = P.RulerFormat;
			CultureInfo c = CultureInfo.InvariantCulture;
			double fps = FrameRate(format);
			if (null == text)
				return;
			string[] parts = text.Trim().Split(Separators(format));
			try
			{
				switch (format)
				{
					case 0:
						nanos = (long)Math.Round(long.Parse(text, c) * TICKS_PER_SECOND / P.Audio[1].SampleRate);
						break;
					case 1:
						double secs = 0;
						foreach (string part in parts)
							secs = secs * 60 + double.Parse(part, c);
						nanos = (long)Math.Round(secs * TICKS_PER_SECOND);
						break;
					case 2:
						nanos = (long)Math.Round(double.Parse(text, c) * TICKS_PER_SECOND);
						break;
					case 3: case 6: case 7: case 8: case 9: case 10: case 18:
						if (4 != parts.Length)
							return;
						long perSecond = (long)Math.Round(fps);
						long minutes = long.Parse(parts[0], c) * 60 + long.Parse(parts[1], c);
						long frames = (minutes * 60 + long.Parse(parts[2], c)) * perSecond + long.Parse(parts[3], c);
						if (8 == format)
							frames -= 2 * (minutes - minutes / 10);
						nanos = FromFrames(frames, fps);
						break;
					case 4:
						nanos = FromFrames(long.Parse(text, c), fps);
						break;
					case 5:
						if (3 != parts.Length)
							return;
						long beats = (long.Parse(parts[0], c) - 1) * BEATS_PER_MEASURE + long.Parse(parts[1], c) - 1;
						nanos = FromFrames(beats * TICKS_PER_BEAT + long.Parse(parts[2], c), fps);
						break;
					case 15: case 16:
						if (2 != parts.Length)
							return;
						nanos = FromFrames(long.Parse(parts[0], c) * FramesPerFoot(format) + long.Parse(parts[1], c), fps);
						break;
					case 17:
						if (3 != parts.Length)
							return;
						nanos = FromFrames((long.Parse(parts[0], c) * 60 + long.Parse(parts[1], c)) * 75 + long.Parse(parts[2], c), fps);
						break;
					case 11:
						nanos = long.Parse(text, c) / 100;
						break;
					case 12:
						nanos = long.Parse(text, c) * 10;
						break;
				}
			}
			catch (FormatException)
			{
				// text that does not fit the format leaves the time as it was
			}
		}
	}
}
