namespace Ixtarex
{
    /// <summary>
    /// The kinds of item a gacha's results hold: a container holds other items (a gacha's loot).
    /// </summary>
    public enum ItemType
    {
        Container
    }
}
