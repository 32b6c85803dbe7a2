/*
 * Reacts to the profile's mission-end callback. A successful mission, other than MOBA missions and
 * time missions finished with a speed stone, is passed to the base CompleteMission. When
 * IsRecruitment is set, the mission is also checked against this achievement's optional filters
 * (level type, mission, scenario, difficulty, a hero in the team, a star cap) and counted toward
 * mGoal. Register subscribes once per achievement ID through RegisterEvent, which MultiAchievement
 * also calls for its children.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Collections;

namespace Game
{
    public class MissionAchievement : AchievementMatcher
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

        public string HeroID { [MethodImpl(MethodImplOptions.NoInlining)]set
            {
                mHeroId = value;
            } }

        public int? MaxStarOtherMembers { [MethodImpl(MethodImplOptions.NoInlining)]set
            {
                mMaxStarOtherMembers = value;
            } }

        LevelType mType;
        string mMission;
        string mScenario;
        Difficulty? mDifficulty;
        string mHeroId;
        int? mMaxStarOtherMembers;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Register(AchievementType type, AchievementData achi, PlayerProfileComponent profile)
        {
            if (!RegisteredAchievements.ContainsKey(achi.Id))
            {
                base.Register(type, achi, profile);
                RegisterEvent(profile);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Unregister(AchievementType type, AchievementData achi, PlayerProfileComponent profile)
        {
        }

        /// <summary>
        /// Listens to the profile's mission ends.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RegisterEvent(PlayerProfileComponent profile)
        {
            // Removing before adding keeps this matcher subscribed at most once, however often
            // RegisterEvent is called, including the repeated calls made by MultiAchievement.
            profile.OnEndMission -= EndMission;
            profile.OnEndMission += EndMission;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void EndMission(PlayerProfileComponent profile, MissionState state, List<LevelRewardData> rewards, MissionResult.Status status, bool useSpeedStone = false)
        {
            // MOBA missions never count here, whatever their status.
            if (state.LevelType == LevelType.MOBA)
            {
                return;
            }

            if (state.LevelType == LevelType.TimeLimit
                || state.LevelType == LevelType.TimeTrial
                )
            {
                // Time-limit and time-trial missions finished with a speed stone are ignored
                // entirely, even when successful.
                if (useSpeedStone == true)
                {
                    return;
                }
            }

            if (status != MissionResult.Status.Success)
            {
                return;
            }

            // CompleteMission receives the mission's data unfiltered. This class's own filter
            // fields apply only on the recruitment path below.
            CompleteMission(profile, state.LevelType, state.Mission, state.Scenario, state.Difficulty);

            // The filtered, counted path runs only when IsRecruitment is set.
            if (IsRecruitment == true)
            {
                RecruitCompleteMission(profile, state.LevelType, state.Mission, state.Scenario, state.Difficulty);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RecruitCompleteMission(PlayerProfileComponent profile, LevelType levelType, string mission, string scenario, Difficulty? difficulty)
        {
            // LevelType.Undefined acts as a wildcard; any other value must equal the mission's
            // level type.
            if ((mType != levelType) && (mType != LevelType.Undefined))
            {
                return;
            }

            // A null or empty filter matches any mission. Otherwise String.Compare with ignoreCase
            // true is used, so "Stage1" matches "stage1".
            if (!String.IsNullOrEmpty(mMission) && (String.Compare(mMission, mission, true) != 0))
            {
                return;
            }

            if(!String.IsNullOrEmpty(mScenario) && (String.Compare(mScenario, scenario, true) != 0))
            {
                return;
            }

            // A configured difficulty rejects a mission that has no difficulty as well as one with
            // a different difficulty.
            if (mDifficulty != null && (!difficulty.HasValue || (mDifficulty != difficulty)))
            {
                return;
            }

            // Requires the named hero, compared case-insensitively, to be in
            // AchievementComponent.heroesInTeam.
            if (!String.IsNullOrEmpty(mHeroId))
            {
                // The lambda compares each team hero's ID with mHeroId, ignoring case; a team
                // without that hero returns before counting.
                if (!AchievementComponent.heroesInTeam.Exists((x) => String.Compare(x.HeroID, mHeroId, true) == 0))
                {
                    return;
                }
            }

            if (mMaxStarOtherMembers != null)
            {
                List<HeroDef> team = AchievementComponent.heroesInTeam;

                team.ForEach((x) =>
                {
                    if ((x.Star > mMaxStarOtherMembers) && String.Compare(x.HeroID, AchievementComponent.TeamLeader?.HeroID, true) == 1)
                        return;
                });
            }

            // Example: with mGoal 5 and four missions already counted, the fifth passing mission
            // completes the achievement; earlier ones only show progress.
            ++mProgression;
            if (mProgression >= mGoal)
            {
                CompleteAchievement(profile);
            }
            else
            {
                ShowAchievementData(profile);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void GoalCompletionCheck(PlayerProfileComponent profile)
        {
            // Shows progress only for recruitment achievements, the only ones this class counts
            // itself.
            if(IsRecruitment == true)
            {
                ShowAchievementData(profile);
            }
        }
    }
}
