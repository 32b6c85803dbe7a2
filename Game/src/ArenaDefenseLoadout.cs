/*
 * Arena defense loadout type with one hero collection property, which can only be set.
 */
namespace Game
{
    public class ArenaDefenseLoadout
    {
        private LoadoutHeroCollection _Collection;
        public LoadoutHeroCollection HeroCollection
        {
            set { }
        }
    }
}
