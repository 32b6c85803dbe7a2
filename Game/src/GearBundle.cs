/*
 * Holds plain data for gear: rarity, counts of new substats per level, stat definitions, set types
 * and set effects, main stats and substats, star-indexed stat rows, price rows and removal prices.
 * Most classes are a private field behind a get/set property plus an empty constructor, so objects
 * are created first and then filled by setting properties. The two level-table rows, GearStatsData
 * and GearPriceTableData, also read their six star columns through a zero-based integer indexer.
 * MainStats and SubStats get their stat type from the abstract GearStats, and each stores its own
 * value.
 */
using Ixtarex.Util;
using Ixtarex.Logs;
using System;
using Ixtarex.Collections;
using System.Runtime.CompilerServices;
using Ixtarex.Templates;

namespace Game
{
	/// <summary>
	/// Pairs a rarity level with a color string and a substat count. Sorting goes only by the level
	/// through SortValue, so Color and NumSubStats never change the order.
	/// </summary>
	public class Rarity : ISortValue
	{
		/// <summary>
		/// Declaration order gives the numbers 0 for Common up to 4 for Legendary that SortValue
		/// returns. A value inserted mid-list shifts every later number, which changes the ranking
		/// and any stored number.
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
			get { return rarityType; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				rarityType = value;
			}
		}

		private string color;
		public string Color
		{
			get { return color; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				color = value;
			}
		}

