namespace Game
{
    /// <summary>
    /// A figurine spawn of the player's party (the party spawner keeps a list of them); no member
    /// is called.
    /// </summary>
    internal class FigurineSpawn
    {
    }
}
