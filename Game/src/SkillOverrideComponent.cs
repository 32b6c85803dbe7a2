/*
 * Declares a table-based skill component with three table names chosen from "Table_Values" and a
 * co-op flag, each exposed as a write-only property with its own private field.
 * ApplySkillOverrides takes a sequence of SkillOverride records, each naming a component, a
 * variable and a new value.
 */
namespace Game
{
    #region Using Statements
    
    using Ixtarex.Collections;
    using Ixtarex.Logs;
    using System.Collections.Generic;
    using System.IO;
    using Ixtarex.Engine;
    using Ixtarex;
    using Ixtarex.OnlinePlatform;
    using Ixtarex.Util;
    using Ixtarex.Aspects;
    using Ixtarex.DeltaDNA;
    
    #endregion
    
    internal class SkillOverrideComponent : TableComponent, IFastAccess
    {
        /// <summary>
        /// Write-only, like the other two table properties and the co-op flag. The value can be
        /// set, for example from the editor, but no getter reads it back.
        /// </summary>
        [Choice("Table_Values")]
        public string PVEPlayerAllySkillOverrideTable
        {
            set
            {
            }
        }
        
        [Choice("Table_Values")]
        public string PVEEnemySkillOverrideTable
        {
            set
            {
            }
        }
        
        [Choice("Table_Values")]
        public string PVPSkillOverrideTable
        {
            set
            {
            }
        }
        
        public bool UseSpecialOverrideTableInCOOP
        {
            set
            {
            }
        }
        
        private string pvePlayerAllySkillOverrideTable;
        private string pveEnemySkillOverrideTable;
        private string pvpSkillOverrideTable;
        private bool useSpecialOverrideTableInCoop;
        /// <summary>
        /// A reference to the skill component, kept in this private field.
        /// </summary>
        private SkillComponent skill;
        
        protected override void OnCreate()
        {
        }
        
        public override void OnStart()
        {
        }
        
        /// <summary>
        /// Accepts any enumerable, including an empty one.
        /// </summary>
        public void ApplySkillOverrides(IEnumerable<SkillOverrideComponent.SkillOverride> skillOverrides)
        {
        }
        
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
        
        private static Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;
        
        /// <summary>
        /// Value is typed as object, so one record type can carry an override of any type.
        /// </summary>
        public class SkillOverride
        {
            private string component;
            private string variable;
            private object value;
            
            public string Component
            {
                set
                {
                }
            }
            
            public string Variable
            {
                set
                {
                }
            }
            
            public object Value
            {
                set
                {
                }
            }
            
            /// <summary>
            /// Get-only auto-property: it can be set only by an initializer or constructor of
            /// SkillOverride, so outside code can read it but never change it.
            /// </summary>
            public string Path
            {
                get;
            }
        }
    }
}
