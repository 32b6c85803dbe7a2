using System.Runtime.CompilerServices;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The player's in-game level data kept on the game definition's object, set by its template.
	/// </summary>
	[Component("Meta/PlayerLevelComponent", false)]
	public class PlayerLevelComponent : Component
	{
		/// <summary>
		/// Localization keys of the names a new player may get by default (the profile picks one from the
		/// player's federation id).
		/// </summary>
		public string[] IGPlayerNameArray = new string[0];
	}
}
