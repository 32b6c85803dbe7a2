/*
 * Applies the team leader's trait as a single stat boost for the character. OnCreate looks up the
 * leader hero from the spawn info and passes it to SetLeader, which stores the stat and a
 * multiplicative trait value; every LeaderTrait assignment registers the component with the
 * character's stats at the PreCombat level and raises StatModifierChanged. ModifiedStats then
 * reports one StatValue for that stat, or null while no stat or trait is set.
 */
using Ixtarex.Aspects;
using Ixtarex.Templates;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Game
{
    [Ixtarex.Engine.Component("Character/Leader Trait", false)]
    internal class LeaderTraitComponent : Ixtarex.Engine.Component, IStatModifier, IFastAccess
    {
        private StatValue _leaderTrait;
        /// <summary>
        /// Null without a leader; ModifiedStats reports nothing while it is null.
        /// </summary>
        private Stats.Type? leaderTraitStat;
        private EventHandler _statModifierChanged;
        private CharacterComponent character;
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        [TemplateIgnore(true)]
        public StatValue LeaderTrait
        {
            get
            {
                return this._leaderTrait;
            }
            // Every assignment, even of an equal value, registers again and raises
            // StatModifierChanged.
            private set
            {
                this._leaderTrait = value;
                this.UpdateModifiers();
            }
        }

        public event EventHandler StatModifierChanged
        {
            add => this._statModifierChanged = (EventHandler)Delegate.Combine(this._statModifierChanged, value);
            remove => this._statModifierChanged = (EventHandler)Delegate.Remove(this._statModifierChanged, value);
        }

        System.Collections.Generic.IEnumerable<StatValue> IStatModifier.ModifiedStats
        {
            // Builds a fresh one-element array on each read, copying the trait's Flat and Percent
            // under the leader's stat type.
            get { return this._leaderTrait != null && this.leaderTraitStat.HasValue ? new[] { new StatValue { Type = this.leaderTraitStat.Value, Flat = this._leaderTrait.Flat, Percent = this._leaderTrait.Percent } } : null; }
        }

        /// <summary>
        /// Has the character's stats take the trait in before combat (as its gear), and tells the
        /// stats that take it in that the trait changed.
        /// </summary>
        private void UpdateModifiers()
        {
            // Without a GameObject or a StatsComponent nothing is registered, but listeners are
            // still told.
            this.GameObject?.GetComponent<StatsComponent>()?.AddStatModifier(CalculatedStatLevel.PreCombat, this);
            this._statModifierChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// A null result is not cached, so a missing CharacterComponent is looked up again on each
        /// access.
        /// </summary>
        private CharacterComponent Character => this.character ?? (this.character = this.GetComponent<CharacterComponent>(false));

        protected override void OnCreate()
        {
            // Without a leader (the team's leader hero of the character's spawn), no trait is set
            // and LeaderTrait keeps its default.
            CharacterSpawnInfo spawnInfo = this.Character != null ? this.Character.SpawnInfo : null;
            // Takes the first hero whose HeroID matches the spawn's leader; no spawn info or no
            // match leaves the trait unset.
            HeroData leaderHeroData = spawnInfo != null ? Ixtarex.Engine.GameApplication.Instance.GameDefinition.GetComponent<GameDatabase>(true).Heroes.FirstOrDefault(h => h.HeroID == spawnInfo.LeaderHeroID) : null;
            if (ReferenceEquals(leaderHeroData, null))
                return;
            this.SetLeader(leaderHeroData);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Runs UpdateModifiers once more after the base destroy: it registers again when a
            // StatsComponent is still found and raises StatModifierChanged.
            this.UpdateModifiers();
        }

        public void SetLeader(HeroData leaderHeroData)
        {
            // The stat the leader's trait raises (none without a leader).
            this.leaderTraitStat = ReferenceEquals(leaderHeroData, null) ? null : leaderHeroData.LeaderTraitStat;
            // The stat is stored before LeaderTrait because that setter notifies listeners, and
            // ModifiedStats must already see the new stat when they read it.
            if (ReferenceEquals(leaderHeroData, null))
                this.LeaderTrait = StatValue.None;
            else
                this.LeaderTrait = StatValue.Multiplicative(leaderHeroData.LeaderTraitPercentageBoost);
        }

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            // Writes fields directly, skipping UpdateModifiers: no registration and no event.
            if (!LeaderTraitComponent.__FastAccessMap.TryGetValue(new FastTokenKey(token,level), out System.Int32 type))
                return;
            switch (type)
            {
                case 1224:
                    this._leaderTrait = (StatValue)value;
                    break;
                case 1226:
                    this._statModifierChanged = (EventHandler)value;
                    break;
            }
        }
    }
}
