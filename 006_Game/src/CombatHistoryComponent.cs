using System.Collections.Generic;

using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game
{
    /// <summary>
    /// Use this to track the history of a character's combat actions.
    /// </summary>
    class CombatHistoryComponent : Component
    {
        HealthComponent health;
        BuffComponent buff;
        private List<CombatAction> history = new List<CombatAction>();

        protected override void OnCreate()
        {
            health = GameObject.Get<HealthComponent>();
            // Both HealthComponent and BuffComponent must exist when this component is created,
            // since they are subscribed to immediately.
            health.DamageReceivedEvent += DamageReceived;
            health.HealReceivedEvent += HealReceived;
            
            buff = GameObject.Get<BuffComponent>();
            buff.OnBuffAdded += BuffAdded;
            buff.OnBuffRemoved += BuffRemoved;

            Reset();
        }

        protected override void OnDestroy()
        {
            // Removes the same handlers OnCreate added.
            health.DamageReceivedEvent -= DamageReceived;
            health.HealReceivedEvent -= HealReceived;
            
            buff.OnBuffAdded -= BuffAdded;
            buff.OnBuffRemoved -= BuffRemoved;
        }

        internal void Reset()
        {
            history.Clear();
        }

        private void AddCombatAction(CombatActionType combatActionType, GameObject inflictor)
        {
            // Entries are taken from Pool rather than allocated with new.
            var newAction = Pool.Get<CombatAction>();
            newAction.ActionType = combatActionType;
            newAction.Inflictor = inflictor;
            // Frame start time is used, so every action recorded in the same frame shares one
            // timestamp.
            newAction.Timestamp = World.FrameStartTime;
            history.Add(newAction);
        }

        private void DamageReceived(object sender, DamageReceivedEventArgs e)
        {
            AddCombatAction(CombatActionType.DamageReceived, e.Inflictor);
        }

        private void HealReceived(object sender, HealReceivedEventArgs e)
        {
            // Heals store the healer and buffs store the buff emitter's Emitter in the same
            // Inflictor slot.
            AddCombatAction(CombatActionType.HealReceived, e.Healer);
        }

        private void BuffAdded(object sender, BuffComponent.BuffEventArgs e)
        {
            AddCombatAction(CombatActionType.BuffAdded, e.Buff.BuffEmitter.Emitter);
        }
        
        private void BuffRemoved(object sender, BuffComponent.BuffEventArgs e)
        {
            AddCombatAction(CombatActionType.BuffRemoved, e.Buff.BuffEmitter.Emitter);
        }
        
        class CombatAction
        {
            /// <summary>
            /// Values can be written from outside but only read inside CombatAction.
            /// </summary>
            public CombatActionType ActionType { set; private get; }
            public GameObject Inflictor { set; private get; }
            public Time Timestamp { set; private get; }
        }
    }
}
