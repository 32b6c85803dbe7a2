using System.Collections.Generic;
using Ixtarex.Engine;

namespace Game.Data
{
    /// <summary>
    /// One row of a loaded table as its loader hands it on: its cells by column name, and the
    /// name of its table under "table".
    /// </summary>
    public class ElementInfos
    {
        public Dictionary<string, object> attributes;

        public ElementInfos(Database.Table table, object[] row)
        {
            this.attributes = new Dictionary<string, object>();
            for (int i = 0; i < table.Fields.Length && i < row.Length; ++i)
            {
                if (table.Fields[i] != null)
                    this.attributes[table.Fields[i]] = row[i];
            }
            this.attributes["table"] = table.Name;
        }
    }
}
