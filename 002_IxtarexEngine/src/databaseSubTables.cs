using System.Collections.Generic;
using System.Linq;

namespace Ixtarex.Engine
{
    /// <summary>
    /// A database read as a main table (its first table: Rows) and sub tables (the tables after
    /// it, by name), whose rows are read by column name.
    /// </summary>
    public partial class Database
    {
        /// <summary>
        /// The rows of the first table.
        /// </summary>
        public List<SubTable.Row> Rows
        {
            get { return new SubTable(FirstTable).Rows; }
        }

        /// <summary>
        /// The tables after the first one, by name.
        /// </summary>
        public Dictionary<string, SubTable> SubTables
        {
            get { return tables.Values.Skip(1).ToDictionary(table => table.Name, table => new SubTable(table)); }
        }

        /// <summary>
        /// Lets go of the database's data: it is emptied and a later Load reads its file again.
        /// </summary>
        public void ReleaseAndUnloadData()
        {
            UnloadDatabase(this);
        }

        /// <summary>
        /// A table read by rows whose cells are found by column name.
        /// </summary>
        public class SubTable
        {
            public string Name { get; private set; }

            public List<Row> Rows { get; private set; }

            public SubTable(Table table)
            {
                Name = table.Name;
                Rows = table.Rows.Select(cells => new Row(table.Fields, cells)).ToList();
            }

            /// <summary>
            /// A row of a table: a cell by column name or index (an empty cell where the row has
            /// none).
            /// </summary>
            public class Row
            {
                private readonly string[] fields;
                private readonly object[] cells;

                public Row(string[] fields, object[] cells)
                {
                    this.fields = fields;
                    this.cells = cells ?? new object[0];
                }

                public Cell this[int column]
                {
                    get { return new Cell(column >= 0 && column < cells.Length ? cells[column] : null); }
                }

                public Cell this[string field]
                {
                    get { return this[System.Array.IndexOf(fields, field)]; }
                }

                /// <summary>
                /// True when the row has no value in that column.
                /// </summary>
                public bool IsNil(string field)
                {
                    return this[field].Value == null;
                }

                /// <summary>
                /// True when no cell of the row holds a value.
                /// </summary>
                public bool IsEmpty()
                {
                    return cells.All(cell => cell == null);
                }
            }
        }

        /// <summary>
        /// A cell read as the type it is assigned to (DatabaseCellExtensions.ToValue: an empty cell
        /// gives the type's default value).
        /// </summary>
        public struct Cell
        {
            public object Value { get; private set; }

            public Cell(object value)
            {
                Value = value;
            }

            public static implicit operator string(Cell cell) { return cell.Value.ToValue<string>(); }
            public static implicit operator int(Cell cell) { return cell.Value.ToValue<int>(); }
            public static implicit operator float(Cell cell) { return cell.Value.ToValue<float>(); }
            public static implicit operator bool(Cell cell) { return cell.Value.ToValue<bool>(); }

            public override string ToString()
            {
                return (string)this ?? "";
            }
        }
    }
}
