using System.Runtime.CompilerServices;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// What a character's level is worth, read from the MOBA data of the running level.
	/// </summary>
	internal class CharacterLevelProgressionHelper
	{
		public static CharacterLevelProgressionHelper Instance { get; } = new CharacterLevelProgressionHelper();

		/// <summary>
		/// The gold a character holds at that zero-based level: the starting gold, and half of it
		/// for each level gained, as the MOBA resource distributor hands it out.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public float GetGoldAtLevel(int levelIndex)
		{
			MOBADataComponent.GoldData gold = GameApplication.Instance.World.Root.GetComponent<MOBADataComponent>(true).Gold;
			return gold.StartingValue + levelIndex * (gold.StartingValue / 2);
		}
	}
}
