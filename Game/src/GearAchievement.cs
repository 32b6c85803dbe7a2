/*
 * Tracks gear achievements on a player's profile. Register reads the filters from the
 * MasterGearAchievement, treating zero, empty or None as no filter, and maps the action before the
 * base registers the id and loads saved progress. PowerUpGear and EquipGear each add one per call.
 * GoalCompletionCheck recounts matching gear on heroes of the matcher's class and sets progress to
 * that count, using MatchGear as the test for each piece of gear.
 */
using Ixtarex.Engine;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Game
{
    public partial class GearAchievement : AchievementMatcher
    {
        public enum GearAction
        {
            PowerUp,
            Equip,
            Unequip,
            Sell,
            Feed,
            Own
        }
        GearAction action;
        string gearClass;
        int? minEquip;
        int? targetLevel;
        GearSetData.Type? completeGearSet;
        int? minStar;
        string heroID;
        Stats.Type? statType;
        float? statValue;
        public GearAction Action { set { action = value; } }
        public string Class { set { gearClass = value; } }
        public int? MinEquip { set { minEquip = value; } }
        public int? TargetLevel { set { targetLevel = value; } }
        public GearSetData.Type? CompleteGearSet { set { completeGearSet = value; } }
        public int? MinStar { set { minStar = value; } }
        public string HeroID { set { heroID = value; } }
        public Stats.Type? StatType { set { statType = value; } }
        public float? StatValue { set { statValue = value; } }

        public override void Register(AchievementType type, AchievementData achi, PlayerProfileComponent profile)
        {
            if (!RegisteredAchievements.ContainsKey(achi.Id))
            {
                MasterGearAchievement data = achi as MasterGearAchievement;

                // Zero, empty or None in the data becomes null here, and MatchGear skips any null
                // filter. For example, a GearTargetLevel of 0 sets no level limit.
                gearClass = (string.IsNullOrEmpty(data.GearClass))?null : data.GearClass;
                minEquip = (data.GearEquipMinCount==0) ? null : (int?)data.GearEquipMinCount;
                targetLevel = (data.GearTargetLevel==0) ? null : (int?)data.GearTargetLevel;
                completeGearSet = (data.GearCompleteSet==GearSetData.Type.None)? null : (GearSetData.Type?)data.GearCompleteSet;
                minStar = (data.GearStarMin==0) ? null : (int?)data.GearStarMin;
                heroID = (data.GearHeroId==null)?null : data.GearHeroId;
                statType = (data.StatType == null) ? null : data.StatType;
                statValue = (data.StatValueRequired == 0f) ? null : (float?)data.StatValueRequired;
                // Only powerup, equip and own are mapped. Any other action type leaves action
                // unchanged, which is PowerUp on a fresh matcher.
                switch(data.ActionType)
                {
                    case GearActionType.powerup:
                        action = GearAction.PowerUp;
                        break;
                    case GearActionType.equip:
                        action = GearAction.Equip;
                        break;
                    case GearActionType.own:
                        action = GearAction.Own;
                        break;

                }
                base.Register(type, achi, profile);
            }
        }
        public override void Unregister(AchievementType type, AchievementData achi, PlayerProfileComponent profile)
        {
            base.Unregister(type, achi, profile);
        }
        void PowerUpGear(PlayerProfileComponent profile, GearInstance gear)
        {
            AddProgress(profile);
        }
        void EquipGear(PlayerProfileComponent profile, GearInstance gear)
        {
            AddProgress(profile);
        }
        /// <summary>
        /// Whether a piece of gear passes the matcher's filters: level, set, star and main stat
        /// (a filter left null passes any gear).
        /// </summary>
        bool MatchGear(GearInstance gear)
        {
            // Each failed filter rejects the gear at once. For example, with targetLevel 10, a
            // level 8 piece returns false here.
            if (targetLevel != null && gear.Level < targetLevel)
                return false;
            if (completeGearSet != null && gear.GearSetType != completeGearSet)
                return false;
            if (minStar != null && gear.Star < minStar)
                return false;
            // Stat types are compared by their names, so the gear's stat type and Stats.Type only
            // need to share a name. Gear without main stats fails either stat filter.
            if (statType != null && (gear.MainStats == null || gear.MainStats.Type.ToString() != statType.ToString()))
                return false;
            if (statValue != null && (gear.MainStats == null || gear.MainStats.Value < statValue))
                return false;
            return true;
        }
        #region protectedMethods
        protected override void GoalCompletionCheck(PlayerProfileComponent profile)
        {
            EquipGearAchievement equipGearAchievement = AchievementData as EquipGearAchievement;

            // Only EquipGearAchievement data is recounted here; other achievements are left
            // unchanged.
            if (equipGearAchievement == null)
                return;

            // Only heroes owned by the player whose class string equals the matcher's Class are counted.
            foreach (HeroDef pair in profile.Heroes)
            {
                HeroDef hero = pair;

                if (hero.IsLocked)
                    continue;

                // A hero absent from GameDatabase yields null here, which passes only when
                // gearClass is null.
                if (GameDatabase.Instance.Heroes.FirstOrDefault(h => h.HeroID == hero.HeroID)?.CharacterClass.ToString() != gearClass)
                    continue;

                int count = 0;

                // Each non-null gear slot that passes MatchGear adds one to this hero's count;
                // empty slots are skipped.
                foreach (GearInstance slot in hero.Gear)
                {
                    GearInstance gear = slot;

                    if (gear == null)
                        continue;

                    if (!MatchGear(gear))
                        continue;

                    count++;
                }

                // Progress is set once per qualifying hero, so the value left is the count of the
                // last such hero in profile.Heroes. For example, counts of 3 then 1 leave progress
                // at 1.
                SetProgress(profile, (uint)count);
            }
        }
        #endregion
    }
}
