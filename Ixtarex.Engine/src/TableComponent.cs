/*
 * Loads a spreadsheet database named by DatabasePath when the component is created, and follows
 * its reloads. OnCreate loads the database, subscribes to TablesLoaded and runs RefreshTable and
 * then OnTableRefreshed. Each later TablesLoaded event runs the same pair, and OnDestroy
 * unsubscribes. Derived components override those two virtual methods to read tables, and
 * Table_Values lists the loaded table names.
 */
using Ixtarex.Templates;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Ixtarex.Engine;
using Ixtarex.Util;
namespace Ixtarex.Engine
{
    [Component("Table", destroyOnReset: true)]
    public  class TableComponent : Component, Ixtarex.Aspects.IFastAccess
    {
        /// <summary>
        /// These are typed views of tables by name. Each RefreshTable replaces them with a fresh
        /// empty dictionary.
        /// </summary>
        protected System.Collections.Generic.Dictionary<System.String, Ixtarex.Engine.TableLoader.TableBase> tableCache;

		private System.String databasePath;

        private Database database;

        /// <summary>
        /// The path is read only in OnCreate, so setting it afterwards does not load another
        /// database.
        /// </summary>
        [FileName("Excel Sheet", "*.xls;*.xlsx;*.xlsm")]
        public System.String DatabasePath
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.databasePath = value;
            }
        }

        /// <summary>
        /// Only OnCreate in this class sets it, and it stays null when no path was given.
        /// </summary>
        [Browsable(false), PassCheckSum, TemplateIgnore(true)]
        public Ixtarex.Engine.Database Database
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.database;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                this.database = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void database_TablesLoaded(object sender, EventArgs e)
        {
            // RefreshTable runs before OnTableRefreshed, so overrides of the latter see the tables
            // as refreshed.
            RefreshTable();
            OnTableRefreshed();
        }

        /// <summary>
        /// Reads the database of DatabasePath and follows its reloads.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnCreate()
        {
            // A null or empty path leaves Database null and subscribes to nothing.
            if (!String.IsNullOrEmpty(this.databasePath))
            {
                Database = Database.Load(this.databasePath);
                // From here on, each TablesLoaded event repeats the refresh pair below through
                // database_TablesLoaded.
                Database.TablesLoaded += database_TablesLoaded;
                RefreshTable();
                OnTableRefreshed();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnDestroy()
        {
            if (Database != null)
            {
                // Unsubscribing keeps later reloads of the database from refreshing a destroyed
                // component.
                Database.TablesLoaded -= database_TablesLoaded;
            }
        }

        [PassCheckSum, TemplateIgnore(true)]
        public System.Collections.Generic.Dictionary<System.String, System.String> Table_Values
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Each read builds a new dictionary that maps every table name to itself. It is
                // empty when no database is loaded. PropertyTableComponent names this property in
                // the Choice attribute of its Table.
                var values = new System.Collections.Generic.Dictionary<System.String, System.String>();
                if (Database != null)
                {
                    foreach (System.String name in Database.Tables.Keys)
                    {
                        values[name] = name;
                    }
                }
                return values;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void RefreshTable()
        {
            // Typed views of the old tables no longer hold.
            tableCache = new System.Collections.Generic.Dictionary<System.String, Ixtarex.Engine.TableLoader.TableBase>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void OnTableRefreshed()
        {
        }
        private static System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, System.Int32> __FastAccessMap;

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Ixtarex.Aspects.IFastAccess.SetFastValue(Int32 token, Int32 level, System.Object value)
        {
            base.SetFastValue(token, level, value);
        }
    }
}
