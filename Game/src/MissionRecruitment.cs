/*
 * A recruitment achievement matcher with the shared Register and Unregister entry points. Its
 * private RecruitPlayer adds one to mProgression per call, completes the achievement when the
 * count reaches mGoal and otherwise shows progress.
 */
using System.Runtime.CompilerServices;

namespace Game
{
    public class MissionRecruitment : AchievementMatcher
    {

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Register(AchievementType type, AchievementData achi, PlayerProfileComponent profile)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Unregister(AchievementType type, AchievementData achi, PlayerProfileComponent profile)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RecruitPlayer(PlayerProfileComponent profile)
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
    }
}
