/*
 * Relays events from a skill's owning character, and optionally from the other characters of its
 * faction, as scriptable events that skill scripts can subscribe to. OnStart hooks the character's
 * state machine, and the owner's health, skill, buff, animator and property listeners are attached
 * only while the character is on stage and detached when it leaves; OnStop detaches everything.
 * Each private handler re-raises through a private delegate that backs one public event, sometimes
 * with the original sender and sometimes with this component as sender and newly built arguments.
 * Ally listeners are attached per faction member, and only for those ally events that already have
 * handlers when that member is processed. The owner and ally health-ratio events share one
 * threshold, set through HealthRatioThreshold or the fast-access setter.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Collections;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Aspects;

namespace Game
{
	/// <summary>
	/// Character is not declared here and comes from the SkillEffectComponent base; IFastAccess
	/// lets data set the threshold by a numeric token (see SetFastValue).
	/// </summary>
	[ Scriptable
	, Component("Skills/Skill Passive Events", false)
	]
	internal class SkillPassiveEventsComponent : SkillEffectComponent, IFastAccess
	{
		/// <summary>
		/// Write-only. It defaults to 0 in the constructor and can also be set by fast-access token
		/// 1. Both health-changed handlers compare it against health divided by maximum health, so
		/// 0.5 means half health.
		/// </summary>
		public float HealthRatioThreshold
		{
			set { healthRatioThreshold = value; }
		}

		/// <summary>
		/// The ally events are backed by private event fields. Besides forwarding, whether each
		/// field is null decides which listeners OnCharacterAddedToFaction attaches to a member, so
		/// a member gets an ally listener only if the matching event already has a handler when
		/// that member is processed.
		/// </summary>
		[Scriptable]
		public event EventHandler<AboutToTakeDamageEventArgs> OnAllyAboutToTakeDamage
		{
			add { onAllyAboutToTakeDamage += value; }
			remove { onAllyAboutToTakeDamage -= value; }
		}

		[Scriptable]
		public event EventHandler<AboutToTakeDamageEventArgs> OnAllyAboutToTakeLethalDamage
		{
			add { onAllyAboutToTakeLethalDamage += value; }
			remove { onAllyAboutToTakeLethalDamage -= value; }
		}

		/// <summary>
		/// Raised with this component as sender and the ally skill's damage arguments passed on
		/// unchanged.
		/// </summary>
		[Scriptable]
		public event EventHandler<SkillDamageComponent.ReadyToDamageTargetEventArgs> OnAllyWillDamageTarget
		{
			add { onAllyWillDamageTarget += value; }
			remove { onAllyWillDamageTarget -= value; }
		}

		/// <summary>
		/// Raised with the ally's BuffComponent as sender; the arguments also carry that ally's
		/// GameObject.
		/// </summary>
		[Scriptable]
		public event EventHandler<AllyBuffSkillEventArgs> BuffAddedOnAllyEvent
		{
			add { buffAddedOnAllyEvent += value; }
			remove { buffAddedOnAllyEvent -= value; }
		}

		[Scriptable]
		public event EventHandler<AllyBuffSkillEventArgs> BuffRemovedOnAllyEvent
		{
			add { buffRemovedOnAllyEvent += value; }
			remove { buffRemovedOnAllyEvent -= value; }
		}

		/// <summary>
		/// Fed only by the discrete animation events of the skills of faction members processed by
		/// OnCharacterAddedToFaction.
		/// </summary>
		[Scriptable]
		public event EventHandler<SkillMorphemeEventArgs> AnySkillDiscreteAnimationEvent
		{
			add { anySkillDiscreteAnimationEvent += value; }
			remove { anySkillDiscreteAnimationEvent -= value; }
		}

		/// <summary>
		/// Shares healthRatioThreshold with the owner's health-ratio events;
		/// OnAllyCharacterHealthChanged decides which of the two fires.
		/// </summary>
		[Scriptable]
		public event EventHandler<HealthRatioThresholdEventArgs> AllyHealthRatioAboveThresholdEvent
		{
			add { allyHealthRatioAboveThresholdEvent += value; }
			remove { allyHealthRatioAboveThresholdEvent -= value; }
		}

		[Scriptable]
		public event EventHandler<HealthRatioThresholdEventArgs> AllyHealthRatioBelowThresholdEvent
		{
			add { allyHealthRatioBelowThresholdEvent += value; }
			remove { allyHealthRatioBelowThresholdEvent -= value; }
		}

		/// <summary>
		/// Forwarded from the owner's animator while on stage and, when this event has handlers,
		/// from each processed ally's animator too. All of these go through one handler with this
		/// component as sender, so the arguments alone do not tell which character sent the
		/// message.
		/// </summary>
		[Scriptable]
		public event EventHandler<MorphemeMessageSentEventArgs> SkillOwnerMorphemeMessageSentEvent
		{
			add { skillOwnerMorphemeMessageSentEvent += value; }
			remove { skillOwnerMorphemeMessageSentEvent -= value; }
		}

		/// <summary>
		/// Fraction of maximum health. At 0 the above events never fire, and the below events fire
		/// only when health falls to zero or less.
		/// </summary>
		private float healthRatioThreshold;

		/// <summary>
		/// Backing delegates for the owner events. Each is null until a handler is added, and every
		/// relay checks for null before invoking.
		/// </summary>
		private EventHandler<AboutToTakeDamageEventArgs> onAboutToTakeDamage;

		private EventHandler<AboutToTakeDamageEventArgs> onAboutToTakeLethalDamage;

		private EventHandler<AnySkillStartedEventArgs> onAnySkillStarted;

		private EventHandler<AnySkillFinishedEventArgs> onAnySkillFinished;

		private EventHandler<SkillDamageComponent.ReadyToDamageTargetEventArgs> onReadyToDamageTarget;

		private EventHandler<SkillHealComponent.ReadyToHealTargetEventArgs> onReadyToHealTarget;

		private event EventHandler<AboutToTakeDamageEventArgs> onAllyAboutToTakeDamage;

		private event EventHandler<AboutToTakeDamageEventArgs> onAllyAboutToTakeLethalDamage;

		private event EventHandler<SkillDamageComponent.ReadyToDamageTargetEventArgs> onAllyWillDamageTarget;

		private EventHandler<BuffSkillEventArgs> onBuffAdded;

		private EventHandler<BuffSkillEventArgs> onBuffRemoved;

		private event EventHandler<AllyBuffSkillEventArgs> buffAddedOnAllyEvent;

		private event EventHandler<AllyBuffSkillEventArgs> buffRemovedOnAllyEvent;

		private EventHandler<SkillOwnerCurrentlyApplyingSkillChangedEventArgs> anySkillApplyingChanged;

		private EventHandler<SkillTargetPickedEventArgs> onAnySkillTargetPicked;

		private EventHandler onStartLocomotion;

		private EventHandler onStopLocomotion;

		private EventHandler onVisibilityChanged;

		private EventHandler onCanBeSelectedChanged;

		private event EventHandler<SkillMorphemeEventArgs> anySkillDiscreteAnimationEvent;

		private EventHandler<HealthRatioThresholdEventArgs> onHealthRatioAbove;

		private EventHandler<HealthRatioThresholdEventArgs> onHealthRatioBelow;

		private event EventHandler<HealthRatioThresholdEventArgs> allyHealthRatioAboveThresholdEvent;

		private event EventHandler<HealthRatioThresholdEventArgs> allyHealthRatioBelowThresholdEvent;

		private event EventHandler<MorphemeMessageSentEventArgs> skillOwnerMorphemeMessageSentEvent;

		/// <summary>
		/// Faction captured when ally listening started. Removal unhooks from this faction, not
		/// from whatever Character.Faction returns at that later time.
		/// </summary>
		private FactionComponent currentFaction;

		/// <summary>
		/// Set once AddFactionEventListeners has hooked a faction. It prevents hooking twice and
		/// lets removal return early when nothing was hooked.
		/// </summary>
		private bool listensForFactionEvent;

		/// <summary>
		/// Gates faction listening: adding happens only while this is true, and unforced removal is
		/// skipped while it is true.
		/// </summary>
		private bool NeedFactionEventListeners { get; }

		/// <summary>
		/// The state-changed handler is subscribed before the manual call with a null old state.
		/// That call attaches the owner listeners if the character is already on stage, and the
		/// subscription catches every later change.
		/// </summary>
		public override void OnStart()
		{
			base.OnStart();
			Character.StateMachine.CurrentStateChanged += OnCharacterStateChanged;
			OnCharacterStateChanged(null, Character.StateMachine.GetState());
			// Faction listening starts here regardless of stage and is not tied to state changes.
			AddFactionEventListeners();
		}

		/// <summary>
		/// Removes every owner listener without checking the stage, so nothing stays attached
		/// whether the character stopped on or off stage. This list has to match the attach branch
		/// of OnCharacterStateChanged item for item.
		/// </summary>
		public override void OnStop()
		{
			base.OnStop();
			Character.StateMachine.CurrentStateChanged -= OnCharacterStateChanged;
			Character.Health.AboutToTakeDamageEvent -= OnCharacterAboutToTakeDamage;
			Character.Health.AboutToTakeLethalDamageEvent -= OnCharacterAboutToTakeLethalDamage;
			Character.Health.HealthChangedEvent -= OnCharacterHealthChanged;
			foreach (SkillComponent skill in Character.SkillManager.AllSkills)
			{
				skill.OnStartSkill -= AnySkillStarted;
				skill.OnSkillFinished -= AnySkillFinished;
				skill.OnTargetPicked -= TargetPicked;
				SkillDamageComponent skillDamageComponent = skill.FindSkillEffect<SkillDamageComponent>();
				if (skillDamageComponent != null)
				{
					skillDamageComponent.OnReadyToDamageTarget -= OnSkillReadyToDamageTarget;
				}

				SkillHealComponent skillHealComponent = skill.FindSkillEffect<SkillHealComponent>();
				if (skillHealComponent != null)
				{
					skillHealComponent.OnReadyToHealTarget -= OnSkillReadyToHealTarget;
				}
			}

			Character.SkillManager.CurrentlyApplyingSkillChanged -= OnCurrentlyApplyingSkillChanged;
			Character.Buff.OnBuffAdded -= OnBuffAdded;
			Character.Buff.OnBuffRemoved -= OnBuffRemoved;
			// The GetComponent result is used without a null check, so the character's GameObject
			// is expected to carry a CharacterAnimatorComponent.
			Character.GameObject.GetComponent<CharacterAnimatorComponent>().MorphemeMessageSentEvent -= CharacterAnimatorMorphemeMessageSentEvent;
			Character.PropertyChanged -= OnCharacterPropertyChanged;
			// Forced, so ally listeners are removed even while NeedFactionEventListeners is true.
			RemoveFactionEventListeners(true);
		}

		/// <summary>
		/// Listeners are added only on an off-stage to on-stage change and removed only on the
		/// reverse. A null old state is OnStart's call (nothing attached yet).
		/// </summary>
		private void OnCharacterStateChanged(Character.CharacterState oldState, Character.CharacterState newState)
		{
			// A null state counts as off stage. Example: null to on-stage attaches; on-stage to
			// on-stage returns early, which keeps handlers from being subscribed twice.
			bool isOnStage = oldState != null && oldState.IsOnStage;
			bool willBeOnStage = newState != null && newState.IsOnStage;
			if (isOnStage == willBeOnStage)
			{
				return;
			}

			if (willBeOnStage)
			{
				Character.Health.AboutToTakeDamageEvent += OnCharacterAboutToTakeDamage;
				Character.Health.AboutToTakeLethalDamageEvent += OnCharacterAboutToTakeLethalDamage;
				Character.Health.HealthChangedEvent += OnCharacterHealthChanged;
				// Only skills present in AllSkills at this moment are hooked. The damage and heal
				// effects are optional on each skill and are hooked only when found.
				foreach (SkillComponent skill in Character.SkillManager.AllSkills)
				{
					skill.OnStartSkill += AnySkillStarted;
					skill.OnSkillFinished += AnySkillFinished;
					skill.OnTargetPicked += TargetPicked;
					SkillDamageComponent skillDamageComponent = skill.FindSkillEffect<SkillDamageComponent>();
					if (skillDamageComponent != null)
					{
						skillDamageComponent.OnReadyToDamageTarget += OnSkillReadyToDamageTarget;
					}

					SkillHealComponent skillHealComponent = skill.FindSkillEffect<SkillHealComponent>();
					if (skillHealComponent != null)
					{
						skillHealComponent.OnReadyToHealTarget += OnSkillReadyToHealTarget;
					}
				}

				Character.SkillManager.CurrentlyApplyingSkillChanged += OnCurrentlyApplyingSkillChanged;
				Character.Buff.OnBuffAdded += OnBuffAdded;
				Character.Buff.OnBuffRemoved += OnBuffRemoved;
				Character.GameObject.GetComponent<CharacterAnimatorComponent>().MorphemeMessageSentEvent += CharacterAnimatorMorphemeMessageSentEvent;
				Character.PropertyChanged += OnCharacterPropertyChanged;
			}
			else
			{
				// Mirrors the attach branch item for item, so every handler added there is removed
				// here.
				Character.Health.AboutToTakeDamageEvent -= OnCharacterAboutToTakeDamage;
				Character.Health.AboutToTakeLethalDamageEvent -= OnCharacterAboutToTakeLethalDamage;
				Character.Health.HealthChangedEvent -= OnCharacterHealthChanged;
				foreach (SkillComponent skill in Character.SkillManager.AllSkills)
				{
					skill.OnStartSkill -= AnySkillStarted;
					skill.OnSkillFinished -= AnySkillFinished;
					skill.OnTargetPicked -= TargetPicked;
					SkillDamageComponent skillDamageComponent = skill.FindSkillEffect<SkillDamageComponent>();
					if (skillDamageComponent != null)
					{
						skillDamageComponent.OnReadyToDamageTarget -= OnSkillReadyToDamageTarget;
					}

					SkillHealComponent skillHealComponent = skill.FindSkillEffect<SkillHealComponent>();
					if (skillHealComponent != null)
					{
						skillHealComponent.OnReadyToHealTarget -= OnSkillReadyToHealTarget;
					}
				}

				Character.SkillManager.CurrentlyApplyingSkillChanged -= OnCurrentlyApplyingSkillChanged;
				Character.Buff.OnBuffAdded -= OnBuffAdded;
				Character.Buff.OnBuffRemoved -= OnBuffRemoved;
				Character.GameObject.GetComponent<CharacterAnimatorComponent>().MorphemeMessageSentEvent -= CharacterAnimatorMorphemeMessageSentEvent;
				Character.PropertyChanged -= OnCharacterPropertyChanged;
			}
		}

		/// <summary>
		/// Passes the original sender through unchanged, unlike the skill relays, which use this
		/// component as sender.
		/// </summary>
		private void OnCharacterAboutToTakeDamage(object sender, AboutToTakeDamageEventArgs e)
		{
			onAboutToTakeDamage?.Invoke(sender, e);
		}

		private void OnCharacterAboutToTakeLethalDamage(object sender, AboutToTakeDamageEventArgs e)
		{
			onAboutToTakeLethalDamage?.Invoke(sender, e);
		}

		/// <summary>
		/// Both ratios are health divided by maximum health, and the direction of change decides
		/// which event can fire. Example with threshold 0.5 and max 200: health going from 120 to
		/// 90 gives 0.6 to 0.45, which is falling and at or below 0.5, so the below event fires. A
		/// further drop to 80 (0.45 to 0.4) fires it again, because only the direction and the new
		/// ratio are tested, not a crossing.
		/// </summary>
		private void OnCharacterHealthChanged(object sender, HealthChangedEventArgs e)
		{
			// An InvalidCastException results if sender is not a HealthComponent.
			HealthComponent health = (HealthComponent)sender;
			float ratio = e.NewHealth / health.Max;
			float previousRatio = e.PreviousHealth / health.Max;
			// The arguments carry the threshold, the new ratio and the GameObject of the health
			// component that changed.
			HealthRatioThresholdEventArgs eventArgs = new HealthRatioThresholdEventArgs(healthRatioThreshold, ratio) { GameObject = health.GameObject };
			// Requires a rising ratio at or above a positive threshold, so a threshold of 0 never
			// raises this event. An unchanged ratio raises neither event.
			if (previousRatio < ratio && ratio >= healthRatioThreshold && healthRatioThreshold > 0)
			{
				onHealthRatioAbove?.Invoke(sender, eventArgs);
			}
			else if (previousRatio > ratio && ratio <= healthRatioThreshold)
			{
				onHealthRatioBelow?.Invoke(sender, eventArgs);
			}
		}

		/// <summary>
		/// Sender must be the SkillComponent that started. Only its HUD position is passed on, with
		/// this component as sender.
		/// </summary>
		private void AnySkillStarted(object sender, EventArgs e)
		{
			SkillComponent skill = (SkillComponent)sender;
			onAnySkillStarted?.Invoke(this, new AnySkillStartedEventArgs { SkillHudPosition = skill.SkillHudPosition });
		}

		private void AnySkillFinished(object sender, SkillFinishedEventArgs e)
		{
			SkillComponent skill = (SkillComponent)sender;
			// Adds the interrupted flag from the finish arguments to the HUD position.
			onAnySkillFinished?.Invoke(this, new AnySkillFinishedEventArgs { SkillHudPosition = skill.SkillHudPosition, Interrupted = e.Interrupted });
		}

		private void TargetPicked(object sender, SkillComponent.TargetPickedEventArgs e)
		{
			// Builds this component's own arguments type so the skill's GameObject travels with
			// the picked target.
			onAnySkillTargetPicked?.Invoke(this, new SkillTargetPickedEventArgs { Target = e.Target, Skill = ((SkillComponent)sender).GameObject });
		}

		/// <summary>
		/// The arguments are forwarded as they are; only the sender is replaced with this
		/// component.
		/// </summary>
		private void OnSkillReadyToDamageTarget(object sender, SkillDamageComponent.ReadyToDamageTargetEventArgs e)
		{
			onReadyToDamageTarget?.Invoke(this, e);
		}

		private void OnSkillReadyToHealTarget(object sender, SkillHealComponent.ReadyToHealTargetEventArgs e)
		{
			onReadyToHealTarget?.Invoke(this, e);
		}

		private void OnCurrentlyApplyingSkillChanged(SkillComponent previous, SkillComponent current)
		{
			// A null current skill, meaning nothing is applying, becomes a null ApplyingSkill. The
			// previous skill is not passed on.
			anySkillApplyingChanged?.Invoke(this, new SkillOwnerCurrentlyApplyingSkillChangedEventArgs { ApplyingSkill = current != null ? current.GameObject : null });
		}

		private void OnBuffAdded(object sender, BuffComponent.BuffEventArgs e)
		{
			// Copies the buff id, inflictor and refresh flag into BuffSkillEventArgs; the sender
			// stays the owner's buff component.
			onBuffAdded?.Invoke(sender, new BuffSkillEventArgs { BuffID = e.Buff.Id, Inflictor = e.Affecter, AddedByRefresh = e.AddedByRefresh });
		}

		private void OnBuffRemoved(object sender, BuffComponent.BuffEventArgs e)
		{
			onBuffRemoved?.Invoke(sender, new BuffSkillEventArgs { BuffID = e.Buff.Id, Inflictor = e.Affecter, AddedByRefresh = e.AddedByRefresh });
		}

		/// <summary>
		/// Reacts to two property names only and ignores all others. Both events are raised with
		/// null event args. "Visible" is compared as a literal string, unlike CanBeSelected, which
		/// uses nameof.
		/// </summary>
		private void OnCharacterPropertyChanged(Component sender, string propertyName)
		{
			if (propertyName == "Visible")
			{
				onVisibilityChanged?.Invoke(this, null);
			}
			else if (propertyName == nameof(CharacterComponent.CanBeSelected))
			{
				onCanBeSelectedChanged?.Invoke(this, null);
			}
		}

		/// <summary>
		/// Hooks the faction's add and remove events, then replays every current member through
		/// OnCharacterAddedToFaction. This gives members who were present before listening started
		/// the same ally listeners as members who join later.
		/// </summary>
		private void AddFactionEventListeners()
		{
			if (NeedFactionEventListeners && listensForFactionEvent == false)
			{
				currentFaction = Character.Faction;
				// With no faction, it returns without setting listensForFactionEvent, so a later
				// call can try again.
				if (currentFaction == null)
				{
					return;
				}

				currentFaction.OnCharacterAdded += OnCharacterAddedToFaction;
				currentFaction.OnCharacterRemoved += OnCharacterRemovedFromFaction;

				IEnumerable<CharacterComponent> allCharacters = currentFaction.CharactersInTheFaction;
				foreach (CharacterComponent character in allCharacters)
				{
					CharacterComponent characterComponent = character;
					OnCharacterAddedToFaction(this, characterComponent);
				}

				// Set last, after all current members have been processed.
				listensForFactionEvent = true;
			}
		}

		/// <summary>
		/// Returns early when not forced while NeedFactionEventListeners is true, or when nothing
		/// is hooked. Example: OnStop passes true, so the removal goes ahead whenever listening is
		/// on.
		/// </summary>
		private void RemoveFactionEventListeners(bool forceRemove = false)
		{
			if ((forceRemove == false && NeedFactionEventListeners) || listensForFactionEvent == false)
			{
				return;
			}

			// With no captured faction there is nothing to unhook, so only the flag is cleared.
			if (currentFaction == null)
			{
				listensForFactionEvent = false;
				return;
			}

			// The faction's own events are unhooked before the members are replayed through
			// OnCharacterRemovedFromFaction.
			currentFaction.OnCharacterAdded -= OnCharacterAddedToFaction;
			currentFaction.OnCharacterRemoved -= OnCharacterRemovedFromFaction;

			// cleanup old listeners now
			IEnumerable<CharacterComponent> allCharacters = currentFaction.CharactersInTheFaction;
			foreach (CharacterComponent character in allCharacters)
			{
				CharacterComponent characterComponent = character;
				OnCharacterRemovedFromFaction(this, characterComponent);
			}

			listensForFactionEvent = false;
		}

		/// <summary>
		/// These paired helpers subscribe or unsubscribe one ally handler on every current member
		/// of currentFaction, which must be non-null. Members who join later are not reached by
		/// them.
		/// </summary>
		private void AddEventListenersForAllyAboutToTakeDamage()
		{
			foreach (CharacterComponent characterObj in currentFaction.CharactersInTheFaction)
			{
				CharacterComponent character = characterObj;
				character.Health.AboutToTakeDamageEvent += OnAllyCharacterAboutToTakeDamage;
			}
		}

		private void RemoveEventListenersForAllyAboutToTakeDamage()
		{
			foreach (CharacterComponent characterObj in currentFaction.CharactersInTheFaction)
			{
				CharacterComponent character = characterObj;
				character.Health.AboutToTakeDamageEvent -= OnAllyCharacterAboutToTakeDamage;
			}
		}

		private void AddEventListenersForAllyAboutToTakeLethalDamage()
		{
			foreach (CharacterComponent characterObj in currentFaction.CharactersInTheFaction)
			{
				CharacterComponent character = characterObj;
				character.Health.AboutToTakeLethalDamageEvent += OnAllyCharacterAboutToTakeLethalDamage;
			}
		}

		private void RemoveEventListenersForAllyAboutToTakeLethalDamage()
		{
			foreach (CharacterComponent characterObj in currentFaction.CharactersInTheFaction)
			{
				CharacterComponent character = characterObj;
				character.Health.AboutToTakeLethalDamageEvent -= OnAllyCharacterAboutToTakeLethalDamage;
			}
		}

		/// <summary>
		/// Only skills that carry a damage effect are hooked; all other skills are skipped.
		/// </summary>
		private void AddEventListenersForAllyWillDamageTarget()
		{
			foreach (CharacterComponent characterObj in currentFaction.CharactersInTheFaction)
			{
				CharacterComponent character = characterObj;
				foreach (SkillComponent skillComponent in character.SkillManager.AllSkills)
				{
					SkillDamageComponent damage = skillComponent.FindSkillEffect<SkillDamageComponent>();
					if (damage == null)
					{
						continue;
					}

					damage.OnReadyToDamageTarget += OnAllyReadyToDamageTarget;
				}
			}
		}

		private void RemoveEventListenersForAllyWillDamageTarget()
		{
			foreach (CharacterComponent characterObj in currentFaction.CharactersInTheFaction)
			{
				CharacterComponent character = characterObj;
				foreach (SkillComponent skillComponent in character.SkillManager.AllSkills)
				{
					SkillDamageComponent damage = skillComponent.FindSkillEffect<SkillDamageComponent>();
					if (damage == null)
					{
						continue;
					}

					damage.OnReadyToDamageTarget -= OnAllyReadyToDamageTarget;
				}
			}
		}

		/// <summary>
		/// One health listener per member serves both the above and below ally threshold events.
		/// </summary>
		private void AddEventListenersForAllyHealthChanged()
		{
			foreach (CharacterComponent characterObj in currentFaction.CharactersInTheFaction)
			{
				CharacterComponent character = characterObj;
				character.Health.HealthChangedEvent += OnAllyCharacterHealthChanged;
			}
		}

		private void RemoveEventListenersForAllyHealthChanged()
		{
			foreach (CharacterComponent characterObj in currentFaction.CharactersInTheFaction)
			{
				CharacterComponent character = characterObj;
				character.Health.HealthChangedEvent -= OnAllyCharacterHealthChanged;
			}
		}

		private void AddEventListenersForBuffAddedOnAlly()
		{
			foreach (CharacterComponent characterObj in currentFaction.CharactersInTheFaction)
			{
				CharacterComponent character = characterObj;
				character.Buff.OnBuffAdded += OnBuffAddedOnAlly;
			}
		}

		private void RemoveEventListenersForBuffAddedOnAlly()
		{
			foreach (CharacterComponent characterObj in currentFaction.CharactersInTheFaction)
			{
				CharacterComponent character = characterObj;
				character.Buff.OnBuffAdded -= OnBuffAddedOnAlly;
			}
		}

		private void AddEventListenersForBuffRemovedOnAlly()
		{
			foreach (CharacterComponent characterObj in currentFaction.CharactersInTheFaction)
			{
				CharacterComponent character = characterObj;
				character.Buff.OnBuffRemoved += OnBuffRemovedOnAlly;
			}
		}

		private void RemoveEventListenersForBuffRemovedOnAlly()
		{
			foreach (CharacterComponent characterObj in currentFaction.CharactersInTheFaction)
			{
				CharacterComponent character = characterObj;
				character.Buff.OnBuffRemoved -= OnBuffRemovedOnAlly;
			}
		}

		/// <summary>
		/// Each block attaches a listener to the new member only if the matching public event has a
		/// handler right now. A handler added later does not reach members who were already
		/// processed.
		/// </summary>
		private void OnCharacterAddedToFaction(object sender, CharacterComponent e)
		{
			if (onAllyAboutToTakeDamage != null)
			{
				e.Health.AboutToTakeDamageEvent += OnAllyCharacterAboutToTakeDamage;
			}

			if (onAllyAboutToTakeLethalDamage != null)
			{
				e.Health.AboutToTakeLethalDamageEvent += OnAllyCharacterAboutToTakeLethalDamage;
			}

			if (onAllyWillDamageTarget != null)
			{
				foreach (SkillComponent skillComponent in e.SkillManager.AllSkills)
				{
					SkillDamageComponent damage = skillComponent.FindSkillEffect<SkillDamageComponent>();
					if (damage == null)
					{
						continue;
					}

					damage.OnReadyToDamageTarget += OnAllyReadyToDamageTarget;
					// Subscribed inside the loop, once for each skill of the member that has a
					// damage effect, and the removal path unsubscribes the same way. A member with
					// no damage skill gets no registration listener.
					e.SkillManager.SkillRegisteredEvent += OnAllySkillRegistered;
				}
			}

			// Hooks every skill of the member, whether or not it has a damage effect.
			if (anySkillDiscreteAnimationEvent != null)
			{
				foreach (SkillComponent allySkill in e.SkillManager.AllSkills) allySkill.OnDiscreteAnimationEvent += OnAnySkillAnimationEvent;
			}

			if (allyHealthRatioAboveThresholdEvent != null || allyHealthRatioBelowThresholdEvent != null)
			{
				// add listener here  Health.Changed
				e.Health.HealthChangedEvent += OnAllyCharacterHealthChanged;
			}

			// Ally animator messages go to the same handler as the owner's messages.
			if (skillOwnerMorphemeMessageSentEvent != null)
			{
				e.GameObject.GetComponent<CharacterAnimatorComponent>().MorphemeMessageSentEvent += CharacterAnimatorMorphemeMessageSentEvent;
			}

			if (buffAddedOnAllyEvent != null)
			{
				e.Buff.OnBuffAdded += OnBuffAddedOnAlly;
			}

			if (buffRemovedOnAllyEvent != null)
			{
				e.Buff.OnBuffRemoved += OnBuffRemovedOnAlly;
			}
		}

		/// <summary>
		/// Mirrors OnCharacterAddedToFaction block by block, using the same checks on the current
		/// handlers.
		/// </summary>
		private void OnCharacterRemovedFromFaction(object sender, CharacterComponent e)
		{
			if (onAllyAboutToTakeDamage != null)
			{
				e.Health.AboutToTakeDamageEvent -= OnAllyCharacterAboutToTakeDamage;
			}

			if (onAllyAboutToTakeLethalDamage != null)
			{
				e.Health.AboutToTakeLethalDamageEvent -= OnAllyCharacterAboutToTakeLethalDamage;
			}

			if (onAllyWillDamageTarget != null)
			{
				foreach (SkillComponent skillComponent in e.SkillManager.AllSkills)
				{
					SkillDamageComponent damage = skillComponent.FindSkillEffect<SkillDamageComponent>();
					if (damage == null)
					{
						continue;
					}

					damage.OnReadyToDamageTarget -= OnAllyReadyToDamageTarget;
					e.SkillManager.SkillRegisteredEvent -= OnAllySkillRegistered;
				}
			}

			if (anySkillDiscreteAnimationEvent != null)
			{
				foreach (SkillComponent allySkill in e.SkillManager.AllSkills) allySkill.OnDiscreteAnimationEvent -= OnAnySkillAnimationEvent;
			}

			if (allyHealthRatioAboveThresholdEvent != null || allyHealthRatioBelowThresholdEvent != null)
			{
				e.Health.HealthChangedEvent -= OnAllyCharacterHealthChanged;
			}

			if (skillOwnerMorphemeMessageSentEvent != null)
			{
				e.GameObject.GetComponent<CharacterAnimatorComponent>().MorphemeMessageSentEvent -= CharacterAnimatorMorphemeMessageSentEvent;
			}

			if (buffAddedOnAllyEvent != null)
			{
				e.Buff.OnBuffAdded -= OnBuffAddedOnAlly;
			}

			if (buffRemovedOnAllyEvent != null)
			{
				e.Buff.OnBuffRemoved -= OnBuffRemovedOnAlly;
			}
		}

		/// <summary>
		/// Forwards with the ally's original sender.
		/// </summary>
		private void OnAllyCharacterAboutToTakeDamage(object sender, AboutToTakeDamageEventArgs e)
		{
			onAllyAboutToTakeDamage?.Invoke(sender, e);
		}

		private void OnAllyCharacterAboutToTakeLethalDamage(object sender, AboutToTakeDamageEventArgs e)
		{
			onAllyAboutToTakeLethalDamage?.Invoke(sender, e);
		}

		/// <summary>
		/// The sender becomes this component; the ally's damage arguments pass through unchanged.
		/// </summary>
		private void OnAllyReadyToDamageTarget(object sender, SkillDamageComponent.ReadyToDamageTargetEventArgs e)
		{
			onAllyWillDamageTarget?.Invoke(this, e);
		}

		/// <summary>
		/// Hooks the damage effect of a skill registered on an ally after that ally was processed.
		/// Skills without a damage effect are ignored.
		/// </summary>
		private void OnAllySkillRegistered(object sender, SkillComponent e)
		{
			SkillDamageComponent damage = e.FindSkillEffect<SkillDamageComponent>();
			if (damage == null)
			{
				return;
			}

			damage.OnReadyToDamageTarget += OnAllyReadyToDamageTarget;
		}

		private void OnAnySkillAnimationEvent(object sender, SkillMorphemeEventArgs e)
		{
			anySkillDiscreteAnimationEvent?.Invoke(this, e);
		}

		/// <summary>
		/// Applies the same ratio tests as OnCharacterHealthChanged, with the ally's health
		/// component as sender and its GameObject in the arguments. The two methods need to stay in
		/// step.
		/// </summary>
		private void OnAllyCharacterHealthChanged(object sender, HealthChangedEventArgs e)
		{
			HealthComponent health = (HealthComponent)sender;
			float ratio = e.NewHealth / health.Max;
			float previousRatio = e.PreviousHealth / health.Max;
			HealthRatioThresholdEventArgs eventArgs = new HealthRatioThresholdEventArgs(healthRatioThreshold, ratio) { GameObject = health.GameObject };
			if (previousRatio < ratio && ratio >= healthRatioThreshold && healthRatioThreshold > 0)
			{
				allyHealthRatioAboveThresholdEvent?.Invoke(sender, eventArgs);
			}
			else if (previousRatio > ratio && ratio <= healthRatioThreshold)
			{
				allyHealthRatioBelowThresholdEvent?.Invoke(sender, eventArgs);
			}
		}

		/// <summary>
		/// Wraps the raw message in arguments and uses this component as sender.
		/// </summary>
		private void CharacterAnimatorMorphemeMessageSentEvent(object sender, MorphemeMessage e)
		{
			skillOwnerMorphemeMessageSentEvent?.Invoke(this, new MorphemeMessageSentEventArgs { Message = e });
		}

		/// <summary>
		/// Sender must be a BuffComponent; its GameObject identifies the ally in the arguments.
		/// </summary>
		private void OnBuffAddedOnAlly(object sender, BuffComponent.BuffEventArgs e)
		{
			buffAddedOnAllyEvent?.Invoke(sender, new AllyBuffSkillEventArgs { BuffID = e.Buff.Id, Inflictor = e.Affecter, AddedByRefresh = e.AddedByRefresh, GameObject = ((BuffComponent)sender).GameObject });
		}

		private void OnBuffRemovedOnAlly(object sender, BuffComponent.BuffEventArgs e)
		{
			buffRemovedOnAllyEvent?.Invoke(sender, new AllyBuffSkillEventArgs { BuffID = e.Buff.Id, Inflictor = e.Affecter, AddedByRefresh = e.AddedByRefresh, GameObject = ((BuffComponent)sender).GameObject });
		}

		/// <summary>
		/// Extends the skill target arguments with the picked skill's GameObject. Skill is
		/// write-only and is set by TargetPicked.
		/// </summary>
		public class SkillTargetPickedEventArgs : SkillComponent.TargetPickedEventArgs
		{
			private GameObject skill;

			public GameObject Skill
			{
				set { skill = value; }
			}
		}

		/// <summary>
		/// Sets explicit defaults: a threshold of 0 and no faction listening yet.
		/// </summary>
		public SkillPassiveEventsComponent()
		{
			healthRatioThreshold = 0.0f;
			listensForFactionEvent = false;
		}

		/// <summary>
		/// Static, so one map is shared by every instance.
		/// </summary>
		private static Dictionary<FastTokenKey, int> __FastAccessMap;

		/// <summary>
		/// The owner damage, skill, buff and health events below forward straight to their backing
		/// delegates. They are raised by handlers that are attached only while the character is on
		/// stage.
		/// </summary>
		[Scriptable]
		public event EventHandler<AboutToTakeDamageEventArgs> OnSkillOwnerAboutToTakeDamage
		{
			add => onAboutToTakeDamage += value;
			remove => onAboutToTakeDamage -= value;
		}

		[Scriptable]
		public event EventHandler<AboutToTakeDamageEventArgs> OnSkillOwnerAboutToTakeLethalDamage
		{
			add => onAboutToTakeLethalDamage += value;
			remove => onAboutToTakeLethalDamage -= value;
		}

		[Scriptable]
		public event EventHandler<AnySkillStartedEventArgs> AnySkillStartedEvent
		{
			add => onAnySkillStarted += value;
			remove => onAnySkillStarted -= value;
		}

		[Scriptable]
		public event EventHandler<AnySkillFinishedEventArgs> AnySkillFinishedEvent
		{
			add => onAnySkillFinished += value;
			remove => onAnySkillFinished -= value;
		}

		[Scriptable]
		public event EventHandler<SkillDamageComponent.ReadyToDamageTargetEventArgs> OnSkillWillDamageTarget
		{
			add => onReadyToDamageTarget += value;
			remove => onReadyToDamageTarget -= value;
		}

		[Scriptable]
		public event EventHandler<SkillHealComponent.ReadyToHealTargetEventArgs> OnSkillWillHealTarget
		{
			add => onReadyToHealTarget += value;
			remove => onReadyToHealTarget -= value;
		}

		[Scriptable]
		public event EventHandler<BuffSkillEventArgs> BuffAddedOnSkillOwnerEvent
		{
			add => onBuffAdded += value;
			remove => onBuffAdded -= value;
		}

		[Scriptable]
		public event EventHandler<BuffSkillEventArgs> BuffRemovedOnSkillOwnerEvent
		{
			add => onBuffRemoved += value;
			remove => onBuffRemoved -= value;
		}

		[Scriptable]
		public event EventHandler<SkillOwnerCurrentlyApplyingSkillChangedEventArgs> SkillOwnerCurrentlyApplyingSkillChangedEvent
		{
			add => anySkillApplyingChanged += value;
			remove => anySkillApplyingChanged -= value;
		}

		[Scriptable]
		public event EventHandler<SkillTargetPickedEventArgs> OnAnySkillTargetPicked
		{
			add => onAnySkillTargetPicked += value;
			remove => onAnySkillTargetPicked -= value;
		}

		[Scriptable]
		public event EventHandler SkillOwnerStartLocomotionEvent
		{
			add => onStartLocomotion += value;
			remove => onStartLocomotion -= value;
		}

		[Scriptable]
		public event EventHandler SkillOwnerStopLocomotionEvent
		{
			add => onStopLocomotion += value;
			remove => onStopLocomotion -= value;
		}

		/// <summary>
		/// Raised with null EventArgs from OnCharacterPropertyChanged.
		/// </summary>
		[Scriptable]
		public event EventHandler SkillOwnerVisibilityChangedEvent
		{
			add => onVisibilityChanged += value;
			remove => onVisibilityChanged -= value;
		}

		[Scriptable]
		public event EventHandler SkillOwnerCanBeSelectedChangedEvent
		{
			add => onCanBeSelectedChanged += value;
			remove => onCanBeSelectedChanged -= value;
		}

		[Scriptable]
		public event EventHandler<HealthRatioThresholdEventArgs> SkillOwnerHealthRatioAboveThresholdEvent
		{
			add => onHealthRatioAbove += value;
			remove => onHealthRatioAbove -= value;
		}

		[Scriptable]
		public event EventHandler<HealthRatioThresholdEventArgs> SkillOwnerHealthRatioBelowThresholdEvent
		{
			add => onHealthRatioBelow += value;
			remove => onHealthRatioBelow -= value;
		}

		/// <summary>
		/// Token 1 sets healthRatioThreshold; other tokens and the level are ignored. The value has
		/// to be a boxed float, because unboxing any other numeric type, such as a double, throws
		/// an InvalidCastException.
		/// </summary>
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			switch (token)
			{
				case 1:
					this.healthRatioThreshold = (float)value;
					return;
			}
		}
	}
}
