using System;
using System.Reflection;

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

        public ChoiceMenuItem(PropertyInfo propertyInfo, string category)
            : base(propertyInfo, category)
        {
            this.propertyInfo = propertyInfo;
            names = Enum.GetNames(propertyInfo.PropertyType);
            values = new object[names.Length];
            Enum.GetValues(propertyInfo.PropertyType).CopyTo(values, 0);
            defaultValue = propertyInfo.CanRead ? propertyInfo.GetValue(null) : values[0];
            previousValue = defaultValue;
        }

        /// <summary>
        /// A combo box of the values' names; choosing one sets the property.
        /// </summary>
        public override Control CreateControl()
        {
            MyComboBox comboBox = new MyComboBox();
            comboBox.Items = new System.Collections.Generic.List<string>(names);
            comboBox.SelectedIndex = System.Math.Max(0, Array.IndexOf(values, previousValue));
            comboBox.ValueChanged += ComboBox_ValueChanged;
            comboBox.RemovedFromStage += ComboBox_RemovedFromStage;
            return comboBox;
        }

        /// <summary>
        /// Overrides MenuItem.Load. The stored value arrives as a plain object.
        /// </summary>
        public override void Load(object value)
        {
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
            previousValue = values[((MyComboBox)sender).SelectedIndex];
            propertyInfo.SetValue(null, previousValue);
        }
    }
}
