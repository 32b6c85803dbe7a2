/*
 * Lets skill scripts watch characters and receive that character's health, damage, buff, death and
 * cooldown events, once for each context that asked to watch it. StartMonitoring subscribes to a
 * character's components the first time it is seen and records the caller's context. Each engine
 * event is turned into a per-context args object and posted to the world's queue through
 * QueueEvent. StopMonitoringImpl removes contexts and unsubscribes only when none remain. OnStop
 * calls StopAllMonitoring so no subscription outlives the component. Handlers can also be attached
 * by token through IFastAccess.SetFastValue.
 */
using Ixtarex.Aspects;
using Ixtarex.Collections;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Game
{
    [Scriptable]
	[Component("Skills/Skill Character Monitor", false)]
    class SkillCharacterMonitorComponent : SkillEffectComponent, IFastAccess
    {
        /// <summary>
        /// Per-character state, one instance per CharacterComponent key in
        /// monitoredCharactersWithContexts, shared by every context watching that character.
        /// </summary>
        private class MonitoredCharacter
        {
            // The contexts interested in receiving the events.
            public System.Collections.Generic.HashSet<GameObject> Contexts;
            
            // Which enemy inflicted damage and how much.
            public Dictionary<GameObject, float> TrackedDamageInflictors;
            
            // Whether health ratio is above or below threshold when an event was raised last time.
            public bool HealthRatioAboveThreshold = false;
        }
        
		/// <summary>
		/// Base args for every event raised here: the watched character plus the context it is
		/// delivered to. The handlers below fill a fresh instance for each context, and the getters
		/// are private.
		/// </summary>
		public class MonitoredCharacterEventArgs : SkillEventArgs
        {
            public GameObject Character { set; private get; }
            public GameObject Context { set; private get; }
        }

		/// <summary>
		/// Carries the Id of the buff that was added or removed.
		/// </summary>
		public class MonitoredCharacterBuffEventArgs : MonitoredCharacterEventArgs
        {
            public string BuffID { set; private get; }
        }

		/// <summary>
		/// Copies the fields of the engine's AboutToTakeDamageEventArgs. Both the
		/// about-to-take-damage event and the lethal-damage event use it.
		/// </summary>
		public class MonitoredCharacterAboutToTakeDamageEventArgs : MonitoredCharacterEventArgs
        {
            public GameObject Inflictor { set; private get; }
            public SkillDamageComponent SkillDamage { set; private get; }
            public Damage.Type DamageType { set; private get; }
            public float DamageAmount { set; private get; }
            public bool IsCritical { set; private get; }
            public Vector3 SourcePosition { set; private get; }
        }

		/// <summary>
		/// AmountSoakedByShield is copied from DamageAmountSoakedByShield on the engine args.
		/// </summary>
		public class MonitoredCharacterDamageReceivedEventArgs : MonitoredCharacterEventArgs
        {
            public GameObject Inflictor { set; private get; }
            public SkillDamageComponent SkillDamage { set; private get; }
            public float Amount { set; private get; }
            public float AmountSoakedByShield { set; private get; }
        }

		/// <summary>
		/// Filled from SkillDamageComponent.ReadyToDamageTargetEventArgs when the monitored
		/// character's skill manager raises ReadyToDamageTargetEvent.
		/// </summary>
		public class MonitoredCharacterReadyToDamageTargetEventArgs : MonitoredCharacterEventArgs
        {
            public SkillDamageComponent SkillDamage { set; private get; }
            public Damage.Type DamageType { set; private get; }
            public GameObject Skill { set; private get; }
            public GameObject Target { set; private get; }
            public bool IsCriticalHit { set; private get; }
        }

		/// <summary>
		/// Skill holds the GameObject of the dealing skill, or null when the engine args have no
		/// skill.
		/// </summary>
		public class MonitoredCharacterDamageDealtEventArgs : MonitoredCharacterEventArgs
        {
            public GameObject Receiver { set; private get; }
            public float Amount { set; private get; }
            public Vector3 SourcePosition { set; private get; }
            public bool MainDamage { set; private get; } // Whether the damage comes from the main damage or a subdamage.
            public Damage.Type DamageType { set; private get; }
            public GameObject Skill { set; private get; }
        }

		/// <summary>
		/// Filled from the skill manager's SkillCooldownModifiedEvent.
		/// </summary>
		public class MonitoredCharacterSkillCooldownChangedEventArgs : MonitoredCharacterEventArgs
        {
            public SkillComponent Skill { set; private get; }
            public float AddedCooldown { set; private get; }
            public GameObject Inflictor { set; private get; }
        }

        // Scriptables.
        public float HealthRatioThreshold { [MethodImpl( MethodImplOptions.NoInlining )] set { healthRatioThreshold = value; } } // Used to raise an event when health goes above or below a threshold.
        
        /// <summary>
        /// Compared with the health ratio in OnMonitoredCharacterHealthChanged. It keeps 0 until a
        /// script sets HealthRatioThreshold.
        /// </summary>
        float healthRatioThreshold = 0f;
        
        /// <summary>
        /// Keyed by the CharacterComponent found on or under the passed GameObject, so two
        /// GameObjects that resolve to the same component share one entry.
        /// </summary>
        private Dictionary<CharacterComponent, SkillCharacterMonitorComponent.MonitoredCharacter> monitoredCharactersWithContexts;
		
        /// <summary>
        /// Returns a new list on each read. A caller gets a snapshot: it cannot change the
        /// dictionary, and later Start/Stop calls do not show up in it.
        /// </summary>
        [Scriptable]
        public IEnumerable<GameObject> MonitoredCharacters { [MethodImpl( MethodImplOptions.NoInlining )] get { return new List<GameObject>(monitoredCharactersWithContexts.Select(kvp => kvp.Key.GameObject)); } }

        // Events (use scriptables to add/remove handlers).
        [Scriptable]
        public event EventHandler<MonitoredCharacterAboutToTakeDamageEventArgs> MonitoredCharacterAboutToTakeDamageEvent;
        /// <summary>
        /// Raised from the health component's AboutToTakeLethalDamageEvent, with the same args type
        /// as the non-lethal event.
        /// </summary>
        [Scriptable]
        public event EventHandler<MonitoredCharacterAboutToTakeDamageEventArgs> MonitoredCharacterAboutToTakeLethalDamageEvent;
        [Scriptable]
        public event EventHandler<MonitoredCharacterBuffEventArgs> MonitoredCharacterBuffAddedEvent;
        [Scriptable]
        public event EventHandler<MonitoredCharacterBuffEventArgs> MonitoredCharacterBuffRemovedEvent;
        [Scriptable]
        public event EventHandler<MonitoredCharacterEventArgs> MonitoredCharacterDeathEvent;
        [Scriptable]
        public event EventHandler<MonitoredCharacterDamageReceivedEventArgs> MonitoredCharacterDamageReceivedEvent;
        [Scriptable]
        public event EventHandler<MonitoredCharacterReadyToDamageTargetEventArgs> MonitoredCharacterReadyToDamageTargetEvent;
        [Scriptable]
        public event EventHandler<MonitoredCharacterDamageDealtEventArgs> MonitoredCharacterDamageDealtEvent;
        /// <summary>
        /// The above and below events fire only on a crossing, not on every health change. See
        /// OnMonitoredCharacterHealthChanged.
        /// </summary>
        [Scriptable]
        public event EventHandler<MonitoredCharacterEventArgs> MonitoredCharacterHealthRatioAboveThreshold;
        [Scriptable]
        public event EventHandler<MonitoredCharacterEventArgs> MonitoredCharacterHealthRatioBelowThreshold;
        [Scriptable]
        public event EventHandler<MonitoredCharacterSkillCooldownChangedEventArgs> MonitoredCharacterSkillCooldownModifiedEvent;
        /// <summary>
        /// Raised only when a non-null context is newly added to a character's context set.
        /// </summary>
        [Scriptable]
        public event EventHandler<MonitoredCharacterEventArgs> AddedMonitoredCharacterEvent;
        /// <summary>
        /// Raised for each non-null context passed to StopMonitoringImpl. StopAllMonitoring passes
        /// null, so stopping the component raises none.
        /// </summary>
        [Scriptable]
        public event EventHandler<MonitoredCharacterEventArgs> RemovedMonitoredCharacterEvent;
        
		/// <summary>
		/// Unsubscribing before base.OnStop leaves no handler of this component on any character
		/// once it has stopped.
		/// </summary>
		[MethodImpl( MethodImplOptions.NoInlining )]
        public override void OnStop()
        {
            StopAllMonitoring();
            base.OnStop();
        }
        
        /// <summary>
        /// Engine handlers are attached once per character, when it first enters the map. Later
        /// calls with other contexts only add to the context set, and each event then fans out to
        /// all of them. With a null context, the character is subscribed but its context set stays
        /// empty, so its events reach no handler. A later StopMonitoring with null context then
        /// unsubscribes it.
        /// </summary>
        [MethodImpl( MethodImplOptions.NoInlining )]
        [Scriptable]
        public void StartMonitoring(GameObject characterObject, GameObject context = null, bool trackDamageInflictor = false)
        {
            if (characterObject == null) return;

            // The component is searched on the object and its children, so callers may pass a
            // character's root or a child. An object without one is ignored.
            CharacterComponent character = characterObject.GetComponentInSelfOrChild<CharacterComponent>();
            if (character == null) return;

            MonitoredCharacter monitoredCharacter;
            // Creating the state and registering it in the map happens before the subscriptions,
            // so a handler that fires right away can find the entry.
            if (!monitoredCharactersWithContexts.TryGetValue(character, out monitoredCharacter))
            {
                monitoredCharacter = new MonitoredCharacter();
                monitoredCharacter.Contexts = new System.Collections.Generic.HashSet<GameObject>();
                monitoredCharacter.TrackedDamageInflictors = new Dictionary<GameObject, float>();
                monitoredCharactersWithContexts[character] = monitoredCharacter;

                character.Health.DeathEvent += OnMonitoredCharacterDeath;
                character.Buff.OnBuffAdded += OnMonitoredCharacterBuffAdded;
                character.Buff.OnBuffRemoved += OnMonitoredCharacterBuffRemoved;
                character.Health.AboutToTakeDamageEvent += OnMonitoredCharacterAboutToTakeDamage;

                character.Health.AboutToTakeLethalDamageEvent += OnMonitoredCharacterAboutToTakeLethalDamage;
                character.Health.DamageReceivedEvent += OnMonitoredCharacterDamageReceived;
                character.SkillManager.ReadyToDamageTargetEvent += OnSkillReadyToDamageTarget;
                character.DamageDealtEvent += OnMonitoredCharacterDamageDealt;
                character.Health.HealthChangedEvent += OnMonitoredCharacterHealthChanged;

                character.SkillManager.SkillCooldownModifiedEvent += OnMonitoredCharacterSkillCooldownModified;
            }

            // The inflictor table is keyed by the context object. A new key starts at 0, and an
            // existing entry keeps its current value.
            if (trackDamageInflictor)
            {
                float value;
                if (!monitoredCharacter.TrackedDamageInflictors.TryGetValue(context, out value))
                {
                    monitoredCharacter.TrackedDamageInflictors[context] = 0f;
                }
                else
                {
                    monitoredCharacter.TrackedDamageInflictors[context] = value;
                }
            }

            if(context != null)
            {
                // HashSet.Add returns false for a duplicate, so calling twice with the same
                // context raises AddedMonitoredCharacterEvent only the first time.
                if (monitoredCharacter.Contexts.Add(context) && AddedMonitoredCharacterEvent != null)
                {
                    AddedMonitoredCharacterEvent(this, new MonitoredCharacterEventArgs() { Character = character.GameObject, Context = context });
                }
            }
        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        [Scriptable]
        public void StopMonitoring(GameObject characterObject, GameObject context = null)
        {
            StopMonitoringImpl(characterObject, context);
        }

        /// <summary>
        /// Without force, only the given context is removed, and a null context removes nothing.
        /// With force, every context is dropped. In both cases the character is unsubscribed and
        /// removed from the map once its set is empty. Example: contexts {A, B}, stop A: B remains
        /// and handlers stay attached; stop B: the set is empty and all ten subscriptions are
        /// removed.
        /// </summary>
        [MethodImpl( MethodImplOptions.NoInlining )]
        protected void StopMonitoringImpl(GameObject characterObject, GameObject context = null, bool force = false)
        {
            if (characterObject == null) return;

            CharacterComponent character = characterObject.GetComponentInSelfOrChild<CharacterComponent>();
            if (character == null) return;

            MonitoredCharacter monitoredCharacter;
            // A character that is not monitored is a silent no-op, and no Removed event is raised
            // for it.
            if (!monitoredCharactersWithContexts.TryGetValue(character, out monitoredCharacter)) return;

            if (force)
            {
                monitoredCharacter.Contexts.Clear();
            }
            else
            {
                if (context != null)
                {
                    monitoredCharacter.Contexts.Remove(context);
                }
            }

            if (monitoredCharacter.Contexts.Count == 0)
            {
                // Each -= mirrors a += in StartMonitoring. The pairs must stay in step, or a
                // handler would keep firing for a character no longer in the map.
                monitoredCharactersWithContexts.Remove(character);

                character.Health.DeathEvent -= OnMonitoredCharacterDeath;
                character.Buff.OnBuffAdded -= OnMonitoredCharacterBuffAdded;
                character.Buff.OnBuffRemoved -= OnMonitoredCharacterBuffRemoved;
                character.Health.AboutToTakeDamageEvent -= OnMonitoredCharacterAboutToTakeDamage;

                character.Health.AboutToTakeLethalDamageEvent -= OnMonitoredCharacterAboutToTakeLethalDamage;
                character.Health.DamageReceivedEvent -= OnMonitoredCharacterDamageReceived;
                character.SkillManager.ReadyToDamageTargetEvent -= OnSkillReadyToDamageTarget;
                character.DamageDealtEvent -= OnMonitoredCharacterDamageDealt;
                character.Health.HealthChangedEvent -= OnMonitoredCharacterHealthChanged;

                character.SkillManager.SkillCooldownModifiedEvent -= OnMonitoredCharacterSkillCooldownModified;
            }

            // Raised whenever a non-null context is passed, whether or not that context was still
            // in the set.
            if (context != null && RemovedMonitoredCharacterEvent != null)
            {
                RemovedMonitoredCharacterEvent(this, new MonitoredCharacterEventArgs()
                {
                    Character = character.GameObject,
                    Context = context
                });
            }
        }
        
        /// <summary>
        /// Sets every tracked inflictor entry of the character back to 0 and keeps the keys. An
        /// object with no CharacterComponent logs a warning; an unmonitored character returns
        /// silently.
        /// </summary>
        [MethodImpl( MethodImplOptions.NoInlining )]
        [Scriptable]
        public void ResetTrackedDamageInflictors(GameObject characterObject)
        {
            if (characterObject == null) return;

            CharacterComponent character = characterObject.GetComponentInSelfOrChild<CharacterComponent>();
            if (character == null)
            {
                Log.Warning("Character not monitored by " + this.GameObject.Name + ": " + characterObject.Name);
                return;
            }

            MonitoredCharacter monitoredCharacter;
            if (!monitoredCharactersWithContexts.TryGetValue(character, out monitoredCharacter)) return;
            
            // The keys are copied first because writing through the indexer while enumerating the
            // dictionary's own key collection can invalidate the enumerator.
            var damageInflictorKeys = monitoredCharacter.TrackedDamageInflictors.Keys.ToList();
            foreach(var key in damageInflictorKeys)
            {
                monitoredCharacter.TrackedDamageInflictors[key] = 0f;
            }
        }

        /// <summary>
        /// A getter-only auto property that the constructor does not assign, so it reads false.
        /// </summary>
        public override bool EffectInProgress { [MethodImpl( MethodImplOptions.NoInlining )] get; }

        /// <summary>
        /// Queues the event: its handlers run on the world's thread once the current step is over,
        /// with the handlers subscribed when it was queued.
        /// </summary>
        private void QueueEvent<T>(T args, object sender, EventHandler<T> handler)
        {
            // Post is given no state; sender, args and handler are captured by the lambda instead.
            World.Context.Post(state => handler?.Invoke(sender, args), null);
        }

        /// <summary>
        /// Runs eventAction once per context of the character, and does nothing when the character
        /// is not in the map. The actions here only queue events, so no subscriber code runs during
        /// this loop.
        /// </summary>
        [MethodImpl( MethodImplOptions.NoInlining )]
        private void SendEventToAllContexts(CharacterComponent character, Action<GameObject> eventAction)
        {
            MonitoredCharacter monitoredCharacter;
            if (!monitoredCharactersWithContexts.TryGetValue(character, out monitoredCharacter)) return;

            // Iterating a copy means a context added to or removed from the live set while the
            // actions run cannot break the enumeration.
            System.Collections.Generic.HashSet<GameObject> contexts = new System.Collections.Generic.HashSet<GameObject>(monitoredCharacter.Contexts);
            foreach (var context in contexts)
            {
                eventAction(context);
            }
        }

        /// <summary>
        /// Force-stops every character. Each call in the loop removes an entry from
        /// monitoredCharactersWithContexts, so the loop walks a ToList snapshot rather than the
        /// dictionary itself.
        /// </summary>
        [MethodImpl( MethodImplOptions.NoInlining )]
        protected void StopAllMonitoring()
        {
            List<KeyValuePair<CharacterComponent, MonitoredCharacter>> buffAddedEventHandlers = monitoredCharactersWithContexts.ToList();
            foreach (var buffAddedEventHandler in buffAddedEventHandlers)
            {
                StopMonitoringImpl(buffAddedEventHandler.Key.GameObject, null, true);
            }
        }

        /// <summary>
        /// Each handler below finds the character through GetComponent on the sender's own
        /// GameObject, not its children, then queues one args object per context. The subscriber
        /// check runs per context, at fan-out time.
        /// </summary>
        [MethodImpl( MethodImplOptions.NoInlining )]
        private void OnMonitoredCharacterDeath(object sender, DamageReceivedEventArgs e)
        {
            var character = (sender as Ixtarex.Engine.Component)?.GameObject.GetComponent<CharacterComponent>();
            SendEventToAllContexts(character, (context) => { if (MonitoredCharacterDeathEvent != null) QueueEvent(new MonitoredCharacterEventArgs() { Character = character.GameObject, Context = context }, this, MonitoredCharacterDeathEvent); });
        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        private void OnMonitoredCharacterBuffAdded(object sender, BuffComponent.BuffEventArgs e)
        {
            var character = (sender as Ixtarex.Engine.Component)?.GameObject.GetComponent<CharacterComponent>();
            // e is captured by the lambda, but only e.Buff.Id is read, and that happens while the
            // args are built, before queuing.
            SendEventToAllContexts(character, (context) => { if (MonitoredCharacterBuffAddedEvent != null) QueueEvent(new MonitoredCharacterBuffEventArgs() { Character = character.GameObject, Context = context, BuffID = e.Buff.Id }, this, MonitoredCharacterBuffAddedEvent); });
        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        private void OnMonitoredCharacterBuffRemoved(object sender, BuffComponent.BuffEventArgs e)
        {
            var character = (sender as Ixtarex.Engine.Component)?.GameObject.GetComponent<CharacterComponent>();
            SendEventToAllContexts(character, (context) => { if (MonitoredCharacterBuffRemovedEvent != null) QueueEvent(new MonitoredCharacterBuffEventArgs() { Character = character.GameObject, Context = context, BuffID = e.Buff.Id }, this, MonitoredCharacterBuffRemovedEvent); });
        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        private void OnMonitoredCharacterAboutToTakeDamage(object sender, AboutToTakeDamageEventArgs e)
        {
            var character = (sender as Ixtarex.Engine.Component)?.GameObject.GetComponent<CharacterComponent>();
            // SourcePosition is read from e.Damage, while the other fields come from e directly.
            SendEventToAllContexts(character, (context) => { if (MonitoredCharacterAboutToTakeDamageEvent != null) QueueEvent(new MonitoredCharacterAboutToTakeDamageEventArgs()
            {
                Character = character.GameObject,
                Context = context,
                Inflictor = e.Inflictor,
                SkillDamage = e.SkillDamage,
                DamageType = e.DamageType,
                DamageAmount = e.DamageAmount,
                IsCritical = e.IsCritical,
                SourcePosition = e.Damage.SourcePosition
            }, this, MonitoredCharacterAboutToTakeDamageEvent); });
        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        private void OnMonitoredCharacterAboutToTakeLethalDamage(object sender, AboutToTakeDamageEventArgs e)
        {
            var character = (sender as Ixtarex.Engine.Component)?.GameObject.GetComponent<CharacterComponent>();
            // Same mapping as the non-lethal handler, routed to
            // MonitoredCharacterAboutToTakeLethalDamageEvent.
            SendEventToAllContexts(character, (context) => { if (MonitoredCharacterAboutToTakeLethalDamageEvent != null) QueueEvent(new MonitoredCharacterAboutToTakeDamageEventArgs()
            {
                Character = character.GameObject,
                Context = context,
                Inflictor = e.Inflictor,
                SkillDamage = e.SkillDamage,
                DamageType = e.DamageType,
                DamageAmount = e.DamageAmount,
                IsCritical = e.IsCritical,
                SourcePosition = e.Damage.SourcePosition
            }, this, MonitoredCharacterAboutToTakeLethalDamageEvent); });
        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        private void OnMonitoredCharacterDamageReceived(object sender, DamageReceivedEventArgs e)
        {
            var character = (sender as Ixtarex.Engine.Component)?.GameObject.GetComponent<CharacterComponent>();
            SendEventToAllContexts(character, (context) => { if (MonitoredCharacterDamageReceivedEvent != null) QueueEvent(new MonitoredCharacterDamageReceivedEventArgs()
            {
                Character = character.GameObject,
                Context = context,
                Inflictor = e.Inflictor,
                SkillDamage = e.SkillDamage,
                Amount = e.Amount,
                AmountSoakedByShield = e.DamageAmountSoakedByShield
            }, this, MonitoredCharacterDamageReceivedEvent); });
        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        private void OnSkillReadyToDamageTarget(object sender, SkillDamageComponent.ReadyToDamageTargetEventArgs e)
        {
            var character = (sender as Ixtarex.Engine.Component)?.GameObject.GetComponent<CharacterComponent>();
            SendEventToAllContexts(character, (context) => { if (MonitoredCharacterReadyToDamageTargetEvent != null) QueueEvent(new MonitoredCharacterReadyToDamageTargetEventArgs()
            {
                Character = character.GameObject,
                Context = context,
                SkillDamage = e.SkillDamage,
                DamageType = e.DamageType,
                Skill = e.Skill,
                Target = e.Target,
                IsCriticalHit = e.IsCriticalHit
            }, this, MonitoredCharacterReadyToDamageTargetEvent); });
        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        private void OnMonitoredCharacterDamageDealt(object sender, DamageDealtEventArgs e)
        {
            var character = (sender as Ixtarex.Engine.Component)?.GameObject.GetComponent<CharacterComponent>();
            // Skill is taken from e.Skill's GameObject; the null-conditional yields null when no
            // skill is attached.
            SendEventToAllContexts(character, (context) => { if (MonitoredCharacterDamageDealtEvent != null) QueueEvent(new MonitoredCharacterDamageDealtEventArgs()
            {
                Character = character.GameObject,
                Context = context,
                Receiver = e.Receiver,
                Amount = e.Amount,
                SourcePosition = e.SourcePosition,
                MainDamage = e.MainDamage,
                DamageType = e.DamageType,
                Skill = e.Skill?.GameObject
            }, this, MonitoredCharacterDamageDealtEvent); });
        }

        /// <summary>
        /// Tracks crossings of the health ratio against healthRatioThreshold, with the last side
        /// stored in HealthRatioAboveThreshold. The flag starts false, so the first change that
        /// lands outside the band raises the above event, while a first change inside the band
        /// raises nothing. Example with threshold 0.3 and Max 100, if the helper tests
        /// NewHealth/Max against the 0..0.3 band: 80 raises Above, 50 raises nothing, 20 raises
        /// Below, 25 raises nothing.
        /// </summary>
        [MethodImpl( MethodImplOptions.NoInlining )]
        private void OnMonitoredCharacterHealthChanged(object sender, HealthChangedEventArgs e)
        {
            // Returning when Max is 0 keeps the ratio from dividing by zero. The stored flag is
            // left as it was.
            if (((HealthComponent)sender).Max == 0f)
            {
                return;
            }

            var character = (sender as Ixtarex.Engine.Component)?.GameObject.GetComponent<CharacterComponent>();
            // This uses the indexer rather than TryGetValue, so it relies on the character being
            // in the map while this handler is attached.
            MonitoredCharacter monitoredCharacter = monitoredCharactersWithContexts[character];
            // A value inside the 0 to threshold band relative to Max counts as below; anything
            // else counts as above.
            if (TargetingUtils.IsWithinRatioBetweenValues(e.NewHealth, ((HealthComponent)sender).Max, 0f, healthRatioThreshold))
            {
                if (monitoredCharacter.HealthRatioAboveThreshold)
                {
                    // The flag flips even when no handler is subscribed, so a handler added later
                    // will not hear about a crossing that already happened.
                    monitoredCharacter.HealthRatioAboveThreshold = false;
                    // Unlike the other handlers, this one checks for subscribers once, before the
                    // fan-out, not per context.
                    if (MonitoredCharacterHealthRatioBelowThreshold != null)
                    {
                        SendEventToAllContexts(character, (context) => { QueueEvent(new MonitoredCharacterEventArgs()
                        {
                            Character = character.GameObject,
                            Context = context
                        }, this, MonitoredCharacterHealthRatioBelowThreshold); });
                    }
                }
            }
            else
            {
                if (!monitoredCharacter.HealthRatioAboveThreshold)
                {
                    monitoredCharacter.HealthRatioAboveThreshold = true;
                    if (MonitoredCharacterHealthRatioAboveThreshold != null)
                    {
                        SendEventToAllContexts(character, (context) => { QueueEvent(new MonitoredCharacterEventArgs()
                        {
                            Character = character.GameObject,
                            Context = context
                        }, this, MonitoredCharacterHealthRatioAboveThreshold); });
                    }
                }
            }
        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        private void OnMonitoredCharacterSkillCooldownModified(object sender, SkillCooldownChangedEventArgs e)
        {
            var character = (sender as Ixtarex.Engine.Component)?.GameObject.GetComponent<CharacterComponent>();
            // AddedCooldown and Inflictor are copied as given; no sign or range check is made
            // here.
            SendEventToAllContexts(character, (context) => { if (MonitoredCharacterSkillCooldownModifiedEvent != null) QueueEvent(new MonitoredCharacterSkillCooldownChangedEventArgs()
            {
                Character = character.GameObject,
                Context = context,
                Skill = e.Skill,
                AddedCooldown = e.AddedCooldown,
                Inflictor = e.Inflictor
            }, this, MonitoredCharacterSkillCooldownModifiedEvent); });
        }
        
		static Dictionary<FastTokenKey, int> __FastAccessMap;

		/// <summary>
		/// Token 0 sets the health threshold. Tokens 1 to 26 come in pairs for one event each: the
		/// odd token adds a handler and the next even token removes it. A value that is not a
		/// delegate of the right type casts to null, and adding or removing null on an event
		/// changes nothing. level is not read.
		/// </summary>
		[MethodImpl( MethodImplOptions.NoInlining )]
		void IFastAccess.SetFastValue(int token, int level, object value) {
			switch(token) {
				case 0: HealthRatioThreshold = ((float)value); break;
				case 1: MonitoredCharacterDeathEvent += (value as Delegate) as EventHandler<Game.SkillCharacterMonitorComponent.MonitoredCharacterEventArgs>; break;
				case 2: MonitoredCharacterDeathEvent -= (value as Delegate) as EventHandler<Game.SkillCharacterMonitorComponent.MonitoredCharacterEventArgs>; break;
				case 3: MonitoredCharacterBuffAddedEvent += (value as Delegate) as EventHandler<Game.SkillCharacterMonitorComponent.MonitoredCharacterBuffEventArgs>; break;
				case 4: MonitoredCharacterBuffAddedEvent -= (value as Delegate) as EventHandler<Game.SkillCharacterMonitorComponent.MonitoredCharacterBuffEventArgs>; break;
				case 5: MonitoredCharacterBuffRemovedEvent += (value as Delegate) as EventHandler<Game.SkillCharacterMonitorComponent.MonitoredCharacterBuffEventArgs>; break;
				case 6: MonitoredCharacterBuffRemovedEvent -= (value as Delegate) as EventHandler<Game.SkillCharacterMonitorComponent.MonitoredCharacterBuffEventArgs>; break;
				case 7: MonitoredCharacterAboutToTakeDamageEvent += (value as Delegate) as EventHandler<Game.SkillCharacterMonitorComponent.MonitoredCharacterAboutToTakeDamageEventArgs>; break;
				case 8: MonitoredCharacterAboutToTakeDamageEvent -= (value as Delegate) as EventHandler<Game.SkillCharacterMonitorComponent.MonitoredCharacterAboutToTakeDamageEventArgs>; break;
				case 9: MonitoredCharacterAboutToTakeLethalDamageEvent += (value as Delegate) as EventHandler<Game.SkillCharacterMonitorComponent.MonitoredCharacterAboutToTakeDamageEventArgs>; break;
				case 10: MonitoredCharacterAboutToTakeLethalDamageEvent -= (value as Delegate) as EventHandler<Game.SkillCharacterMonitorComponent.MonitoredCharacterAboutToTakeDamageEventArgs>; break;
				case 11: MonitoredCharacterDamageReceivedEvent += (value as Delegate) as EventHandler<Game.SkillCharacterMonitorComponent.MonitoredCharacterDamageReceivedEventArgs>; break;
				case 12: MonitoredCharacterDamageReceivedEvent -= (value as Delegate) as EventHandler<Game.SkillCharacterMonitorComponent.MonitoredCharacterDamageReceivedEventArgs>; break;
				case 13: MonitoredCharacterReadyToDamageTargetEvent += (value as Delegate) as EventHandler<Game.SkillCharacterMonitorComponent.MonitoredCharacterReadyToDamageTargetEventArgs>; break;
				case 14: MonitoredCharacterReadyToDamageTargetEvent -= (value as Delegate) as EventHandler<Game.SkillCharacterMonitorComponent.MonitoredCharacterReadyToDamageTargetEventArgs>; break;
				case 15: MonitoredCharacterDamageDealtEvent += (value as Delegate) as EventHandler<Game.SkillCharacterMonitorComponent.MonitoredCharacterDamageDealtEventArgs>; break;
				case 16: MonitoredCharacterDamageDealtEvent -= (value as Delegate) as EventHandler<Game.SkillCharacterMonitorComponent.MonitoredCharacterDamageDealtEventArgs>; break;
				case 17: MonitoredCharacterHealthRatioAboveThreshold += (value as Delegate) as EventHandler<Game.SkillCharacterMonitorComponent.MonitoredCharacterEventArgs>; break;
				case 18: MonitoredCharacterHealthRatioAboveThreshold -= (value as Delegate) as EventHandler<Game.SkillCharacterMonitorComponent.MonitoredCharacterEventArgs>; break;
				case 19: MonitoredCharacterHealthRatioBelowThreshold += (value as Delegate) as EventHandler<Game.SkillCharacterMonitorComponent.MonitoredCharacterEventArgs>; break;
				case 20: MonitoredCharacterHealthRatioBelowThreshold -= (value as Delegate) as EventHandler<Game.SkillCharacterMonitorComponent.MonitoredCharacterEventArgs>; break;
				case 21: MonitoredCharacterSkillCooldownModifiedEvent += (value as Delegate) as EventHandler<Game.SkillCharacterMonitorComponent.MonitoredCharacterSkillCooldownChangedEventArgs>; break;
				case 22: MonitoredCharacterSkillCooldownModifiedEvent -= (value as Delegate) as EventHandler<Game.SkillCharacterMonitorComponent.MonitoredCharacterSkillCooldownChangedEventArgs>; break;
				case 23: AddedMonitoredCharacterEvent += (value as Delegate) as EventHandler<Game.SkillCharacterMonitorComponent.MonitoredCharacterEventArgs>; break;
				case 24: AddedMonitoredCharacterEvent -= (value as Delegate) as EventHandler<Game.SkillCharacterMonitorComponent.MonitoredCharacterEventArgs>; break;
				case 25: RemovedMonitoredCharacterEvent += (value as Delegate) as EventHandler<Game.SkillCharacterMonitorComponent.MonitoredCharacterEventArgs>; break;
				case 26: RemovedMonitoredCharacterEvent -= (value as Delegate) as EventHandler<Game.SkillCharacterMonitorComponent.MonitoredCharacterEventArgs>; break;
				// An unknown token only logs an error; nothing is changed.
				default: Log.Error("Unexpected token!"); break;
			}
		}
		
		/// <summary>
		/// The map is created here, so StartMonitoring, StopMonitoring and the MonitoredCharacters
		/// getter can all assume it exists.
		/// </summary>
		[MethodImpl( MethodImplOptions.NoInlining )]
		public SkillCharacterMonitorComponent()
		{
            monitoredCharactersWithContexts = new Dictionary<CharacterComponent, MonitoredCharacter>();
		}
	}
}
