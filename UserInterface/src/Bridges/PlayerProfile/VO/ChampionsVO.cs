using Game;

namespace UserInterface.Bridges.PlayerProfile.VO
{
    /// <summary>
    /// A champion of the wallet's list: the hero's row of the game's table.
    /// </summary>
    public class ChampionsVO
    {
        public HeroData HeroData { get; set; }
    }
}
