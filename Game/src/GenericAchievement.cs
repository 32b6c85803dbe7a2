/*
 * Counts a registered achievement by key. Register copies AchievementKey from the
 * GenericAchievementData, and Generic adds count whenever the given string equals that key.
 */
using Ixtarex.OnlinePlatform;
using System;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;
using Ixtarex.DeltaDNA;

namespace Game
{
    public class GenericAchievement : AchievementMatcher
    {
        string str;

        public string String { set { str = value; } }

        public override void Register(AchievementType type, AchievementData achi, PlayerProfileComponent profile)
        {
            if (!RegisteredAchievements.ContainsKey(achi.Id))
            {
                GenericAchievementData data = achi as GenericAchievementData;

                str = data.AchievementKey;

                base.Register(type, achi, profile);
            }
        }
        public override void Unregister(AchievementType type, AchievementData achi , PlayerProfileComponent profile)
        {
            base.Unregister(type, achi, profile);
        }
        internal void Generic(PlayerProfileComponent profile, string s, uint count = 1)
        {
            // An unregistered matcher returns here silently instead of reaching AddProgress, which
            // would log an error.
            if (!RegisteredAchievements.ContainsKey(Id))
                return;

            // Keys are compared exactly. With key "x", Generic(profile, "x", 3) adds 3, and any
            // other string adds nothing.
            if (str == s)
                AddProgress(profile, count);
        }
    }
}
