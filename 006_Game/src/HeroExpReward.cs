using System.Collections.Generic;
using Ixtarex.DeltaDNA;
using Game.Tracking;


namespace Game
{
	public class HeroExpReward : LevelRewardData
	{
		/// <summary>
		/// Every hero in the current team gets the full Amount rather than a share, with one
		/// Acquired record per hero. Example: 3 heroes and Amount 100 give 300 exp and three
		/// records.
		/// </summary>
		public override void Give(PlayerProfileComponent player, List<HeroDef> heroes = null, bool isBonusAllowed = false, InboxMessage msg = null, bool isAutoClaim = false)
		{
			parentEvent = new ItemGainedEvent(Game.Tracking.ItemName.HeroEXP, Amount, Source, Subsource) { SetAutoClaimed = isAutoClaim, InboxMessageId = msg != null ? msg.Id : "" };

			TeamDefInfo team = player.GetTeamData(player.PlayerStats.CurrentTeamNumber);

			Character[] characters = new Character[team.CharArray.Length];
			for (int i = 0; i < team.CharArray.Length; ++i)
			{
				characters[i] = Profile_Manager.GetCharacterInProfile(team.CharArray[i]).Character;
			}

			int expPerHero = Amount;
			characters.ForEach(h =>
			{
				TrackingManager.Instance.RecordGameStateItem(Game.Tracking.ItemName.HeroEXP, expPerHero, Source, 0, GameState.Items.Item.StatsType.Acquired, 0, null, true, false);
				h.GainExp(expPerHero);
			});

			TrackingManager.Instance.RecordGainItem(parentEvent as ItemGainedEvent);
		}

	}
}
