/*
 * Describes clan stat bonuses loaded from tables. StatValueData is one stat's flat and percent
 * amounts, and StatValueCollection is a list table of them. ClanStatsBonusData is one clan level,
 * whose bonuses the AddStatList overloads merge per stat type into a dictionary kept sorted by
 * type.
 */
using Ixtarex.Engine.TableLoader;
using System;
using System.Collections.Generic;

namespace Game
{
	public class StatValueData
	{
		private Stats.Type m_eType;

		private float m_fFlat;

		private float m_fPercent;

		public Stats.Type Type
		{
			get
			{
				return m_eType;
			}
			set
			{
				m_eType = value;
			}
		}

		public float Flat
		{
			get
			{
				return m_fFlat;
			}
			set
			{
				m_fFlat = value;
			}
		}

		public float Percent
		{
			get
			{
				return m_fPercent;
			}
			set
			{
				m_fPercent = value;
			}
		}
	}

	public class StatValueCollection : GenericListTable<StatValueData>
	{
	}

	public class ClanStatsBonusData
	{
		private int m_eLevel;

		private List<string> m_pStatsListId = new List<string>();

		/// <summary>
		/// Holds one StatValue per stat type; AddStatList merges into an existing entry rather than
		/// adding a second, since Add throws on a duplicate key.
		/// </summary>
		private SortedDictionary<Stats.Type, StatValue> m_pStatsList = new SortedDictionary<Stats.Type, StatValue>();

		private int m_nLevelIncreaseCost;

		public int Level
		{
			get
			{
				return m_eLevel;
			}
			set
			{
				m_eLevel = value;
			}
		}

		public List<string> StatsListId
		{
			get
			{
				return m_pStatsListId;
			}
			set
			{
				m_pStatsListId = value;
			}
		}

		public SortedDictionary<Stats.Type, StatValue> StatsList
		{
			get
			{
				return m_pStatsList;
			}
			set
			{
				m_pStatsList = value;
			}
		}

		/// <summary>
		/// The stat the level's bonus is told by (the hint shown for it), its Clanstat column.
		/// </summary>
		[Ixtarex.Engine.ColumnName("Clanstat")]
		public GameClanComponent.Clanstat m_clanstat { get; set; }

		public int LevelIncreaseCost
		{
			set
			{
				m_nLevelIncreaseCost = value;
			}
		}

		/// <summary>
		/// Merges each row into the level's stats. A type already present gets the flat amount
		/// added and the percents summed and rounded to two decimals, for example 1.25 and 0.333
		/// give 1.58. A new type gets a fresh StatValue.
		/// </summary>
		public void AddStatList(List<StatValueData> statToAdd)
		{
			for (int i = 0; i < statToAdd.Count; i++)
			{
				bool isNewType = true;
				foreach (KeyValuePair<Stats.Type, StatValue> pStats in m_pStatsList)
				{
					if (statToAdd[i].Type == pStats.Key)
					{
						pStats.Value.Flat += statToAdd[i].Flat;
						pStats.Value.Percent = (float)Math.Round(pStats.Value.Percent + statToAdd[i].Percent, 2);
						isNewType = false;
						break;
					}
				}
				if (isNewType)
				{
					// A new StatValue is built from the row's values, so later merges change only
					// the level's entry.
					m_pStatsList.Add(statToAdd[i].Type, new StatValue(statToAdd[i].Type, statToAdd[i].Flat, statToAdd[i].Percent));
				}
			}
		}

		/// <summary>
		/// Same merge as the overload above, for StatValue entries.
		/// </summary>
		public void AddStatList(List<StatValue> statToAdd)
		{
			for (int i = 0; i < statToAdd.Count; i++)
			{
				bool isNewType = true;
				foreach (KeyValuePair<Stats.Type, StatValue> pStats in m_pStatsList)
				{
					if (statToAdd[i].Type == pStats.Key)
					{
						pStats.Value.Flat += statToAdd[i].Flat;
						pStats.Value.Percent = (float)Math.Round(pStats.Value.Percent + statToAdd[i].Percent, 2);
						isNewType = false;
						break;
					}
				}
				if (isNewType)
				{
					// Builds a new StatValue from the entry's values rather than storing the
					// entry, so later merges leave the caller's object unchanged.
					m_pStatsList.Add(statToAdd[i].Type, new StatValue(statToAdd[i].Type, statToAdd[i].Flat, statToAdd[i].Percent));
				}
			}
		}

		/// <summary>
		/// Merges a single stat given by type and amounts, with the same two-decimal rounding of
		/// the percent sum.
		/// </summary>
		public void AddStatList(Stats.Type type, float flat, float percent)
		{
			bool isNewType = true;
			foreach (KeyValuePair<Stats.Type, StatValue> pStats in m_pStatsList)
			{
				if (type == pStats.Key)
				{
					pStats.Value.Flat += flat;
					pStats.Value.Percent = (float)Math.Round(pStats.Value.Percent + percent, 2);
					isNewType = false;
					break;
				}
			}
			if (isNewType)
			{
				m_pStatsList.Add(type, new StatValue(type, flat, percent));
			}
		}
	}
}
