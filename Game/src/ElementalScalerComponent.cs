/*
 * A table-driven component that groups elemental combat modifiers: glancing rates and damage
 * reductions, a crit bonus for elemental advantage, a crush rate and damage bonus, and a
 * two-dimensional scaler grid. Each set sits in an ElementalRelationData held in a string-keyed
 * dictionary. The component overrides TableComponent's OnCreate and OnTableRefreshed, and its
 * table is picked through TableName. The element advantage and weakness arrays are static, so all
 * instances share them, and the static constructor runs once before the type is first used.
 */
using Ixtarex.Engine;
using System;
using System.Collections.Generic;
using Game.Components;
using Ixtarex.Collections;
using Ixtarex.Logs;
using Ixtarex.Util;

using Ixtarex.Aspects;





namespace Game
{
    [Component("Gameplay/Elemental Scaler")]
    class ElementalScalerComponent : TableComponent, IFastAccess
    {
        private string tableName;
        /// <summary>
        /// Static, so a change made through one instance is seen by every other instance.
        /// </summary>
        private static Element[] advantageOver;
        private static Element[] weaknessFrom;
        private bool useNewElementalRelationshipsInAdventureMode;
        /// <summary>
        /// The setters are private, so only code inside the struct can change these values; a
        /// default instance, such as a fresh field in ElementalRelationData, reads 0 for every rate
        /// and reduction.
        /// </summary>
        public struct GlancingData
        {
            float glancingRateForGlancingBuff;
            float glancingRateForElementalWeakness;
            float glancingDamageReduction;
            float glancingElementalWeaknessDamageReduction;
            public float GlancingRateForGlancingBuff
            {
                get { return glancingRateForGlancingBuff; }
                [NoInlining]
                private set
                {
                    glancingRateForGlancingBuff = value;
                }
            }
            public float GlancingRateForElementalWeakness
            {
                get { return glancingRateForElementalWeakness; }
                [NoInlining]
                private set
                {
                    glancingRateForElementalWeakness = value;
                }
            }
            public float GlancingDamageReduction
            {
                get { return glancingDamageReduction; }
                [NoInlining]
                private set
                {
                    glancingDamageReduction = value;
                }
            }
            public float GlancingElementalWeaknessDamageReduction
            {
                get { return glancingElementalWeaknessDamageReduction; }
                [NoInlining]
                private set
                {
                    glancingElementalWeaknessDamageReduction = value;
                }
            }
            
        }
        /// <summary>
        /// Same pattern as GlancingData with a single value, which reads 0 in a default instance.
        /// </summary>
        public struct CritData
        {
            float critRateBonusForElementalAdvantage;
            public float CritRateBonusForElementalAdvantage
            {
                get { return critRateBonusForElementalAdvantage; }
                [NoInlining]
                private set
                {
                    critRateBonusForElementalAdvantage = value;
                }
            }
        }
        /// <summary>
        /// Two values with private setters, both 0 in a default instance.
        /// </summary>
        public struct CrushData
        {
            float crushRateForElementalAdvantage;
            float crushDamageBonus;
            public float CrushRateForElementalAdvantage
            {
                get { return crushRateForElementalAdvantage; }
                [NoInlining]
                private set
                {
                    crushRateForElementalAdvantage = value;
                }
            }
            public float CrushDamageBonus
            {
                get { return crushDamageBonus; }
                [NoInlining]
                private set
                {
                    crushDamageBonus = value;
                }
            }


        }
        [Choice("Table_Values")]
        public string TableName
        {
            [NoInlining]
            set
            {
            }
        }
        public bool UseNewElementalRelationshipsInAdventureMode
        {
            [NoInlining]
            set
            {
            }
        }
        /// <summary>
        /// A get-only auto-property, which the language lets only a constructor or initializer of
        /// this class assign; it reads false until then.
        /// </summary>
        public bool UseNewElementalRelationships { [NoInlining] get; }

        [NoInlining]
        public ElementalScalerComponent() { }
        [NoInlining]
        protected override void OnCreate()
        {
        }
        /// <summary>
        /// Keyed by string; each entry bundles the three modifier groups and a scaler grid under
        /// one key.
        /// </summary>
        Dictionary<string, ElementalRelationData> elementalRelationData;
        private GameplayComponent gameplay;
        private class ElementalRelationData
        {

            public GlancingData Glancing;
            public CritData Crit;
            public CrushData Crush;
            /// <summary>
            /// A rectangular two-dimensional array, null in a new ElementalRelationData until
            /// something assigns it.
            /// </summary>
            public float[,] AttackerDefenderElementalScaler;
            [NoInlining]
            public ElementalRelationData()
            {

            }
        }
        [NoInlining]
        protected override void OnTableRefreshed()
        {
        }
        /// <summary>
        /// Runs once per type, before the first instance is made or any static member is touched.
        /// </summary>
        [NoInlining]
        static ElementalScalerComponent()
        {

        }
        #region IFastAccess implementation
        [NoInlining]
        void IFastAccess.SetFastValue (int token, int level, object value)
        {
        }
        #endregion
        static Dictionary<FastTokenKey , int> __FastAccessMap;
    }
}
