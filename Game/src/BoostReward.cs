using System;
using System.Collections.Generic;
using Ixtarex.DeltaDNA;
using GameState = Ixtarex.DeltaDNA.GameState;
using TrackingStatsType = Ixtarex.DeltaDNA.GameState.Items.Item.StatsType;
using Game.Tracking;

namespace Game
{
	public partial class BoostReward : LevelRewardData, TrackableItem
	{
		public TimeSpan Duration;
		public PlayerStats.Type BoostType;
		public int? Minutes;
		public int? Hours;
		public int? Days;
		public int? Percent;


		/// <summary>
		/// Boost types other than damage, exp and gold map to the default tracking name.
		/// </summary>
		public Game.Tracking.ItemName TrackingId
		{
			get
			{
				switch (BoostType)
				{
					case PlayerStats.Type.DamageBonusPercent:
						return ItemName.Boost_Damage;
					case PlayerStats.Type.XPBoost:
						return ItemName.Boost_Exp;
					case PlayerStats.Type.SoftCurrencyBoost:
						return ItemName.Boost_Gold;
				}
				return default(Game.Tracking.ItemName);
			}
		}

		public BoostReward()
		{ }

		public BoostReward(string id, int amount, TrackingSource source)
			: base(id, amount, source)
		{
			ParseId(id);
		}

		/// <summary>
		/// The id is split on '_' and the second token picks the boost type. For Damage the
		/// duration token comes before the percent; for Exp and Gold the percent comes first, e.g.
		/// "Boost_Exp_50_&lt;duration&gt;" gives Percent 50. Any other type leaves every field
		/// unchanged.
		/// </summary>
		public void ParseId(string name)
		{
			string[] strings = name.Split('_');
			switch (strings[1])
			{
				case "Damage":
				{
					BoostType = PlayerStats.Type.DamageBonusPercent;
					GetDuration(strings[2]);
					Percent = int.Parse(strings[3]);
					break;
				}

				case "Exp":
				{
					BoostType = PlayerStats.Type.XPBoost;
					GetDuration(strings[3]);
					Percent = int.Parse(strings[2]);
					break;
				}
				case "Gold":
				{
					BoostType = PlayerStats.Type.SoftCurrencyBoost;
					GetDuration(strings[3]);
					Percent = int.Parse(strings[2]);
					break;
				}
			}
		}

		/// <summary>
		/// Reads the duration token of the id: a number of days, hours or minutes, as "1d", "12h"
		/// or "30m"; the other parts stay unset. Duration is their sum.
		/// </summary>
		void GetDuration(string token)
		{
			int value = int.Parse(token.Substring(0, token.Length - 1));
			switch (char.ToLowerInvariant(token[token.Length - 1]))
			{
				case 'd': Days = value; break;
				case 'h': Hours = value; break;
				case 'm': Minutes = value; break;
			}
			Duration = new TimeSpan(Days ?? 0, Hours ?? 0, Minutes ?? 0, 0);
		}

		/// <summary>
		/// A zero duration with a zero percent ends every active boost of that type now. A zero
		/// duration with any other percent, including null, adds a permanent boost. A null percent
		/// becomes a 0% boost.
		/// </summary>
		public static void Apply(PlayerProfileComponent player, PlayerStats.Type type, int? percent, TimeSpan duration)
		{
			if (duration.Ticks == 0 && percent == 0)
			{
				// Remove boost if 0 is received
				List<PlayerStatBoostModifier> boostList = player.PlayerStats.GetBoostByType(type);
				foreach (PlayerBoost boost in boostList)
				{
					boost.Expiration = DateTime.Now;
				}
			}
			else
			{
				PlayerStatBoostModifier playerBoost = new PlayerStatBoostModifier { Type = type, Percent = percent ?? 0 };
				if (duration.Ticks == 0)
				{
					// Add infinite boost (means permanent) if no time is specified
					playerBoost.Expiration = DateTime.MaxValue;
				}
				else
				{
					playerBoost.Expiration = DateTime.Now.AddTicks(duration.Ticks);
				}
				player.PlayerStats.AppendBoost(playerBoost);
			}
		}

		public override void Give(PlayerProfileComponent player, List<HeroDef> heroes = null, bool isBonusAllowed = false, InboxMessage msg = null, bool isAutoClaim = false)
		{
			Apply(player, BoostType, Percent, Duration);

			parentEvent = new ItemGainedEvent(TrackingId, Amount, Source, Subsource) { SetAutoClaimed = isAutoClaim, InboxMessageId = msg != null ? msg.Id : "" };
			TrackingManager.Instance.RecordGameStateItem(TrackingId, Amount, Source, 0, GameState.Items.Item.StatsType.Acquired, 0, null, true, false);

			// record Session & Pass time in GameState.Items.Item - GainedBoost
			float boostDurationInMinutes = Minutes != null ? Minutes.Value : 0;
			// Example: Minutes 30, Hours 2 and Days 1 give 30 + 120 + 1440 = 1590 minutes. Null
			// parts add nothing.
			if (Hours != null)
			{
				boostDurationInMinutes += Hours.Value * 60;
			}

			if (Days != null)
			{
				boostDurationInMinutes += Days.Value * 24 * 60;
			}
			TrackingManager.Instance.RecordGameStateItem(TrackingId, Amount, Source, 0, GameState.Items.Item.StatsType.SessionBoost, boostDurationInMinutes, null, true, false);

			// Pass time is the minutes from now until the finish time of the first boost of this
			// type whose percent matches (a null percent is the 0% boost Apply adds), or 0 when
			// there is none, as after a 0% boost for no time.
			PlayerStatBoostModifier boostToTrack = player.PlayerStats.GetBoostByType(BoostType).Find(x => x.Percent == (Percent ?? 0));
			TrackingManager.Instance.RecordGameStateItem(TrackingId, Amount, Source, 0, GameState.Items.Item.StatsType.PassBoost, boostToTrack != null ? (float)(boostToTrack.Expiration - DateTime.Now).TotalMinutes : 0, null, true, false);
			TrackingManager.Instance.RecordGainItem(parentEvent as ItemGainedEvent);
		}
	}
}
