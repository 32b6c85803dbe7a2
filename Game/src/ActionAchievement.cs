/*
 * An achievement matcher configured with an achievement ID and a buff ID through set-only
 * properties. It has an EndMission method with the same parameter list as
 * MissionAchievement.EndMission, the callback that MissionAchievement attaches to the profile's
 * OnEndMission.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Game
{
    public class ActionAchievement : AchievementMatcher
    {
        public string AchievementId { [MethodImpl(MethodImplOptions.NoInlining)]set
            {
                achievementId = value;
            } }

        public string BuffId { [MethodImpl(MethodImplOptions.NoInlining)]set
            {
                buffId = value;
            } }

        string achievementId;
        string buffId;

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

        }
    }
}
