namespace UserInterface.Bridges.PlayerProfile.VO
{
    /// <summary>
    /// A cost: the id of the currency (Type) and how much of it (Amount; -1 where the game's tables
    /// give none).
    /// </summary>
    public class CurrencyCostVO
    {
        public string Type { get; set; }

        public int Amount { get; set; }
    }
}
