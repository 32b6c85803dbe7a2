using Ixtarex.Engine;
using System;
using System.Collections.Generic;
using Game.Components;
using Ixtarex.Collections;
using Ixtarex.Logs;
using Ixtarex.Util;
using Logger = Ixtarex.Logs.Console;
using Aide = Core.Game.Aide;
using static Core.Game.Aide;

using Ixtarex.Aspects;


using TokenKey = Ixtarex.Collections.ArraySortedOutDated<int, Ixtarex.Engine.Token2<Ixtarex.Engine.Token, Ixtarex.Engine.TokenGroup>, Ixtarex.Engine.TokenGroup>.Key;
using TokenValue = Ixtarex.Engine.Token2<Ixtarex.Engine.Token, Ixtarex.Engine.TokenGroup>;


using XPath = Ixtarex.XPath.XPath;
using EvaluationContext = Ixtarex.XPath.EvaluationContext;
using BaseIterator = Ixtarex.XPath.BaseIterator;
using Iterator = Ixtarex.XPath.Iterator;
using Value = Ixtarex.XPath.Value;
using ExecutionContext = Ixtarex.XPath.ExecutionContext;
using CompiledFunction = Ixtarex.XPath.CompiledFunction;

namespace Game
{
    /// <summary>
    /// Reads the user table named by TableName and keeps per-relation glancing, crit and crush data
    /// plus an attacker-versus-defender scaler.
    /// </summary>
    [Component("Gameplay/Elemental Scaler")]
    class ElementalScalerComponent : UserTableComponent, IFastAccess
    {
        private string tableName;
        /// <summary>
        /// Static, so these element arrays are shared by every scaler whatever table it reads. The
        /// static constructor runs once before first use of the type.
        /// </summary>
        private static Element[] advantageOver;
        private static Element[] weaknessFrom;
        private bool useNewElementalRelationshipsInAdventureMode;
        /// <summary>
        /// Value type with private setters. Copies are independent, and values are set only from
        /// inside the struct.
        /// </summary>
        public struct GlancingData
        {
            float glancingRateForGlancingBuff;
            float glancingRateForElementalWeakness;
            float glancingDamageReduction;
            float glancingElementalWeaknessDamageReduction;
            /// <summary>
            /// Two rates and two damage reductions, one of each for the glancing buff and for
            /// elemental weakness.
            /// </summary>
            public float GlancingRateForGlancingBuff
            {
                [NoInlining]
                private set
                {
                }
            }
            public float GlancingRateForElementalWeakness
            {
                [NoInlining]
                private set
                {
                }
            }
            public float GlancingDamageReduction
            {
                [NoInlining]
                private set
                {
                }
            }
            public float GlancingElementalWeaknessDamageReduction
            {

                [NoInlining]
                private set
                {
                }
            }
            
        }
        public struct CritData
        {
            float critRateBonusForElementalAdvantage;
            public float CritRateBonusForElementalAdvantage
            {
                [NoInlining]
                private set
                {
                }
            }
        }
        public struct CrushData
        {
            float crushRateForElementalAdvantage;
            float crushDamageBonus;
            public float CrushRateForElementalAdvantage
            {
                [NoInlining]
                private set
                {
                }
            }
            public float CrushDamageBonus
            {
                [NoInlining]
                private set
                {
                }
            }


        }
        /// <summary>
        /// Choice limits the name to entries of the Table_Values list.
        /// </summary>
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
        /// Get-only auto property, so it can be assigned only in a constructor or initializer.
        /// </summary>
        public bool UseNewElementalRelationships { [NoInlining] get; }

        [NoInlining]
        public ElementalScalerComponent() { }
        [NoInlining]
        protected override void OnCreate()
        {
        }
        /// <summary>
        /// Keyed by string. Reading a missing key through the indexer throws KeyNotFoundException.
        /// </summary>
        Dictionary<string, ElementalRelationData> elementalRelationData;
        private GameplayComponent gameplay;
        private class ElementalRelationData
        {

            /// <summary>
            /// Struct fields: reading Glancing, Crit or Crush returns a copy, so changes to the
            /// copy do not reach the stored data.
            /// </summary>
            public GlancingData Glancing;
            public CritData Crit;
            public CrushData Crush;
            /// <summary>
            /// Rectangular array, so every attacker row has the same number of defender columns.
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
