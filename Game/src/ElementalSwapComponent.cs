/*
 * Tallies damage taken, per element of the character that dealt it, and on ChangeElement switches
 * the character to the element that dealt the most, then starts the tally over. The damage handler
 * is attached to the character's health in OnStart and detached in OnStop.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Sequences;

namespace Game
{
    [Scriptable]
    [Ixtarex.Engine.Component("Character/ElementalSwap", false)]
    internal class ElementalSwapComponent : Ixtarex.Engine.Component, IFastAccess
    {
        /// <summary>
        /// Running damage sum per inflicting element; emptied on every ChangeElement call.
        /// </summary>
        private Dictionary<Element, float> elementalDamage = new Dictionary<Element, float>();
        private CharacterComponent character;
        private ElementalScalerComponent elementalScaler;
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        protected override void OnCreate()
        {
            base.OnCreate();
            this.elementalScaler = this.GetComponent<ElementalScalerComponent>(true);
        }

        public override void OnStart()
        {
            base.OnStart();
            this.character = this.GetComponent<CharacterComponent>(true);
            this.character.Health.DamageReceivedEvent += new System.EventHandler<DamageReceivedEventArgs>(this.OnDamageReceived);
        }

        public override void OnStop()
        {
            base.OnStop();
            this.character.Health.DamageReceivedEvent -= new System.EventHandler<DamageReceivedEventArgs>(this.OnDamageReceived);
        }

        private void OnDamageReceived(object sender, DamageReceivedEventArgs e)
        {
            // Only counts damage taken on the server while enabled (heals come as HealReceivedEvent,
            // not here). The damage's element is its inflictor's.
            if (!new Game.Util.ApplicationRole(World).IsServerOrClientOffline || !this.Enabled)
                return;
            // Damage with no inflictor, or from an object without a CharacterComponent, is not
            // counted.
            CharacterComponent inflictor = e.Inflictor != null ? e.Inflictor.GetComponent<CharacterComponent>() : null;
            if (inflictor == null)
                return;
            if (this.elementalDamage.ContainsKey(inflictor.Element))
            {
                this.elementalDamage[inflictor.Element] += e.Amount;
            }
            else
                this.elementalDamage.Add(inflictor.Element, e.Amount);
        }

        [Scriptable]
        public void ChangeElement()
        {
            // Picks the strictly largest sum: with Fire 30 and Water 50 the result is Water; on a
            // tie the element met first in enumeration stays.
            float maxDamage = 0.0f;
            Element newElement = Element.Count;
            foreach (System.Collections.Generic.KeyValuePair<Element, float> keyValuePair in this.elementalDamage)
            {
                if (keyValuePair.Value > maxDamage)
                {
                    maxDamage = keyValuePair.Value;
                    newElement = keyValuePair.Key;
                }
            }
            // The tally is cleared even when no swap follows.
            this.elementalDamage.Clear();
            // Neutral and Count never become the character's element.
            if (maxDamage <= 0.0 || newElement == Element.Count || newElement == Element.Neutral)
                return;
            // Example: Neutral 80 and Fire 20 picks Neutral and ends without a swap, even though
            // Fire dealt damage.
            this.BroadcastElementalSwap(newElement);
        }

        [Ixtarex.Engine.Remote(RemoteAttribute.Permission.Master)]
        private void BroadcastElementalSwap(Element newElement)
        {
            this.character.Element = newElement;
        }

        /// <summary>
        /// Only the one mapped field, elementalScaler, can be written this way; other tokens are
        /// ignored.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            if (ElementalSwapComponent.__FastAccessMap.TryGetValue(new FastTokenKey(token, level), out int type) && type == 60882)
                this.elementalScaler = (ElementalScalerComponent)value;
        }
    }
}
