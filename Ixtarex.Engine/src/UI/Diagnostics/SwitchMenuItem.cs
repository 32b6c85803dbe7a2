/*
 * Binds a static bool property to a switch in the debug menu. The constructor reads the property's
 * value, or takes false when it has no getter. Each switch that CreateControl makes starts from
 * the last known value, writes every change back to the property, and drops its handlers when it
 * leaves the stage. Load applies a saved value through the same field and property.
 */
using System;
using System.Reflection;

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

        public SwitchMenuItem(PropertyInfo propertyInfo, string category)
            : base(propertyInfo, category)
        {
            this.propertyInfo = propertyInfo;
            // A property with no getter starts as false, and the && then skips the GetValue call.
            defaultValue = propertyInfo.CanRead && (bool)propertyInfo.GetValue(null);
            previousValue = defaultValue;
        }

        /// <summary>
        /// A switch showing the value; turning it sets the property.
        /// </summary>
        public override Control CreateControl()
        {
            MySwitch control = new MySwitch();
            // The switch starts from previousValue rather than defaultValue, so a switch made
            // again shows the value last set by Load or by an earlier switch.
            control.Checked = previousValue;
            control.CheckedChanged += Switch_CheckedChanged;
            control.RemovedFromStage += Switch_RemovedFromStage;
            return control;
        }

        /// <summary>
        /// Overrides MenuItem.Load, where the value arrives as object.
        /// </summary>
        public override void Load(object value)
        {
            previousValue = (bool)ReflectionDebugMenuData.ConvertValue(value, typeof(bool));
            propertyInfo.SetValue(null, previousValue);
        }

        private void Switch_RemovedFromStage(object sender, EventArgs e)
        {
            MySwitch control = (MySwitch)sender;
            control.CheckedChanged -= Switch_CheckedChanged;
            control.RemovedFromStage -= Switch_RemovedFromStage;
        }

        private void Switch_CheckedChanged(object sender, EventArgs e)
        {
            previousValue = ((MySwitch)sender).Checked;
            propertyInfo.SetValue(null, previousValue);
        }
    }
}
