namespace Game
{
    /// <summary>
    /// A hero holder of a myth hero: the character pool makes one instance of its hero, with the
    /// hero's own skill tree, in the local player's faction.
    /// </summary>
    public class MythHeroHolder : HeroHolder
    {
    }
}
