/*
 * Adds one to a registered achievement on each AddHero call. Register copies the hero element and
 * minimum star from the AddHeroAchievementData, then the base registers the id and loads the saved
 * progress.
 */
using Ixtarex.Engine;
using System.Collections.Generic; using Ixtarex.OnlinePlatform;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;
using Ixtarex.DeltaDNA;

namespace Game
{
    public class AddHeroAchievement : AchievementMatcher
    {
        Element? element;
        int? minStar;

        public Element? Element { set { element = value; } }
        public int? MinStar { set { minStar = value; } }

        public override void Register(AchievementType type, AchievementData achi, PlayerProfileComponent profile)
        {
            // A second Register with the same id does nothing, so the filters from the first
            // registration stay.
            if (!RegisteredAchievements.ContainsKey(achi.Id))
            {
                AddHeroAchievementData data = achi as AddHeroAchievementData;
                element = data.HeroElement;
                minStar = data.HeroStarMin;

                base.Register(type, achi, profile);
            }
        }
        public override void Unregister(AchievementType type, AchievementData achi, PlayerProfileComponent profile)
        {
            base.Unregister(type, achi, profile);
        }
        void AddHero(PlayerProfileComponent profile, HeroDef hero)
        {
            // Adds 1. If the id is not registered, an error is logged and nothing changes.
            AddProgress(profile);
        }
    }
}
