using Game;

namespace UserInterface.Bridges.PlayerProfile
{
    public partial class PlayerProfileBridge
    {
        /// <summary>
        /// The hero the menus show now; OutFitID and OutFitLevel tell the outfit this hero wears
        /// in the profile.
        /// </summary>
        public string CurrentHeroId { get; set; }

        /// <summary>
        /// The outfit the current hero wears; null when it wears none or is not the profile's.
        /// </summary>
        public string OutFitID
        {
            get
            {
                HeroDef hero = CurrentHeroId == null ? null : PlayerProfile.Heroes.Find(h => h.HeroID == CurrentHeroId);
                return hero == null ? null : hero.EquippedOutfit;
            }
        }

        /// <summary>
        /// The level of that outfit for the current hero's element; null without an outfit.
        /// </summary>
        public int? OutFitLevel
        {
            get
            {
                HeroDef hero = CurrentHeroId == null ? null : PlayerProfile.Heroes.Find(h => h.HeroID == CurrentHeroId);
                if (hero == null || hero.Outfit == null)
                {
                    return null;
                }
                return hero.Outfit.GetLevel(CharacterElementType.GetElementForHero(CurrentHeroId));
            }
        }
    }
}
