/*
 * Holds a skill's custom parameters as a list of key/value string pairs and exposes that list to
 * the engine's property system, where each key is a read-only string property. Every lookup in the
 * IPropertyProvider methods goes through FindParameter, so they all treat a null list as empty and
 * resolve duplicate keys the same way. Replacing the whole list through Parameters is the only
 * step that notifies listeners through PropertyProviderChanged.
 */
namespace Game
{
    #region Using Statements
    
    using Ixtarex.Collections;
    using Ixtarex.Util;
    using Ixtarex.Logs;
    using System.Collections.Generic;
    using System.Linq;
    using Ixtarex.Engine;
    using System;
    using Ixtarex;
    using Ixtarex.Aspects;
    using Game.Util;
    
    #endregion
    
    [Component("Skills/Custom Parameters", false)]
    internal class SkillCustomParametersComponent : SkillEffectComponent, IPropertyProvider, IFastAccess
    {
        /// <summary>
        /// One key/value pair that a skill carries as a custom parameter.
        /// </summary>
        public class CustomParameter
        {
            private string key;
            private string value;
            
            public string Key
            {
                get
                {
                    return key;
                }
                set
                {
                    key = value;
                }
            }
            
            public string Value
            {
                get
                {
                    return this.value;
                }
                set
                {
                    // The setter's implicit argument has the same name as the field, so this.value
                    // is required here; writing value = value would assign the argument to itself
                    // and leave the field unchanged.
                    this.value = value;
                }
            }

            /// <summary>
            /// The largest value the parameter takes (template-set); a scale marker's full size.
            /// </summary>
            public float MaximumValue { get; set; }
        }
        
        /// <summary>
        /// Declared with new, so this array hides the base class member of the same name rather
        /// than overriding it; it lists both this component and its nested parameter type.
        /// </summary>
        public static new readonly System.Type[] ManagedTypes = new System.Type[] {typeof(SkillCustomParametersComponent), typeof(SkillCustomParametersComponent.CustomParameter)};
        
        public event System.EventHandler PropertyProviderChanged;
        
        public List<SkillCustomParametersComponent.CustomParameter> Parameters
        {
            get
            {
                return parameters;
            }
            set
            {
                parameters = value;
                // Only assigning a whole new list raises the event. Adding to or removing from the
                // current list in place raises nothing, so listeners do not see those changes.
                PropertyProviderChanged?.Invoke(this, EventArgs.Empty);
            }
        }
        
        /// <summary>
        /// Null until Parameters is assigned; every reader below treats null as having no
        /// parameters.
        /// </summary>
        private List<SkillCustomParametersComponent.CustomParameter> parameters;
        
        void IPropertyProvider.SetPropertyValue(string name, object value)
        {
        }

        /// <summary>
        /// The parameters are the provided properties: one string property a key.
        /// </summary>
        IEnumerable<string> IPropertyProvider.GetPropertyNames()
        {
            // ToList returns a snapshot, so later edits to the list do not show in it; a key used
            // twice appears twice.
            return parameters == null ? new List<string>() : parameters.Select(parameter => parameter.Key).ToList();
        }

        bool IPropertyProvider.ProvidesAllUnknownProperties()
        {
            // Names that are not among the keys are reported as not provided.
            return false;
        }

        bool IPropertyProvider.HasProperty(string name)
        {
            return FindParameter(name) != null;
        }

        Type IPropertyProvider.GetPropertyType(string name)
        {
            // Every known key is typed as string whatever its contents; an unknown name gives
            // null.
            return FindParameter(name) != null ? typeof(string) : null;
        }

        object IPropertyProvider.GetPropertyValue(string name)
        {
            CustomParameter parameter = FindParameter(name);
            // A parameter whose Value is null returns the same result as a missing key.
            return parameter != null ? parameter.Value : null;
        }

        IEnumerable<Attribute> IPropertyProvider.GetPropertyAttributes(string name)
        {
            return new List<Attribute>();
        }

        private CustomParameter FindParameter(string name)
        {
            // Linear scan using string ==, which is ordinal and case-sensitive. With two entries
            // keyed "speed", the earlier one wins for every lookup.
            return parameters == null ? null : parameters.FirstOrDefault(parameter => parameter.Key == name);
        }
        
        private static Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;
        
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
