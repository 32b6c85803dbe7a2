using Ixtarex.Collections;
using Ixtarex.Logs;
using Ixtarex.Morpheme;
using Ixtarex.Templates;
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;

using Game.metagamev2;

namespace Game
{
	/// <summary>
	/// Pairs an integer Id with a LocId string; both are exposed only through setters.
	/// </summary>
	public class GearSlot
	{
		int id;
		string locId;

		public int Id
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public string LocId
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public GearSlot()
		{
		}
	}

	public class SlotStats
	{
		int slotIndex;
		GearStatsType statsType;

		public int SlotIndex
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public GearStatsType StatsType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public SlotStats()
		{
		}
	}

	public class SubStatsData
	{
		int star;
		GearStatsType statsType;
		float min;
		float max;

		public int Star
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public GearStatsType StatsType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public float Min
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public float Max
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public SubStatsData()
		{
		}
	}

	/// <summary>
	/// Unlike SubStatsData this has no Star field, and Min and Max are lists of floats rather than
	/// single values.
	/// </summary>
	public class SubStatsData2
	{
		GearStatsType statsType;
		List<float> min;
		List<float> max;

		public GearStatsType StatsType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public List<float> Min
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public List<float> Max
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public SubStatsData2()
		{
		}
	}

	public class GearPowerUpChance
	{
		int level;
		float successRate;

		public int Level
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public float SuccessRate
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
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
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		/// <summary>
		/// Read-only and kept beside the settable Star; nothing here assigns it.
		/// </summary>
		public int ZeroBasedStar
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public float CostMultiplier
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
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
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public float CostMultiplier
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public GearRarityCostMultiplier()
		{
		}
	}

	/// <summary>
	/// The debugger label shows only the gear set, so entries in a list are told apart by GearSet
	/// alone.
	/// </summary>
	[DebuggerDisplay("{GearSet}")]
	public class GearSetCostMultiplier
	{
		GearSetData.Type gearSet;
		/// <summary>
		/// Keyed by GearStatsType, so a set holds at most one multiplier per stat type; adding a
		/// second entry for the same key throws.
		/// </summary>
		Dictionary<GearStatsType, float> mult;

		public GearSetData.Type GearSet
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public Dictionary<GearStatsType, float> Mult
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public GearSetCostMultiplier()
		{
		}
	}

	/// <summary>
	/// No access modifier is given, so this type is internal to its assembly.
	/// </summary>
	class ImmunityPreset
	{
		List<string> immunities;
		bool immuneToMovements;
		bool immuneToHeals;

		public List<string> Immunities
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public bool ImmuneToMovements
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public bool ImmuneToHeals
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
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
	}

	/// <summary>
	/// Internal like ImmunityPreset; the three floats are separate values with no shown link
	/// between them.
	/// </summary>
	class BRCombatAdjustment
	{
		float brDifference;
		float damageTakenMultiplier;
		float damageDealtMultiplier;

		public float BRDifference
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public float DamageTakenMultiplier
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public float DamageDealtMultiplier
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public BRCombatAdjustment()
		{
		}
	}
}
