/*
 * Declares a clan-join achievement matcher with the shared Register and Unregister entry points
 * and a field for the player's profile. It has two private handlers: one takes a clan component
 * with reloaded Clan data, the other takes GameClanComponent.JoinClanEventData.
 */
using System.Runtime.CompilerServices;
using Ixtarex.Engine;
using Ixtarex.Collections;
using Ixtarex.OnlinePlatform;

namespace Game
{
    public class JoinClanAchievement : AchievementMatcher
    {
        private PlayerProfileComponent playerProfile = null;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Register(AchievementType type, AchievementData achi, PlayerProfileComponent profile)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ClanCmp_ClanReloaded(ClanComponent sender, Clan data)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Unregister(AchievementType type, AchievementData achi, PlayerProfileComponent profile)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void JoinClan(object clanCmp, GameClanComponent.JoinClanEventData data)
        {
        }
    }
}
