using System;
using Ixtarex.Engine.TableLoader;

namespace Game
{
    public class ClanHierarchySpecsCollection : GenericTable<int, ClanHierarchySpecs>
    {
        public const String Index = "Index";
        public const String Right = "Right";

        /// <summary>
        /// After the base load, reads columns Right1 to Right5 of every row and marks those rights
        /// granted.
        /// </summary>
        protected override void FillDataWithTableImpl(Ixtarex.Engine.Database.Table table)
        {
            base.FillDataWithTableImpl(table);

            string[] rights = { "Right1", "Right2", "Right3", "Right4", "Right5" };

            foreach( string right in rights)
            {
                for (int i = 0; i < table.RowCount; ++i)
                {
                    // Table row i is looked up under key i + 1, so Index values must run 1, 2, 3
                    // with no gaps.
                    ClanHierarchySpecs specs = data[i + 1];
                    string dataRight = table.Get(i + 1, right);

                    // The indexer sets instead of adding, so a right named twice does not throw.
                    specs.Rights[GameClanRightConverter.FromString(dataRight)] = true;

                }
            }
        }


        public ClanHierarchySpecs this[ClanHierarchy i] { set { base.Set((int)i, value); } }
    }

    /// <summary>
    /// Reads a clan right named in the game data (a GameClanRight member's name, its case not
    /// counting); an empty or unknown name is None.
    /// </summary>
    public static class GameClanRightConverter
    {
        public static GameClanRight FromString(string right)
        {
            GameClanRight value;
            return Enum.TryParse(right, true, out value) ? value : GameClanRight.None;
        }
    }
}
