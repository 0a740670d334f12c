/*
 * Wraps one renderer by its numeric id. The file type name and extension come from a single host
 * call that returns both, and each property makes its own call and keeps one string.
 */
namespace ValvaVel.Vegas
{
	using System.Runtime.InteropServices;

	/// <summary>
	/// Defines a renderer (media file format).
	/// </summary>
	[ComVisible(false)]
	public class Renderer
	{
		private VegasCOMClass myCOM;
		private uint myRendererID;
		private RenderTemplates myTemplates = null;

		internal Renderer (VegasCOMClass vegasCOM, uint id)
		{
			myCOM = vegasCOM;
			myRendererID = id;
		}

		/// <summary>
		/// Gets the collection of render templates.
		/// </summary>	

		public RenderTemplates Templates {
			get {
				// Cached so repeated reads return the same list object; that list still asks the
				// host for its count on each query.
				if (null == myTemplates)
					myTemplates = new RenderTemplates (myCOM, myRendererID);

				return myTemplates;
			}
		}

		/// <summary>
		/// Gets the name of the file type.
		/// </summary>

		public string Name {
			// Same value as FileTypeName, which RenderTemplate.RenderToken joins with a template
			// name.
			get {
				return FileTypeName;
			}
		}

		public string FileTypeName {
			get {
				string fileTypeName = null;
				string fileExtension = null;

				myCOM.Renderer_GetStrings (myRendererID, ref fileTypeName,
					ref fileExtension);	

				return fileTypeName;
			}
		}

		public string FileExtension {
			get {
				string fileTypeName = null;
				string fileExtension = null;

				myCOM.Renderer_GetStrings (myRendererID, ref fileTypeName,
					ref fileExtension);	

				return fileExtension;
			}
		}

		/// <summary>
		/// Formats the two host strings as the type name, a space, and the extension in
		/// parentheses.
		/// </summary>
		public override string ToString ()
		{
			string fileTypeName = null;
			string fileExtension = null;
			System.Text.StringBuilder builder =
				new System.Text.StringBuilder ();

			myCOM.Renderer_GetStrings (myRendererID, ref fileTypeName,
				ref fileExtension);	

			builder.Append (fileTypeName);
			builder.Append (" (");
			builder.Append (fileExtension);
			builder.Append (")");

			return builder.ToString ();
		}
	}	
}
