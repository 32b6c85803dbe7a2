using System;
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// Implements IFastAccess explicitly, so SetFastValue is reachable only through an IFastAccess
	/// reference.
	/// </summary>
	public class HeroData : BaseHeroData, IFastAccess
	{
		private bool canBeAwakened;

		private AwakeningBonusType awakeningBonus;

		/// <summary>
		/// Essence ids and amounts are held in two separate lists, not as pairs.
		/// </summary>
		private List<string> awakeningEssenceIds;

		private List<int> awakeningEssenceAmounts;

		/// <summary>
		/// Nullable, so code reading the leader trait stat must handle the null case.
		/// </summary>
		private Stats.Type? leaderTraitStat;

		private float leaderTraitFlatBoost;

		private float leaderTraitPercentageBoost;

		private LeaderTraitCondition leaderTraitCondition;

		/// <summary>
		/// Two-level lookup, HUD position first, then a string key; a missing key at either level
		/// throws through the indexer.
		/// </summary>
		private Dictionary<SkillComponent.SkillHudPositionId, Dictionary<string, SkillData>> skills;

		private List<string> additionalSkillSets;

		private bool canBeUsedInCombat;

		private bool canBePoweredUp;

		private bool giveSkillUpWhenUsedAsPowerUpMaterial;

		private int skillUpWhenUsedAsPowerUpMaterial;

		private bool canBeUsedAsPowerUpMaterialOnMaxLevelChampion;

		private string powerUpXpTable;

		private bool canBeAcquired;

		private bool debugHero;

		private bool canBeWonInGacha;

		/// <summary>
		/// Arena settings live in a separate MOBAHeroData, which also derives from BaseHeroData.
		/// </summary>
		private MOBAHeroData mobaData;

		private List<HeroStrength> strengths;

		private List<GearSetData.Type> recommandedGear;

		/// <summary>
		/// Static, so one map serves every HeroData instance.
		/// </summary>
		private static Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;

		public bool CanBeAwakened
		{
			get { return canBeAwakened; }
			set { canBeAwakened = value; }
		}

		public AwakeningBonusType AwakeningBonus
		{
			get { return awakeningBonus; }
			set { awakeningBonus = value; }
		}

		public List<string> AwakeningEssenceIDs
		{
			get { return awakeningEssenceIds; }
			set { awakeningEssenceIds = value; }
		}

		public List<int> AwakeningEssenceAmounts
		{
			get { return awakeningEssenceAmounts; }
			set { awakeningEssenceAmounts = value; }
		}

		public Stats.Type? LeaderTraitStat
		{
			get { return leaderTraitStat; }
			set { leaderTraitStat = value; }
		}

		public float LeaderTraitFlatBoost
		{
			get { return leaderTraitFlatBoost; }
			set { leaderTraitFlatBoost = value; }
		}

		public float LeaderTraitPercentageBoost
		{
			get { return leaderTraitPercentageBoost; }
			set { leaderTraitPercentageBoost = value; }
		}

		public LeaderTraitCondition LeaderTraitCondition
		{
			get { return leaderTraitCondition; }
			set { leaderTraitCondition = value; }
		}

		public Dictionary<SkillComponent.SkillHudPositionId, Dictionary<string, SkillData>> Skills
		{
			get { return skills; }
			set { skills = value; }
		}

		public List<string> AdditionalSkillSets
		{
			get { return additionalSkillSets; }
			set { additionalSkillSets = value; }
		}

		public bool CanBeUsedInCombat
		{
			get { return canBeUsedInCombat; }
			set { canBeUsedInCombat = value; }
		}

		public bool CanBePoweredUp
		{
			get { return canBePoweredUp; }
			set { canBePoweredUp = value; }
		}

		public bool GiveSkillUpWhenUsedAsPowerUpMaterial
		{
			get { return giveSkillUpWhenUsedAsPowerUpMaterial; }
			set { giveSkillUpWhenUsedAsPowerUpMaterial = value; }
		}

		public int SkillUpWhenUsedAsPowerUpMaterial
		{
			get { return skillUpWhenUsedAsPowerUpMaterial; }
			set { skillUpWhenUsedAsPowerUpMaterial = value; }
		}

		public bool CanBeUsedAsPowerUpMaterialOnMaxLevelChampion
		{
			get { return canBeUsedAsPowerUpMaterialOnMaxLevelChampion; }
			set { canBeUsedAsPowerUpMaterialOnMaxLevelChampion = value; }
		}

		public string PowerUpXPTable
		{
			get { return powerUpXpTable; }
			set { powerUpXpTable = value; }
		}

		public bool CanBeAcquired
		{
			get { return canBeAcquired; }
			set { canBeAcquired = value; }
		}

		public bool DebugHero
		{
			get { return debugHero; }
			set { debugHero = value; }
		}

		public bool CanBeWonInGacha
		{
			get { return canBeWonInGacha; }
			set { canBeWonInGacha = value; }
		}

		/// <summary>
		/// Whether the hero's awakened form takes the awakened HUD rotation, set by its row.
		/// </summary>
		public bool InheritsAwakenedRotation { get; set; }

		/// <summary>
		/// Whether the hero keeps its prime form's HUD rotation, set by its row.
		/// </summary>
		public bool InheritsPrimeFormRotation { get; set; }

		/// <summary>
		/// The hero's presentation values by variant ("" the default one) and key.
		/// </summary>
		private readonly Dictionary<string, Dictionary<object, object>> variables = new Dictionary<string, Dictionary<object, object>>();

		/// <summary>
		/// Sets the value of the key in the variant.
		/// </summary>
		public void SetVariableValueAtIndex<T>(string variant, T key, object value)
		{
			if (!variables.TryGetValue(variant, out Dictionary<object, object> values))
				variables[variant] = values = new Dictionary<object, object>();
			values[key] = value;
		}

		/// <summary>
		/// The value of the key in the variant; null when it has none.
		/// </summary>
		public object GetVariableValue<T>(string variant, T key)
		{
			return variables.TryGetValue(variant, out Dictionary<object, object> values) && values.TryGetValue(key, out object value) ? value : null;
		}

		public MOBAHeroData MOBAData
		{
			get { return mobaData; }
			set { mobaData = value; }
		}

		/// <summary>
		/// Whether the MOBA plays the hero: the game's MOBA stat tables hold its column.
		/// </summary>
		public bool MOBACompatible
		{
			get { return Name != null && GameDatabase.Instance?.MOBAStatTables?.ContainsKey(Name) == true; }
		}

		public List<HeroStrength> Strengths
		{
			get { return strengths; }
			set { strengths = value; }
		}

		public List<GearSetData.Type> RecommandedGear
		{
			get { return recommandedGear; }
			set { recommandedGear = value; }
		}

		private string name;

		private string faction;

		private List<string> recGear = new List<string>();

		private Dictionary<string, StrengthData> strengthData = new Dictionary<string, StrengthData>();

		/// <summary>
		/// The hero's name in the champions table ("Name" column), its key inside its faction.
		/// </summary>
		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		/// <summary>
		/// The faction the hero is filed under ("Faction" column).
		/// </summary>
		public string Faction
		{
			get { return faction; }
			set { faction = value; }
		}

		/// <summary>
		/// A new definition of this hero for a player: its id is the hero's name, filed under its
		/// faction (the definition's Element), whose vote category it is voted in, as the game
		/// database's definitions are.
		/// </summary>
		public HeroDef HeroDef
		{
			get { return new HeroDef { HeroID = Name, Element = Faction, VotingCategory = GlobalVoting.ConvertToVoteCategory(Faction) }; }
		}

		/// <summary>
		/// The recommended gear read from the champions table; never null.
		/// </summary>
		public List<string> RecGear
		{
			get { return recGear; }
		}

		/// <summary>
		/// The hero's strengths by tag; never null.
		/// </summary>
		public Dictionary<string, StrengthData> StrengthData
		{
			get { return strengthData; }
		}

		/// <summary>
		/// The hero of this row of the champions table, each column setting the public property of
		/// its name; null when the row is missing.
		/// </summary>
		public static HeroData Parse(Database.Table table, int row, string baseCharacterTemplate, bool useBakedCharacterSkillList)
		{
			if (table == null || row < 0 || row >= table.RowCount)
				return null;

			HeroData data = new HeroData();
			DataRowReader.SetProperties(data, table, row, 0);
			for (int column = 0; column < table.ColumnCount; ++column)
			{
				string field = table.FindFieldByIndex(column);
				Stats target = data.stats;
				if (field.EndsWith(PerLevelSuffix, StringComparison.Ordinal))
				{
					field = field.Substring(0, field.Length - PerLevelSuffix.Length);
					target = data.statsPerLevel;
				}
				else if (field.EndsWith(PerStarSuffix, StringComparison.Ordinal))
				{
					field = field.Substring(0, field.Length - PerStarSuffix.Length);
					target = data.statsPerStar;
				}
				Stats.Type type;
				if (Enum.TryParse(field, out type) && type != Stats.Type.Count)
					target[type] = table[row, column].ToValue<float>();
			}
			return data;
		}

		private const string PerLevelSuffix = "_PerLevel";

		private const string PerStarSuffix = "_PerStar";

		private Stats stats = new Stats();

		private Stats statsPerLevel = new Stats();

		private Stats statsPerStar = new Stats();

		/// <summary>
		/// The hero's stats at level 1 and star 0, from the champions table's columns named after a
		/// stat; "&lt;Stat&gt;_PerLevel" and "&lt;Stat&gt;_PerStar" columns hold what each level and
		/// star above adds. Never null.
		/// </summary>
		public Stats Stats
		{
			get { return stats; }
		}

		/// <summary>
		/// Puts the hero's stats at that star and level in stats: its base stats and what each
		/// level and star above adds. Gear, outfit (skin) and clan bonus are the character's own
		/// stat modifiers and are applied on the character, not here. Returns the sum of the
		/// stats, a plain measure of the hero's strength.
		/// </summary>
		public float EvaluateStats(int star, int level, Stats stats, string statsTable, bool isMOBA, bool logStats, IEnumerable<GearInstance> gear, string skinID, int skinLevel, ClanBonus clanBonus)
		{
			float evaluation = 0f;
			for (int i = 0; i < (int)Stats.Type.Count; ++i)
			{
				stats[i] = this.stats[i] + statsPerLevel[i] * System.Math.Max(level - 1, 0) + statsPerStar[i] * System.Math.Max(star, 0);
				evaluation += stats[i];
			}
			if (logStats)
				Ixtarex.Log.Info(string.Format("{0} {1}* level {2}: {3}", name, star, level, evaluation));
			return evaluation;
		}

		/// <summary>
		/// The hero's arena stats at that level: the given base stats and, for each level above the
		/// first, the per-level increments of the hero's MOBA stats table (the game database's MOBA
		/// "Champions" table). statData holds them and stats receives them; statData is null when no
		/// base stats are given. The tables hold one balance (balanceIndex 0); gear, outfit and clan
		/// bonus are the character's own stat modifiers, applied on the character.
		/// </summary>
		public void GetBaseStats(int level, int star, Stats stats, string statsTable, int balanceIndex, bool logStats, string layer, Stats baseStats,
			object gearSet, IEnumerable<GearInstance> gear, string heroID, string skinID, int skinLevel, object outfit, object clanBonusOverride, out MOBAChampionsStatTableData statData)
		{
			statData = null;
			if (baseStats == null)
				return;

			statData = new MOBAChampionsStatTableData();
			statData.BaseStats.Set(baseStats);

			MOBAChampionsStatTableData[] tables;
			GameDatabase database = GameDatabase.Instance;
			if (database != null && database.MOBAStatTables != null && database.MOBAStatTables.TryGetValue(name, out tables) && tables.Length > 1 && tables[1] != null)
			{
				for (int i = 0; i < (int)Stats.Type.Count; ++i)
					statData.BaseStats[i] += tables[1].BaseStats[i] * System.Math.Max(level - 1, 0);
			}

			stats.Set(statData.BaseStats);
			if (logStats)
				Ixtarex.Log.Info(string.Format("{0} ({1}) arena stats at level {2}", name, layer, level));
		}

		void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
	}
}
