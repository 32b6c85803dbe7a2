using Ixtarex.Engine;

namespace Game
{
    /// <summary>
    /// A row of the game database's Stat_Caps table: the stat it caps, named in its first column.
    /// </summary>
    internal class StatCap
    {
        public StatCap(Database.Table table, int row)
        {
            Stat = table[row, 0].ToValue<Stats.Type>();
        }

        public Stats.Type Stat { get; private set; }
    }
}
