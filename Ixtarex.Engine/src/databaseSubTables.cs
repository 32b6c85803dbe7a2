using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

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
        /// The table of that name in any database loaded so far; null when none has it.
        /// </summary>
        public static Table FindLoadedTable(string name)
        {
            return databases.Values.Select(database => database.FindTable(name)).FirstOrDefault(table => table != null);
        }

        /// <summary>
        /// The rows of that table (of every table when no name is given, in file order) as entries
        /// read by column name; none when the database has no such table.
        /// </summary>
        public IEnumerable<Entry> Entries(string tableName = null)
        {
            foreach (Table table in tables.Values)
            {
                if (tableName != null && table.Name != tableName)
                    continue;
                foreach (object[] cells in table.Rows)
                    yield return new Entry(table.Fields, cells);
            }
        }

        /// <summary>
        /// A value of an entry read and written through the two given accessors (a column read as
        /// TValue, written from a TInput).
        /// </summary>
        public Setter<TValue, TInput> GetSetter<TValue, TInput>(Func<Entry, TValue> get, Action<Entry, TInput> set)
        {
            return new Setter<TValue, TInput>(get, set);
        }

        public class Setter<TValue, TInput>
        {
            private readonly Func<Entry, TValue> get;
            private readonly Action<Entry, TInput> set;

            public Setter(Func<Entry, TValue> get, Action<Entry, TInput> set)
            {
                this.get = get;
                this.set = set;
            }

            public TValue Get(Entry entry)
            {
                return get(entry);
            }

            public void Set(Entry entry, TInput value)
            {
                set(entry, value);
            }
        }

        public partial class Table
        {
            /// <summary>
            /// The table's rows as entries, grouped by the key each gives (in row order).
            /// </summary>
            public ILookup<TKey, Entry> CreateIndexer<TKey>(Func<Entry, TKey> key)
            {
                return Rows.Select(cells => new Entry(Fields, cells)).ToLookup(key);
            }
        }

        /// <summary>
        /// A row read as values by column name, or as an object whose properties are its columns.
        /// </summary>
        public class Entry
        {
            private static readonly MethodInfo toValue = typeof(DatabaseCellExtensions).GetMethod("ToValue");

            private readonly string[] fields;
            private readonly object[] cells;

            public Entry(string[] fields, object[] cells)
            {
                this.fields = fields;
                this.cells = cells ?? new object[0];
            }

            /// <summary>
            /// The cell of that column as T (the type's default when the row has no such column); a
            /// List&lt;X&gt; reads a text of ';'-separated values.
            /// </summary>
            public T GetValue<T>(string column)
            {
                int index = Array.IndexOf(fields, column);
                return (T)Convert(index >= 0 && index < cells.Length ? cells[index] : null, typeof(T));
            }

            /// <summary>
            /// Sets the cell of that column (nothing when the row has no such column); the row's
            /// table holds the new value.
            /// </summary>
            public void Set<T>(string column, T value)
            {
                int index = Array.IndexOf(fields, column);
                if (index >= 0 && index < cells.Length)
                    cells[index] = value;
            }

            /// <summary>
            /// A new T whose public properties named as the row's columns (or carrying their [ColumnName]) take their cells, through
            /// their setters whatever their access (empty cells skipped); null when a cell does not
            /// convert to its property's type.
            /// </summary>
            public T As<T>() where T : class
            {
                T item = Activator.CreateInstance<T>();
                try
                {
                    for (int i = 0; i < fields.Length && i < cells.Length; ++i)
                    {
                        PropertyInfo property = typeof(T).GetProperty(fields[i], BindingFlags.Public | BindingFlags.Instance)
                            ?? typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance).FirstOrDefault(p => p.GetCustomAttribute<ColumnName>()?.Name == fields[i]);
                        if (property == null || !property.CanWrite || cells[i] == null)
                            continue;
                        property.SetValue(item, Convert(cells[i], property.PropertyType));
                    }
                }
                catch (FormatException)
                {
                    return null;
                }
                return item;
            }

            /// <summary>
            /// A cell as the type; a List&lt;X&gt; or an X[] reads a text of ';'-separated values.
            /// </summary>
            public static object Convert(object cell, Type type)
            {
                if (type.IsArray || type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                {
                    Type itemType = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                    System.Collections.IList list = (System.Collections.IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(itemType));
                    string text = cell == null ? "" : System.Convert.ToString(cell, System.Globalization.CultureInfo.InvariantCulture);
                    foreach (string part in text.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                        list.Add(Convert(part.Trim(), itemType));
                    if (!type.IsArray)
                        return list;
                    Array values = Array.CreateInstance(itemType, list.Count);
                    list.CopyTo(values, 0);
                    return values;
                }
                // A column of a class type names the class of its value (one of that type's namespace).
                if (cell is string name && type.IsClass && !type.IsInstanceOfType(cell) && type.Assembly.GetType(type.Namespace + "." + name) is Type kind && type.IsAssignableFrom(kind))
                    return Activator.CreateInstance(kind);
                try
                {
                    return toValue.MakeGenericMethod(type).Invoke(null, new object[] { cell, type.IsValueType ? Activator.CreateInstance(type) : null });
                }
                catch (TargetInvocationException ex) when (ex.InnerException is FormatException || ex.InnerException is ArgumentException || ex.InnerException is OverflowException)
                {
                    throw new FormatException(ex.InnerException.Message, ex.InnerException);
                }
            }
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
