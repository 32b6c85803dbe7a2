/*
 * Shows a static enum property as a combo box of the enum's names and writes the chosen value back
 * to the property. previousValue holds the last value written, whether by the combo box or by Load
 * from saved values, and picks the preselected row of each new combo box.
 */
using System;
using System.Reflection;

using System.Collections.Generic;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Geom;

namespace Ixtarex.Engine.UI.Diagnostics
{
    public class ChoiceMenuItem : MenuItem
    {
        private PropertyInfo propertyInfo;
        private object defaultValue;
        private object previousValue;
        private string[] names;
        /// <summary>
        /// Enum values, index for index with names, so a combo box row maps straight to a value.
        /// </summary>
        private object[] values;

        public ChoiceMenuItem(PropertyInfo propertyInfo, string category)
            : base(propertyInfo, category)
        {
            this.propertyInfo = propertyInfo;
            values = ReflectionDebugMenuData.EnumValues(propertyInfo.PropertyType, out names);
            // A write-only property starts on the enum's first value.
            defaultValue = propertyInfo.CanRead ? propertyInfo.GetValue(null) : values[0];
            previousValue = defaultValue;
        }

        /// <summary>
        /// A combo box listing the names, from the value's; the one chosen sets the property.
        /// </summary>
        public override Control CreateControl()
        {
            MyComboBox comboBox = new MyComboBox();
            comboBox.Label = Label;
            // IndexOf gives -1 for a value not among the enum's, which is clamped to the first
            // row. This is set before Items because the Items setter shows the list from the
            // selected index.
            comboBox.SelectedIndex = System.Math.Max(0, Array.IndexOf(values, previousValue));
            comboBox.Items = new List<string>(names);
            comboBox.ValueChanged += ComboBox_ValueChanged;
            comboBox.RemovedFromStage += ComboBox_RemovedFromStage;
            return comboBox;
        }

        public override void Load(object value)
        {
            // A saved value may be the enum's name or its number; ConvertValue accepts either.
            previousValue = ReflectionDebugMenuData.ConvertValue(value, propertyInfo.PropertyType);
            propertyInfo.SetValue(null, previousValue);
        }

        private void ComboBox_RemovedFromStage(object sender, EventArgs e)
        {
            MyComboBox comboBox = (MyComboBox)sender;
            comboBox.ValueChanged -= ComboBox_ValueChanged;
            comboBox.RemovedFromStage -= ComboBox_RemovedFromStage;
        }

        private void ComboBox_ValueChanged(object sender, EventArgs e)
        {
            // The combo box's index picks the value from the same position in values.
            previousValue = values[((MyComboBox)sender).SelectedIndex];
            propertyInfo.SetValue(null, previousValue);
        }
    }
}
