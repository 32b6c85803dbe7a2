/*
 * Completes the achievement when every character of the profile's defence team string, read as its
 * integer character code, is found in the given hero ID list.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Game
{
    public class DefenseSetAchievement : AchievementMatcher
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
        public void DefenseSetup(PlayerProfileComponent profile, List<int> heroesId)
        {
            String teamString = profile.dyingAbyssData.DefenceTeamString;
            bool singleHeroMatch = true;

            for (int iter = 0; iter < teamString.Length; iter++)
            {
                // List.BinarySearch gives a correct answer only if heroesId is sorted ascending,
                // and a negative result means not found. An empty team string leaves
                // singleHeroMatch true, so the achievement completes.
                if (heroesId.BinarySearch((int)teamString[iter]) < 0)
                {
                    singleHeroMatch = false;
                    break;
                }
            }

            if (singleHeroMatch)
            {
                CompleteAchievement(profile);
            }
        }
    }
}
