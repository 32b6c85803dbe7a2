/*
 * Lets a character's shields soak up damage before it reaches the character. Shields are kept in
 * one list: health shields absorb up to their remaining health, and hit shields absorb one whole
 * hit each. ApplyShields is subscribed to the HealthComponent's DamageModifier and runs each
 * incoming damage through the shields from newest to oldest, removing used-up ones. Buff removal,
 * explicit removal calls and adds all end in OnShieldChanged, which recounts the shields, may drop
 * a legendary hit shield, and raises ShieldChanged when the total changes. OnCreate must run
 * before OnStart, which uses the buff and health references it caches.
 */
using Ixtarex.Aspects;
using Ixtarex.Collections;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.Sequences;
using Ixtarex.Util;
using System;
using System.Linq;
using System.Collections.Generic;

namespace Game
{
    /// <summary>
    /// Event data for ShieldsHealthChanged: a maximum and a new shield health value.
    /// </summary>
    [Scriptable]
    [Component("Character/Shield", false)]
    public class ShieldsHealthChangeEventAgrs : EventArgs
    {
        private float maxValue;
        private float newValue;

        public float MaxValue
        {
            get { return maxValue; }
            [FastToken]
            set { maxValue = value; }
        }

        public float NewValue
        {
            get { return newValue; }
            [FastToken]
            set { newValue = value; }
        }

        /// <summary>
        /// Assigns through the property setters rather than the fields.
        /// </summary>
        [FastToken]
        public ShieldsHealthChangeEventAgrs(float maxValue, float newValue)
        {
            this.MaxValue = maxValue;
            this.NewValue = newValue;
        }
    }

