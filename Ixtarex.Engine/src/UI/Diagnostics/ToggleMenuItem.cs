/*
 * Binds a static enum property to a button that cycles through the enum's values. names and values
 * come from the enum in the same order, so selectedIndex indexes both arrays. Each release on the
 * button moves to the next value, wrapping to the first. Select writes that value to the property
 * and relabels the last button created. Load also goes through Select, and ignores a saved value
 * that is not among the enum's values.
 */
using System;
using System.Reflection;

using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;

namespace Ixtarex.Engine.UI.Diagnostics
{
    /// <summary>
    /// Holds names and values arrays like ChoiceMenuItem, and also a selectedIndex. Changes come in
    /// through a button's touch-end event.
    /// </summary>
    public class ToggleMenuItem : MenuItem
    {
        private PropertyInfo propertyInfo;
        private Control control;
        private object defaultValue;
        private object previousValue;
        private string[] names;
        private object[] values;
        private int selectedIndex;

        public ToggleMenuItem(PropertyInfo propertyInfo, string category)
            : base(propertyInfo, category)
        {
            this.propertyInfo = propertyInfo;
            values = ReflectionDebugMenuData.EnumValues(propertyInfo.PropertyType, out names);
            defaultValue = propertyInfo.CanRead ? propertyInfo.GetValue(null) : values[0];
            previousValue = defaultValue;
            // A current value that is not among the enum's values gives -1 from IndexOf, so Max
            // falls back to index 0.
            selectedIndex = System.Math.Max(0, Array.IndexOf(values, defaultValue));
        }

        /// <summary>
        /// A button showing the value's name; each release on it goes to the next value.
        /// </summary>
        public override Control CreateControl()
        {
            Button button = new Button();
            button.Label = names[selectedIndex];
            button.TouchEnd += Button_TouchEnd;
            control = button;
            return button;
        }

        private void Button_TouchEnd(object sender, TouchEventArgs touchEvent)
        {
            // With two values, index 1 becomes (1 + 1) % 2 = 0, wrapping back to the first.
            Select((selectedIndex + 1) % values.Length);
        }

        public override void Load(object value)
        {
            int index = Array.IndexOf(values, ReflectionDebugMenuData.ConvertValue(value, propertyInfo.PropertyType));
            if (index >= 0)
            {
                Select(index);
            }
        }

        private void Select(int index)
        {
            selectedIndex = index;
            previousValue = values[index];
            propertyInfo.SetValue(null, previousValue);
            Button button = control as Button;
            if (button != null)
            {
                button.Label = names[index];
            }
        }
    }
}
