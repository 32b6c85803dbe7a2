namespace Game
{
    /// <summary>
    /// A faction's side as seen from the player: the player's own side is Ally.
    /// </summary>
    public enum FactionType
    {
        None,
        Ally,
        Enemy
    }
}
