/*
 * Counts hero rewards raised by profile.MyHeroReward toward the achievement this matcher registers
 * for. Register stores the entry through the base class and then attaches SummonHero, and
 * Unregister detaches it before removing the entry.
 */
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;
using Ixtarex.Engine;
using Ixtarex.DeltaDNA;

namespace Game
{
    public class SummonAchievement : AchievementMatcher
    {
        Element? element;
        int? minStar;
        string heroID;

        public Element? Element { set { element = value; } }
        public int? MinStar { set { minStar = value; } }
        public string HeroID { set { heroID = value; } }

        public override void Register(AchievementType type, AchievementData achi, PlayerProfileComponent profile)
        {
            if (!RegisteredAchievements.ContainsKey(achi.Id))
            {
                base.Register(type, achi, profile);
                // Removing before adding keeps a single subscription if the handler was already
                // attached to this profile.
                profile.MyHeroReward -= SummonHero;
                profile.MyHeroReward += SummonHero;
            }
        }
        public override void Unregister(AchievementType type, AchievementData achi, PlayerProfileComponent profile)
        {
            profile.MyHeroReward -= SummonHero;
            base.Unregister(type, achi, profile);
        }
        /// <summary>
        /// Only rewards whose source is SUMMON count. Heroes from any other source are ignored.
        /// </summary>
        void SummonHero(PlayerProfileComponent profile, HeroReward reward)
        {
            // Each Roll reward adds exactly one, whatever hero, element or star it carries.
            if( reward.Source == TrackingSource.Roll)
                AddProgress(profile);
        }
    }
}
