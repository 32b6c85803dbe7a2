namespace Game
{
    /// <summary>
    /// The quality of a hero's strength, shown by the colour of its frame (HeroStrength.QualityColors).
    /// </summary>
    public enum QualityType
    {
        Blue,
        Purple,
        Gold,
        Diamond,
        Rainbow,
    }
}
