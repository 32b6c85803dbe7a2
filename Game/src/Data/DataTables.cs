/*
 * Presents several tables of one row type as a single collection. The database constructor fetches
 * each named table, skips names it cannot get and then validates the rest, while the list
 * constructor takes the tables as given. Key lookups and the List and Names views walk the tables
 * in list order, so when two tables hold the same key the earlier one wins.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Game.Data
{
    public class DataTables<KeyType, DataType> where DataType : GameData<KeyType>
    {
        private List<DataTable<KeyType, DataType>> tables;
        public IEnumerable<string> Names
        {
            get
            {
                return from n in tables
                           select n.Name;
            }
        }

        public List<DataType> List
        {
            // Rows of every held table are returned in list order. With no tables it is empty.
            get { return list.ToList(); }
        }

        private IEnumerable<DataType> list
        {
            get
            {
                // Concat is lazy, so no rows are copied until List calls ToList, and each List
                // read builds a new list.
                var result = tables.Select(t => t.AsEnumerable())
                                   .Aggregate(Enumerable.Empty<DataType>(), (a, b) => a.Concat(b));

                return result;

            }
        }

        /// <summary>
        /// The row of that key in the first table holding one; null when none does.
        /// </summary>
        public DataType this[KeyType key]
        {
            get
            {
                // The lazy scan ends at the first table that returns a row.
                return tables.Select(t => t.Data.TryGetValue(key, out DataType row) ? row : null)
                             .FirstOrDefault(row => row != null);
            }
        }

        public DataTables(Ixtarex.Engine.Database db, List<string> names)
        {
            // table could be null
            this.tables = new List<DataTable<KeyType, DataType>>();

            names.ForEach(delegate(string name) 
            {
                // A name the database does not return as this table type is skipped.
                var table = db.Get<DataTable<KeyType, DataType>>(name);
                if (table != null)
                {
                    this.tables.Add(table);
                }
            });

            this.ValidateTables();
        }

        private void ValidateTables()
        {
            // A table counts as empty when its first row is null, and that includes a table with
            // no rows.
            var tablesEmpty = this.tables.Where(t => t.FirstOrDefault() == null);

            // When any table is empty, only those tables are removed, and none of the rest is
            // sorted or printed.
            if (tablesEmpty.Count() > 0)
            {
                this.tables.RemoveAll(t => t.FirstOrDefault() == null);
            }
            else
            {
                this.tables.ForEach(table =>
                {
                    table.Sort();
                    Console.WriteLine(table.Name);
                });
            }
        }

        public DataTables(List<DataTable<KeyType, DataType>> tabs)
        {
            // Copies the list of tables but skips validation, so empty tables stay and no table is
            // sorted.
            this.tables = new List<DataTable<KeyType, DataType>>(tabs);
        }
    }
}
