/*
 * An item pack reward that holds one chest reward carrying the pack's own id, amount and source.
 */
using System.Collections.Generic;
using Ixtarex.DeltaDNA;
using TrackingStatsType = Ixtarex.DeltaDNA.GameState.Items.Item.StatsType;
using Game.Tracking;

namespace Game
{
	public class ItemPackreward : LevelRewardData
	{
		public List<LevelRewardData> Instances;

		public ItemPackreward()
		{ }

		public ItemPackreward(string id, int amount, TrackingSource source)
			: base(id, amount, source)
		{
			// Only this constructor creates the list, so a pack made with the empty constructor
			// has a null Instances.
			Instances = new List<LevelRewardData>();
			Instances.Add(new ChestReward(id, amount, source));
		}

		/// <summary>
		/// Give does not hand out Instances; it only turns off the global item pack action when one
		/// exists.
		/// </summary>
		public override void Give(PlayerProfileComponent player, List<HeroDef> heroes = null, bool isBonusAllowed = false, InboxMessage msg = null, bool isAutoClaim = false)
		{
			var itemPack = GlobalData.Instance.PlayerActions.ItemPack;
			if (itemPack != null)
				itemPack.IsActive = false;
		}
	}

	/// <summary>
	/// The chest that an item pack holds, with the pack's id, amount and source.
	/// </summary>
	public class ChestReward : LevelRewardData
	{
		public ChestReward(string id, int amount, TrackingSource source)
			: base(id, amount, source)
		{
		}
	}
}
