/*
 * Read-only list of one renderer's templates. The count comes from the host on each query, and
 * each item is a RenderTemplate whose template id is its index in this list.
 */
namespace ValvaVel.Vegas
{
	using System.Runtime.InteropServices;

	/// <summary>
	/// Collection of render templates.
	/// </summary>
	[ComVisible(false)]
	public class RenderTemplates : BaseList
	{
		private VegasCOMClass myCOM;
		private uint myRendererID;

		internal RenderTemplates (VegasCOMClass vegasCOM, uint rendererID)
		{
			myCOM = vegasCOM;
			myRendererID = rendererID;
		}

		internal sealed override int GetCount ()
		{
			int count = 0;
			myCOM.Renderer_GetTemplateCount (myRendererID, ref count);
			return count;
		}

		internal sealed override object GetItem (int index)
		{
			// The index is cast to uint; BaseList's indexer has already rejected negative indexes.
			return new RenderTemplate (myCOM, myRendererID, (uint) index);
		}

		public sealed override bool IsFixedSize {
			get {
				return true;
			}
		}

		public sealed override bool IsReadOnly {
			get {
				return true;
			}
		}
	}
}
