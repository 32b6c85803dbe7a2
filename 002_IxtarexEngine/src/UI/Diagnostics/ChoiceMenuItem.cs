using System;
using System.Reflection;

using Ixtarex.Engine.Math;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Geom;

namespace Ixtarex.Engine.UI.Diagnostics
{
    /// <summary>
    /// Choice entry over a property. The labels shown and the values assigned are kept in separate
    /// names and values arrays.
    /// </summary>
    public class ChoiceMenuItem : MenuItem
    {
        private PropertyInfo propertyInfo;
        private object defaultValue;
        private object previousValue;
        private string[] names;
        private object[] values;

        /// <summary>
        /// Overrides MenuItem.Load. The stored value arrives as a plain object.
        /// </summary>
        public override void Load(object value)
        {
        }

        private void ComboBox_RemovedFromStage(object sender, EventArgs e)
        {
        }

        private void ComboBox_ValueChanged(object sender, EventArgs e)
        {
        }
    }
}
