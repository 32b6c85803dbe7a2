/*
 * Data classes for gear and combat tuning tables: slot ids, slot stat types, per-star sub-stat
 * ranges, power-up success rates by level, and cost multipliers by star, by rarity and by gear set
 * per stat type. The file also holds immunity presets and BRCombatAdjustment rows. Most classes
 * are plain settable property bags. ImmunityPreset and BRCombatAdjustment also have constructors
 * that fill themselves from one row of an Ixtarex.Engine.Database.Table, with
 * DataRowReader.SetProperties mapping the columns onto properties.
 */
using Ixtarex.Collections;
using Ixtarex.Logs;
using Ixtarex.Templates;
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;


namespace Game
{
	public class GearSlot
	{
		int id;
		string locId;

		public int Id
		{
			get { return id; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				id = value;
			}
		}

		public string LocId
		{
			get { return locId; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				locId = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public GearSlot()
		{
		}
	}

	/// <summary>
	/// Pairs a slot index with the stat type tied to it. Nothing here checks the index against any
	/// slot count.
	/// </summary>
	public class SlotStats
	{
		int slotIndex;
		GearStatsType statsType;

		public int SlotIndex
		{
			get { return slotIndex; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				slotIndex = value;
			}
		}

		public GearStatsType StatsType
		{
			get { return statsType; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				statsType = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public SlotStats()
		{
		}
	}

	/// <summary>
	/// Holds one stat type's value range at one star. Min and Max are stored as given, with no
	/// check that Min is not above Max.
	/// </summary>
	public class SubStatsData
	{
		int star;
		GearStatsType statsType;
		float min;
		float max;

		public int Star
		{
			get { return star; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				star = value;
			}
		}

		public GearStatsType StatsType
		{
			get { return statsType; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				statsType = value;
			}
		}

		public float Min
		{
			get { return min; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				min = value;
			}
		}

		public float Max
		{
			get { return max; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				max = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public SubStatsData()
		{
		}
	}

	/// <summary>
	/// Plays the same role as SubStatsData, but holds lists of bounds per stat type and has no star
	/// field. The Min and Max lists are set separately and nothing here keeps their lengths equal,
	/// so code that indexes both should check each count.
	/// </summary>
	public class SubStatsData2
	{
		GearStatsType statsType;
		List<float> min;
		List<float> max;

		public GearStatsType StatsType
		{
			get { return statsType; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				statsType = value;
			}
		}

		public List<float> Min
		{
			get { return min; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				min = value;
			}
		}

		public List<float> Max
		{
			get { return max; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				max = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public SubStatsData2()
		{
		}
	}

	/// <summary>
	/// Holds a success rate for one power-up level, stored as a float with no range check.
	/// </summary>
	public class GearPowerUpChance
	{
		int level;
		float successRate;

		public int Level
		{
			get { return level; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				level = value;
			}
		}

		public float SuccessRate
		{
			get { return successRate; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				successRate = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public GearPowerUpChance()
		{
		}
	}

	public class GearStarCostMultiplier
	{
		int star;
		float costMultiplier;

		public int Star
		{
			get { return star; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				star = value;
			}
		}

		public int ZeroBasedStar
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public float CostMultiplier
		{
			get { return costMultiplier; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				costMultiplier = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public GearStarCostMultiplier()
		{
		}
	}

	public class GearRarityCostMultiplier
	{
		Rarity.Type rarity;
		float costMultiplier;

		public Rarity.Type Rarity
		{
			get { return rarity; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				rarity = value;
			}
		}

		public float CostMultiplier
		{
			get { return costMultiplier; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				costMultiplier = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public GearRarityCostMultiplier()
		{
		}
	}

	[DebuggerDisplay("{GearSet}")]
	public class GearSetCostMultiplier
	{
		GearSetData.Type gearSet;
		/// <summary>
		/// Per-stat-type multipliers for this gear set. As a dictionary it holds at most one factor
		/// per stat type, and it stays null until the setter assigns one.
		/// </summary>
		Dictionary<GearStatsType, float> mult;

		public GearSetData.Type GearSet
		{
			get { return gearSet; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				gearSet = value;
			}
		}

		public Dictionary<GearStatsType, float> Mult
		{
			get { return mult; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				mult = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public GearSetCostMultiplier()
		{
		}
	}

	/// <summary>
	/// An immunity list and two flags for one preset. The table constructor below fills them from a
	/// database row.
	/// </summary>
	class ImmunityPreset
	{
		List<string> immunities;
		bool immuneToMovements;
		bool immuneToHeals;

		public List<string> Immunities
		{
			get { return immunities; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				immunities = value;
			}
		}

		public bool ImmuneToMovements
		{
			get { return immuneToMovements; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				immuneToMovements = value;
			}
		}

		public bool ImmuneToHeals
		{
			get { return immuneToHeals; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				immuneToHeals = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void CheckForSpecialImmunities()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ImmunityPreset()
		{
		}

		/// <summary>
		/// The preset of a row of the Immunities table: its id in the first column, the immunities
		/// comma-separated in the "Immunities" column, the other columns naming the flags they set.
		/// </summary>
		public ImmunityPreset(Ixtarex.Engine.Database.Table table, int row)
		{
			// Column 0 is read as a string and becomes the preset's id.
			Id = Ixtarex.Engine.DatabaseCellExtensions.ToValue<string>(table[row, 0]);
			// Array.IndexOf returns -1 when the table has no Immunities field. The list then gets
			// no cell to read and is built empty, so the list made here is never null.
			int column = Array.IndexOf(table.Fields, "Immunities");
			string list = column < 0 ? null : Ixtarex.Engine.DatabaseCellExtensions.ToValue<string>(table[row, column]);
			// Entries are split on commas and trimmed. For example, a cell holding "Stun, Freeze"
			// gives the two entries "Stun" and "Freeze".
			immunities = list == null ? new List<string>() : new List<string>(Array.ConvertAll(list.Split(','), immunity => immunity.Trim()));
			// This call runs last and starts at column 1, so the id column already read above is
			// not mapped again as a property.
			DataRowReader.SetProperties(this, table, row, 1);
		}

		/// <summary>
		/// The preset's id, the key the game database files it under.
		/// </summary>
		public string Id { get; private set; }
	}

	/// <summary>
	/// Holds the damage taken and damage dealt multipliers tied to one BRDifference value.
	/// </summary>
	class BRCombatAdjustment
	{
		float brDifference;
		float damageTakenMultiplier;
		float damageDealtMultiplier;

		public float BRDifference
		{
			get { return brDifference; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				brDifference = value;
			}
		}

		public float DamageTakenMultiplier
		{
			get { return damageTakenMultiplier; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				damageTakenMultiplier = value;
			}
		}

		public float DamageDealtMultiplier
		{
			get { return damageDealtMultiplier; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				damageDealtMultiplier = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public BRCombatAdjustment()
		{
		}

		/// <summary>
		/// The adjustment of a row of the Combat_Adjustments table, each column naming the value it sets.
		/// </summary>
		public BRCombatAdjustment(Ixtarex.Engine.Database.Table table, int row)
		{
			// Starts at column 0 because, unlike ImmunityPreset, this row has no id column, so
			// every column is mapped to a property.
			DataRowReader.SetProperties(this, table, row, 0);
		}
	}
}
