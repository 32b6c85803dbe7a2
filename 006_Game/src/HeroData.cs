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

		public MOBAHeroData MOBAData
		{
			get { return mobaData; }
			set { mobaData = value; }
		}

		public bool MOBACompatible
		{
			get;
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
		/// faction (the definition's Element).
		/// </summary>
		public HeroDef HeroDef
		{
			get { return new HeroDef { HeroID = Name, Element = Faction }; }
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
			return data;
		}

		void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
	}
}
