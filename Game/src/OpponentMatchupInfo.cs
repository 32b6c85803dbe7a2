namespace Game
{
	using System.Collections.Generic;
	using Newtonsoft.Json;
	using System.Runtime.CompilerServices;

	public class OpponentMatchupInfo
	{

		public string FedId;
		public string PlayerName;

		public List<LoadoutDataSimplified> Defense1;
		public List<LoadoutDataSimplified> Defense2;

		public bool HaveLeftClan;

		public int BonusReward; // extra merit points if the initial opponent left clan

		// tier = - 10 range of the opponent arena blocks'. ex: 21..29 => 2, 30..39 = 3
		[JsonIgnore]
		public int ArenaScore;
		/// <summary>
		/// ArenaScore is JsonIgnore and reads 0 after a load, while Tier is persisted.
		/// </summary>
		public GuildwarOpponentTier Tier;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public OpponentMatchupInfo()
		{

		}
	}
}
