using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Ixtarex.Engine
{
    /// <summary>
    /// A database read by table name, and a database of one table read as that table.
    /// </summary>
    public partial class Database
    {
        /// <summary>
        /// The table of this name; null when the database has none.
        /// </summary>
        public Table FindTable(string name)
        {
            Table table;
            return tables.TryGetValue(name, out table) ? table : null;
        }

        /// <summary>
        /// A text value keyed in the database: in the first table holding a row whose first cell is
        /// the key, that row's cell at index after the key (0 = the first value); null when none.
        /// </summary>
        public string GetString(string key, int index)
        {
            foreach (Table table in tables.Values)
            {
                int row = Array.FindIndex(table.Rows, cells => cells != null && cells.Length > 0 && Convert.ToString(cells[0], CultureInfo.InvariantCulture) == key);
                if (row >= 0)
                {
                    object cell = table[row, index + 1];
                    return cell == null ? null : Convert.ToString(cell, CultureInfo.InvariantCulture);
                }
            }
            return null;
        }

        /// <summary>
        /// The first table of the file: a database of one sheet is read through it.
        /// </summary>
        private Table FirstTable
        {
            get { return tables.Values.FirstOrDefault() ?? new Table(); }
        }

        /// <summary>
        /// The rows of the first table.
        /// </summary>
        public int RowCount
        {
            get { return FirstTable.RowCount; }
        }

        /// <summary>
        /// A cell of the first table.
        /// </summary>
        public object this[int row, int column]
        {
            get { return FirstTable[row, column]; }
        }

        public partial class Table
        {
            public int RowCount
            {
                get { return Rows.Length; }
            }

            public int ColumnCount
            {
                get { return Fields.Length; }
            }

            /// <summary>
            /// The cell at this row and column; null where the row is shorter.
            /// </summary>
            public object this[int row, int column]
            {
                get
                {
                    object[] cells = Rows[row];
                    return cells == null || column >= cells.Length ? null : cells[column];
                }
            }

            /// <summary>
            /// A cell of a sub-table of this table (the table named "&lt;this table&gt;.&lt;key&gt;" in the
            /// same file): at its row index, in its column named field; null when there is no such cell.
            /// </summary>
            public object this[string key, string field, int index]
            {
                get
                {
                    Table subTable = Database == null ? null : Database.FindTable(Name + "." + key);
                    if (subTable == null || index < 0 || index >= subTable.RowCount)
                        return null;
                    int column = Array.IndexOf(subTable.Fields, field);
                    return column < 0 ? null : subTable[index, column];
                }
            }

            /// <summary>
            /// The cell in the named column of the row whose key (its Index cell, the key the game's
            /// tables keep their rows under) is this one, as text; null when there is no such row or
            /// column.
            /// </summary>
            public string Get(int key, string field)
            {
                int column = Array.IndexOf(Fields, field);
                int row = FindIndex("Index", key.ToString(CultureInfo.InvariantCulture));
                return column < 0 || row < 0 ? null : this[row, column].ToValue<string>();
            }

            /// <summary>
            /// The name of the column at this index.
            /// </summary>
            public string FindFieldByIndex(int column)
            {
                return Fields[column];
            }

            /// <summary>
            /// The first row whose cell in the named column reads as the value; -1 when none does.
            /// </summary>
            public int FindIndex(string field, string value)
            {
                int column = Array.IndexOf(Fields, field);
                if (column < 0)
                    return -1;
                for (int row = 0; row < Rows.Length; ++row)
                {
                    object cell = this[row, column];
                    if (cell != null && Convert.ToString(cell, CultureInfo.InvariantCulture) == value)
                        return row;
                }
                return -1;
            }

            /// <summary>
            /// The columns after the first (the row's key, its object's name), as properties: name
            /// is the column's name without the database's PropertyPrefix.
            /// </summary>
            public List<Property> Properties
            {
                get
                {
                    string prefix = Database == null ? "" : Database.PropertyPrefix;
                    return Fields.Skip(1).Select(column => new Property { name = column != null && column.StartsWith(prefix) ? column.Substring(prefix.Length) : column }).ToList();
                }
            }

            /// <summary>
            /// A property column of a table.
            /// </summary>
            public class Property
            {
                public string name;
            }
        }
    }

    /// <summary>
    /// A database cell (a number, a boolean or a text, as the file gave it) read as another type.
    /// </summary>
    public static class DatabaseCellExtensions
    {
        /// <summary>
        /// The cell as T: an empty cell gives the default value; a cell that does not convert throws
        /// a FormatException.
        /// </summary>
        public static T ToValue<T>(this object cell, T defaultValue = default(T))
        {
            if (cell == null || (cell is string && ((string)cell).Length == 0 && typeof(T) != typeof(string)))
                return defaultValue;
            if (cell is T)
                return (T)cell;
            Type type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            if (type == typeof(string))
                return (T)(object)Convert.ToString(cell, CultureInfo.InvariantCulture);
            if (type == typeof(bool) && cell is string)
            {
                string text = ((string)cell).Trim();
                if (text == "1")
                    return (T)(object)true;
                if (text == "0")
                    return (T)(object)false;
                return (T)(object)bool.Parse(text);
            }
            if (type.IsEnum)
                return (T)Enum.Parse(type, Convert.ToString(cell, CultureInfo.InvariantCulture), true);
            try
            {
                return (T)Convert.ChangeType(cell, type, CultureInfo.InvariantCulture);
            }
            catch (InvalidCastException ex)
            {
                throw new FormatException(string.Format("Cell '{0}' is not a {1}", cell, type.Name), ex);
            }
        }
    }
}
