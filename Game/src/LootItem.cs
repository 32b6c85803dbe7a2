namespace Game
{
    /// <summary>
    /// One item of a gacha's results as the profile hands it to the GachaComponent: its kind, its
    /// id (the gacha's loot), its flags (1: it gave a champion the player did not own, shown as
    /// new) and its data.
    /// </summary>
    public class LootItem
    {
        public uint iFlags;
        public Ixtarex.ItemType type;
        public int iItemId;

        public GachaData.LootItemData[] ItemData { get; private set; }

        public void SetItemData(GachaData.LootItemData[] data)
        {
            ItemData = data;
        }
    }
}
