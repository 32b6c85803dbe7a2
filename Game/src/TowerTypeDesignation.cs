namespace Game
{
    /// <summary>
    /// Whether a character is a MOBA tower; the grid gives tower characters a fixed range and
    /// leaves the towers' slots alone for them.
    /// </summary>
    public enum TowerTypeDesignation
    {
        None,
        Tower
    }
}
