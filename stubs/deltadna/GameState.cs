// Part of the DeltaDNA SDK stand-in (see DDNA.cs).
namespace Ixtarex.DeltaDNA.GameState.Items
{
    /// <summary>An item of the player's state that the SDK reports.</summary>
    public class Item
    {
        /// <summary>Which count of an item a reported stat is.</summary>
        public enum StatsType
        {
            Acquired,
            SessionBoost,
            PassBoost,
        }
    }
}
