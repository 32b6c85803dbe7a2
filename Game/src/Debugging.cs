using Ixtarex.Engine.UI.Diagnostics;

namespace Game
{
	/// <summary>
	/// The game's debug switches, set from the debug menu.
	/// </summary>
	public static class Debugging
	{
		/// <summary>
		/// The profile logs when its next online save is due.
		/// </summary>
		[Debug("Profile")]
		public static bool showsAutoSaveDebugInfo { get; set; }
	}
}
