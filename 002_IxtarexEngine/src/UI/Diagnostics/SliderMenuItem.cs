using System;
using System.Reflection;

using Ixtarex.Engine.Math;
using Ixtarex.Engine.UI.Controls;

namespace Ixtarex.Engine.UI.Diagnostics
{
    /// <summary>
    /// Slider entry over a property. Range and step are kept as floats in minValue, maxValue and
    /// interval.
    /// </summary>
    public class SliderMenuItem : MenuItem
    {
        private PropertyInfo propertyInfo;

        /// <summary>
        /// Value and DefaultValue are public fields, so any caller can change them without going
        /// through Load.
        /// </summary>
        public float Value;
        public float DefaultValue;
        private float minValue;
        private float maxValue;
        private float interval;

        public MySlider Slider;

        private float prevValue;
        private DateTime lastEventTime;

        private void SliderTouchTapHandler(object sender, Flash.Display.TouchEventArgs touchEvent)
        {
        }

        public override void Load(object value)
        {
        }

        /// <summary>
        /// The handler receives both the new value and the previous one.
        /// </summary>
        private void Slider_Changed(object sender, float newValue, float prevValue)
        {
        }
    }
}
