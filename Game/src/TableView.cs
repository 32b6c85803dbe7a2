/*
 * Reads a table as one column, keeping only the first cell of each row converted to T. The indexer
 * clamps out-of-range indices to the nearest end and logs a warning instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Ixtarex.Engine;
namespace Game
{
    public partial class TableView<T> where T : IConvertible
    {
        /// <summary>
        /// The first cell of each row of the table, in row order.
        /// </summary>
        List<T> range = new List<T>();

        public int Count
        {
            get { return range.Count; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TableView(Database.Table table)
        {
            foreach (object[] row in table.Rows)
            {
                IEnumerable<object> cells = row;
                // First throws InvalidOperationException on a row with no cells, so every row
                // needs at least one.
                range.Add(cells.First().ToValue<T>());
            }
        }

        public T this[int i]
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // With 3 rows, index -2 becomes 0 and index 5 becomes 2, each with a warning.
                if (i < 0)
                {
                    Ixtarex.Log.Warning(string.Format("TableView {0}<{1}> removing index[" + i + "] down to 0!", GetType(), typeof(T)));
                    i = 0;
                }
                if (i >= Count)
                {
                    Ixtarex.Log.Warning(string.Format("TableView {0}<{1}> removing index[" + i + "] down to " + (Count - 1) + "!", GetType(), typeof(T)));
                    // With no rows, i ends at -1 and List indexing throws
                    // ArgumentOutOfRangeException.
                    i = Count - 1;
                }
                return range[i];
            }
        }
    }
}
