/*
 * Resets the player's profile and game database but keeps the free rebirth points.
 */
using System.Collections.Generic;
using Ixtarex.DeltaDNA;
using Ixtarex.Sequences;
using TrackingStatsType = Ixtarex.DeltaDNA.GameState.Items.Item.StatsType;
using Game.Tracking;

namespace Game
{
	public class ReseProfileReward : SpecialReward
	{
		public ReseProfileReward()
		{ }

		/// <summary>
		/// The id argument is not stored.
		/// </summary>
		public ReseProfileReward(string id)
			: base()
		{
		}

		public override void Give(PlayerProfileComponent player, List<HeroDef> heroes = null, bool isBonusAllowed = false, InboxMessage msg = null, bool isAutoClaim = false)
		{
			PlayerAction.RecordAction("Cheat_ResetProfile");
			// Saved before the refresh and written back after it, so the reset leaves this value
			// unchanged.
			int freeRebirthPoints = player.Rebirth.FreeRebirthPoints;
			player.Profile_Refresh(player.Level);
			player.GameDatabase.Refresh();
			player.Rebirth.FreeRebirthPoints = freeRebirthPoints;
		}
	}
}
