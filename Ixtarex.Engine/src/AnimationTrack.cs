/*
 * Binds one named property of the animated component to a curve, and writes the curve's sample to
 * that property after scaling it into a min–max range. Update resolves the name lazily through
 * ParsePropertyName whenever the name is new or has changed. It then evaluates the curve with the
 * step it is given. AddAutoKey writes the same way but reuses whatever Update last resolved.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
    public class AnimationTrack
    {
        #region Properties

        private Curve curve;

        public string PropertyName { private get; set; }

        public bool Loop { internal get; set; }

        public Curve Curve { internal get { return curve; } set { curve = value; } }

        /// <summary>
        /// Output range: Min is written for a curve sample of 0 and Max for a sample of 1.
        /// </summary>
        public Range<float> Values { private get; set; }

        private IEnumerable<PropertyReference> properties;
        /// <summary>
        /// Name used in the last resolution, compared against PropertyName to detect changes.
        /// </summary>
        private string propertyName;
        /// <summary>
        /// Starts true so the first Update resolves the property. Later PropertyName changes are
        /// re-read when they differ from the last resolved name.
        /// </summary>
        private bool dirty = true;

        #endregion

        #region Methods

        public void Update(AnimationComponent component, Time time)
        {
            if (dirty || propertyName != PropertyName)
            {
                ParsePropertyName(component);

                dirty = false;
            }

            // This is null when the name is empty or nothing was resolved, and then nothing is
            // written.
            if (properties != null)
            {
                try
                {
                    // The curve moves on by the delta passed in, and its value scales into Values.
                    // Example: Min 10, Max 15 and sample 0.4 give 12.
                    var frameValue = curve.GetValue((float)time.DeltaTime, Loop);
                    // Every resolved property receives the same scaled value, set on its root
                    // instance.
                    foreach (var property in properties)
                    {
                        property.SetValue(
                            property.Root.Instance,
                            Values.Min + ((Values.Max - Values.Min) * frameValue));
                    }
                }
                catch (InvalidOperationException)
                {
                    // ignore, wrong property type
                }
            }
        }

        private void ParsePropertyName(AnimationComponent component)
        {
            propertyName = PropertyName;
            // Cleared first, so an empty or null name leaves the track writing nothing.
            properties = null;
            if (!string.IsNullOrEmpty(propertyName))
            {

                var splitted = propertyName.Split('.');

                // Only a single-segment name is accepted: "Pos.X" splits into two parts and
                // throws, and the exception leaves through Update.
                if (splitted.Length >= 2)
                {
                    throw new NotSupportedException("Cannot nest properties for animations anymore, to allow proper Clone when cloning Animation");
                }
                else
                {
                    properties = PropertyReference.ResolveProperty(component, splitted);
                }
            }
        }

        public void AddAutoKey(AnimationComponent component, Time time)
        {
            // This does not resolve the name itself, so it writes nothing until an Update has run.
            if (properties != null)
            {
                try
                {
                    var frameValue = curve.GetValue((float)time.DeltaTime, Loop);
                    foreach (var property in properties)
                    {
                        property.SetValue(
                            property.Root.Instance,
                            Values.Min + ((Values.Max - Values.Min) * frameValue));
                    }
                }
                catch (InvalidOperationException)
                {
                    // ignore, wrong property type
                }
            }
        }

        #endregion
    }
}
