/*
 * Checks each finished mission against this achievement's optional filters and passes a match to
 * the base CompleteMission. The filters run in this order: MOBA missions and time missions
 * finished with a speed stone are dropped first, then level type, mission and scenario names,
 * success, and difficulty are checked. After that the team must contain a hero of the given class,
 * every team hero must have the given element, and, when HasLeaderSkill is true, a team hero must
 * match the team leader.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Ixtarex.Collections;

namespace Game
{
    public class MissionAttemptAchievement : AchievementMatcher
    {
        public LevelType LevelType { [MethodImpl(MethodImplOptions.NoInlining)]set
            {
                mType = value;
            } }

        public string Mission { [MethodImpl(MethodImplOptions.NoInlining)]set
            {
                mMission = value;
            } }

        public string Scenario { [MethodImpl(MethodImplOptions.NoInlining)]set
            {
                mScenario = value;
            } }

        public Difficulty? Difficulty { [MethodImpl(MethodImplOptions.NoInlining)]set
            {
                mDifficulty = value;
            } }

        public string Class { [MethodImpl(MethodImplOptions.NoInlining)]set
            {
                mClass = value;
            } }

        public bool? HasLeaderSkill { [MethodImpl(MethodImplOptions.NoInlining)]set
            {
                mHasLeaderSkill = value;
            } }

        public Element? Element { [MethodImpl(MethodImplOptions.NoInlining)]set
            {
                mElement = value;
            } }

        LevelType mType;
        string mMission;
        string mScenario;
        Difficulty? mDifficulty;
        string mClass;
        bool? mHasLeaderSkill;
        Element? mElement;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Register(AchievementType type, AchievementData achi, PlayerProfileComponent profile)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Unregister(AchievementType type, AchievementData achi, PlayerProfileComponent profile)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void EndMission(PlayerProfileComponent profile, MissionState state, List<LevelRewardData> rewards, MissionResult.Status status, bool useSpeedStone = false)
        {
            if (state.LevelType == LevelType.MOBA)
            {
                return;
            }

            if (state.LevelType == LevelType.TimeLimit
                || state.LevelType == LevelType.TimeTrial
                )
            {
                if (useSpeedStone == true)
                {
                    return;
                }
            }

            // LevelType.Undefined matches any level type.
            if ((mType != state.LevelType) && (mType != LevelType.Undefined))
            {
                return;
            }

            // A mission with a null name passes this filter even when mMission is set. Otherwise,
            // names compare ignoring case.
            if (state.Mission != null &&
                !String.IsNullOrEmpty(mMission) &&
                (String.Compare(mMission, state.Mission, true) != 0))
            {
                return;
            }

            // The scenario filter follows the same rule: a null scenario on the mission passes.
            if (state.Scenario != null && 
                !String.IsNullOrEmpty(mScenario) &&             
                (String.Compare(mScenario, state.Scenario, true) != 0))
            {
                return;
            }

            // A failed or undefined result never reaches CompleteMission, whatever the filters
            // matched.
            if (status != MissionResult.Status.Success)
            {
                return;
            }

            // A configured difficulty rejects missions of another difficulty (a mission always
            // carries one).
            if (mDifficulty != null && mDifficulty != state.Difficulty)
            {
                return;
            }

            if (!String.IsNullOrEmpty(mClass))
            {
                // The class comes from each team hero's game database entry, turned into its enum
                // name and compared ignoring case. A hero with no entry yields null, which never
                // compares equal to a non-empty mClass.
                if (!AchievementComponent.heroesInTeam.Exists((x) => String.Compare(GameDatabase.Instance.Heroes.FirstOrDefault(h => h.HeroID == x.HeroID)?.CharacterClass.ToString(), mClass, true) == 0))
                {
                    return;
                }
            }

            if (mElement != null)
            {
                // Rejects the mission if any team hero's element differs, so all team heroes must
                // share mElement. A hero missing from the database gives null, which differs and
                // rejects. An empty team passes.
                if (AchievementComponent.heroesInTeam.Exists(((HeroDef x) => {
                    HeroData playerHeroData = GameDatabase.Instance.Heroes.FirstOrDefault(h => h.HeroID == x.HeroID);

                    return playerHeroData?.Element != mElement;
                })))
                {
                    return;
                }
            }

            if (mHasLeaderSkill == true)
            {
                // Passes when some team hero's ID equals the team leader's ID, compared ordinally.
                // A false or null mHasLeaderSkill skips this check.
                if (!AchievementComponent.heroesInTeam.Exists((x) => x.HeroID == AchievementComponent.TeamLeader?.HeroID))
                {
                    return;
                }
            }

            CompleteMission(profile, state.LevelType, state.Mission, state.Scenario, state.Difficulty);
        }
    }
}
