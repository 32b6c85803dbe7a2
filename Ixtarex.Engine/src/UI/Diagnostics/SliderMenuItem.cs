using System;
using System.Reflection;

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

        public SliderMenuItem(PropertyInfo propertyInfo, string category)
            : base(propertyInfo, category)
        {
            this.propertyInfo = propertyInfo;
            DebugRangeAttribute range = propertyInfo.GetCustomAttribute<DebugRangeAttribute>();
            minValue = range.MinValue;
            maxValue = range.MaxValue;
            interval = range.Interval;
            // Without a default of its own, the range's start is the default.
            DefaultValue = range.DefaultValue == int.MinValue ? minValue : range.DefaultValue;
            Value = propertyInfo.CanRead ? Convert.ToSingle(propertyInfo.GetValue(null)) : DefaultValue;
            prevValue = Value;
        }

        /// <summary>
        /// A slider over the range; moving it sets the property, on a step of the interval. A tap
        /// on it gives back the default.
        /// </summary>
        public override Control CreateControl()
        {
            Slider = new MySlider();
            Slider.Change += Slider_Changed;
            Slider.TouchTap += SliderTouchTapHandler;
            return Slider;
        }

        private void SliderTouchTapHandler(object sender, Flash.Display.TouchEventArgs touchEvent)
        {
            SetValue(DefaultValue);
        }

        public override void Load(object value)
        {
            SetValue(Convert.ToSingle(value));
        }

        /// <summary>
        /// The handler receives both the new value and the previous one.
        /// </summary>
        private void Slider_Changed(object sender, float newValue, float prevValue)
        {
            lastEventTime = DateTime.Now;
            SetValue(minValue + (maxValue - minValue) * newValue);
        }

        /// <summary>
        /// The value, on a step of the interval from the range's start and within the range, goes
        /// to the property.
        /// </summary>
        private void SetValue(float value)
        {
            if (interval > 0)
            {
                value = minValue + (float)System.Math.Round((value - minValue) / interval) * interval;
            }
            prevValue = Value;
            Value = System.Math.Min(System.Math.Max(value, minValue), maxValue);
            propertyInfo.SetValue(null, Convert.ChangeType(Value, propertyInfo.PropertyType));
        }
    }
}
