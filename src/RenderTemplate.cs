namespace ValvaVel.Vegas
{
	using System.Runtime.InteropServices;

	/// <summary>
	/// Defines a render template of a renderer.
	/// </summary>
	[ComVisible(false)]
	public class RenderTemplate
	{
		private VegasCOMClass myCOM;
		private uint myRendererID;
		private uint myTemplateID;

		internal RenderTemplate (VegasCOMClass vegasCOM, uint rendererID,
			uint templateID)
		{
			myCOM = vegasCOM;
			myRendererID = rendererID;
			myTemplateID = templateID;
		}

		/// <summary>
		/// Gets the name of the render template.
		/// </summary>
	
		public string Name {
			get {
				string name = null;
				myCOM.Renderer_GetTemplateName (myRendererID,
					myTemplateID, ref name);
				return name;
			}
		}	
	
		internal string RenderToken {
			get {
				Renderer renderer = new Renderer (myCOM, myRendererID);
				return renderer.FileTypeName + ";" + Name;
			}
		}
	}
}