		/// <summary>
		/// Nothing here checks the range. Zero or a negative count is kept as given, and an unset
		/// instance reads 0.
		/// </summary>
		private int numSubStats;
		public int NumSubStats
		{
			get { return numSubStats; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				numSubStats = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Rarity()
		{
		}

		/// <summary>
		/// Rarities rank as their type: Common first, Legendary last.
		/// </summary>
		public int SortValue
		{
			get { return (int)rarityType; }
		}
	}

	/// <summary>
	/// One row per level, with the count of new substats for that level. Both fields read 0 until
	/// they are set.
	/// </summary>
	public class LevelSubStatsData
	{
		private int level;
		public int Level
		{
			get { return level; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				level = value;
			}
		}

		private int numNewSubStats;
		public int NumNewSubStats
		{
			get { return numNewSubStats; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				numNewSubStats = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public LevelSubStatsData()
		{
		}
	}

	/// <summary>
	/// Links a gear stat type to a game Stats.Type, together with its format type, data type,
	/// description text and icon name.
	/// </summary>
	public class GearStatsDefinition
	{
		private GearStatsType type;
		public GearStatsType Type
		{
			get { return type; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				type = value;
			}
		}

		private Stats.Type gameStatsType;

		public Stats.Type GameStatsType
		{
			get { return gameStatsType; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				gameStatsType = value;
			}
		}

		private StatsFormatType formatType;
		public StatsFormatType FormatType
		{
			get { return formatType; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				formatType = value;
			}
		}

		private StatsDataType dataType;

		public StatsDataType DataType
		{
			get { return dataType; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				dataType = value;
			}
		}

		private string desc;

		public string Desc
		{
			get { return desc; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				desc = value;
			}
		}

		private string icon;

		public string Icon
		{
			get { return icon; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				icon = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public GearStatsDefinition()
		{
		}
	}

	public class GearSetData
	{
		public enum Type
		{
			/// <summary>
			/// No set (a gear or requirement without one); below the sets, so Count is unchanged.
			/// </summary>
			None = -1,
			/// <summary>
			/// Energy is 0 because None is given -1 explicitly. The sets therefore run from 0 to 32
			/// and can index an array of Count entries, while None must be checked before any such
			/// indexing.
			/// </summary>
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
			Vital,
			Brutal,
			Rapid,
			Keen,
			Precise,
			Mortal,
			Sturdy,
			Warding,
			Dazzling,
			Vampiric,
			Adept,
			Agile,
			/// <summary>
			/// Sentinel, not a set. Kept last, it equals the number of set types above it, 33 here.
			/// A new type placed after it would not be counted.
			/// </summary>
			Count
		}

		private GearSetData.Type gearSetType;

		public GearSetData.Type GearSetType
		{
			get { return gearSetType; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				gearSetType = value;
			}
		}

		private string icon;
		public string Icon
		{
			get { return icon; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				icon = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public GearSetData()
		{
		}
	}

	/// <summary>
	/// One effect entry for a set type at a piece count NumGear. It carries a stat type and value,
	/// an icon, a set skill template name with a uniqueness flag, and a sell category.
	/// </summary>
	public class GearSetEffect
	{
		private GearSetData.Type gearSetType;
		public GearSetData.Type GearSetType
		{
			get { return gearSetType; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				gearSetType = value;
			}
		}

		/// <summary>
		/// Nothing here keeps entries unique, so several effects can share a set type with
		/// different piece counts.
		/// </summary>
		private int numGear;
		public int NumGear
		{
			get { return numGear; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				numGear = value;
			}
		}

		private GearStatsType statsType;
		public GearStatsType StatsType
		{
			get { return statsType; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				statsType = value;
			}
		}

		private float statsValue;
		public float StatsValue
		{
			get { return statsValue; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				statsValue = value;
			}
		}

		private string icon;
		public string Icon
		{
			get { return icon; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				icon = value;
			}
		}

		private string gearSetSkillTemplate;
		public string GearSetSkillTemplate
		{
			get { return gearSetSkillTemplate; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				gearSetSkillTemplate = value;
			}
		}

		private bool uniqueGearSetSkill;
		public bool UniqueGearSetSkill
		{
			get { return uniqueGearSetSkill; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				uniqueGearSetSkill = value;
			}
		}
		private string sellCategory;

		public string SellCategory
		{
			get { return sellCategory; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				sellCategory = value;
			}
		}

		private bool isClassSetActive;
		/// <summary>
		/// Whether the effect is a class set's (one that names a champion class), and that class.
		/// </summary>
		public bool IsClassSetActive
		{
			get { return isClassSetActive; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				isClassSetActive = value;
			}
		}

		private string className;
		public string ClassName
		{
			get { return className; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				className = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public GearSetEffect()
		{
		}
	}

	/// <summary>
	/// Base of the gear stats. It stores only the stat type; Value is abstract, so each subclass
	/// holds its own float.
	/// </summary>
	public abstract class GearStats : PropertyChanger
	{
		private GearStatsType type;
		public abstract float Value { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

		public GearStatsType Type
		{
			get { return type; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				type = value;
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
		/// Only this override carries TemplateIgnore(true). SubStats.Value has no such attribute,
		/// so the two classes differ for any code that reads it.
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
				val = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public MainStats()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public MainStats(GearStatsType type, float value)
		{
			// Type goes through the inherited setter because GearStats keeps its field private.
			// The value goes straight into this class's own field.
			Type = type;
			val = value;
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
				val = value;
			}
		}

		private bool upgradable;
		public bool Upgradable
		{
			get { return upgradable; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				upgradable = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public SubStats()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public SubStats(GearStatsType type, float value, bool upgradable)
		{
			Type = type;
			val = value;
			this.upgradable = upgradable;
		}

		/// <summary>
		/// Chains to the three-argument constructor with the source's current type, value and
		/// upgradable flag. A null source throws NullReferenceException before any field is set.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public SubStats(SubStats subStats) : this(subStats.Type, subStats.Value, subStats.Upgradable)
		{
		}
	}

	/// <summary>
	/// One row per level, holding a stat's value at each of six star counts.
	/// </summary>
	public class GearStatsData
	{
		private int level;
		public int Level
		{
			get { return level; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				level = value;
			}
		}

		private float star1;
		public float Star1
		{
			get { return star1; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				star1 = value;
			}
		}

		private float star2;
		public float Star2
		{
			get { return star2; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				star2 = value;
			}
		}

		private float star3;
		public float Star3
		{
			get { return star3; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				star3 = value;
			}
		}

		private float star4;
		public float Star4
		{
			get { return star4; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				star4 = value;
			}
		}

		private float star5;
		public float Star5
		{
			get { return star5; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				star5 = value;
			}
		}

		private float star6;
		public float Star6
		{
			get { return star6; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				star6 = value;
			}
		}

		public float this[int idx]
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// The index is zero-based: idx 0 returns Star1 and idx 5 returns Star6, so star
				// count 3 is read as this[2].
				switch (idx)
				{
					case 0: return star1;
					case 1: return star2;
					case 2: return star3;
					case 3: return star4;
					case 4: return star5;
					case 5: return star6;
					// Any other index, such as 6 or -1, yields 0f instead of throwing. A zero
					// result can therefore mean an out-of-range index or a stored zero.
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
	/// Same shape as GearStatsData, but it holds integer amounts in the currency named by
	/// CurrencyId for each level and star count.
	/// </summary>
	public class GearPriceTableData
	{
		private int level;
		public int Level
		{
			get { return level; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				level = value;
			}
		}

		private string currencyId;
		public string CurrencyId
		{
			get { return currencyId; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				currencyId = value;
			}
		}

		private int star1;
		public int Star1
		{
			get { return star1; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				star1 = value;
			}
		}

		private int star2;
		public int Star2
		{
			get { return star2; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				star2 = value;
			}
		}

		private int star3;
		public int Star3
		{
			get { return star3; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				star3 = value;
			}
		}

		private int star4;
		public int Star4
		{
			get { return star4; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				star4 = value;
			}
		}

		private int star5;
		public int Star5
		{
			get { return star5; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				star5 = value;
			}
		}

		private int star6;
		public int Star6
		{
			get { return star6; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				star6 = value;
			}
		}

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
					// As in GearStatsData, an index outside 0 to 5 returns 0, the same as a stored
					// zero price.
					default: return 0;
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public GearPriceTableData()
		{
		}
	}

	/// <summary>
	/// One flat price per star count, an Amount of CurrencyId. Unlike GearPriceTableData it has no
	/// level column.
	/// </summary>
	public class GearRemovalPrice
	{
		private int star;
		public int Star
		{
			get { return star; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				star = value;
			}
		}

		private string currencyId;
		public string CurrencyId
		{
			get { return currencyId; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				currencyId = value;
			}
		}

		private int amount;
		public int Amount
		{
			get { return amount; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				amount = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public GearRemovalPrice()
		{
		}
	}
}
