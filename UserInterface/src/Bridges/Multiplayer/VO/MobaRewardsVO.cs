namespace UserInterface.Bridges.Multiplayer.VO
{
    /// <summary>
    /// The rewards of the player's last MOBA match, as the game-mode screen reads them.
    /// </summary>
    public class MobaRewardsVO
    {
        /// <summary>
        /// The match's result (Win, Lose, Abandon); null before the player played one.
        /// </summary>
        public string Result { get; set; }
    }
}
