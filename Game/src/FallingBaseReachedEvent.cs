namespace Game
{
    /// <summary>
    /// A character's reaching of a hero base (CharacterComponent.OnHeroBaseReached): the base it
    /// reached.
    /// </summary>
    public class FallingBaseReachedEvent
    {
        public CharacterComponent HeroBase { get; set; }
    }
}
