using Microsoft.Vsa;
using Microsoft.JScript.Vsa;
using Microsoft.VisualBasic.Vsa;
using System;
using System.Reflection;
using System.Collections;
using System.Text;
using System.IO;
using System.Xml;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ValvaVel.Vegas
{
	/// <summary>
	/// Object indicating custom summary properties description of media.
	/// </summary>
	[ComVisible(false)]
	public class SummaryProperties
	{
		/// <summary>
		/// Summary text limit for every item except Comments; the setters below reject longer
		/// strings before calling into the application.
		/// </summary>
		private const int SFSUMMARY_MAX_CHARS = 260;
		/// <summary>
		/// The Comments item alone is allowed this longer limit.
		/// </summary>
		private const int SFSUMMARY_MAX_COMMENT_CHARS = 1024;
		private static uint MakeFOURCC(uint ch0, uint ch1, uint ch2, uint ch3)
		{
            // Packs four characters into one 32-bit code with the first character in the low byte,
            // so 'I','N','A','M' gives 0x4D414E49. This is the little-endian FOURCC layout used to
            // key summary items.
            return (ch0 | (ch1 << 8) | (ch2 << 16) | (ch3 << 24));
		}
		private static uint FOURCC_SUMMARY_INAM = MakeFOURCC('I', 'N', 'A', 'M');
		private static uint FOURCC_SUMMARY_IART = MakeFOURCC('I', 'A', 'R', 'T');
		private static uint FOURCC_SUMMARY_IENG = MakeFOURCC('I', 'E', 'N', 'G');
		private static uint FOURCC_SUMMARY_ICOP = MakeFOURCC('I', 'C', 'O', 'P');
		private static uint FOURCC_SUMMARY_ICMT = MakeFOURCC('I', 'C', 'M', 'T');

		private VegasCOMClass myCOM;

		/// <summary>
		/// Constructor
		/// </summary>
		internal SummaryProperties(VegasCOMClass vegasCOM)
		{
			myCOM = vegasCOM;
		}
		// validates that a summary item does not exceed a specific length
		internal void ValidateStringLength(string value)
		{ 
			ValidateStringLength(value, SFSUMMARY_MAX_CHARS);
		}
		internal void ValidateStringLength(string value, int max)
		{ 
			// Only an over-length string is rejected; a string exactly at the limit passes. A null
			// value throws here, because Length is read before the setter reaches the COM call.
			if (max < value.Length)
				throw new System.ArgumentException("string value too long");
		}
		/// <summary>
		/// Original source of the media
		/// </summary>
		public string Title
		{
			get
			{
				string data = null;
				// The getter starts from null, so the result is null if the COM call leaves the
				// out value untouched.
				myCOM.Project_GetSummaryItem(SummaryProperties.FOURCC_SUMMARY_INAM, ref data);
			return data;
			}
			set 
			{ 
				ValidateStringLength(value);
				myCOM.Project_SetSummaryItem(SummaryProperties.FOURCC_SUMMARY_INAM, value);
			}
		}
		/// <summary>
		/// Artist that created, authored, or contributed to the media
		/// </summary>
		public string Artist
		{
			get 
			{
				string data = null;
				myCOM.Project_GetSummaryItem(SummaryProperties.FOURCC_SUMMARY_IART, ref data);
			return data;
			}
			set 
			{ 
				ValidateStringLength(value);
				myCOM.Project_SetSummaryItem(SummaryProperties.FOURCC_SUMMARY_IART, value);
			}
		}
		/// <summary>
		/// Engineer responsible for technical quality of audio track
		/// </summary>
		public string Engineer
		{
			get 
			{
				string data = null;
				myCOM.Project_GetSummaryItem(SummaryProperties.FOURCC_SUMMARY_IENG, ref data);
			return data;
			}
			set 
			{ 
				ValidateStringLength(value);
				myCOM.Project_SetSummaryItem(SummaryProperties.FOURCC_SUMMARY_IENG, value);
			}
		}
		/// <summary>
		/// Copyright information
		/// </summary>
		public string Copyright
		{
			get 
			{
				string data = null;
				myCOM.Project_GetSummaryItem(SummaryProperties.FOURCC_SUMMARY_ICOP, ref data);
			return data;
			}
			set 
			{ 
				ValidateStringLength(value);
				myCOM.Project_SetSummaryItem(SummaryProperties.FOURCC_SUMMARY_ICOP, value);
			}
		}
		/// <summary>
		/// Comments
		/// </summary>
		public string Comments
		{
			get 
			{
				string data = null;
				myCOM.Project_GetSummaryItem(SummaryProperties.FOURCC_SUMMARY_ICMT, ref data);
			return data;
			}
			set 
			{ 
				ValidateStringLength(value, SFSUMMARY_MAX_COMMENT_CHARS);
				myCOM.Project_SetSummaryItem(SummaryProperties.FOURCC_SUMMARY_ICMT, value);
			}
		}
	}

	[ComVisible(false)]
		public class AudioCDProperties
	{
		private VegasCOMClass myCOM;

		/// <summary>
		/// Constructor
		/// </summary>
		internal AudioCDProperties(VegasCOMClass vegasCOM)
		{
			myCOM = vegasCOM;
		}

		public string UPC
		{
			get 
			{ 
				string ret = null;
				myCOM.Project_GetAudioCDUPC(ref ret);
				return ret;
			}
			set { myCOM.Project_SetAudioCDUPC(value); }
		}
		public uint FirstTrack
		{
			get 
			{ 
				uint ret = 0;
				myCOM.Project_GetAudioCDFirstTrack(ref ret);
				return ret;
			}
			set { myCOM.Project_SetAudioCDFirstTrack(value); }
		}
	}

	/// <summary>
	/// Container for all of the objects associated with one document.
	/// </summary>
	[ComVisible(false)]
		public class Project
	{
		private VegasCOMClass myCOM = null;
		private Tracks myTracks = null;
		private MediaPool myMediaPool = null;
		private Markers myMarkers = null;
		private Markers myRegions = null;
		private Markers myCDMarkers = null;
		private Markers myCDRegions = null;
		private Markers myCommandMarkers = null;

		/// <summary>
		/// Constructor
		/// </summary>
		internal Project(VegasCOMClass vegasCOM)
		{
			myCOM = vegasCOM;
		}
		/// <summary>
		/// Creates a new document through the shared COM object rather than wrapping an existing
		/// one. It throws if the application reports that no new project was made, for example when
		/// the user cancels the save prompt.
		/// </summary>
		public Project(bool promptSave, bool showDialog)
		{
			// TheVegasCOM is only set once a ScriptHost has added its custom references. Before
			// that it is null, and the next line throws.
			myCOM = Vegas.TheVegasCOM;
			bool bNewProject = false;
			myCOM.NewProject(promptSave, showDialog, ref bNewProject);
			if(false == bNewProject)
				throw new System.Exception("new project not created");
		}
		/// <summary>
		/// Same as the two-argument constructor, with promptSave true and showDialog false.
		/// </summary>
		public Project()
		{
			myCOM = Vegas.TheVegasCOM;
			bool bNewProject = false;
			myCOM.NewProject(true, false, ref bNewProject);
			if(false == bNewProject)
				throw new System.Exception("new project not created");
		}

		/// <summary>
		/// Tracks contained in this project
		/// </summary>
		public Tracks Tracks
		{
			get 
			{ 
				// These lists are created lazily and cached for the life of this Project. The
				// properties below that return new wrappers on every call keep no state of their
				// own.
				if(null == myTracks)
					myTracks = new Tracks(myCOM);
				return myTracks;
			}
		}
		/// <summary>
		/// Bus tracks contained in in this project
		/// </summary>
		public BusTracks BusTracks
		{
			get { return new BusTracks(myCOM); }
		}
		/// <summary>
		/// Media library 
		/// </summary>
		public MediaPool MediaPool
		{
			get 
			{ 
				if(null == myMediaPool)
					myMediaPool = new MediaPool(myCOM);
				return myMediaPool;
			}
		}
		private Markers CreateMarkerList(MarkerType type)
		{
			IMarkerContext markerContext = null;
			// The int value of MarkerType is passed straight to the application, so the enum
			// values must stay in step with the host's marker kinds.
			myCOM.Project_GetMarkerContext((int)type, ref markerContext);
			return new Markers(markerContext);
		}
		/// <summary>
		/// Markers contained in this project
		/// </summary>
		public Markers Markers
		{
			get 
			{ 
				if(null == myMarkers)
					myMarkers = CreateMarkerList(MarkerType.Marker);
				return myMarkers;
			}
		}
		/// <summary>
		/// Regions contained in this project
		/// </summary>
		public Markers Regions
		{
			get 
			{ 
				if(null == myRegions)
					myRegions = CreateMarkerList(MarkerType.Region);
				return myRegions;
			}
		}
		/// <summary>
		/// Marks CD index positions when written with an audio CD recorder but otherwise same as Markers.
		/// </summary>
		public Markers CDIndices
		{
			get 
			{ 
				if(null == myCDMarkers)
					myCDMarkers = CreateMarkerList(MarkerType.CDMarker);
				return myCDMarkers;
			}
		}
		/// <summary>
		/// Marks CD tracks when written with an audio CD recorder but otherwise same as Regions.
		/// </summary>
		public Markers CDTracks
		{
			get 
			{ 
				if(null == myCDRegions)
					myCDRegions = CreateMarkerList(MarkerType.CDRegion);
				return myCDRegions;
			}
		}
		/// <summary>
		/// One-shot command markers on the timeline that can execute a command when the playback
		/// reaches the position
		/// </summary>
		public Markers CommandMarkers
		{
			get 
			{ 
				if(null == myCommandMarkers)
					myCommandMarkers = CreateMarkerList(MarkerType.Command);
				return myCommandMarkers;
			}
		}

		/// <summary>
		/// Default video properties for this project
		/// </summary>
		public ProjectVideoProperties Video
		{
			get { return new ProjectVideoProperties(myCOM); }
		}
		/// <summary>
		/// Preview video properties for this project
		/// </summary>
		public PreviewVideoProperties Preview
		{
			get { return new PreviewVideoProperties(myCOM); }
		}
		/// <summary>
		/// Default audio properties for this project
		/// </summary>
		public ProjectAudioProperties Audio
		{
			get { return new ProjectAudioProperties(myCOM); }
		}
		/// <summary>
		/// Time and frame ruler properties for the active project
		/// </summary>
		public RulerProperties Ruler
		{
			get { return new RulerProperties(myCOM); }
		}
		/// <summary>
		/// this project's summary properties
		/// </summary>
		public SummaryProperties Summary
		{
			get { return new SummaryProperties(myCOM); }
		}
		/// <summary>
		/// this project's audio CD properties
		/// </summary>
		public AudioCDProperties AudioCD
		{
			get { return new AudioCDProperties(myCOM); }
		}

		/// <summary>
		/// Effects supported in the active project.  These effects are available
		/// in the Vegas effect lists
		/// </summary>
		public Effects Effects
		{
			get
			{
				IEffectContext effectContext = null;
				myCOM.Project_GetEffectContext(ref effectContext);
				return new Effects(effectContext);
			}
		}
		
		/// <summary>
		/// Length of the project.  The length is usually determined by the length
		/// of the longest track.  A render operation turns off this default and
		/// renders what is specified on the timeline
		/// </summary>
		public Timecode Length
		{
			get 
			{ 
				long nanos = 0;
				myCOM.Project_GetLength(ref nanos);
				return new Timecode(myCOM, nanos);
			}
		}

		/// <summary>
		/// True if the project has been modified since last save, false otherwise.
		/// </summary>
		public bool IsModified
		{
			get 
			{ 
				bool bModified = false;
				myCOM.Project_IsModified(ref bModified);
				return bModified;
			}
		}

		/// <summary>
		/// Path of the file last opened or saved project.  If the project has
		/// never been saved or opened, an empty string ("") is returned.
		/// </summary>
		public string FilePath
		{
			get
			{
				string filePath = "";
				myCOM.Project_GetFilePath(ref filePath);
				return filePath;
			}
		}

		/// <summary>
		/// Inserts the specified length of time at the specified position on all of the tracks.  
		/// </summary>
		public void InsertTime(Timecode start, Timecode length)
		{
			// If either argument is null, both are sent as -1, which selects the default insert
			// (one second at the cursor per the doc below). A non-null start with a null length is
			// therefore ignored too.
			if (start == null || length == null)
				myCOM.Project_InsertTime(-1, -1);
			else
				myCOM.Project_InsertTime(start.Nanos, length.Nanos);
		}

		/// <summary>
		/// Inserts one second at the cursor position
		/// </summary>
		public void InsertTime()
		{
			InsertTime(null, null);
		}
	}

	/// <summary>
	/// Represents an instance of Vegas.  This object serves as the
	/// root for the object hierarchy
	/// </summary>
	[ComVisible(false)]
		public class Vegas
	{
		private VegasCOMClass myCOM;
		private Project myProject = null;

		internal static VegasCOMClass TheVegasCOM = null;
		
		/// <summary>
		/// Constructor for Vegas object
		/// </summary>
		internal Vegas(VegasCOMClass vegasCOM)
		{
			myCOM = vegasCOM;
		}

		/// <summary>
		/// Vegas version identity string
		/// </summary>
		public string Version
		{
			get 
			{
				string vegasVersion = null;
				myCOM.GetVersionString(ref vegasVersion);
			return vegasVersion;
			}
		}

		/// <summary>
		/// Represents the project (or document) associated with the current Vegas instance
		/// </summary>
		public Project Project
		{
			get 
			{ 
				// The Project wrapper is built once per Vegas object. Its cached marker and track
				// lists survive any NewProject or OpenProject call made through this object.
				if(null == myProject)
					myProject = new Project(myCOM);
				return myProject;
			}
		}

		/// <summary>
		/// Represents the root node that contains all plug-in registry entries
		/// </summary>
		public PlugInNode PlugIns
		{
			get { return new PlugInNode(myCOM, PlugInType.Root, 0); }
		}
		/// <summary>
		/// Represents the root node that contains all video effect plug-in registry entries
		/// </summary>
		public PlugInNode VideoFX
		{
			get { return new PlugInNode(myCOM, PlugInType.VideoFilter, 0); }
		}
		/// <summary>
		/// Represents the root node that contains all audio effect plug-in registry entries
		/// from both MediaFX and AcidFX
		/// </summary>
		public PlugInNode AudioFX
		{
			get { return new PlugInNode(myCOM, PlugInType.AudioAll, 0); }
		}
		/// <summary>
		/// Represents the root node that contains all transition plug-in registry entries
		/// </summary>
		public PlugInNode Transitions
		{
			get { return new PlugInNode(myCOM, PlugInType.VideoTransition, 0); }
		}
		/// <summary>
		/// Represents the root node that contains all generator plug-in registry entries
		/// </summary>
		public PlugInNode Generators
		{
			get { return new PlugInNode(myCOM, PlugInType.VideoGenerator, 0); }
		}
		/// <summary>
		/// Represents the root node that contains all render plug-in registry entries
		/// </summary>
		public Renderers Renderers
		{
			get { return new Renderers(myCOM); }
		}

		/// <summary>
		/// Sets the position of the playback cursor on the current selected timeline.
		/// </summary>
		public Timecode Cursor
		{
			get 
			{ 
				long nanos = 0;
				myCOM.GetCursor(ref nanos);
				return new Timecode(myCOM, nanos); 
			}
			// A null value throws NullReferenceException here, before the cursor is changed.
			set { myCOM.SetCursor(value.Nanos); }
		}
		/// <summary>
		/// Sets the current selection start on the current selected timeline.  Playback
		/// start also changes if the start is after the playback cursor.
		/// </summary>
		public Timecode SelectionStart
		{
			get 
			{
				long nanosStart = 0;
				long nanosLength = 0;
				myCOM.GetSelection(ref nanosStart, ref nanosLength);
				return new Timecode(myCOM, nanosStart);
			}
			set 
			{ 
				// Reads the current selection first so that only the start changes and the
				// existing length is written back unchanged.
				long nanosStart = 0;
				long nanosLength = 0;
				myCOM.GetSelection(ref nanosStart, ref nanosLength);
				myCOM.SetSelection(value.Nanos, nanosLength);
			}
		}
		/// <summary>
		/// Sets the current selection length on the current selected timeline.  If
		/// the Selection.Length field extends beyond the timeline's Length field, a play
		/// operation extends into empty space until the Selection.Length is reached.
		/// Playback 'length' is defined as the duration of the selection or the rest
		/// of the project if there is no selection.
		/// </summary>
		public Timecode SelectionLength
		{
			get 
			{
				long nanosStart = 0;
				long nanosLength = 0;
				myCOM.GetSelection(ref nanosStart, ref nanosLength);
				return new Timecode(myCOM, nanosLength);
			}
			set
			{
				// Reads the current selection first so that only the length changes and the
				// existing start is written back unchanged.
				long nanosStart = 0;
				long nanosLength = 0;
				myCOM.GetSelection(ref nanosStart, ref nanosLength);
				myCOM.SetSelection(nanosStart, value.Nanos);
			}
		}
		/// <summary>
		/// value indicating whether or not the timeline will play continuously in a 
		/// repeating loop
		/// </summary>
		public bool LoopPlayback
		{
			get
			{
				bool bLoop = false;
				myCOM.GetLoopPlayback(ref bLoop);
				return bLoop;
			}
			set { myCOM.SetLoopPlayback(value); }
		}
		/// <summary>
		/// Determines if audio effects are in bypass mode for all tracks
		/// </summary>
		public bool BypassAllAudioFX
		{
			get
			{
				bool bBypass = false;
				myCOM.GetBypassAllAudioFX(ref bBypass);
				return bBypass;
			}
			set { myCOM.SetBypassAllAudioFX(value); }
		}

		/// <summary>
		/// Closes the current project and returns true if a new project is created.
		/// </summary>
		/// <param name="promptSave">True if changes to the current project should be
		/// saved, false otherwise.</param>
		/// <param name="showDialog">True if a dialog should be shown to prompt the user
		/// for saving changes, false otherwise.</param>
		public bool NewProject(bool promptSave, bool showDialog)
		{
			bool bNewProject = false;

			myCOM.NewProject(promptSave, showDialog, ref bNewProject);

			return bNewProject;
		}
		/// <summary>
		/// Closes the current project and returns true if a new project is created.  If there
		/// are unsaved changes to the current project, the user is first prompted to save or
		/// discard those changes. 
		/// </summary>
		public bool NewProject()
		{
			return NewProject(true, false);
		}

		/// <summary>
		/// Saves current project to a file and returns true if saved, false otherwise.
		/// </summary>
		/// <param name="fileName">Path of file to save to; if an empty string (""), the
		/// existing file path is used; if null, the standard dialog is shown</param>
		public bool SaveProject(string fileName)
		{
			// A null name is allowed through unvalidated because it asks for the save dialog, and
			// an empty string because it saves to the existing path.
			if (!string.IsNullOrEmpty(fileName))
				Vegas.ValidateOutputFile(fileName);
			bool bSaved = false;
			myCOM.SaveProject(fileName, ref bSaved);
			return bSaved;
		}
		/// <summary>
		/// Saves current project to a file and returns true if saved, false otherwise.
		/// The standard file name dialog is shown to determine the file path.
		/// </summary>
		public bool SaveProject()
		{
			return SaveProject(null);
		}

		/// <summary>
		/// Opens an existing project
		/// </summary>
		/// <param name="fileName">Full path to the file being opened.  If null, a file
		/// dialog is shown</param>
		public bool OpenProject(string fileName)
		{
			// A null name skips validation so the application shows its open dialog instead.
			if (null != fileName)
				Vegas.ValidateInputFile(fileName);
			bool bOpened = false;
			myCOM.OpenProject(fileName, ref bOpened);
			return bOpened;
		}
		/// <summary>
		/// Opens an existing project using the standard file open dialog to
		/// determine the file path
		/// </summary>
		public bool OpenProject()
		{
			return OpenProject(null);
		}

		/// <summary>
		/// Renders the current project to a file using the template specified
		/// </summary>
		/// <param name="outputFile">Path of resulting file</param>
		/// <param name="renderTemplate">Render template of resulting file</param>
		/// <param name="start">Start of the section to render, or null to use the project
		/// default (0)</param>
		/// <param name="length">Length of the section to render, or null to use the project
		/// default (the end of the timeline)</param>
		public RenderStatus Render(string outputFile, RenderTemplate renderTemplate, Timecode start, Timecode length)
		{
			// The output path is always validated here, so unlike SaveProject a null path throws
			// instead of opening a dialog.
			Vegas.ValidateOutputFile(outputFile);
			if (null == renderTemplate)
				throw new System.ArgumentNullException("render template is null");
			string renderToken = renderTemplate.RenderToken;
			long nanosStart;
			if (null == start)
				nanosStart = 0;
			else
				nanosStart = start.Nanos;
			// use default len if no end specified
			long nanosLen;
			// -1 asks for the project default length. An explicit length must be positive, and
			// zero or negative throws.
			if (null == length)
				nanosLen = -1;
			else
			{
				nanosLen = length.Nanos;
				if (0 >= nanosLen)
					throw new System.ArgumentException("invalid render length");
			}
			int nOut = 0;
			myCOM.Render(
				outputFile, 
				renderToken, 
				nanosStart,
				nanosLen,
				ref nOut);
			return (RenderStatus)nOut;
		}

		/// <summary>
		/// Renders the current project to a file using the render template specified
		/// </summary>
		/// <param name="outputFile">Path of resulting file</param>
		/// <param name="renderTemplate">Render template of resulting file</param>
		public RenderStatus Render(string outputFile, RenderTemplate renderTemplate)
		{
			return Render(outputFile, renderTemplate, null, null);
		}

		/// <summary>
		/// Renders the specified timeline section to a file (assumes video is enabled in
		/// the project)
		/// </summary>
		/// <param name="outputFile">Path of resulting file</param>
		/// <param name="format">Snapshot file format; if Unknown, the file name extension
		/// is used to determine format</param>
		/// <param name="seekTime">Time on timeline to render, or null for the time
		/// of the cursor</param>
		public RenderStatus SaveSnapshot(string outputFile, ImageFileFormat format, Timecode seekTime)
		{
			if (null != outputFile)
				Vegas.ValidateOutputFile(outputFile);
			// -1 means use the cursor position. Because the comparison is a strict "less than", a
			// seek time exactly equal to the project length is accepted.
			long nanosSeek = -1;
			if (null != seekTime)
				nanosSeek = seekTime.Nanos;
			// Evaluating this always builds the Project wrapper and queries the length, even when
			// seekTime is null.
			if (this.Project.Length.Nanos < nanosSeek)
				throw new System.Exception("seek time exceeds project length");
			int nOut = 0;
			myCOM.SaveSnapshot(
				outputFile,
				(int)format,
				nanosSeek,
				ref nOut);
			return (RenderStatus)nOut;
		}

		/// <summary>
		/// Renders the specified timeline section to a file (assumes video is enabled in
		/// the project)
		/// </summary>
		/// <param name="outputFile">Path of resulting file</param>
		/// <param name="format">Snapshot file format; if Unknown, the file name extension
		/// is used to determine format</param>
		public RenderStatus SaveSnapshot(string outputFile, ImageFileFormat format)
		{
			return SaveSnapshot(outputFile, format, null);
		}
		
		/// <summary>
		/// Renders the specified timeline section to a file (assumes video is enabled in
		/// the project)
		/// </summary>
		/// <param name="seekTime">Timeline position (or null to use Cursor position)</param>
		public RenderStatus SaveSnapshot(Timecode seekTime)
		{
			return SaveSnapshot(null, ImageFileFormat.Unknown, seekTime);
		}

		/// <summary>
		/// Renders the specified timeline section to a file (assumes video is enabled in
		/// the project)
		/// </summary>
		public RenderStatus SaveSnapshot()
		{
			return SaveSnapshot(null, ImageFileFormat.Unknown, null);
		}
		
		/// <summary>
		/// Updates the status of the Vegas user interface
		/// </summary>
		public void UpdateUI()
		{
			myCOM.UpdateUI();
		}

		/// <summary>
		/// Shuts down the Vegas application.  Script execution stops
		/// if this is called.
		/// </summary>
		public void Exit()
		{
			myCOM.Exit();
		}

		internal static void ValidateInputFile(string path)
		{
			if (null == path)
				throw new System.ArgumentNullException("file name is null");
			if (0 == path.Length)
				throw new System.ArgumentException("file name is empty string");
			// 260 characters is the classic Windows MAX_PATH. Longer paths are rejected before any
			// file system call.
			if (260 < path.Length)
				throw new System.ArgumentException("file name is too long");
			if (!File.Exists(path))
				throw new System.ArgumentException("file does not exist");
		}
		internal static void ValidateOutputFile(string path)
		{
			if (null == path)
				throw new System.ArgumentNullException("file name is null");
			if (0 == path.Length)
				throw new System.ArgumentException("file name is empty string");
			if (260 < path.Length)
				throw new System.ArgumentException("file name is too long");
			// For a bare file name this is an empty string, Directory.Exists returns false, and so
			// the path is rejected; output paths must include a directory.
			string directoryName = Path.GetDirectoryName(path);
			if(!Directory.Exists(directoryName))
				throw new System.ArgumentException("directory does not exist");
		}
	}
	/// <summary>
	/// Contains methods that execute scripts by compiling them into IL for
	/// execution
	/// </summary>
	[ClassInterfaceAttribute(ClassInterfaceType.AutoDual)]
	[Guid("B383BB05-506E-410c-B017-1495F972AAB9")]
		public class ScriptHost
	{
		private const string SCRIPT_ITEM_NAME = "__ScriptText__";

		private VegasCOMClass myVegasCOM;
		private Vegas myVegas;

		private EngineType myEngineType = EngineType.None;
		private IVsaEngine myVsaEngine = null;
		private SfVsaSite myVsaSite = null;
		private IVsaCodeItem myScriptItem = null;
		private string myScriptFile = null;
		private XmlDocument myScriptSettings = null;
		private StreamWriter myScriptOutputStream = null;

		/// <summary>
		/// Constructor for the script host object
		/// </summary>
		public ScriptHost()
		{
		}

		/// <summary>
		/// Runs the specified script file
		/// </summary>
		/// <param name="scriptFileName">path and file name of JScript file to run</param>
		public void RunScriptFile(string scriptFileName)
		{
			// Close runs on both the success path and the error path. The script engine and the
			// COM object are released either way, and the exception is rethrown.
			try
			{
				ScriptFile = scriptFileName;
				Open();
				Compile();
				// When compilation reports errors without throwing, the script is silently not
				// run.
				if(myVsaEngine.IsCompiled)
					Run();
			}
			catch (System.Exception ex) 
			{ 
				Close();
				// "throw ex" restarts the stack trace at this line.
				throw ex;
			}
			Close();
		}

		/// <summary>
		/// Path of script to execute
		/// </summary>
		public string ScriptFile
		{
			get { return myScriptFile; }
			set 
			{
				if (null == value)
				{
				    myScriptFile = null;
					myEngineType = EngineType.None;
					myScriptSettings = null;
				}
				else
				{
					myScriptFile = value;
					// Unknown extensions give EngineType.None, which makes Open throw.
					myEngineType = EngineTypeForFile(myScriptFile);

					// load settings if there are any
					StringBuilder settingsFileBuilder = new StringBuilder();
					// The settings file sits beside the script with the same base name, so
					// "C:\s\a.js" uses "C:\s\a.xml".
					settingsFileBuilder.Append(Path.GetDirectoryName(myScriptFile));
					settingsFileBuilder.Append(Path.DirectorySeparatorChar);
					settingsFileBuilder.Append(Path.GetFileNameWithoutExtension(myScriptFile));
					settingsFileBuilder.Append(".xml");
					string settingsFile = settingsFileBuilder.ToString();
					// A script without a settings file keeps none of an earlier script's settings.
					myScriptSettings = null;
					if (File.Exists(settingsFile))
					{
						try
						{
							myScriptSettings = new XmlDocument();
							// With no resolver, external DTDs and entities in the settings file
							// are not fetched.
							myScriptSettings.XmlResolver = null;
							myScriptSettings.Load(settingsFile);
						}
						catch (Exception settingsEx)
						{
							// non fatal, but shouldn't leave these guys non-null
							myScriptSettings = null;
							StringBuilder sb = new StringBuilder("Failed to load script settings file: ");
							sb.Append(settingsFile);
							sb.Append("\n\n");
							sb.Append(settingsEx.Message);
							MessageBox.Show(sb.ToString());
						}
					}
				}
			}
		}
		private EngineType EngineTypeForFile(string filename)
		{
			// switch on extension (lower case)
			switch (Path.GetExtension(filename).ToLower())
			{
				case ".js":
					return EngineType.JScript;
				case ".vb":
					return EngineType.VBScript;
				default:
					return EngineType.None;
			}
		}

		/// <summary>
		/// Type of script for execution
		/// </summary>
		public EngineType EngineType
		{
			get { return myEngineType; }
			set
			{
				myEngineType = value;
			}
		}

		/// <summary>
		/// Initializes the script engine
		/// </summary>
		public void Open()
		{
			try
			{
				// create engine based on type
				switch(myEngineType)
				{
					case EngineType.VBScript:
						myVsaEngine = new Microsoft.VisualBasic.Vsa.VsaEngine();
						// The VB engine is named explicitly while JScript keeps its default name.
						myVsaEngine.Name = "VBScript";
						break;
					case EngineType.JScript:
						myVsaEngine = new Microsoft.JScript.Vsa.VsaEngine();
						break;
					default:
						throw new System.Exception("Unknown script engine type");
				}
				// name it to differentiate for cached resources 
				myVsaEngine.RootMoniker = "valvavel://VegasScript";

				// Clears cached compiled references under the RootMoniker, which must be assigned
				// first.
				RevokeEngineCache();
				myVsaSite = new SfVsaSite();
				// site must be non-null
				myVsaEngine.Site = myVsaSite;
				// before adding items (like script item)
				myVsaEngine.InitNew();
				// install the base name space
				myVsaEngine.RootNamespace = "ValvaVel.Vegas";
				// create script item
				myScriptItem = (IVsaCodeItem)myVsaEngine.Items.CreateItem(SCRIPT_ITEM_NAME, VsaItemType.Code, VsaItemFlag.None);
				if (null == myScriptItem)
					throw new System.Exception("Failed to create script item");
				// Reference order matters here. AddCustomReferences creates the COM object and the
				// Vegas wrapper that AddGlobalItems publishes, so it must come first.
				AddStandardReferences();
				AddCustomReferences();
				AddScriptReferences();
				AddGlobalItems();// add objects specific to the host/lang		
				SetScriptOptions();
				// load the file into the source text if there is one
				if (null != myScriptFile)
				{
					if (!File.Exists(myScriptFile))
						throw new System.Exception("Script file '" + myScriptFile + "' does not exist.");
					// The script text is read only after all items are created, so Code and
					// AddCode can still replace or extend it before Compile.
					StreamReader sr = File.OpenText(myScriptFile);
					try
					{
						// assign file text as initial code of script item
						myScriptItem.SourceText = sr.ReadToEnd();
					}
					finally
					{
						sr.Close();
					}
				}
			}
			catch (System.Exception ex)
			{
				string msg = "Failed to initialize script host:\n\n";
				msg += ex.Message;
				MessageBox.Show(msg);
				// The message box is shown before rethrowing. RunScriptFile's own catch then calls
				// Close.
				throw ex;
			}			
		}

		/// <summary>
		/// Source text of the script to compile
		/// </summary>
		public string Code
		{
			get 
			{ 
				if (null == myScriptItem)
					throw new System.Exception("Script engine not initialized");
				return myScriptItem.SourceText;
			}
			set
			{
				if (null == myScriptItem)
					throw new System.Exception("Script engine not initialized");
				myScriptItem.SourceText = value;
			}
		}

		/// <summary>
		/// Append additional text to the script file
		/// </summary>
		/// <param name="code">code to append to existing source text</param>
		public void AddCode(string code)
		{
			// Throws NullReferenceException if Open has not been called, unlike the Code property,
			// which gives a clear message.
			myScriptItem.SourceText += code;
		}

		/// <summary>
		/// Compiles the script text
		/// </summary>
		public void Compile()
		{
			// A running engine must be reset before it can be recompiled.
			if(myVsaEngine.IsRunning)
				myVsaEngine.Reset();
			try
			{
				myVsaEngine.Compile();
			}
			catch (System.Exception)
			{
				try
				{
					// a second compile attempt is made before reporting failure
					myVsaEngine.Compile();
				}
				catch(System.Exception ex2)
				{
					string msg = "Failed to compile:\n\n";
					msg += ex2.Message;
					MessageBox.Show(msg);
					throw ex2;
				}
			}
		}

		/// <summary>
		/// Executes the script
		/// </summary>
		public void Run()
		{
			bool bTransContext = false;
			try
			{
				// enter critical section
				myVegasCOM.OnEnterScript();
				bTransContext = true;
				
				// run it 
				myVsaEngine.Run();
				
				// need to run main() for vb
				if (EngineType.VBScript == myEngineType)
				{
					// in Vsa.Engine, call Assembly.GetType(namespace + "." + "entrymodulename")
					Assembly assemblyObj = myVsaEngine.Assembly;
					// VB scripts must declare Module MainModule with a public Sub Main inside the
					// ValvaVel.Vegas root namespace. JScript runs its global code during Run
					// instead.
					Type moduleType = assemblyObj.GetType("ValvaVel.Vegas.MainModule");
					if (null == moduleType)
						throw new System.Exception("could not find module 'MainModule'");
					MethodInfo mainSub = moduleType.GetMethod("Main");
					if (null == mainSub)
						throw new System.Exception("could not find Sub 'Main'");
					// use null for instances and params...
					mainSub.Invoke(null, null);
				}

				// The flag is cleared before OnExitScript so that, if the exit call itself throws,
				// the catch block does not call it a second time.
				bTransContext = false;
				// exit critical section
				myVegasCOM.OnExitScript();
			}
			catch (System.Exception ex) 
			{
				if (bTransContext)
					myVegasCOM.OnExitScript();
				string msg = "Error running:\n\n";
				msg += ex.Message;
				MessageBox.Show(msg);
				throw ex;
			}
		}

		/// <summary>
		/// Shuts down the script engine
		/// </summary>
		public void Close()
		{
			// Close the redirected output stream if any
			if (null != myScriptOutputStream)
			{
				// The print stream is closed first, so anything the script wrote is flushed even
				// if engine teardown throws.
				myScriptOutputStream.Close();
				myScriptOutputStream = null;
			}

			if (null != myVsaEngine)
			{
				// Note - setting host context properties could cause some allocations
				RemoveGlobalItems();
				RemoveCustomReferences();
				// Tear down
				if (null != myScriptItem)
				{
					myVsaEngine.Items.Remove(SCRIPT_ITEM_NAME);
					myScriptItem = null;
				}

				myVsaEngine.Close();
				myVsaEngine = null;
			}
			if (null != myVegasCOM)
			{
				// release the COM object (a stand-in that is no COM object has nothing to release)
				if (Marshal.IsComObject(myVegasCOM))
					Marshal.ReleaseComObject(myVegasCOM);
				myVegasCOM = null;
			}
		}
		private void RevokeEngineCache()
		{
			// Should only be called if there are problems with file ref caching (dev)
			myVsaEngine.RevokeCache();
		}
		// add an assembly reference to the script engine
		public void AddAssemblyReference(string itemName, string assemblyName)
		{
			IVsaReferenceItem assemItem = (IVsaReferenceItem)
				myVsaEngine.Items.CreateItem(
				itemName,
				VsaItemType.Reference,
				VsaItemFlag.None);
			assemItem.AssemblyName = assemblyName;
		}
		// adds an assembly reference to the engine from this assembly's location
		public void AddLocalReference(string itemName, string assemblyName)
		{
			string path;
			Assembly assemblyThisIsIn = Assembly.GetExecutingAssembly();
			path = Path.GetDirectoryName(assemblyThisIsIn.Location);
			// Resolves the name against the folder of this host assembly rather than the current
			// directory.
			string filepath = path + Path.DirectorySeparatorChar + assemblyName;

			AddAssemblyReference(itemName,filepath);
		}
		private void AddStandardReferences()
		{
		    AddAssemblyReference("System.dll", "System.dll");
		    AddAssemblyReference("mscorlib.dll", "mscorlib.dll");
		    AddAssemblyReference("System.Drawing.dll", "System.Drawing.dll");
		    AddAssemblyReference("System.Windows.Forms.dll", "System.Windows.Forms.dll");
		}
		private void AddCustomReferences()
		{
			// the ValvaVel.Vegas object library
			AddLocalReference(
				"Interop.VegasCOM.dll", 
				"Interop.VegasCOM.dll");
			// create the timeline
			myVegasCOM = new VegasCOMClass();
			
			// reference to the script host dll
			AddLocalReference("ValvaVel.ScriptHost.dll", "ValvaVel.ScriptHost.dll");
			// create the Vegas object that wraps the app context objects
			myVegas = new Vegas(myVegasCOM);
			Vegas.TheVegasCOM = myVegasCOM;
		}
		private void RemoveCustomReferences()
		{
			myVsaEngine.Items.Remove("ValvaVel.ScriptHost.dll");
			myVsaEngine.Items.Remove("Interop.VegasCOM.dll");
		}
		// for add'l references specified in settings or whatever
		private void AddScriptReferences()
		{
			if (null == this.myScriptSettings)
				return;
			// <AssemblyReference IsLocal="(true|false)" Name="">PATH</AssemblyReference>
			XmlNodeList asmRefElements = myScriptSettings.GetElementsByTagName("AssemblyReference");
			for (int index = 0; index < asmRefElements.Count; index++)
			{
				XmlElement asmRefElement = (XmlElement)asmRefElements[index];
				string path = null;
				// is it local
				string isLocalStr = asmRefElement.GetAttribute("IsLocal");
				// GetAttribute returns an empty string for a missing attribute, not null. That
				// empty string reaches the default case, so a missing IsLocal is treated as false.
				if (null == isLocalStr) isLocalStr = "false";
				switch(isLocalStr.ToLower())
				{
					case "true":
						// Local paths are resolved against the script's folder. This needs
						// myScriptFile to be set, which holds whenever settings were loaded.
						StringBuilder pathBuilder = new StringBuilder(Path.GetDirectoryName(myScriptFile));
						pathBuilder.Append(Path.DirectorySeparatorChar);
						pathBuilder.Append(asmRefElement.InnerText);
						path = pathBuilder.ToString();
						break;
					default: 
					case "false":
						path = asmRefElement.InnerText;
						break;
				}
				if (null == path || 0 == path.Length)
				{
					// no path
					continue;
				}
				string name = asmRefElement.GetAttribute("Name");
				// Without a Name attribute, the item name falls back to the file name of the path,
				// e.g. "lib\x.dll" gives "x.dll". Two references that end in the same name would
				// collide.
				if (null == name || 0 == name.Length)
					name = Path.GetFileName(path);
				if (null == name || 0 == name.Length)
				{
					// no name
					continue;
				}
				AddAssemblyReference(name, path);
			}
		}

		/// <summary>
		/// Sets various properties of the scripting engine based
		/// on the loaded setup XML file if any
		/// </summary>
		private void SetScriptOptions()
		{
			if (null == this.myScriptSettings)
				return;
			// only setting for JScript	right now
			if (EngineType != EngineType.JScript)
				return;
			XmlElement root = myScriptSettings.DocumentElement;
			// <PrintOption>PATH</PrintOption>
			XmlElement printOut = root["PrintOption"];
			if (null != printOut)
			{
				// the path or nothing
				string path = printOut.InnerText;
				// An empty PrintOption turns printing off. It also returns from the method, so any
				// later options would be skipped.
				if (null == path || 0 == path.Length)
					return;

				if (!Path.IsPathRooted(path))
					path = Path.Combine(Path.GetDirectoryName(myScriptFile), path);

				// StreamWriter overwrites any existing file. Relative paths were already resolved
				// against the script folder above.
				myScriptOutputStream = new StreamWriter(path);
				// autoflush
				myScriptOutputStream.AutoFlush = true;
				// the vsa engine has a non-standard option for this
				myVsaEngine.SetOption("print", true);
				// set the underlying engine's output stream
				Microsoft.JScript.ScriptStream.Out = myScriptOutputStream;
			}
		}

		// add root/global objects that wrap the objects of the application used for interop
		private void AddGlobalItems()
		{
			string appObjName;
			// The global's name must match what scripts reference: "Vegas" in JScript and
			// "VegasApp" in VB.
			if (EngineType.JScript == myEngineType)
				appObjName = "Vegas";
			else if (EngineType.VBScript == myEngineType)
				// "VegasApp"  from vs project settings - Application tab
				appObjName = "VegasApp";
			else
				throw new System.Exception("unknown script engine type");
			AddGlobalObject(appObjName, "ValvaVel.Vegas.Vegas", myVegas);
            if (null != myScriptFile)
			    AddGlobalObject("ScriptFile", "System.String", myScriptFile);
		}
		private void RemoveGlobalItems()
		{
			myVsaEngine.Items.Remove(EngineType.VBScript == myEngineType ? "VegasApp" : "Vegas");
		}
		public void AddGlobalObject(string name, string type, object obj)
		{
			IVsaItems items = myVsaEngine.Items;
			IVsaGlobalItem globalItem = (IVsaGlobalItem)items.CreateItem(
				name,
				VsaItemType.AppGlobal,
				VsaItemFlag.None);
			
			// "ValvaVel.Vegas.Vegas"
			globalItem.TypeString = type;
			
			// add the root object
			myVsaSite.AddGlobalInstance(name, obj);
		}
	}
		
	[ComVisible(false)]
		public class SfVsaSite : Microsoft.Vsa.BaseVsaSite
	{
		// A hash table to hold references to global objects
		private Hashtable myGlobals = new Hashtable();
		private Hashtable myEvents = new Hashtable();

		public SfVsaSite()
		{
		}

		public void AddGlobalInstance(string name, object obj)
		{
			// Hashtable.Add throws on a duplicate name. Each Open therefore needs a new site,
			// which Open always creates.
			myGlobals.Add(name, obj);
		}

		public override object GetGlobalInstance(string name)
		{
			// An unknown name returns null instead of throwing.
			return myGlobals[name];
		}

		public void AddEventSourceInstance(string eventSourceName, object instance)
		{
			myEvents[eventSourceName] = instance;
		}

		public override object GetEventSourceInstance(
			string itemName, 
			string eventSourceName)
		{
			return myEvents[eventSourceName];
		}

		public override bool OnCompilerError(IVsaError error)
		{
			// let everyone know what happened
			string msg = "Error on line ";
			msg += error.Line;
			msg += ":\n\n";
			msg += error.Description;
			MessageBox.Show(msg);
			// if return false, the compiler will throw an exception
			return false;
		}
	}
}
