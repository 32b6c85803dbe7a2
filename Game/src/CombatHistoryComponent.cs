/*
 * Keeps a timeline of combat events on this game object: damage and heals reported by its health
 * component, and buffs added or removed by its buff component, each stamped with the world's total
 * time. The handlers subscribe in OnCreate and unsubscribe in OnDestroy. Both components must be
 * on the same object when it is created.
 */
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
        /// <summary>
        /// Actions are appended in the order the events arrive, and only Reset empties the list.
        /// </summary>
        private List<CombatAction> history = new List<CombatAction>();

        protected override void OnCreate()
        {
            health = GameObject.GetComponent<HealthComponent>();
            health.DamageReceivedEvent += DamageReceived;
            health.HealReceivedEvent += HealReceived;
            
            buff = GameObject.GetComponent<BuffComponent>();
            buff.OnBuffAdded += BuffAdded;
            buff.OnBuffRemoved += BuffRemoved;

            Reset();
        }

        /// <summary>
        /// Unsubscribes the same handlers that OnCreate added, using the health and buff references
        /// cached there.
        /// </summary>
        protected override void OnDestroy()
        {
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
            CombatAction newAction;
            Pool.TryGetItem(out newAction);
            // The pooled entry is filled in place before it is added, so all three of its fields
            // come from this call.
            newAction.ActionType = combatActionType;
            newAction.Inflictor = inflictor;
            newAction.Timestamp = World.TotalTime;
            history.Add(newAction);
        }

        private void DamageReceived(object sender, DamageReceivedEventArgs e)
        {
            AddCombatAction(CombatActionType.Damage, e.Inflictor);
        }

        private void HealReceived(object sender, HealReceivedEventArgs e)
        {
            // Heals store the healer and buffs store the buff's affecter in the same Inflictor
            // slot.
            AddCombatAction(CombatActionType.Heal, e.Healer);
        }

        private void BuffAdded(object sender, BuffComponent.BuffEventArgs e)
        {
            AddCombatAction(CombatActionType.BuffAdded, e.Affecter);
        }
        
        private void BuffRemoved(object sender, BuffComponent.BuffEventArgs e)
        {
            AddCombatAction(CombatActionType.BuffRemoved, e.Affecter);
        }
        
        class CombatAction
        {
            /// <summary>
            /// The getters are private, so code outside CombatAction can set these values but
            /// cannot read them back.
            /// </summary>
            public CombatActionType ActionType { set; private get; }
            public GameObject Inflictor { set; private get; }
            public Time Timestamp { set; private get; }
        }
    }
}
