using System.Reflection;

using Ixtarex.Engine.Math;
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

        private void Button_TouchEnd(object sender, TouchEventArgs touchEvent)
        {
        }

        public override void Load(object value)
        {
        }
    }
}
