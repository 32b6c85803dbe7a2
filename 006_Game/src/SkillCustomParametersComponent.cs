namespace Game
{
    #region Using Statements
    
    using Ixtarex.Collections;
    using Ixtarex.Util;
    using Ixtarex.Logs;
    using System.Collections.Generic;
    using Ixtarex.Engine;
    using System;
    using Ixtarex;
    using Ixtarex.Aspects;
    using Game.Util;
    
    #endregion
    
    /// <summary>
    /// The editor lists this component under "Skills/Custom Parameters".
    /// </summary>
    [Component("Skills/Custom Parameters", false)]
    internal class SkillCustomParametersComponent : SkillEffectComponent, IPropertyProvider, IFastAccess
    {
        /// <summary>
        /// One key/value pair that a skill carries as a custom parameter. Both Key and Value are
        /// write-only here.
        /// </summary>
        public class CustomParameter
        {
            private string key;
            private string value;
            
            public string Key
            {
                set
                {
                }
            }
            
            public string Value
            {
                set
                {
                }
            }
        }
        
        /// <summary>
        /// The new modifier hides the inherited ManagedTypes. The nested CustomParameter type is
        /// listed next to this component.
        /// </summary>
        public static new readonly System.Type[] ManagedTypes = new System.Type[] {typeof(SkillCustomParametersComponent), typeof(SkillCustomParametersComponent.CustomParameter)};
        
        public event System.EventHandler PropertyProviderChanged;
        
        public List<SkillCustomParametersComponent.CustomParameter> Parameters
        {
            set
            {
            }
        }
        
        private List<SkillCustomParametersComponent.CustomParameter> parameters;
        
        /// <summary>
        /// This is an explicit implementation, so it is reachable only through an IPropertyProvider
        /// reference.
        /// </summary>
        void IPropertyProvider.SetPropertyValue(string name, object value)
        {
        }
        
        /// <summary>
        /// The map is static, so every instance shares it.
        /// </summary>
        private static Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;
        
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
