/*
 * Holds a skill effect's settings for random checks: a probability and a minimum and maximum
 * value. Each setting is write-only and is filled by token through the fast access setter.
 */
using System;
using System.Collections.Generic;

using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Util;

namespace Game
{
    /// <summary>
    /// Component used to run random checks.
    /// </summary>
    [Scriptable, Component("Skills/Random", false)]
    class SkillRandomComponent : SkillEffectComponent, IFastAccess
    {
        public float Probability { set { probability = value; } }
        float probability;
        public float MinValue { set { minValue = value; } }
        float minValue;
        public float MaxValue { set { maxValue = value; } }
        float maxValue;
        static Dictionary<FastTokenKey, int> __FastAccessMap = new Dictionary<FastTokenKey, int>
        {
        };

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            // Each known token writes one setting through its property by unboxing the value. An
            // unlisted token leaves every setting unchanged. A value boxed as any type other than
            // float, even a double, throws an InvalidCastException.
            switch (token)
            {
                case 163590346:
                {
                    Probability = (float)value;
                    break;
                }
                case 1787166234:
                {
                    MinValue = (float)value;
                    break;
                }
                case 1131660984:
                {
                    MaxValue = (float)value;
                    break;
                }
            }
        }
    }
}
