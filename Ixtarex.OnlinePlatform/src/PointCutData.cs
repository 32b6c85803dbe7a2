/*
 * Parses point-cut actions from JSON. Each action carries limits, groups of conditions, a type, an
 * id, a frequency, rewards, and popup and stats fields. A PointCutAction builds its PointCutLimit
 * and PointCutActionConditions children from nested arrays, and each PointCutActionConditions in
 * turn builds its PointCutCondition entries, so one constructor call on the action object parses
 * the whole tree. Each constructor that takes JSON calls Clear first and reads keys only
 * afterwards, so a null input produces an object in its cleared state. The parameterless
 * constructors skip Clear and leave plain type defaults.
 */
using Ixtarex.Collections;
using Ixtarex.Logs;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Ixtarex.OnlinePlatform
{
    /// <summary>
    /// One comparison held as three strings: a left-hand name, an operator and a right-hand value
    /// kept as text. Nothing in this class interprets or checks them.
    /// </summary>
    [ObfuscationUntouchable]
    public class PointCutCondition
    {
        public string LValueName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        public string Op
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        public string RValueStr
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PointCutCondition()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PointCutCondition(JToken jsonCondition)
        {
            // Because Clear runs first, a null token gives the same all-null result as Clear.
            Clear();
            if (jsonCondition != null)
            {
                LValueName = jsonCondition.GetAsOrDefault<string>("LValueName");
                Op = jsonCondition.GetAsOrDefault<string>("Op");
                RValueStr = jsonCondition.GetAsOrDefault<string>("RValueStr");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Clear()
        {
            LValueName = null;
            Op = null;
            RValueStr = null;
        }
    }

    [ObfuscationUntouchable]
    public class PointCutActionConditions
    {
        public List<PointCutCondition> Conditions
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        public string Name
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        public string AdsLocation
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PointCutActionConditions()
        { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PointCutActionConditions(JObject jsonPointCut)
        {
            Clear();
            if (jsonPointCut != null)
            {
                // The null-conditional leaves Conditions null, not empty, when there is no
                // "Conditions" array. Each element of the array is passed as it is to the
                // PointCutCondition constructor.
                Conditions = jsonPointCut.GetAsOrDefault<JArray>("Conditions")?.Select((condition) => new PointCutCondition(condition)).ToList<PointCutCondition>();
                // Name is read from the "Description" key, not from a "Name" key.
                Name = jsonPointCut.GetAsOrDefault<string>("Description");
                AdsLocation = jsonPointCut.GetAsOrDefault<string>("AdsLocation");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Clear()
        {
            Conditions = null;
            Name = null;
            AdsLocation = null;
        }
    }

    [ObfuscationUntouchable]
    public partial class PointCutAction
    {
        public List<PointCutLimit> Limits
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        public List<PointCutActionConditions> Conditions
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        public string FatigueGroup
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        public string PriorityGroup
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        public double Frequency
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        public string Type
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        public string Id
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        public IEnumerable<Reward> Items
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        public string Item
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        public int Quantity
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        public string PopupId
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        public int Priority
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        public string StatsName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        public bool Offline
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }
        public string Description
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }
        public string GiftImage
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        /// <summary>
        /// Leaves every property at its type default, so Priority is 0 here, not the -1 that Clear
        /// sets.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PointCutAction()
        { }

        /// <summary>
        /// Clear runs first, so Priority is -1 and Frequency is 0 only when the JSON object is
        /// null. When an object is given, Frequency falls back to the 1.0 passed below, and
        /// Priority is read with no default argument.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PointCutAction(JObject jsonPtCutAction)
        {
            Clear();
            if (jsonPtCutAction != null)
            {
                // Limits and Conditions are built with ToList, so they are parsed once, here. An
                // element that is not a JSON object reaches the child constructor as null through
                // the as cast and yields a child in its cleared state: Max 0 and a zero Interval,
                // or all-null conditions.
                Limits = jsonPtCutAction.GetAsOrDefault<JArray>("Limits")?.Select((jsonLimit) => new PointCutLimit(jsonLimit as JObject)).ToList<PointCutLimit>();
                FatigueGroup = jsonPtCutAction.GetAsOrDefault<string>("FatigueGroup");
                PriorityGroup = jsonPtCutAction.GetAsOrDefault<string>("PriorityGroup");
                Conditions = jsonPtCutAction.GetAsOrDefault<JArray>("Conditions")?.Select((jsonPointCut) => new PointCutActionConditions(jsonPointCut as JObject)).ToList<PointCutActionConditions>();
                this.Type = jsonPtCutAction.GetAsOrDefault<string>("Type");
                this.Id = jsonPtCutAction.GetAsOrDefault<string>("ID");
                this.Frequency = jsonPtCutAction.GetAsOrDefault<double>("Frequency", 1.0);

                this.Offline = jsonPtCutAction.GetAsOrDefault<bool>("Offline");

                // Item and Quantity are read only when Type equals "Item" exactly, an ordinal,
                // case-sensitive match. For any other type they keep their defaults, null and 0.
                if (this.Type == "Item")
                {
                    Items = null;
                    Item = jsonPtCutAction.GetAsOrDefault<string>("Item");
                    Quantity = jsonPtCutAction.GetAsOrDefault<int>("Quantity");
                }

                // Items is a deferred LINQ query over the "Rewards" array, not a list. Each
                // enumeration creates fresh Reward objects, so object references differ from one
                // pass to the next. A missing array leaves Items null.
                this.Items = jsonPtCutAction.GetAsOrDefault<JArray>("Rewards")?.AsJEnumerable().Select((jsonReward) => new Reward(jsonReward));
                this.PopupId = jsonPtCutAction.GetAsOrDefault<string>("PopupID");
                this.Priority = jsonPtCutAction.GetAsOrDefault<int>("Priority");
                this.StatsName = jsonPtCutAction.GetAsOrDefault<string>("StatsName");

                this.Description = jsonPtCutAction.GetAsOrDefault<string>("Description");
                this.GiftImage = jsonPtCutAction.GetAsOrDefault<string>("GiftImage");
            }
        }

        /// <summary>
        /// Sets the values an action has before parsing. Frequency 0 here differs from the 1.0
        /// fallback used when an object is parsed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Clear()
        {
            Limits = null;
            Conditions = null;
            FatigueGroup = null;
            PriorityGroup = null;
            Frequency = 0;
            Type = null;
            Id = null;
            Items = null;
            PopupId = null;
            Priority = -1;
            StatsName = null;
            GiftImage = null;
            Description = null;
            Offline = false;
        }
    }
}
