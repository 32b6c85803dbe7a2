/*
 * Counts player level-ups from the profile's OnPlayerLevelUp event, or only those reaching exactly
 * TargetLevel when it is set, and completes the achievement when the count reaches mGoal.
 */
using System;
using System.Runtime.CompilerServices;

namespace Game
{
    public class LevelUpAchievement : AchievementMatcher
    {
        public int? TargetLevel { [MethodImpl(MethodImplOptions.NoInlining)]set
            {
                mTargetLevel = value;
            } }

        int? mTargetLevel;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Register(AchievementType type, AchievementData achi, PlayerProfileComponent profile)
        {
            if (!RegisteredAchievements.ContainsKey(achi.Id))
            {
                base.Register(type, achi, profile);
                profile.OnPlayerLevelUp -= PlayerLevelUp;
                // The ContainsKey check runs this once per achievement ID. Removing the handler
                // first keeps it attached to the profile at most once.
                profile.OnPlayerLevelUp += PlayerLevelUp;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Unregister(AchievementType type, AchievementData achi, PlayerProfileComponent profile)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PlayerLevelUp(object sender, PlayerLevelUpEventArgs args)
        {
            if ((mTargetLevel != null) && !mTargetLevel.Equals(args.NewLevel))
            {
                return;
            }
             
            // Unlike the hero level-up matcher, a count below the goal shows nothing here.
            // Example: with TargetLevel 10, a level-up to 10 adds one and a level-up to 11 is
            // ignored.
            ++mProgression;
            if (mProgression >= mGoal)
            {
                PlayerProfileComponent profile = (PlayerProfileComponent)sender;

                CompleteAchievement(profile);
            }
        }
    }
}
