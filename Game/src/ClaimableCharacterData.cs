namespace Game
{
    /// <summary>
    /// A champion of the player's collection with its name and quantity: a negative quantity is a
    /// champion the player may claim and does not own yet.
    /// </summary>
    public class ClaimableCharacterData : ChampionData
    {
        public string Name { get; set; }
        public int Quantity { get; set; }
    }
}
