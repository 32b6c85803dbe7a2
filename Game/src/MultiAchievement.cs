/*
 * Tracks a list of sub-achievements whose matchers are MissionAchievement instances. Register
 * detaches this matcher from each child's completion event, hooks AchievementComponent's
 * AchievementCompleted, then walks the children in reverse. It counts each child not yet Completed
 * in mProgression and subscribes that child to the profile's mission ends. It then either
 * completes this achievement or activates it and shows progress. Each later OnAchievementCompleted
 * call adds one and re-checks mGoal.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Game
{
    public class MultiAchievement : AchievementMatcher
    {
        public List<AchievementData> SubAchievements { [MethodImpl(MethodImplOptions.NoInlining)]set
            {
                mSubAchievements = value;
            } }

        List<AchievementData> mSubAchievements;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Register(AchievementType type, AchievementData achi, PlayerProfileComponent profile)
        {
            ClearListener();

            AchievementComponent.Instance.AchievementCompleted += OnAchievementCompleted;
            // Progression restarts at zero on every Register, before the children are counted.
            mProgression = 0;

            for (int iter = mSubAchievements.Count - 1; iter != -1; --iter)
            {
                // Indexing achievementsMap throws KeyNotFoundException if a sub-achievement's Id
                // is not in the map, and a null mSubAchievements throws at the loop bound.
                MissionAchievement childAchi = AchievementComponent.Instance.achievementsMap[mSubAchievements[iter].Id].Matcher as MissionAchievement;
                if ((childAchi == null) || childAchi.untypedState.state == AchievementState.State.Completed)
                {
                    continue;
                }

                ++mProgression;
                // Forwards each child's completion, with its data and type, to the profile's
                // CompletedAchievement.
                childAchi.type.mAchievementCompleted += (p, d, t) => profile.CompletedAchievement(d, t);
                childAchi.RegisterEvent(profile);
            }

            if (mProgression >= mGoal)
            {
                CompleteAchievement(profile);
            }
            else
            {
                achi.Activate();
                ShowAchievementData(profile);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Unregister(AchievementType type, AchievementData achi, PlayerProfileComponent profile)
        { 
            ClearListener();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnAchievementCompleted(PlayerProfileComponent profile, AchievementData data, AchievementType type)
        {
           ++mProgression;
           if(mProgression >= mGoal)
            {
                CompleteAchievement(profile);
            }
           else
            {
                ShowAchievementData(profile);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ClearListener()
        {
            // Removing a delegate that is not attached is a no-op, so this can run before any
            // Register has attached one.
            for (int iter = mSubAchievements.Count - 1; iter != -1; --iter)
            {
                MissionAchievement childAchi = AchievementComponent.Instance.achievementsMap[mSubAchievements[iter].Id].Matcher as MissionAchievement;
                if (childAchi != null)
                {
                    childAchi.type.mAchievementCompleted -= OnAchievementCompleted;
                }
            }
        }
    }

}
