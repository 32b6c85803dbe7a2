/*
 * Reads a table as a grid, converting every cell of every row to T. Rows may differ in length. The
 * indexer replaces an overflowing row or column index with 0 and logs a warning.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Ixtarex.Engine;
namespace Game
{
    public partial class TableView2d<T> where T : IConvertible
    {
        /// <summary>
        /// The cells of each row of the table, in row order.
        /// </summary>
        List<List<T>> range = new List<List<T>>();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TableView2d(Database.Table table)
        {
            foreach (object[] current in table.Rows)
            {
                // Each row's cells are converted in column order, so x in the indexer matches the
                // cell's position in the row.
                range.Add(new List<T>(from c in current
                    select c.ToValue<T>()));
            }
        }

        public T this[int y, int x]
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Only overflow is checked; a negative y or x is not replaced and makes List
                // indexing throw.
                if (y >= range.Count)
                {
                    Ixtarex.Log.Warning("TableView2d " + typeof(T) + " Y index overflow! defaulting to 0");
                    y = 0;
                }
                // Checked against this row's own length, so with rows of 4 and 2 cells, [1, 3]
                // reads [1, 0].
                if (x >= range[y].Count)
                {
                    Ixtarex.Log.Warning("TableView2d " + typeof(T) + " X index overflow! defaulting to 0");
                    x = 0;
                }
                // After the replacement above, this holds only for an empty row, where x is 0 and
                // Count - 1 is -1.
                if (range[y].Count - 1 < x)
                {
                    Ixtarex.Log.Warning("TableView2d " + typeof(T) + " Missing X column! defaulting to 0");
                    return range[y][0];
                }
                return range[y][x];
            }
        }
    }
}
