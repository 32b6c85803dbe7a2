using Ixtarex.Templates;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Ixtarex.Engine;
using Ixtarex.Util;
namespace Ixtarex.Engine
{
    /// <summary>
    /// Table component that copies the values of one table row onto matching properties of the
    /// owning object.
    /// </summary>
    [Component("Property Table", destroyOnReset: true)]
    public  class PropertyTableComponent : TableComponent, Ixtarex.Aspects.IFastAccess
    {
        protected Database.Table table;

		private System.String tableName;

        /// <summary>
        /// The selectable values come from Table_Values on the base class.
        /// </summary>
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
            // Base refresh runs before anything the subclass adds.
            base.RefreshTable();
            table = null;
            if (Database != null && tableName != null)
            {
                Database.Tables.TryGetValue(tableName, out table);
            }
            if (table != null)
            {
                ApplyPropertiesFromRow(table.Rows.FirstOrDefault(row => row != null && row.Length > 0 && Equals(row[0], GameObject.Name)));
            }
        }

        public event Database.Table.PropertyApplied OnPropertyApplied;

        /// <summary>
        /// Does nothing when table or row is null. Each component of the owning object takes the
        /// row's values in the table's property columns (see Database.Table.ApplyRowToComponentProperties).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void ApplyPropertiesFromRow(System.Object[] row)
        {
            if (table != null && row != null)
            {
                foreach (Component component in GameObject.Components)
                {
                    table.ApplyRowToComponentProperties(row, component, OnPropertyApplied);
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
