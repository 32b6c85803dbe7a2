using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The game's tunable constants, set from the game's template data.
	/// </summary>
	[Component("Meta", false)]
	public class GameConstants : Component
	{
		/// <summary>
		/// Frame colors of the hero qualities (0xRRGGBB), taken from the UI's palette.
		/// </summary>
		public const uint HERO_BLUE_QUALITY_COLOR = 0x808CFE;
		public const uint HERO_PURPLE_QUALITY_COLOR = 0xB579E1;
		public const uint HERO_GOLD_QUALITY_COLOR = 0xFFCB18;
		public const uint HERO_RAINBOW_QUALITY_COLOR = 0xF7BDFB;
		public const uint HERO_DIAMOND_QUALITY_COLOR = 0xCADEFE;

		/// <summary>
		/// Multiplier applied to the star cost of every gear (1 leaves the costs as the tables give
		/// them).
		/// </summary>
		public float StarCostMultiplierForAll { get; set; } = 1f;

		/// <summary>
		/// An outfit shows its gear of the highest rarity rather than its first.
		/// </summary>
		public bool UseHighestRarity { get; set; }
	}
}
