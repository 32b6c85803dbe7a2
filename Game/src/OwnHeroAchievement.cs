/*
 * Counts the heroes the player owns. Register subscribes AddHero to the profile's OnAddHero, so
 * each acquired hero adds one, and Unregister detaches it. GoalCompletionCheck sets progress to
 * the target once enough heroes meet the level and star minimums.
 */
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game
{
    public class OwnHeroAchievement : AchievementMatcher
    {
        Element? element;
        int? count;
        int? minLevel;
        int? minStar;

        string heroID;

        public Element? Element { set { element = value; } }
        public int? Count { set { count = value; } }
        public int? MinLevel { set { minLevel = value; } }
        public int? MinStar { set { minStar = value; } }
        public string HeroID { set { heroID = value; } }
        public override void Register(AchievementType type, AchievementData achi, PlayerProfileComponent profile)
        {
            if (!RegisteredAchievements.ContainsKey(achi.Id))
            {
                base.Register(type, achi, profile);
                // Removing the handler before adding it keeps one subscription, so a hero is
                // counted once per event.
                profile.OnAddHero -= AddHero;
                profile.OnAddHero += AddHero;
            }
        }
        public override void Unregister(AchievementType type, AchievementData achi, PlayerProfileComponent profile)
        {
            if (RegisteredAchievements.ContainsKey(achi.Id))
            {
                // Only this AddHero is detached from the profile's acquired-hero event.
                profile.OnAddHero -= AddHero;
            }
            // Base unregistration runs even when the id was absent, in which case it changes
            // nothing.
            base.Unregister(type, achi, profile);
        }

        void AddHero(PlayerProfileComponent profile, HeroDef hero)
        {
            AddProgress(profile);
        }

        protected override void GoalCompletionCheck(PlayerProfileComponent profile)
        {
            GetHeroCountAchievement heroCountAchievement = AchievementData as GetHeroCountAchievement;

            // Only GetHeroCountAchievement data is checked; anything else returns at once.
            if (heroCountAchievement == null)
                return;

            bool completed = true;

            if (heroCountAchievement.TargetCount <= profile.GetHeroesCountByLevel((int)heroCountAchievement.MinHeroLevel))
            {
                // The else belongs to the inner if, so the star count is tested only when
                // MinHeroStar is above 0.
                if (heroCountAchievement.MinHeroStar > 0u)
                    if (heroCountAchievement.TargetCount <= profile.GetHeroesCountByStar((int)heroCountAchievement.MinHeroStar))
                        completed = true;
                    else
                        completed = false;
            }
            else
            {
                completed = false;
            }

            // For example, TargetCount 4 with 5 heroes at MinHeroLevel and MinHeroStar 0 sets
            // progress to 4. A failed check sets nothing.
            if (completed)
                SetProgress(profile, (uint)heroCountAchievement.TargetCount);
        }
    }
}
