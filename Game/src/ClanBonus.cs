using System;
using System.Collections.Generic;

namespace Game
{
	public class ClanBonus : IStatModifier
	{
		private Dictionary<Stats.Type, StatValue> statsList = new Dictionary<Stats.Type, StatValue>();

		public event EventHandler StatModifierChanged;

		System.Collections.Generic.IEnumerable<StatValue> IStatModifier.ModifiedStats
		{
			get { return statsList.Values; }
		}

		public ClanBonus()
		{
		}

		/// <summary>
		/// The guild stats rows the clan has reached, as last loaded.
		/// </summary>
		private List<ClanStatsBonusData> levels = new List<ClanStatsBonusData>();

		/// <summary>
		/// Starts with no bonus and no level reached.
		/// </summary>
		public void Init()
		{
			levels = new List<ClanStatsBonusData>();
			statsList = new Dictionary<Stats.Type, StatValue>();
		}

		/// <summary>
		/// Keeps the guild stats rows the clan has reached; Recalculate sums them.
		/// </summary>
		public void Load(IEnumerable<ClanStatsBonusData> reachedLevels)
		{
			levels = reachedLevels != null ? new List<ClanStatsBonusData>(reachedLevels) : new List<ClanStatsBonusData>();
		}

		/// <summary>
		/// The bonus anew: each stat's flat and percent parts summed over the rows reached.
		/// Listeners are told the modifier changed.
		/// </summary>
		public void Recalculate()
		{
			var sum = new Dictionary<Stats.Type, StatValue>();
			foreach (var level in levels)
			{
				foreach (var stat in level.StatsList)
				{
					StatValue value;
					if (!sum.TryGetValue(stat.Key, out value))
						sum.Add(stat.Key, value = new StatValue { Type = stat.Key });
					value.Flat += stat.Value.Flat;
					value.Percent = (float)Math.Round(value.Percent + stat.Value.Percent, 2);
				}
			}
			StatsList = sum;
			if (StatModifierChanged != null)
				StatModifierChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// What a balance of the bonus is taken for.
		/// </summary>
		public enum BonusState
		{
			BattleRating,
		}

		/// <summary>
		/// The bonus's balance: the flat and percent parts of all its stats summed.
		/// </summary>
		public BonusBalance Balance(BonusState state)
		{
			var balance = new BonusBalance();
			foreach (var stat in statsList.Values)
			{
				balance.Flat += stat.Flat;
				balance.Percent += stat.Percent;
			}
			return balance;
		}

		/// <summary>
		/// A summed bonus: its flat part and its percent part.
		/// </summary>
		public class BonusBalance
		{
			public float Flat;
			public float Percent;

			/// <summary>
			/// The flat part raised by the percent part.
			/// </summary>
			public float ToFinal()
			{
				return Flat * (1 + Percent / 100);
			}
		}

		/// <summary>
		/// Write-only. It replaces the whole dictionary rather than merging into it.
		/// </summary>
		public Dictionary<Stats.Type, StatValue> StatsList
		{
			set
			{
				statsList = value;
			}
		}
	}
}
