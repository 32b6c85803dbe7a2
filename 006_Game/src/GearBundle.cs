using Ixtarex.Util;
using Ixtarex.Logs;
using System;
using Ixtarex.Collections;
using System.Runtime.CompilerServices;
using Ixtarex.Templates;

namespace Game
{
	public class Rarity
	{
		/// <summary>
		/// Members take implicit values 0 to 4 from Common upward. Inserting or reordering one
		/// shifts every stored or compared value after it.
		/// </summary>
		public enum Type
		{
			Common,
			Magic,
			Rare,
			Hero,
			Legendary
		};

		private Rarity.Type rarityType;
		public Rarity.Type RarityType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		private string color;
		public string Color
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		private int numSubStats;
		public int NumSubStats
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Rarity()
		{
		}
	}

	public class LevelSubStatsData
	{
		private int level;
		public int Level
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		private int numNewSubStats;
		public int NumNewSubStats
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public LevelSubStatsData()
		{
		}
	}

	public class GearStatsDefinition
	{
		private GearStatsType type;
		public GearStatsType Type
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		private Stats.Type gameStatsType;

		public Stats.Type GameStatsType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		private StatsFormatType formatType;
		public StatsFormatType FormatType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		private StatsDataType dataType;

		public StatsDataType DataType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		private string desc;

		public string Desc
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		private string icon;

		public string Icon
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public GearStatsDefinition()
		{
		}
	}

	public class GearSetData
	{
		/// <summary>
		/// Every real set type must be declared before Count.
		/// </summary>
		public enum Type
		{
			Energy,
			Fatal,
			Swift,
			Blade,
			Focus,
			Rage,
			Guard,
			Endure,
			Despair,
			Vampire,
			Violent,
			Hallowed,
			Resilient,
			Withering,
			Blighted,
			Mai,
			Kyo,
			Martial,
			Enduring,
			Potent,
			Stalwart,
			/// <summary>
			/// Sentinel, not a set. Kept last, it equals the number of set types above it, 21 here.
			/// A new type placed after it would not be counted.
			/// </summary>
			Count
		}

		private GearSetData.Type gearSetType;

		public GearSetData.Type GearSetType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		private string icon;
		public string Icon
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public GearSetData()
		{
		}
	}

	public class GearSetEffect
	{
		private GearSetData.Type gearSetType;
		public GearSetData.Type GearSetType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		private int numGear;
		public int NumGear
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		private GearStatsType statsType;
		public GearStatsType StatsType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		private float statsValue;
		public float StatsValue
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		private string icon;
		public string Icon
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		private string gearSetSkillTemplate;
		public string GearSetSkillTemplate
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		private bool uniqueGearSetSkill;
		public bool UniqueGearSetSkill
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}
		private string sellCategory;

		public string SellCategory
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public GearSetEffect()
		{
		}
	}

	/// <summary>
	/// Base for main and sub stats. Each subclass keeps its own backing field behind the abstract
	/// Value.
	/// </summary>
	public abstract class GearStats : PropertyChanger
	{
		private GearStatsType type;
		public abstract float Value { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

		public GearStatsType Type
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected GearStats()
		{
		}
	}

	public class MainStats : GearStats
	{
		private float val;
		/// <summary>
		/// Only this override carries TemplateIgnore; SubStats.Value does not. Keep that in mind
		/// before moving Value into the base class.
		/// </summary>
		[TemplateIgnore(true)]
		public override float Value
		{
			get
			{
				return val;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public MainStats()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public MainStats(GearStatsType type, float value)
		{
		}
	}

	public class SubStats : GearStats
	{
		private float val;
		public override float Value
		{
			get
			{
				return val;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		private bool upgradable;
		public bool Upgradable
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public SubStats()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public SubStats(GearStatsType type, float value, bool upgradable)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public SubStats(SubStats subStats)
		{
		}
	}

	/// <summary>
	/// One row per level, with a value for each of six star tiers. Read the tiers by position
	/// through the indexer below.
	/// </summary>
	public class GearStatsData
	{
		private int level;
		public int Level
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		private float star1;
		public float Star1
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		private float star2;
		public float Star2
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		private float star3;
		public float Star3
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		private float star4;
		public float Star4
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		private float star5;
		public float Star5
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		private float star6;
		public float Star6
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		/// <summary>
		/// Maps a zero-based star index to Star1..Star6, so this[2] reads Star3.
		/// </summary>
		public float this[int idx]
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				switch (idx)
				{
					case 0: return star1;
					case 1: return star2;
					case 2: return star3;
					case 3: return star4;
					case 4: return star5;
					case 5: return star6;
					// Any index outside 0 to 5, negative included, yields 0f instead of throwing.
					// A wrong index therefore looks like a stat of zero.
					default: return 0f;
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public GearStatsData()
		{
		}
	}

	/// <summary>
	/// Same six-tier layout as GearStatsData, but with integer amounts and one currency per level
	/// row.
	/// </summary>
	public class GearPriceTableData
	{
		private int level;
		public int Level
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		private string currencyId;
		public string CurrencyId
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		private int star1;
		public int Star1
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		private int star2;
		public int Star2
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		private int star3;
		public int Star3
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		private int star4;
		public int Star4
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		private int star5;
		public int Star5
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		private int star6;
		public int Star6
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		/// <summary>
		/// Same zero-based mapping: this[0] reads Star1 and this[5] reads Star6.
		/// </summary>
		public int this[int idx]
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				switch (idx)
				{
					case 0: return star1;
					case 1: return star2;
					case 2: return star3;
					case 3: return star4;
					case 4: return star5;
					case 5: return star6;
					// An out-of-range index returns 0 rather than failing. That result cannot be
					// told apart from a genuine price of zero.
					default: return 0;
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public GearPriceTableData()
		{
		}
	}

	public class GearRemovalPrice
	{
		private int star;
		public int Star
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		private string currencyId;
		public string CurrencyId
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		private int amount;
		public int Amount
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public GearRemovalPrice()
		{
		}
	}
}
