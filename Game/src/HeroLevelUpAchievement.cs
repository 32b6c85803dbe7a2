/*
 * Counts hero level-ups from the profile's OnHeroLevelUp event, optionally only those at a target
 * level and only for one hero ID, and completes when the count reaches mGoal. Register calls
 * base.Register and subscribes only the first time it sees an achievement ID.
 */
using System;
using System.Runtime.CompilerServices;

namespace Game
{
    public class HeroLevelUpAchievement : AchievementMatcher
    {
        public int? TargetLevel { [MethodImpl(MethodImplOptions.NoInlining)]set
            {
                mTargetLevel = value;
            } }

        public string HeroID { [MethodImpl(MethodImplOptions.NoInlining)]set
            {
                heroId = value;
            } }

        int? mTargetLevel = null;
        string heroId = null;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Register(AchievementType type, AchievementData achi, PlayerProfileComponent profile)
        {
            if (!RegisteredAchievements.ContainsKey(achi.Id))
            {
                base.Register(type, achi, profile);
                profile.OnHeroLevelUp -= HeroLevelUp;
                // Removing before adding keeps this matcher's handler attached at most once,
                // however often Register runs.
                profile.OnHeroLevelUp += HeroLevelUp;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Unregister(AchievementType type, AchievementData achi, PlayerProfileComponent profile)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HeroLevelUp(object sender, HeroLevelUpEventArgs args)
        {
            // A null target counts any level. Otherwise only an exact match with args.NewLevel
            // counts.
            if ((mTargetLevel != null) && !mTargetLevel.Equals(args.NewLevel))
            {
                return;
            }

            // The hero ID match uses string.Equals, which is ordinal and case-sensitive.
            if((heroId != null) && !heroId.Equals(args.Hero.HeroID))
            {
                return;
            }

            // Example: with mGoal 3, the third matching level-up completes the achievement, and
            // the first two only show progress.
            ++mProgression;
            if (mProgression >= mGoal)
            {
                PlayerProfileComponent profile = (PlayerProfileComponent)sender;

                CompleteAchievement(profile);
            }
            else
            {
                ShowAchievementData(args.Profile);
            }
        }

        /// <summary>
        /// Shows progress only when a target level is set; without one, this override shows
        /// nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void GoalCompletionCheck(PlayerProfileComponent profile)
        {
            if (mTargetLevel != null)
            {
                ShowAchievementData(profile);
            }
        }
    }
}
