using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtarex.Sequences
{
    /// <summary>
    /// The settings of a block (its property values by name), to be handed to a block rebuilt
    /// from it.
    /// </summary>
    public class CloneableHandler
    {
        Dictionary<string, object> values = new Dictionary<string, object>();

        public CloneableHandler(Block block)
        {
            foreach (SequenceProperty property in block.PropertiesList)
                values[property.Name] = property.Value;
        }

        CloneableHandler(Dictionary<string, object> values)
        {
            this.values = values;
        }

        /// <summary>
        /// A copy whose values are copies too, where they can be copied.
        /// </summary>
        public object DeepClone()
        {
            return new CloneableHandler(values.ToDictionary(v => v.Key, v => v.Value is ICloneable ? ((ICloneable)v.Value).Clone() : v.Value));
        }
    }
}
