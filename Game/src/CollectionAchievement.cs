/*
 * Counts the player's owned heroes that pass an optional element filter and an optional minimum
 * star, and completes the achievement when the count reaches mGoal. Register computes the count
 * from the profile, then either completes at once or activates the achievement and shows its
 * progress. AcquireNewHero then adds one for each new hero.
 */
using System.Linq;
using System.Runtime.CompilerServices;
using Ixtarex.Collections;

namespace Game
{
    public class CollectionAchievement : AchievementMatcher
    {
        public Element? Element { [MethodImpl(MethodImplOptions.NoInlining)]set
            {
                mElement = value;
            } }

        public int? MinStar { [MethodImpl(MethodImplOptions.NoInlining)]set
            {
                mMinStar = value;
            } }

        Element? mElement;
        int? mMinStar;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Register(AchievementType type, AchievementData achi, PlayerProfileComponent profile)
        {
            // The count is rebuilt from scratch on each Register, which overwrites any earlier
            // mProgression.
            mProgression = GetProgression(profile);

            if (mProgression >= mGoal)
            {
                CompleteAchievement(profile);
            }
            else
            {
                achi.Activate();
                ShowAchievementData(profile);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Unregister(AchievementType type, AchievementData achi, PlayerProfileComponent profile)
        {
        }

        /// <summary>
        /// How many of the player's heroes count: of the achievement's element and with at least
        /// its star, each when set.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        int GetProgression(PlayerProfileComponent profile)
        {
            int count = 0;
            profile.ForAllHeroesOwned(hero =>
            {
                // Example: with mMinStar 4, a 3-star hero is skipped. With neither filter set,
                // every owned hero counts.
                if (mMinStar.HasValue && hero.Star < mMinStar.Value)
                    return;
                // The element is looked up in the game database by hero ID, so a hero with no
                // database entry fails the element filter.
                if (mElement.HasValue && !profile.GameDatabase.Heroes.Any(data => data.HeroID == hero.HeroID && data.Element == mElement.Value))
                    return;
                ++count;
            });
            return count;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AcquireNewHero(PlayerProfileComponent profile, string heroId)
        {
            // Returns early only for Completed; a Claimed state still adds one. Each call that
            // gets past this check adds exactly one.
            if (state.state == AchievementState.State.Completed)
            {
                return;
            }

            ++mProgression;

            if (mProgression >= mGoal)
            {
                CompleteAchievement(profile);
            }
            else
            {
                ShowAchievementData(profile);
            }
        }
    }
}
