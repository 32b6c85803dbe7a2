/*
 * Attributes that mark static methods and properties for the debug menu and tune how each one
 * becomes an item.
 */
using System;

namespace Ixtarex.Engine.UI.Diagnostics
{
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property)]
    public class DebugAttribute : Attribute
    {
        public string Category
        {
            get;
            private set;
        }

        public DebugAttribute(string category)
        {
            Category = category;
        }
    }

    [AttributeUsage(AttributeTargets.Parameter)]
    public class DebugMethodParamAttribute : Attribute
    {
        /// <summary>
        /// The name of a static property on the method's declaring type whose array value supplies
        /// the parameter's choices; the first choice is the default.
        /// </summary>
        public string ChoicesPropertySource
        {
            get;
            private set;
        }

        public DebugMethodParamAttribute(string choicesPropertySource)
        {
            ChoicesPropertySource = choicesPropertySource;
        }
    }

    /// <summary>
    /// Marks a method whose call is followed by the menu data's DataChanged event.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class DebugMethodChangedDataAttribute : Attribute
    {
        public DebugMethodChangedDataAttribute()
        {
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class DebugRangeAttribute : Attribute
    {
        public float MinValue { get; private set; }
        public float MaxValue { get; private set; }
        public float Interval { get; private set; }
        public float DefaultValue { get; private set; }

        /// <summary>
        /// A defaultValue of int.MinValue means none was given, and the slider then defaults to
        /// minValue; an interval of 0 or less turns off snapping to steps.
        /// </summary>
        public DebugRangeAttribute(float minValue, float maxValue, float defaultValue = int.MinValue, float interval = 0.01f)
        {
            MinValue = minValue;
            MaxValue = maxValue;
            DefaultValue = defaultValue;
            Interval = interval;
        }
    }
}