    /// <summary>
    /// Shields replace all incoming damage until they become unable to absorb (either running out of HP or tokens).
    /// 
    /// Hit shields will absorb the next incoming hit, regardless of how big it is.
    /// Health shields will absorb all incoming damage, until their HP runs out.
    /// </summary>
    public partial class ShieldComponent
    : Component, IFastAccess
    {
        /// <summary>
        /// The contract both shield kinds meet. TakeDamage returns true when the shield is used up
        /// and must be removed, and passes on, through remainingDamage, the part it didn't absorb.
        /// </summary>
        internal interface IShield
        {
            BuffData Buff
            {
                [FastToken]
                get;
            }

            GameObject ShieldRequester
            {
                [FastToken]
                get;
            }

            /// <summary>
            /// Called with a game object and the shield's remaining amount (GetRemaining) when the
            /// shield leaves the list.
            /// </summary>
            Action<GameObject, float/*PreventedDamage*/> RemovalNotifier
            {
                [FastToken]
                get;
            }

            [FastToken]
            bool TakeDamage(Damage damage, out Damage remainingDamage, CombatLogComponent combatLog);

            [FastToken]
            float GetRemaining();
        }

        internal partial class HealthShield
        : IShield
        {
            /// <summary>
            /// The starting health, fixed once the constructor sets it, which ShieldsHPMax and
            /// OnShieldDepleted report.
            /// </summary>
            public float MaxHealth
            {
                get;
                [FastToken]
                private set;
            }

            public float Health
            {
                get;
                [FastToken]
                private set;
            }

            public BuffData Buff
            {
                get;
                [FastToken]
                private set;
            }

            public GameObject ShieldRequester
            {
                get;
                [FastToken]
                private set;
            }

            public Action<GameObject, float/*PreventedDamage*/> RemovalNotifier
            {
                get;
                [FastToken]
                private set;
            }
            /// <summary>
            /// May be null. When set, it is called with each positive absorbed amount.
            /// </summary>
            public Action<float> PreventedDamageNotifier
            {
                get;
                [FastToken]
                private set;
            }
            [FastToken]
            public HealthShield(float health, BuffData buff, GameObject shieldRequester, Action<GameObject, float> removalNotifier, Action<float> preventedDamageNotifier)
            {
                this.MaxHealth = health;
                this.Health = health;
                this.Buff = buff;
                this.ShieldRequester = shieldRequester;
                this.RemovalNotifier = removalNotifier;
                this.PreventedDamageNotifier = preventedDamageNotifier;
            }

            /// <summary>
            /// Absorbs the damage up to its health; the rest passes on. Used up at zero health.
            /// </summary>
            [FastToken]
            public bool TakeDamage(Damage damage, out Damage remainingDamage, CombatLogComponent combatLog)
            {
                // With Health 50 and damage 80: absorbed is 50, Health drops to 0, 30 passes on,
                // and the method returns true. With damage 20: Health drops to 30, 0 passes on,
                // and it returns false.
                float absorbed = System.Math.Min(this.Health, damage.Amount);
                this.Health -= absorbed;
                // Copies every field of the incoming damage except the amount, so later shields
                // and the health logic see the same source, type and flags.
                remainingDamage = new Damage(damage.Inflictor, damage.Skill, damage.SkillDamage, damage.Amount - absorbed, damage.DamageType,
                    damage.SourcePosition, damage.Direction, damage.KillingBlow, damage.ElementalRelation, damage.IsCriticalHit);
                if (absorbed > 0f && this.PreventedDamageNotifier != null)
                {
                    this.PreventedDamageNotifier(absorbed);
                }
                // Exactly zero counts as used up. A shield with 0 health returns true on the next
                // call even though it absorbs nothing, letting the full damage through.
                return this.Health <= 0f;
            }

            [FastToken]
            public float GetRemaining()
            {
                return this.Health;
            }
        }

        internal partial class HitShield
        : IShield
        {
            public BuffData Buff
            {
                get;
                [FastToken]
                private set;
            }

            public GameObject ShieldRequester
            {
                get;
                [FastToken]
                private set;
            }

            public Action<GameObject, float> RemovalNotifier
            {
                get;
                [FastToken]
                private set;
            }
            public Action<float> PreventedDamageNotifier
            {
                get;
                [FastToken]
                private set;
            }
            [FastToken]
            public HitShield(BuffData buff, GameObject shieldRequester, Action<GameObject, float> removalNotifier, Action<float> preventedDamageNotifier)
            {
                this.Buff = buff;
                this.ShieldRequester = shieldRequester;
                this.RemovalNotifier = removalNotifier;
                this.PreventedDamageNotifier = preventedDamageNotifier;
            }

            /// <summary>
            /// Absorbs the whole hit, whatever its size, and is used up; with no damage left to it
            /// (another shield took the hit) it stays.
            /// </summary>
            [FastToken]
            public bool TakeDamage(Damage damage, out Damage remainingDamage, CombatLogComponent combatLog)
            {
                // Lets nothing through, so older shields visited after this one in ApplyShields
                // receive a zero-amount hit.
                remainingDamage = new Damage(damage.Inflictor, damage.Skill, damage.SkillDamage, 0f, damage.DamageType,
                    damage.SourcePosition, damage.Direction, damage.KillingBlow, damage.ElementalRelation, damage.IsCriticalHit);
                if (damage.Amount > 0f && this.PreventedDamageNotifier != null)
                {
                    this.PreventedDamageNotifier(damage.Amount);
                }
                // Used up only by a positive hit. A zero hit, such as one already fully absorbed
                // by a newer shield, leaves it in place.
                return damage.Amount > 0f;
            }

            /// <summary>
            /// A hit shield has no health left to hand on.
            /// </summary>
            [FastToken]
            public float GetRemaining()
            {
                return 0f;
            }
        }

        /// <summary>
        /// New shields are appended, and ApplyShields walks from the end, so the most recently
        /// added shield takes damage first.
        /// </summary>
        private List<IShield> shields = new List<IShield>();
        private GameDatabase gameDatabase;
        private BuffComponent buff;
        private HealthComponent health;

        /// <summary>
        /// The health left of the object's health shields, added up.
        /// </summary>
        public float ShieldsHPAmount
        {
            // Hit shields add nothing here. Health shields at zero still in the list add 0.
            [FastToken]
            get { return this.shields.OfType<HealthShield>().Sum(shield => shield.Health); }
        }

        /// <summary>
        /// The full health of the object's health shields, added up.
        /// </summary>
        public float ShieldsHPMax
        {
            [FastToken]
            get { return this.shields.OfType<HealthShield>().Sum(shield => shield.MaxHealth); }
        }

        /// <summary>
        /// Raised by OnShieldChanged only when the total of non-depleted shields differs from the
        /// last count.
        /// </summary>
        public event EventHandler ShieldChanged;

        /// <summary>
        /// Raised from BroadcastNewShieldSHealthValue, and from OnShieldDepleted with a new value
        /// of 0.
        /// </summary>
        public event EventHandler<ShieldsHealthChangeEventAgrs> ShieldsHealthChanged;

        /// <summary>
        /// These counters change only in OnShieldChanged. Health shields at zero health are left
        /// out of all four.
        /// </summary>
        [Scriptable]
        public int NumberOfShields { [FastToken]
            get;
            private set;
        }

        [Scriptable]
        public int NumberOfLegendaryShields { [FastToken]
            get;
            private set;
        }

        /// <summary>
        /// Count of Health shields
        /// </summary>
        [Scriptable]
        public int NumberOfHealthShields { [FastToken]
            get;
            private set;
        }

        /// <summary>
        /// Count of Hit shields
        /// </summary>
        [Scriptable]
        public int NumberOfHitShields { [FastToken]
            get;
            private set;
        }

        /// <summary>
        /// Set by OnShieldDepleted when a health shield hits zero, and cleared by the next
        /// OnShieldChanged.
        /// </summary>
        private bool shieldDepleted = false;

        [FastToken]
        protected override void OnCreate()
        {
            base.OnCreate();

            // The buff list in this database is searched by OnShieldChanged to find the legendary
            // hit shield's buff.
            this.gameDatabase = GameApplication.Instance.GameDefinition.GetComponent<GameDatabase>(true);

            // Requires a CharacterComponent on this same object. The buff and health components
            // are cached here for OnStart and OnStop.
            this.buff = this.GetComponent<CharacterComponent>().Buff;
            this.health = this.GetComponent<CharacterComponent>().Health;
        }

        [FastToken]
        public override void OnStart()
        {
            // ApplyShields receives each damage by ref and replaces it with what the shields let
            // through.
            this.health.DamageModifier += ApplyShields;
            this.buff.OnBuffRemoved += OnBuffRemoved;

            // Publishes the starting totals; with no shields yet, both are 0.
            this.BroadcastNewShieldSHealthValue(ShieldsHPMax,ShieldsHPAmount);
        }

        [FastToken]
        public override void OnStop()
        {
            // Both handlers are unsubscribed only while buff is still set. Nulling it makes a
            // second OnStop skip the unsubscribe.
            if (this.buff != null)
            {
                this.health.DamageModifier -= ApplyShields;
                this.buff.OnBuffRemoved -= OnBuffRemoved;
                this.buff = null;
            }

            this.health = null;
        }

        /// <summary>
        /// Adds a health shield of the buff, absorbing up to health; it goes when used up or when
        /// its buff is removed (removalNotifier is told with what is left).
        /// </summary>
        [FastToken]
        internal HealthShield AddHealthShield(float health, BuffData buff, GameObject shieldRequester, Action<GameObject, float> removalNotifier)
        {
            // A requester whose object has a CharacterComponent gets its ShieldPreventedDamage as
            // the notifier for absorbed amounts. A null requester, or one without that component,
            // gets no notifier.
            CharacterComponent requester = shieldRequester?.GetComponent<CharacterComponent>();
            HealthShield healthShield = new HealthShield(health, buff, shieldRequester, removalNotifier, requester != null ? requester.ShieldPreventedDamage : null);
            this.shields.Add(healthShield);
            this.OnShieldChanged();
            return healthShield;
        }

        /// <summary>
        /// Adds one hit shield of the buff for each hit: each absorbs a whole hit and is used up.
        /// </summary>
        [FastToken]
        internal void AddHitShield(int hits, BuffData buff, GameObject shieldRequester, Action<GameObject, float> removalNotifier)
        {
            CharacterComponent requester = shieldRequester?.GetComponent<CharacterComponent>();
            // A hits count of zero or less adds nothing but still triggers the recount.
            for (int i = 0; i < hits; ++i)
            {
                this.shields.Add(new HitShield(buff, shieldRequester, removalNotifier, requester != null ? requester.ShieldPreventedDamage : null));
            }
            this.OnShieldChanged();
        }

        /// <summary>
        /// Removes the first health shield (or hit shield) of the buff, or of any buff when buff is
        /// null, telling its removalNotifier; false when there is none.
        /// </summary>
        [FastToken]
        internal bool RemoveShield(bool healthShield, BuffData buff)
        {
            // Takes the oldest match in list order. A null buff matches shields of any buff.
            IShield shield = this.shields.FirstOrDefault((IShield s) => (healthShield ? s is HealthShield : s is HitShield) && (buff == null || s.Buff == buff));
            if (shield == null)
            {
                return false;
            }

            // The notifier is called before removal without a null check, so every shield added
            // needs a non-null removalNotifier.
            shield.RemovalNotifier(this.GameObject, shield.GetRemaining());
            this.shields.Remove(shield);
            this.OnShieldChanged();
            return true;
        }

        [FastToken]
        public void RemoveHitShield(int hits, BuffData hitShieldBuff, GameObject shieldRequester)
        {
            // Matches on requester and buff together, and removes at most one shield whatever hits
            // is.
            HitShield hitShield = this.shields
                .FirstOrDefault((IShield shield) =>
                    shield is HitShield
                    && shield.ShieldRequester == shieldRequester
                    && shield.Buff == hitShieldBuff) as HitShield;

            if (hitShield != null)
            {
                // Unlike the other removal paths, this notifier gets the requester rather than
                // this object, and always 0.
                hitShield.RemovalNotifier(shieldRequester, 0);

                this.shields.Remove(hitShield);
                this.OnShieldChanged();

            }
        }

        [FastToken]
        private void ApplyShields(ref Damage damage)
        {
            bool shieldHit = false;

            // Walks from newest to oldest. With a health shield of 50 (older) and a hit shield
            // (newer) under damage 80, the hit shield absorbs all 80 and is removed, and the
            // health shield then sees 0 and keeps its 50. In the reverse order, the health shield
            // absorbs 50 and is removed, and the hit shield takes the remaining 30 and is removed
            // too.
            for (int i = this.shields.Count - 1; i >= 0; --i)
            {
                Damage remainingDamage;
                // This local shares the field's name and hides it. The field is set only through
                // OnShieldDepleted.
                bool shieldDepleted = this.shields[i].TakeDamage(damage, out remainingDamage, this.GetComponent<CombatLogComponent>());

                if (shieldDepleted)
                {
                    shieldHit = true;
                }

                // Runs for every shield visited. It raises the health event only for a health
                // shield whose health is now exactly 0.
                this.OnShieldDepleted(this.shields[i]);
                damage = remainingDamage;

                if (shieldDepleted)
                {
                    // The notifier runs before RemoveAt. Walking downward keeps the unvisited
                    // indices below i valid after the removal.
                    this.shields[i].RemovalNotifier(this.GameObject, this.shields[i].GetRemaining());
                    this.shields.RemoveAt(i);
                }
            }

            // A pass where no shield was used up leaves the counters untouched.
            if (shieldHit == true)
            {
                this.OnShieldChanged();
            }
        }
        /// <summary>
        /// Raises ShieldsHealthChanged with the values given; the source parameter is not read
        /// here.
        /// </summary>
        [RemoteAttribute(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Player, true, false)]
        [FastToken]
        public void BroadcastNewShieldSHealthValue(float max,float newValue,RemoteSource source = null)
        {
            if (this.ShieldsHealthChanged != null)
            {
                this.ShieldsHealthChanged(this, new ShieldsHealthChangeEventAgrs(max, newValue));
            }
        }

        [FastToken]
        private void OnBuffRemoved(object sender, BuffComponent.BuffEventArgs e)
        {
            // When a buff is removed, remove any other shields associated with it (timers attached to it expire without dispelling or hitting)
            bool removed = false;
            // Walks backwards so RemoveAt doesn't shift shields not yet checked. Every health and
            // hit shield of the buff goes, each notified with its remainder (0 for a hit shield).
            for (int i = this.shields.Count - 1; i >= 0; --i)
            {
                if (this.shields[i].Buff == e.Buff)
                {
                    this.shields[i].RemovalNotifier(this.GameObject, this.shields[i].GetRemaining());
                    this.shields.RemoveAt(i);
                    removed = true;
                }
            }

            if (removed)
            {
                this.OnShieldChanged();
            }
        }

        [FastToken]
        private void OnShieldDepleted(IShield e)
        {
            // Exact equality holds for a used-up health shield, because TakeDamage subtracts at
            // most the remaining health.
            if(e is HealthShield && ((HealthShield)e).GetRemaining() == 0.0f)
            {
                if (this.ShieldsHealthChanged != null)
                {
                    this.ShieldsHealthChanged(this, new ShieldsHealthChangeEventAgrs(((HealthShield)e).MaxHealth, 0.0f));
                }
                this.shieldDepleted = true;
            }
        }

        [FastToken]
        private void OnShieldChanged()
        {
            // Recounts from scratch on every call rather than adjusting the counters.
            int numberOfShields = 0;
            int numberOfHealthShields = 0;
            int numberOfHitShields = 0;
            int numberOfLegendaryShields = 0;

            for (int i = 0; i < this.shields.Count; ++i)
            {
                // Health shields at zero are skipped entirely, so they count toward neither the
                // total nor the legendary count.
                bool shieldIsDepleted = (this.shields[i] is HealthShield) && ((HealthShield)(this.shields[i])).Health <= 0.0f;
                
                if (shieldIsDepleted)
                {
                    continue;
                }

                numberOfShields++;

                if (this.shields[i] is HealthShield)
                {
                    numberOfHealthShields++;
                }
                else if (this.shields[i] is HitShield)
                {
                    numberOfHitShields++;
                }
                // A shield counts as legendary by its buff's rarity.
                if (this.shields[i].Buff != null)
                {
                    if (this.shields[i].Buff.Rarity == BuffData.BuffRarity.Legendary)
                    {
                        numberOfLegendaryShields++;
                    }
                }
            }

            //Check if there are more than 1 legendary shields equipped, if so - remove the legendary hit shield
            if (numberOfLegendaryShields > 1)
            {
                // Removes at most one hit shield whose buff has the Id "NightsHunterLegendaryHits"
                // and whose requester is this object. That removal calls OnShieldChanged again,
                // which sets the counters first. The assignments below then overwrite them with
                // this call's tally, taken before the removal.
                this.RemoveHitShield(3, this.gameDatabase.Buffs.Find(b => b.Id == "NightsHunterLegendaryHits"), this.GameObject);
                // Has the character's stats applied again after the legendary shield is dropped;
                // skipped when there is no CharacterComponent.
                this.GameObject.GetComponent<CharacterComponent>()?.Stats.ForceApplication();
            }

            this.NumberOfLegendaryShields = numberOfLegendaryShields;

            // If shield broken.
            if (shieldDepleted)
            {
                this.shieldDepleted = false;
            }

            this.NumberOfHealthShields = numberOfHealthShields;
            this.NumberOfHitShields = numberOfHitShields;

            // Compares totals only. Swapping one hit shield for a health shield keeps the total
            // the same and raises no ShieldChanged.
            bool shieldChanged = (this.NumberOfShields != numberOfShields);

            this.NumberOfShields = numberOfShields;

            if (shieldChanged)
            {
                if (this.ShieldChanged != null)
                {
                    this.ShieldChanged(this, EventArgs.Empty);
                }
            }
        }
    }
}
