/*
 * Read-only list of the host's renderers. Each item is a Renderer whose id is its index here, and
 * the count is fetched from the host on every query.
 */
namespace ValvaVel.Vegas
{
	using System.Runtime.InteropServices;

	/// <summary>
	/// Collection of renderers.
	/// </summary>
	[ComVisible(false)]
	public class Renderers : BaseList
	{
		private VegasCOMClass myCOM;

		internal Renderers (VegasCOMClass vegasCOM)
		{
			myCOM = vegasCOM;
		}

		internal sealed override int GetCount ()
		{
			int count = 0;
			myCOM.Renderer_GetCount (ref count);
			return count;
		}

		internal sealed override object GetItem (int index)
		{
			return new Renderer (myCOM, (uint) index);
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
