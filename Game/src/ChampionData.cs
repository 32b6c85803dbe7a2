namespace Game
{
    /// <summary>
    /// A champion as the server names it: its id, its unique id and its tier.
    /// </summary>
    public class ChampionData
    {
        public string Id { get; set; }
        public int UniqueId { get; set; }
        public int Tier { get; set; }
    }
}
