namespace ValvaVel.Vegas
{
	using System.Runtime.InteropServices;

	/// <summary>
	/// Defines an effect preset (by name).
	/// </summary>
	[ComVisible(false)]
	public class EffectPreset
	{
		/// <summary>
		/// A preset id has no valid value here. Presets are identified only by name.
		/// </summary>
		internal const string INVALID_PRESET_ID = null;

		private IEffectContext myContext;
		private int myEffectID;
		private string myName;

		/// <summary>
		/// The name is captured once at construction. It is not re-read when the host's preset list
		/// changes.
		/// </summary>
		internal EffectPreset (IEffectContext context, int effectID, string name)
		{
			myContext = context;
			myEffectID = effectID;
			myName = name;
		}

		internal IEffectContext Context {
			get {
				return myContext;
			}
		}	

		/// <summary>
		/// Gets the name of the preset.
		/// </summary>
	
		public string Name {
			get {
				return myName;
			}
		}

		public override string ToString ()
		{
			return myName;
		}
	}
}
