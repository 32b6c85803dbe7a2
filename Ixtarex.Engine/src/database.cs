/*
 * Reads tab-separated data files into named Tables and shares each Database in a static
 * ConcurrentDictionary, keyed by the name given to Load. A name of the form "file#Group" keeps
 * only the file's tables prefixed "Group.", stored without that prefix. LoadTables parses into a
 * fresh dictionary, applies any CRM changer stored by ApplyChanges, swaps Tables in, then raises
 * TablesLoadedInternal and TablesLoaded. A Table can copy one row onto a component's properties
 * through columns named PropertyPrefix plus a property name. It can also take CRM edits that
 * rename it, add or delete a row, delete columns or set cells.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Ixtarex.Templates;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
    public partial class Database
    {
        /// <summary>
        /// Parses with the invariant culture, so "1.5" reads the same whatever the machine's
        /// locale.
        /// </summary>
        private static Func<string, float> _floatparse = s => float.Parse(s, CultureInfo.InvariantCulture);
        private static Func<string, int> _intparse = s => int.Parse(s, CultureInfo.InvariantCulture);

        private Dictionary<string, Table> tables;
        private CRMDatabaseChanger changer;
        private string file;
        /// <summary>
        /// The name the database is shared under: its file, or "file#Group" for the group of
        /// tables named "Group.*" in the file.
        /// </summary>
        private string name;
        private string group;
        private static bool logUnresolvedProperties;
        private static ConcurrentDictionary<string, Database> databases = new ConcurrentDictionary<string, Database>();
        private static HashSet<Tuple<string, string>> namespaces = new HashSet<Tuple<string, string>>();
        private Dictionary<string, TableLoader.TableBase> tableCache;

        [Browsable(false)]
        [TemplateIgnore(true)]
        public Dictionary<string, Table> Tables
        {
            get { return tables; }
            private set { tables = value; }
        }

        public event EventHandler TablesLoaded;

        internal event EventHandler TablesLoadedInternal;

        public static bool LogUnresolvedProperties
        {
            get { return logUnresolvedProperties; }
            set { logUnresolvedProperties = value; }
        }

        /// <summary>
        /// A column named with this prefix targets the component property named by the rest.
        /// </summary>
        public string PropertyPrefix { get; set; } = "Property.";

        /// <summary>
        /// A property column's values stand in the column named like it with this suffix.
        /// </summary>
        public string ValueSuffix { get; set; } = ".Value";

        /// <summary>
        /// The name splits at the first '#'. Example: "levels.txt#Enemies" gives file "levels.txt"
        /// and group "Enemies", while name keeps the whole string as the sharing key. "levels.txt"
        /// gives a null group.
        /// </summary>
        internal Database(string file)
        {
            this.name = file;
            int separator = file.IndexOf('#');
            this.file = separator < 0 ? file : file.Substring(0, separator);
            this.group = separator < 0 ? null : file.Substring(separator + 1);
            this.tables = new Dictionary<string, Table>();
        }

        /// <summary>
        /// The database of a data file under the data paths, read on first use and shared after.
        /// "file#Group" is the database of the file's tables named "Group.Name", each under its Name.
        /// </summary>
        public static Database Load(string file)
        {
            // GetOrAdd keeps one Database per name. Under contention the factory can run more than
            // once for a key, but only one result is stored and returned to every caller.
            return databases.GetOrAdd(file, f =>
            {
                Database database = new Database(f);
                database.LoadTables();
                return database;
            });
        }

        /// <summary>
        /// The shared database already loaded under that name (as Load was given it), null when none.
        /// </summary>
        public static Database Get(string name)
        {
            Database database;
            return databases.TryGetValue(name, out database) ? database : null;
        }

        /// <summary>
        /// Empties a database and drops it from the shared ones: a later Load reads its file again.
        /// </summary>
        public static void UnloadDatabase(Database db)
        {
            // The pair form of TryRemove removes the entry only when the name still maps to this
            // value, so a different database loaded since under the same name stays.
            databases.TryRemove(new KeyValuePair<string, Database>(db.name, db));
            // Replaced rather than cleared, so a caller still holding the old Tables dictionary
            // keeps its tables.
            db.Tables = new Dictionary<string, Table>();
        }

        /// <summary>
        /// Reads the tables again with the CRM's changes applied on them.
        /// </summary>
        public void ApplyChanges(CRMDatabaseChanger changer)
        {
            // Stored, so every later LoadTables call reads the file again and applies this same
            // changer on top.
            this.changer = changer;
            LoadTables();
        }

        /// <summary>
        /// Reads the file, tab-separated text: a line "[Name]" opens a table, the line after it
        /// names the fields, each following line up to the next table is a row. Cells read as
        /// int, else float, else text; an empty cell is null.
        /// </summary>
        internal void LoadTables()
        {
            // Tables are built apart from the live ones and only swapped in at the end.
            Dictionary<string, Table> loaded = new Dictionary<string, Table>();
            using (var stream = new AssetStream(file))
            using (var reader = new System.IO.StreamReader(stream))
            {
                // A missing file is reported and leaves the database without tables.
                if (!stream.IsOpen)
                {
                    Log.Error("Database file not found: " + file);
                }
                // Null until the first "[Name]" line, so any lines before it are skipped.
                Table table = null;
                List<object[]> rows = null;
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    if (line.StartsWith("[") && line.EndsWith("]"))
                    {
                        // Example: "[UI.Buttons]" gives the name "UI.Buttons".
                        string name = line.Substring(1, line.Length - 2);
                        // The line right after the header is split on tabs into the field names.
                        table = new Table { Database = this, Name = name, Fields = reader.ReadLine().Split('\t') };
                        // Each header starts a new row list, including tables that the group
                        // filter below does not store. Their rows go into a table that is
                        // discarded, not into the previous one.
                        rows = new List<object[]>();
                        // A group's database keeps only the group's tables, under their own names.
                        if (group == null)
                            loaded[name] = table;
                        else if (name.StartsWith(group + ".", StringComparison.Ordinal))
                        {
                            // Example: with group "UI", "[UI.Buttons]" gives a table named and
                            // keyed "Buttons", and "[Audio.Clips]" is not stored. A later table
                            // with the same key replaces an earlier one.
                            table.Name = name.Substring(group.Length + 1);
                            loaded[name.Substring(group.Length + 1)] = table;
                        }
                    }
                    else if (table != null && line.Length > 0)
                    {
                        // Empty lines are skipped. Each other line becomes one row of parsed
                        // cells, and Rows is replaced by a fresh array of all rows read so far.
                        rows.Add(line.Split('\t').Select(ParseCell).ToArray());
                        table.Rows = rows.ToArray();
                    }
                }
            }
            if (changer != null)
            {
                foreach (CRMTableChanger tableChanger in changer.TableChangers)
                {
                    Table changed;
                    // The CRM names a table as the file does: a group's by its whole name ("Group.Name").
                    string tableName = group == null ? tableChanger.TableName : tableChanger.TableName.StartsWith(group + ".", StringComparison.Ordinal) ? tableChanger.TableName.Substring(group.Length + 1) : null;
                    // Changers for tables that were not loaded are ignored.
                    if (tableName != null && loaded.TryGetValue(tableName, out changed))
                    {
                        changed.ApplyCRMTableChanges(tableChanger);
                    }
                }
            }
            // Replaced in one assignment. The internal event then fires before the public one, so
            // internal listeners see the new tables first.
            Tables = loaded;
            TablesLoadedInternal?.Invoke(this, EventArgs.Empty);
            TablesLoaded?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Tries int before float. "3" becomes int 3 and "3.5" becomes float 3.5. "1e3" becomes
        /// float 1000, because NumberStyles.Integer rejects the exponent. "abc" and "true" stay
        /// strings.
        /// </summary>
        private static object ParseCell(string cell)
        {
            int intValue;
            float floatValue;
            if (cell.Length == 0)
                return null;
            if (int.TryParse(cell, NumberStyles.Integer, CultureInfo.InvariantCulture, out intValue))
                return intValue;
            if (float.TryParse(cell, NumberStyles.Float, CultureInfo.InvariantCulture, out floatValue))
                return floatValue;
            return cell;
        }

        public partial class Table
        {
            /// <summary>
            /// Set by LoadTables; read only inside Table, to get PropertyPrefix and ValueSuffix.
            /// </summary>
            public Database Database { private get; set; }

            public string Name { get; set; }

            /// <summary>
            /// Both start as empty arrays, so a table whose header has no rows after it keeps Rows
            /// at length 0.
            /// </summary>
            public string[] Fields = new string[0];
            public object[][] Rows = new object[0][];

            public ColumnsAccessor Columns
            {
                // Builds a new accessor on each read, and each column index then walks every row.
                get { return new ColumnsAccessor(Rows); }
            }

            public struct ColumnsAccessor
            {
                object[][] rows;

                internal ColumnsAccessor(object[][] rows)
                {
                    this.rows = rows;
                }

                public object[] this[int index]
                {
                    get
                    {
                        // Example: rows {1, 2}, {3} and null with index 1 give {2, null, null}. A
                        // missing row or a short row yields null rather than an exception.
                        return rows.Select((r) =>
                        {
                            return ReferenceEquals(r, null) || r.Length <= index ? null : r[index];
                        }).ToArray();
                    }
                }
            }

            public delegate void PropertyApplied(PropertyReference property, object value);

            /// <summary>
            /// Numbers, booleans and text: what a cell holds as it is.
            /// </summary>
            private static bool IsSimpleValueType(Type type)
            {
                // IsPrimitive covers bool, char and the numeric types but not decimal or enums, so
                // those go through SetProperty.
                return type.IsPrimitive || type == typeof(string);
            }

            /// <summary>
            /// Example: fields "Name", "Property.Speed", "Property.Tint" and "Property.Tint.Value".
            /// A float Speed takes its value from its own column 1, and a non-simple Tint takes it
            /// from column 3. "Property.Tint.Value" is itself a property column for "Tint.Value";
            /// it is skipped when the component reports no type for that name.
            /// </summary>
            public void ApplyRowToComponentProperties(object[] row, Component component, PropertyApplied propertyApplied)
            {
                // For every property column set the property if there's a value set in the value column
                for (int fieldIndex = 0; fieldIndex < this.Fields.Length; fieldIndex++)
                {
                    string field = this.Fields [fieldIndex];
                    // Null headers, which the resizing in ApplyCRMTableChanges can leave, are
                    // skipped, as are columns without the prefix.
                    if (ReferenceEquals (field, null) || !field.StartsWith (Database.PropertyPrefix))
                        continue;

                    string propName = field.Substring (Database.PropertyPrefix.Length);
                    Type propType = component.GetPropertyType (propName);
                    if (ReferenceEquals (propType, null))
                        continue;

                    int valueIndex = ArrayUtil.IndexOf (this.Fields, field + Database.ValueSuffix);
                    // Only simple types fall back to their own column; a non-simple property with
                    // no value column is left untouched.
                    if (valueIndex < 0 && IsSimpleValueType (propType))
                    {
                        valueIndex = fieldIndex;
                    }

                    // A row shorter than the value column, or a null cell (an empty cell in the
                    // file), leaves the property untouched and logs nothing.
                    if (valueIndex >= 0 && valueIndex < row.Length)
                    {
                        object obj = row [valueIndex];
                        if (!ReferenceEquals (obj, null))
                        {
                            bool set;
                            if (IsSimpleValueType (propType))
                            {
                                PropertyReference propertyReference = new PropertyReference (component, propName);
                                try
                                {
                                    // A FormatException from the conversion is swallowed; any
                                    // other exception from the setter passes to the caller.
                                    propertyReference.Value = obj;
                                }
                                catch (FormatException)
                                {
                                }
                                // Success is judged by reading back the value. A setter that
                                // stores something different, or a cell that doesn't convert to
                                // the property's type, counts as a failure: it is logged, and
                                // propertyApplied is not called.
                                set = Equals (propertyReference.Value, obj);
                                if (set && !ReferenceEquals (propertyApplied, null))
                                {
                                    propertyApplied (propertyReference, obj);
                                }
                            } else
                            {
                                // Non-simple types rely on the result of the component's
                                // SetProperty instead of reading the value back.
                                set = component.SetProperty (propName, obj);
                            }
                            if (!set)
                            {
                                // Logs the table, the object's hierarchy, the component type and
                                // the property name.
                                Cons.Log(Cons.Channel.CSharp, "InstanceResolutionDoesntMatchProperty", this.Name, component.GameObject.Hierarchy, component.GetType().ToString(), propName);

                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Applies one CRM edit in a fixed order: grow Fields and Rows, rename, delete the row
            /// or fill a missing one, delete columns, then write the added or updated values. The
            /// changer's Row is 1-based, and 0 or below throws IndexOutOfRangeException.
            /// </summary>
            public void ApplyCRMTableChanges(CRMTableChanger tableChanger)
            {
                int startRow = tableChanger.Row - 1;
                if (startRow < 0)
                {
                    throw new IndexOutOfRangeException();
                }
                // Fields grow to cover the highest added column. Example: 4 fields with added keys
                // 2 and 6 give 7 fields, and indices 4 to 6 stay null until set.
                int newFieldsCount = System.Math.Max(this.Fields.Length, tableChanger.AddedOrUpdatedColumnValues.Count > 0 ? tableChanger.AddedOrUpdatedColumnValues.Keys.Max() + 1 : 0);
                if (newFieldsCount > this.Fields.Length)
                {
                    Array.Resize<string>(ref this.Fields, newFieldsCount);
                }
                // Rows grow to reach the target row. Example: Row 10 on 5 rows gives 10 rows, and
                // indices 5 to 9 are null.
                int newRowsCount = System.Math.Max(this.Rows.Length, startRow + 1);
                if (newRowsCount > this.Rows.Length)
                {
                    Array.Resize<object[]>(ref this.Rows, newRowsCount);
                }
                if (!ReferenceEquals(tableChanger.NewName, null))
                {
                    this.Name = tableChanger.NewName;
                }
                if (tableChanger.DeletedRow)
                {
                    // The rows after the target each move up one place, then the array is cut to
                    // one element shorter.
                    for (int rowIndex = startRow + 1; rowIndex < this.Rows.Length; rowIndex++)
                    {
                        this.Rows[rowIndex - 1] = this.Rows[rowIndex];
                    }
                    this.Rows = this.Rows.CutTail(this.Rows.Length - 1);
                }
                else if (ReferenceEquals(this.Rows[startRow], null) && tableChanger.AddedOrUpdatedColumnValues.Count > 0)
                {
                    // A missing target row is created with one slot per field, and the added
                    // values are placed into it.
                    this.Rows[startRow] = new object[newFieldsCount];
                    foreach (int addedColumn in tableChanger.AddedOrUpdatedColumnValues.Keys)
                    {
                        this.Rows[startRow][addedColumn] = tableChanger.AddedOrUpdatedColumnValues[addedColumn];
                    }
                }
                // Deletions run in the given order, and each one shifts later columns left, so
                // each index counts after the removals before it. Example: fields A B C D E with
                // deletions 1 then 3 remove B, then E.
                foreach (int deletedColumn in tableChanger.DeletedColumns)
                {
                    for (int columnIndex = deletedColumn + 1; columnIndex < this.Fields.Length; columnIndex++)
                    {
                        this.Fields[columnIndex - 1] = this.Fields[columnIndex];
                    }
                    this.Fields = this.Fields.CutTail(this.Fields.Length - 1);
                    for (int rowIndex = 0; rowIndex < this.Rows.Length; rowIndex++)
                    {
                        object[] rowValues = this.Rows[rowIndex];
                        // A null row, or one too short to reach the deleted column, is left as it
                        // is.
                        if (!ReferenceEquals(rowValues, null) && deletedColumn < rowValues.Length)
                        {
                            for (int i = deletedColumn + 1; i < rowValues.Length; i++)
                            {
                                rowValues[i - 1] = rowValues[i];
                            }
                            this.Rows[rowIndex] = rowValues.CutTail(rowValues.Length - 1);
                        }
                    }
                }
                foreach (int columnIndex in tableChanger.AddedOrUpdatedColumnValues.Keys)
                {
                    // When both the header and the target row are still null, the value becomes
                    // the column's header text through Convert.ToString instead of a cell.
                    if (ReferenceEquals(this.Fields[columnIndex], null) && ReferenceEquals(this.Rows[startRow], null))
                    {
                        this.Fields[columnIndex] = Convert.ToString(tableChanger.AddedOrUpdatedColumnValues[columnIndex]);
                    }
                    else
                    {
                        if (ReferenceEquals(this.Rows[startRow], null))
                        {
                            // A row still missing here is created with as many slots as Fields and
                            // receives this one value.
                            this.Rows[startRow] = new object[this.Fields.Length];
                            this.Rows[startRow][columnIndex] = tableChanger.AddedOrUpdatedColumnValues[columnIndex];
                        }
                        else
                        {
                            if (!ReferenceEquals(this.Rows[startRow], null))
                            {
                                if (this.Rows[startRow].Length <= columnIndex)
                                {
                                    // A row shorter than the column grows to columnIndex + 1, with
                                    // nulls between its old end and the new cell.
                                    Array.Resize<object>(ref this.Rows[startRow], columnIndex + 1);
                                }
                                this.Rows[startRow][columnIndex] = tableChanger.AddedOrUpdatedColumnValues[columnIndex];
                            }
                        }
                    }
                }
            }
        }
    }
}
