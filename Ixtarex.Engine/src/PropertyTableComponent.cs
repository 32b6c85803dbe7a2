/*
 * Fills the owning game object's property values from one row of a named table in the database
 * that TableComponent loads. OnStart and each database reload go through RefreshTable.
 * RefreshTable resolves the table by the name set through Table and picks the first row whose
 * first cell equals the game object's name. ApplyPropertiesFromRow then pairs that row's cells
 * with the table's properties and writes the text of each cell into the matching game object
 * property's ValueString.
 */
using Ixtarex.Templates;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Ixtarex.Engine;
using Ixtarex.Util;
namespace Ixtarex.Engine
{
    [Component("Property Table", destroyOnReset: true)]
    public  class PropertyTableComponent : TableComponent, Ixtarex.Aspects.IFastAccess
    {
        /// <summary>
        /// This is the table resolved by the last RefreshTable. It is null when there is no
        /// database, no name, or no table of that name.
        /// </summary>
        protected Database.Table table;

		private System.String tableName;

        [Choice("Table_Values")]
        public System.String Table
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.tableName = value;
            }
        }

        /// <summary>
        /// The owning object takes the values of the table's row whose first cell is its name.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnStart()
        {
            RefreshTable();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void RefreshTable()
        {
            // The base call replaces the typed table cache with an empty one before the table is
            // looked up again.
            base.RefreshTable();
            // The table is cleared first so that one which vanished on reload is not kept from
            // before.
            table = null;
            if (Database != null && tableName != null)
            {
                Database.Tables.TryGetValue(tableName, out table);
            }
            if (table != null)
            {
                // Null and empty rows are skipped by the filter. When no row matches,
                // FirstOrDefault gives null, which ApplyPropertiesFromRow ignores.
                ApplyPropertiesFromRow(table.Rows.FirstOrDefault(row => row != null && row.Length > 0 && Equals(row[0], GameObject.Name)));
            }
        }

        public event Database.Table.PropertyApplied OnPropertyApplied;

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void ApplyPropertiesFromRow(System.Object[] row)
        {
            if (table != null && row != null)
            {
                // This offset into the game object's properties only moves forward and is not
                // reset for each cell.
                int cur_propOffset = 0;
                int row_Length = row.Length;

                for (int i = 0; i < row_Length; i++)
                {
                    // Cells line up with properties from the right. With 4 cells and 3 properties,
                    // cell 0 gives -1 and is skipped, and cells 1 to 3 map to properties 0 to 2.
                    // Extra leading cells, such as the name cell, therefore fall away.
                    int prop_Index = i - row_Length + table.Properties.Count;
                    if (prop_Index < 0 || prop_Index >= table.Properties.Count)
                        continue;

                    // Because the offset is shared across cells, table properties must come in the
                    // same order as the game object's. A table property with no match runs the
                    // offset to the end, and no later cell is applied.
                    while (cur_propOffset < gameObject.properties.Count)
                    {
                        if (table.Properties[prop_Index].name == gameObject.properties[cur_propOffset].Name)
                        {
                            // A cell is a number or a text, as the file gave it: its text is the value.
                            gameObject.properties[cur_propOffset].ValueString = Convert.ToString(row[i], System.Globalization.CultureInfo.InvariantCulture);
                            break;
                        }
                        cur_propOffset++;
                    }
                }
            }
        }
        private static System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, System.Int32> __FastAccessMap;

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Ixtarex.Aspects.IFastAccess.SetFastValue(Int32 token, Int32 level, System.Object value)
        {
            base.SetFastValue(token, level, value);
        }
    }
}
