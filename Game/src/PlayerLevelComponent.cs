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

		/// <summary>
		/// Whether the item list was filled once from the game server (the first level load).
		/// </summary>
		public static bool initItemListFirstTime;

		/// <summary>
		/// The items the player takes into a level.
		/// </summary>
		public ItemList ItemList = new ItemList();

		/// <summary>
		/// Seconds left of the in-game boost, as the game server last sent it.
		/// </summary>
		public float InGameBoostTimer { get; private set; }

		/// <summary>
		/// Keeps the in-game boost's seconds left that the game server's load-level answer sent.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void UpdateInGameBoostTimerFromInGameGameCmd(float seconds)
		{
			InGameBoostTimer = seconds;
		}
	}
}
