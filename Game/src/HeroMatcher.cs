/*
 * Registers its achievement through the base and adds one to it on each AddHero call. The Element,
 * Count, MinLevel and MinStar setters only store their values.
 */
using Ixtarex.Engine;

namespace Game
{
    public class HeroMatcher : AchievementMatcher
    {
        Element? element;
        int? count;
        int? minLevel;
        int? minStar;

        public Element? Element { set { element = value; } }
        public int? Count { set { count = value; } }
        public int? MinLevel { set { minLevel = value; } }
        public int? MinStar { set { minStar = value; } }
        public override void Register(AchievementType type, AchievementData achi, PlayerProfileComponent profile)
        {
            // Registering an id that is already present does nothing.
            if (!RegisteredAchievements.ContainsKey(achi.Id))
            {
                base.Register(type, achi, profile);
            }
        }
        public override void Unregister(AchievementType type, AchievementData achi, PlayerProfileComponent profile)
        {
            base.Unregister(type, achi, profile);
        }

        void AddHero(PlayerProfileComponent profile, HeroDef hero)
        {
            // AddProgress logs an error instead when the id is not registered.
            AddProgress(profile);
        }
    }
}
