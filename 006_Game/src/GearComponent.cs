using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Templates;
using Math = System.Math;

namespace Game
{
    /// <summary>
    /// Sums gear main stats, sub-stats and set bonuses into one stat modifier for the character.
    /// </summary>
    [Ixtarex.Engine.Component("Character/Gear", false)]
    internal class GearComponent : Ixtarex.Engine.Component, IStatModifier, IFastAccess
    {
        private List<GearInstance> gear;

        /// <summary>
        /// The gear instances the stats were computed from (null before Init).
        /// </summary>
        public List<GearInstance> Gear => this.gear;
        private EventHandler _statModifierChanged;
        private GearDataComponent gearData;
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        public event EventHandler StatModifierChanged
        {
            add => this._statModifierChanged = (EventHandler)Delegate.Combine(this._statModifierChanged, value);
            remove => this._statModifierChanged = (EventHandler)Delegate.Remove(this._statModifierChanged, value);
        }

        private GearDataComponent GearData => this.gearData ?? (this.gearData = this.GetComponent<GearDataComponent>(false));

        protected override void OnCreate()
        {
            // Gear is loaded from the account only for cheat objects or objects that do not
            // monitor drop loot.
            if (this.IsCheats || !this.IsDropLootMonitor)
            {
                this.Init(this.GameObject.GetComponent<AccountComponent>(true).DropSystemData.Gear);
            }
        }

        public override void OnStop()
        {
            this.gear.DestroyList<GearInstance>();
        }

        /// <summary>
        /// With forCalculation, the caller's list is kept as is and nothing is registered, so the
        /// stats are computed without changing the character. Otherwise a copy is kept and the
        /// modifier is added.
        /// </summary>
        public void Init(List<GearInstance> gear, bool forCalculation = false)
        {
            this.gear = forCalculation ? gear : gear.Copy<GearInstance>();
            Dictionary<Stats.Type, StatValue> modifiedStats = new Dictionary<Stats.Type, StatValue>(Game.Stats.typeComparer);
            foreach (GearInstance gi in gear)
            {
                List<SubStats> subStats = gi.SubStats;
                if (subStats == null || subStats.Count == 0)
                    continue;
                // Each sub-stat entry selects, by its Index, which stats of the gear instance to
                // add.
                subStats.ForEach(ss => this.AddGearStats(modifiedStats, ss));
            }
            // Groups by template, then merges counts per set type, because different templates can
            // share a set. Merged counts are capped at 6.
            List<IGrouping<GearSetData.Type, GearInstance>> list1 = gear.GroupBy(g => g.GearSetType).ToList();
            Dictionary<GearSetData.Type, int> dictionary1 = new Dictionary<GearSetData.Type, int>();
            foreach (var gearInstances in list1)
            {
                GearSetData.Type key = this.GearData[gearInstances.At(0).TemplateID].GearSetType;
                if (key == GearSetData.Type.NONE)
                    continue;
                if (dictionary1.ContainsKey(key))
                {
                    dictionary1[key] = Math.Min(dictionary1[key] + gearInstances.Count(), 6);
                }
                else
                {
                    dictionary1[key] = gearInstances.Count();
                }
            }
            foreach (var key in dictionary1.Keys)
            {
                // The set count is rounded down to even and capped at 6, e.g. 5 gives 4 and 1
                // gives 0. Effects are asked for 0, 2, 4 or 6 pieces only.
                int amount = Math.Min((dictionary1[key] / 2) * 2, 6);
                this.AddGearSetStats(modifiedStats, GearSetData.GetSetFromID(key).GetEffect(amount));
            }
            if (forCalculation)
                return;
            this.AddStatModifier(modifiedStats);
        }

        private void AddGearStats(Dictionary<Stats.Type, StatValue> modifiedStats, GearStats gs)
        {
            if (ReferenceEquals(gs, null))
                return;
            gs.MainStats.ForEach(ss =>
            {
                modifiedStats.DiffAdd(ss.StatType, ss.Value);
            });
            gs.SubStats.ForEach(ss =>
            {
                modifiedStats.DiffAdd(ss.StatType, ss.Value);
            });
        }

        private void AddGearSetStats(
          Dictionary<Stats.Type, StatValue> modifiedStats,
          GearSetEffect effect)
        {
            if (ReferenceEquals(effect, null))
                return;
            effect.MainsEffect.ForEach(ss =>
            {
                modifiedStats.DiffAdd(ss.StatType, ss.Value);
            });
        }

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            if (GearComponent.__FastAccessMap.TryGetValue(new FastTokenKey(token,level), out System.Int32 type) && type == 1226)
                this._statModifierChanged = (EventHandler)value;
        }
    }
}
