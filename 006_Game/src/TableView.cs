using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
namespace Game
{
    public partial class TableView<T> where T : IConvertible
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TableView(Table table)
        {
            // Only the first cell of each row is kept. A row with no cells makes First throw
            // InvalidOperationException.
            foreach (IRow row in table.Rows)
            {
                IEnumerable<ICell> cells = row.Cells;
                range.Add(cells.First().GetValue<T>());
            }
        }

        public T this[int i]
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Out-of-range indices are clamped rather than thrown. With Count 4, -3 reads
                // index 0 and 10 reads index 3.
                if (i < 0)
                {
                    Debug.LogWarningFormat("TableView {0}<{1}> removing index[" + i + "] down to 0!", GetType(), typeof(T));
                    i = 0;
                }
                if (i >= Count)
                {
                    Debug.LogWarningFormat("TableView {0}<{1}> removing index[" + i + "] down to " + (Count - 1) + "!", GetType(), typeof(T));
                    i = Count - 1;
                }
                return range[i];
            }
        }
    }
}
