using System.Collections.Generic;

namespace UserInterface.Bridges.Gacha
{
	/// <summary>
	/// A summon of a champion from its shards: the gacha it is made through, the indexes of the costs
	/// paid, and the champion summoned.
	/// </summary>
	public class StartChampionShardsSummonRequest
	{
		public string GachaID { get; set; }

		public List<int> CostIndex { get; } = new List<int>();

		public string TargetChampionUID { get; set; }
	}
}
