/*
 * Tracks hero achievements on a player's profile. Register copies the star, element, class and
 * hero id filters and maps the action type from HeroAchievementData, then the base registers the
 * id and loads saved progress. The power-up, evolve and awaken handlers each add one per call.
 * GoalCompletionCheck sets progress straight to the target when enough heroes are awakened.
 */
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;
using System;

namespace Game
{
    public class HeroAchievement : AchievementMatcher
    {
        public enum HeroAction
        {
            Evolve,       //Star Up
            PowerUp,      //Level Up
            Awaken,
            SkillUp
        }
        HeroAction action;
        int? minStar;
        int? newStar;
        Element? element;
        string heroClass;
        string heroID;
        public HeroAction Action { set { action = value; } }
        public int? MinStar { set { minStar = value; } }
        public int? NewStar { set { newStar = value; } }
        public Element? Element { set { element = value; } }
		public string Class { set { heroClass = value; } }
        public string HeroID { set { heroID = value; } }

        public override void Register(AchievementType type, AchievementData achi, PlayerProfileComponent profile)
        {
            if (!RegisteredAchievements.ContainsKey(achi.Id))
            {
                HeroAchievementData data = achi as HeroAchievementData;
                minStar = data.HeroStarMin;
                newStar = data.HeroStarNew;
                element = data.HeroElement;
                heroClass = data.HeroClass;
                heroID = data.HeroItemId;

                // Each HeroActionType case maps to the HeroAction of the same name. A value
                // outside these four leaves action unchanged.
                switch (data.ActionType)
                {
                    case HeroActionType.Awaken:
                        action = HeroAction.Awaken;
                        break;
                    case HeroActionType.Evolve:
                        action = HeroAction.Evolve;
                        break;
                    case HeroActionType.PowerUp:
                        action = HeroAction.PowerUp;
                        break;
                    case HeroActionType.SkillUp:
                        action = HeroAction.SkillUp;
                        break;
                }

                base.Register(type, achi, profile);
            }
        }
        public override void Unregister(AchievementType type, AchievementData achi, PlayerProfileComponent profile)
        {
            base.Unregister(type, achi, profile);
        }
        /// <summary>
        /// Adds one per call, whatever hero, skill-up or material count is passed.
        /// </summary>
        void HeroPowerUp(PlayerProfileComponent profile, HeroDef hero, int numSkillUps, int materialHeroesCount)
        {

            AddProgress(profile);
        }
        void HeroEvolve(PlayerProfileComponent profile, HeroDef hero, int numSkillUps)
        {
            AddProgress(profile);
        }
        void HeroAwaken(PlayerProfileComponent profile, HeroDef hero)
        {
            AddProgress(profile);
        }

        protected override void GoalCompletionCheck(PlayerProfileComponent profile)
        {
            GetAwakenedHeroesCountAchievement awakenedHeroesAchievement = AchievementData as GetAwakenedHeroesCountAchievement;

            // Only GetAwakenedHeroesCountAchievement data is checked here; other achievements
            // return unchanged.
            if (awakenedHeroesAchievement == null)
                return;

            bool completed = true;

            // The awakened count at MinHeroLevel must reach TargetCount. For example, TargetCount
            // 5 with 6 such heroes passes this step.
            if(awakenedHeroesAchievement.TargetCount <= profile.GetHeroesCountAwakenedByLevel((int)awakenedHeroesAchievement.MinHeroLevel))
            {
                // The else belongs to the inner if. With MinHeroStar 0 the star count is skipped
                // and completed stays true. Otherwise, TargetCount 5 with only 3 awakened heroes
                // at MinHeroStar fails.
                if( awakenedHeroesAchievement.MinHeroStar > 0u )
                    if(awakenedHeroesAchievement.TargetCount <= profile.GetHeroesCountAwakenedByStar((int)awakenedHeroesAchievement.MinHeroStar))
                        completed = true;
                    else
                        completed = false;
            }
            else
            {
                completed = false;
            }

            // Progress jumps to TargetCount only when the check succeeds. A failed check leaves
            // saved progress as it was rather than lowering it.
            if(completed)
                SetProgress(profile, (uint)awakenedHeroesAchievement.TargetCount);
        }
    }
}
