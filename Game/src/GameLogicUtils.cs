using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The game's rules that the interface asks about.
	/// </summary>
	public static class GameLogicUtils
	{
		/// <summary>
		/// Whether an outfit shows its gear of the highest rarity rather than its first (the game's
		/// constants say).
		/// </summary>
		public static bool GetUseHighestRarity()
		{
			GameConstants constants = GameApplication.Instance.GameDefinition.GetComponent<GameConstants>(true);
			return constants != null && constants.UseHighestRarity;
		}
	}
}
