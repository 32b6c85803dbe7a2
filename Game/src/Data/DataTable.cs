using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Engine.TableLoader;

namespace Game.Data
{
    /// <summary>
    /// In-memory table of rows, indexed both by key and in load order.
    /// </summary>
    public class DataTable<KeyType, DataType> : IEnumerable<DataType>, IDisposable where DataType : GameData<KeyType>
    {
        string name;
        Database source;
        List<DataType> list;

        public bool IsValid { get; }

        public string Name => this.name;

        public Dictionary<KeyType, DataType> Data => this.data;

        public List<DataType> List => this.list;

        Dictionary<KeyType, DataType> data { get; }

        public DataTable(Database db, string tableName)
        {
            this.name = tableName;
            this.source = db;
            this.data = new Dictionary<KeyType, DataType>();
            this.list = new List<DataType>();
            // The callback runs once per loaded element; IsValid is whatever Load returns.
            this.IsValid = source.Load(tableName, (ElementInfos data) =>
            {
                // DataType needs a public constructor taking ElementInfos, or CreateInstance
                // throws during load.
                DataType element = (DataType)Activator.CreateInstance(typeof(DataType), data);
                element.Db = db;
                // Checked in debug builds only.
                System.Diagnostics.Debug.Assert(element.Table == data.attributes["table"]);

                // The indexer overwrites on a duplicate key, so data keeps the last row while list
                // keeps both.
                this.data[element.Id] = element;
                this.list.Add(element);
            });
        }

        public DataTable(DataType userData)
        {
            this.name = userData.Table;
            this.source = userData.Db;
            this.data = new Dictionary<KeyType, DataType> { { userData.Id, userData } };
            this.list = new List<DataType> { userData };
            this.IsValid = true;
        }

        /// <summary>
        /// First() throws on an empty list, and ToDictionary throws on duplicate ids. The list is
        /// kept by reference, not copied.
        /// </summary>
        public DataTable(List<DataType> userList)
        {
            this.name = userList.First().Table;
            this.source = userList.First().Db;
            this.data = userList.ToDictionary(data => data.Id, data => data);
            this.list = userList;
            this.IsValid = true;
        }

        /// <summary>
        /// Puts the rows in the order of their keys.
        /// </summary>
        public void Sort()
        {
            this.list.Sort((a, b) => Comparer<KeyType>.Default.Compare(a.Id, b.Id));
        }

        public IEnumerator<DataType> GetEnumerator()
        {
            return this.list.GetEnumerator();
        }

        /// <summary>
        /// Lets go of the rows: the table is empty after, while an enumeration of its rows begun
        /// before (the balance test's run of its tests) goes on over the rows it had.
        /// </summary>
        public void Dispose()
        {
            this.data.Clear();
            this.list = new List<DataType>();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// The balance test's reads of a database: its tables row by row, or as a typed table.
    /// </summary>
    public static class DatabaseTables
    {
        /// <summary>
        /// Hands each row of the named table to the callback, in order; false when the database
        /// has no such table.
        /// </summary>
        public static bool Load(this Database db, string tableName, Action<ElementInfos> onElement)
        {
            Database.Table table = db.FindTable(tableName);
            if (table == null)
                return false;
            foreach (object[] row in table.Rows)
            {
                if (row != null)
                    onElement(new ElementInfos(table, row));
            }
            return true;
        }

        /// <summary>
        /// The named table read as T (a table type built from the database and the table's name);
        /// null when the database has no such table.
        /// </summary>
        public static T Get<T>(this Database db, string name) where T : class
        {
            return db.FindTable(name) == null ? null : (T)Activator.CreateInstance(typeof(T), db, name);
        }
    }
}
