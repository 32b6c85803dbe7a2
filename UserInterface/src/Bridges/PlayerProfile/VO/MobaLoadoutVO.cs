namespace UserInterface.Bridges.PlayerProfile.VO
{
    /// <summary>
    /// A player's MOBA loadout: its id, its perks and its spells (none until the room's data gives them).
    /// </summary>
    public class MobaLoadoutVO
    {
        public string Id { get; set; }
        public string[] Perks { get; set; } = new string[0];
        public string[] Spells { get; set; } = new string[0];
    }
}
