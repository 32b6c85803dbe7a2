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
		/// Multiplier applied to the star cost of every gear (1 leaves the costs as the tables give
		/// them).
		/// </summary>
		public float StarCostMultiplierForAll { get; set; } = 1f;
	}
}
