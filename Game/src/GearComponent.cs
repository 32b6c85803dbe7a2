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
        /// The stats the gear gives, by stat kind (null before Init registers them).
        /// </summary>
        private Dictionary<Stats.Type, StatValue> modifiedStats;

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

        System.Collections.Generic.IEnumerable<StatValue> IStatModifier.ModifiedStats
        {
            get { return this.modifiedStats != null ? this.modifiedStats.Values : null; }
        }

        private GearDataComponent GearData => this.gearData ?? (this.gearData = GameApplication.Instance.GameDefinition.GetComponent<GearDataComponent>(true));

        protected override void OnCreate()
        {
            // Gear is taken from the character's spawn (the hero's equipped gear) when it was
            // spawned with some.
            CharacterComponent character = this.GameObject.GetComponent<CharacterComponent>(true);
            if (character != null && character.SpawnInfo != null && character.SpawnInfo.Gear != null)
            {
                this.Init(character.SpawnInfo.Gear);
            }
        }

        public override void OnStop()
        {
            this.gear?.Clear();
        }

        /// <summary>
        /// With forCalculation, the caller's list is kept as is and nothing is registered, so the
        /// stats are computed without changing the character. Otherwise a copy is kept and the
        /// modifier is added.
        /// </summary>
        public void Init(List<GearInstance> gear, bool forCalculation = false)
        {
            this.gear = forCalculation ? gear : new List<GearInstance>(gear);
            Dictionary<Stats.Type, StatValue> modifiedStats = new Dictionary<Stats.Type, StatValue>(Game.Stats.typeComparer);
            foreach (GearInstance gi in gear)
            {
                // Each gear instance adds its main stat and each of its sub-stats.
                this.AddGearStats(modifiedStats, gi);
            }
            // Groups by set type and counts the pieces of each set. Counts are capped at 6.
            List<IGrouping<GearSetData.Type, GearInstance>> gearBySet = gear.GroupBy(g => g.GearSetType).ToList();
            Dictionary<GearSetData.Type, int> setPieceCounts = new Dictionary<GearSetData.Type, int>();
            foreach (var gearInstances in gearBySet)
            {
                GearSetData.Type key = gearInstances.Key;
                if (key == GearSetData.Type.None)
                    continue;
                if (setPieceCounts.ContainsKey(key))
                {
                    setPieceCounts[key] = Math.Min(setPieceCounts[key] + gearInstances.Count(), 6);
                }
                else
                {
                    setPieceCounts[key] = gearInstances.Count();
                }
            }
            foreach (var key in setPieceCounts.Keys)
            {
                // The set count is rounded down to even and capped at 6, e.g. 5 gives 4 and 1
                // gives 0. Effects are asked for 0, 2, 4 or 6 pieces only.
                int amount = Math.Min((setPieceCounts[key] / 2) * 2, 6);
                this.GearData.GetGearSetEffects(key, amount).ForEach(effect => this.AddGearSetStats(modifiedStats, effect));
            }
            if (forCalculation)
                return;
            this.AddStatModifier(modifiedStats);
        }

        private void AddGearStats(Dictionary<Stats.Type, StatValue> modifiedStats, GearInstance gs)
        {
            if (ReferenceEquals(gs, null))
                return;
            if (!ReferenceEquals(gs.MainStats, null))
                AddGearStat(modifiedStats, gs.MainStats.Type, gs.MainStats.Value);
            gs.SubStats?.ForEach(ss =>
            {
                AddGearStat(modifiedStats, ss.Type, ss.Value);
            });
        }

        private void AddGearSetStats(
          Dictionary<Stats.Type, StatValue> modifiedStats,
          GearSetEffect effect)
        {
            if (ReferenceEquals(effect, null))
                return;
            AddGearStat(modifiedStats, effect.StatsType, effect.StatsValue);
        }

        /// <summary>
        /// Adds one gear stat to the modified stats: a GearStatsType names the stat kind, then
        /// _Flat (an additive value) or _Percent (a multiplicative one); the delay between attacks
        /// is the attack speed stat. Invalid and Random change nothing.
        /// </summary>
        private static void AddGearStat(Dictionary<Stats.Type, StatValue> modifiedStats, GearStatsType type, float value)
        {
            string name = type.ToString();
            int suffix = name.LastIndexOf('_');
            if (suffix < 0)
                return;
            string kind = name.Substring(0, suffix);
            Stats.Type statType;
            if (kind == "AttackDelay")
                statType = Stats.Type.AttackSpeed;
            else if (!Enum.TryParse(kind, out statType))
                return;
            modifiedStats.DiffAdd(statType, name.EndsWith("_Percent") ? StatValue.Multiplicative(value) : StatValue.Additive(value));
        }

        /// <summary>
        /// Keeps the stats the gear gives and has the character's stats take this modifier in
        /// before combat; when it is already taken in, its listeners are told the stats changed.
        /// </summary>
        private void AddStatModifier(Dictionary<Stats.Type, StatValue> modifiedStats)
        {
            bool changed = this.modifiedStats != null;
            this.modifiedStats = modifiedStats;
            StatsComponent stats = this.GameObject.GetComponent<StatsComponent>();
            if (stats == null)
                return;
            stats.AddStatModifier(CalculatedStatLevel.PreCombat, this);
            if (changed)
                this._statModifierChanged?.Invoke(this, EventArgs.Empty);
        }

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            if (GearComponent.__FastAccessMap.TryGetValue(new FastTokenKey(token,level), out System.Int32 type) && type == 1226)
                this._statModifierChanged = (EventHandler)value;
        }
    }
}
