using System;
using System.Collections.Generic;
using Ixtarex.Aspects;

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
			set { }
		}

		public AwakeningBonusType AwakeningBonus
		{
			set { }
		}

		public List<string> AwakeningEssenceIDs
		{
			set { }
		}

		public List<int> AwakeningEssenceAmounts
		{
			set { }
		}

		public Stats.Type? LeaderTraitStat
		{
			set { }
		}

		public float LeaderTraitFlatBoost
		{
			set { }
		}

		public float LeaderTraitPercentageBoost
		{
			set { }
		}

		public LeaderTraitCondition LeaderTraitCondition
		{
			set { }
		}

		public Dictionary<SkillComponent.SkillHudPositionId, Dictionary<string, SkillData>> Skills
		{
			set { }
		}

		public List<string> AdditionalSkillSets
		{
			set { }
		}

		public bool CanBeUsedInCombat
		{
			set { }
		}

		public bool CanBePoweredUp
		{
			set { }
		}

		public bool GiveSkillUpWhenUsedAsPowerUpMaterial
		{
			set { }
		}

		public int SkillUpWhenUsedAsPowerUpMaterial
		{
			set { }
		}

		public bool CanBeUsedAsPowerUpMaterialOnMaxLevelChampion
		{
			set { }
		}

		public string PowerUpXPTable
		{
			set { }
		}

		public bool CanBeAcquired
		{
			set { }
		}

		public bool DebugHero
		{
			set { }
		}

		public bool CanBeWonInGacha
		{
			set { }
		}

		public MOBAHeroData MOBAData
		{
			set { }
		}

		public bool MOBACompatible
		{
			get;
		}

		public List<HeroStrength> Strengths
		{
			set { }
		}

		public List<GearSetData.Type> RecommandedGear
		{
			set { }
		}

		void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
	}
}
