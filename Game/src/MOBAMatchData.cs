namespace Game
{
    /// <summary>
    /// The data of a MOBA match: its random seed. Init keeps it as the running match's data.
    /// </summary>
    public class MOBAMatchData
    {
        public int SeedValue { get; set; }

        public void Init(int seed, MultiplayerComponent match)
        {
            SeedValue = seed;
            if (match != null)
                match.MatchData = this;
        }
    }
}
