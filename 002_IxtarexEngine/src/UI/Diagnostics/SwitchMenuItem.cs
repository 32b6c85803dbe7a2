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
    /// Two-state entry. Its default and previous values are stored as bool.
    /// </summary>
    public class SwitchMenuItem : MenuItem
    {
        private PropertyInfo propertyInfo;
        private bool defaultValue;
        private bool previousValue;

        /// <summary>
        /// Overrides MenuItem.Load, where the value arrives as object.
        /// </summary>
        public override void Load(object value)
        {
        }

        private void Switch_RemovedFromStage(object sender, EventArgs e)
        {
        }

        private void Switch_CheckedChanged(object sender, EventArgs e)
        {
        }
    }
}
