/*
 * Declares a clan-gift achievement matcher with the shared Register and Unregister entry points, a
 * field for the player's profile, and a private SendGift handler that takes a sender object and
 * EventArgs.
 */
using System;
using System.Runtime.CompilerServices;
using Ixtarex.Collections;
using Ixtarex.Engine;

namespace Game
{
    public class SendClanGiftAchievement : AchievementMatcher
    {
        private PlayerProfileComponent playerProfile = null;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Register(AchievementType type, AchievementData achi, PlayerProfileComponent profile)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Unregister(AchievementType type, AchievementData achi, PlayerProfileComponent profile)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SendGift(object clanCmp, EventArgs args)
        {
        }
    }
}
