/*
 * Turns MOBA match results into achievement progress. A win adds mobaVictoryProgress, plus
 * mobaMVPProgress when mvp is true. A loss adds mobaDefeatProgress only when mLobaded holds false.
 * Reaching mGoal completes the achievement; any other defined result just shows progress.
 */
using System.Runtime.CompilerServices;
using Ixtarex.Collections;

namespace Game
{
    public class MOBAProgressionAchievement : AchievementMatcher
    {
        public int MOBAVictoryProgress {  [MethodImpl(MethodImplOptions.NoInlining)]set
            {
                mobaVictoryProgress = value;
            } }

        public int MOBADefeatProgress {  [MethodImpl(MethodImplOptions.NoInlining)]set
            {
                mobaDefeatProgress = value;
            } }

        public int MOBAMVPProgress {  [MethodImpl(MethodImplOptions.NoInlining)]set
            {
                mobaMVPProgress = value;
            } }

        int mobaVictoryProgress;
        int mobaDefeatProgress;
        int mobaMVPProgress;
        bool? mLobaded;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void FinishMOBA(PlayerProfileComponent playerProfile, MissionResult.Status status, bool mvp)
        {
            // An Undefined status changes nothing and shows nothing.
            if (status == MissionResult.Status.Undefined)
            {
                return;
            }

            if (status == MissionResult.Status.Success)
            {
                // Example: with victory 2, MVP 1, progress 5 and goal 8, an MVP win reaches 8 and
                // completes. The return then skips showing progress after completion.
                mProgression += mobaVictoryProgress;
                if(mvp == true)
                {
                    mProgression += mobaMVPProgress;
                }
                if (mProgression >= mGoal)
                {
                    CompleteAchievement(playerProfile);
                    return;
                }
            }
            else if((mLobaded.HasValue == true) && (mLobaded.Value == false)
                && (status == MissionResult.Status.Failed))
            {
                // Defeat progress needs mLobaded to hold a value and that value to be false, so a
                // null mLobaded adds nothing for a loss.
                mProgression += mobaDefeatProgress;
                if (mProgression >= mGoal)
                {
                    CompleteAchievement(playerProfile);
                    return;
                }
            }

            ShowAchievementData(playerProfile);
        }
    }
}
