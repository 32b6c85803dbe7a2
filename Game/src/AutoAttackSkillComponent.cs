/*
 * Drives a character's auto attack through one on/off flag, IsAutoAttacking, and two targets: the
 * one attacked and the one moved toward or faced. The AutoAttackTarget setter keeps the two
 * targets equal and moves the death subscription to the new target, so a dying target clears
 * itself. While the flag is on, OnUpdate turns the character toward the target, or with no target
 * asks the skill manager to start the auto-attack slot. Starting a reach resets and selects the
 * skill before setting the flag; stopping resets, deselects, clears the flag and may drop the
 * target.
 */
using System;
using System.ComponentModel;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.Engine.UI;
using Ixtarex.Templates;
using Ixtarex.Util;
using Ixtarex.Sequences;

namespace Game
{
	[Component("Skills/AutoAttackSkill", false)]
	class AutoAttackSkillComponent : SkillComponent
	{
        private float reachRange;

        [TemplateIgnore(true)]
		public override float Range { 
			// Changing the range while enabled and auto attacking restarts the reach toward the
			// current reach target, so the skill is reset and reselected under the new range;
			// otherwise only the base value changes.
			set{ 
				base.Range = value; 
				if(Enabled && IsAutoAttacking)
					StartAutoAttackReachTarget(reachTarget); 
			} 
		}
		public float ReachRange { set { reachRange = value; } private get { return reachRange; } }
        private bool isMovingForAutoAttack;
        [Ixtarex.Sequences.Scriptable]
        public bool IsMovingForAutoAttack { private get { return isMovingForAutoAttack; } set { isMovingForAutoAttack = value; } }
        private bool isSingleTarget;
        [Ixtarex.Sequences.Scriptable]
		public bool IsSingleTarget { private get { return isSingleTarget; } set { isSingleTarget = value; } }
        [Ixtarex.Sequences.Scriptable]
        public float AttackDelayFloat { get; private set; }

        [TemplateIgnore(true)]
        public override float Cooldown { get { return base.Cooldown; } }
        private bool canHaveDifferentAnimationType;

        /// <summary>
        /// True for primary attacks.
        /// False for extra active skills.
        /// </summary>
        protected override bool CanHaveDifferentAnimationType { get { return canHaveDifferentAnimationType; } }

        private bool activatedFromButton;

        [TemplateIgnore(true)]
        [Browsable(false)]
        public bool ActivatedFromButton { set { activatedFromButton = value; } private get { return activatedFromButton; } }

        [TemplateIgnore(true)]
        [Browsable(false)]
        public bool IsCurrentAnimationSpecial { set; private get; }
        private string hitFrameTrackName;
        private string hitFrameEventName;
        public Time ReachRangeInterruptionDelay { set; private get; }
		public String HitFrameTrackName { private get { return hitFrameTrackName; } set { hitFrameTrackName = value; } }
		public String HitFrameEventName { private get { return hitFrameEventName; } set { hitFrameEventName = value; } }
        private float interruptedAttackDelayMultiplier;
        /// <summary>
        /// Value between 0 and 1 which accelerate the the AttackDelayFloat when the autoattack is interrupted (i.e. animation bump)  
        /// </summary>
        public float InterruptedAttackDelayMultiplier { private get { return interruptedAttackDelayMultiplier; } set { interruptedAttackDelayMultiplier = value; } }

        private ConeTargetSelectorComponent collateralConeTargetSelector;

		public Angle CollateralAngle { private get; set; }
        private bool canBeInterrupted;

        public bool CanBeInterrupted { private get { return canBeInterrupted; } set { canBeInterrupted = value; } }

        [Ixtarex.Sequences.Scriptable]
        public bool IsAutoAttacking
        {
            get { return _isAutoAttacking; }
            set { _isAutoAttacking = value; }
        }

        private bool _isAutoAttacking;
        private bool willAutoAttackWhenDelayOver;
        SkillManagerComponent.StartSkillCancellationToken startAutoAttackCancellationToken;
        /// <summary>
        /// Pending target; the AutoAttackTarget setter drops it together with its start
        /// cancellation token when the target is cleared.
        /// </summary>
        ITargetable futureTarget;

        /// <summary>
        /// Has an auto-attack target: <c>false</c> if no other character is an <see cref="AttackableComponent"/> can be reached.
        /// </summary>
        [Ixtarex.Sequences.Scriptable]
        public bool HasValidAutoAttackTarget
        {
            get { return AutoAttackTarget != null; }
        }

        ITargetable target;

        [TemplateIgnore(true)]
        public ITargetable AutoAttackTarget
        {
            get { return target; }
            set
            {
                // Only a null assignment cancels the pending target; setting another target leaves
                // it and its token in place.
                if (futureTarget != null && value == null)
                {
                    futureTarget = null;
                    startAutoAttackCancellationToken = null;
                }

                // Unsubscribe from the old target's death before replacing it, so a later death of
                // the old target cannot clear the new one.
                if (target != null)
                {
                    HealthComponent attackableTarget = AutoAttackTarget?.Health;

                    if (attackableTarget != null)
                    {
                        attackableTarget.DeathEvent -= OnAutoAttackTargetDeath;
                    }
                }
                
                target = value;
                // The setter always makes the reach target equal the attack target;
                // StartAutoAttackReachTarget and StopAutoAttackReachTarget can later make them
                // differ.
                reachTarget = value;
                if (target != null)
                {
                    HealthComponent attackableTarget = AutoAttackTarget?.Health;
                    if (attackableTarget != null)
                    {
                        // The handler clears the target when the target dies.
                        attackableTarget.DeathEvent += OnAutoAttackTargetDeath;
                    }
                }
            }
        }

        [Ixtarex.Sequences.Scriptable, Obsolete("Do not use in code. This is for Sequence only. Use AutoAttackTarget instead", true)]
        public GameObject AutoAttackTargetGameObject => AutoAttackTarget?.GameObject;

        private static bool advancedAutoAttackTargeting;

        [Debug("Gameplay")]
        public static bool AdvancedAutoAttackTargeting { private get { return advancedAutoAttackTargeting; } set { advancedAutoAttackTargeting = value; } }

		/// <summary>
		/// What the character is moving toward; OnUpdate turns the character only while this is the
		/// same object as AutoAttackTarget.
		/// </summary>
		ITargetable reachTarget;
        public bool NextAttackBlocked = false;
        FightManagerComponent fightManager;
        private SkillComponent skillToWait;

        public override void OnStart ()
		{
			base.OnStart ();
			// Looked up once from the world root when the component starts.
			fightManager = World.Root.GetComponent<FightManagerComponent>(true);
		}
		
		public override void OnUpdate ()
		{
            base.OnUpdate();

			if(IsAutoAttacking)
			{
                // Facing happens only while the reach target is the attack target; with a
                // different or cleared reach target the rotation is left alone.
                if ((AutoAttackTarget != null) && (reachTarget == AutoAttackTarget))
                {
                    // LookAt gets the direction from this object to the target, e.g. self at
                    // (4,0,0) and target at (10,0,0) gives (6,0,0).
                    GameObject.WorldRotation = Quaternion.LookAt(reachTarget.Position - GameObject.WorldPosition);
                }

				// With the flag on but no target, ask the skill manager on every update to start
				// the skill in the auto-attack HUD slot, passed as its integer slot id.
				if(target == null)
				{
                    SkillManagerComponent sManager = CharComponent.SkillManager;
                    sManager.RequestSkillStart((int)SkillHudPositionId.AutoAttackSkill);
				}
			}
		}

        public override void OnStop()
        {
            base.OnStop();
        }

        void OnAutoAttackTargetDeath(object sender, DamageReceivedEventArgs e)
        {
            // Going through the setter also unsubscribes this handler from the dead target's
            // health.
            AutoAttackTarget = null;
        }

        void OnMorphemeDiscreteEvent(object sender, MorphemeEventArgs e)
		{
			Log.Debug("Skill " + GameObject.Name + " was activated");
		}

		void AutoAttackSkillFinished (object sender, SkillFinishedEventArgs e)
		{
            // Only a special animation stops movement: the move flag is cleared, path following
            // ends at the character's current position, and the special flag is reset for the next
            // attack.
            if (IsCurrentAnimationSpecial)
            {
                IsMovingForAutoAttack = false;
                CharacterComponent aStarMoveComponent = CharComponent;
                if (aStarMoveComponent != null)
                    aStarMoveComponent.StopFollowPath(aStarMoveComponent.GameObject.WorldPosition);

                IsCurrentAnimationSpecial = false;
            }
        }

		public override void SelectSkill (bool select, bool isPlayerSelection)
		{
            base.SelectSkill(select, isPlayerSelection);

            // After the base selection, an interruptible auto attack is switched off whether the
            // skill was selected or deselected.
            if (CanBeInterrupted)
			{
				IsAutoAttacking = false;
			}
		}

		public void SelectAutoAttack(bool select, bool isPlayerSelection, CharacterType? characterTypeTargetFilterOverride = null)
		{
			if (select)
			{
                // ActivateAutoAttack flips the flag, so it is called only while auto attack is
                // off; without this guard, a second select would switch it back off.
                if (!IsAutoAttacking)
                    ActivateAutoAttack(false, isPlayerSelection, isPlayerSelection, characterTypeTargetFilterOverride);
			}
			else 
			{
				IsAutoAttacking = false;
			}
		}	

		[Remote(RemoteAttribute.Permission.Auth, RemoteAttribute.Permission.Owner, true, false)]
		public void NotifyAutoAttackButton()
		{
            // Each button notification flips the flag, so two presses leave it as it was.
            ActivateAutoAttack(false, false, false);
        }
		
		/// <summary>
		/// Whatever its arguments, this call only flips IsAutoAttacking.
		/// </summary>
		[Remote(RemoteAttribute.Permission.Auth, RemoteAttribute.Permission.Owner, true, false)]
        void ActivateAutoAttack(bool automatic, bool isPlayerSelection, bool allowWithoutTarget, CharacterType? characterTypeTargetFilterOverride = null, RemoteSource source = null)
		{
            // For remote calls
			IsAutoAttacking = !IsAutoAttacking;
        }

        public override void StartSkill(int rngSeed)
        {
            HealthComponent attackableTarget = AutoAttackTarget?.Health;

			// A target whose object has a SkillMarkerComponent and no parent is not attacked: the
			// reach stops and the target is cleared instead of starting the base skill. With no
			// target the check yields false and the base skill starts.
			bool attackingMarkedTarget = AutoAttackTarget?.GameObject.GetComponent<SkillMarkerComponent>() != null && AutoAttackTarget.GameObject.Parent == null;
			if (attackingMarkedTarget) 
			{
				StopAutoAttackReachTarget (true);
				return;
			}
			base.StartSkill (rngSeed);
		}

        public override void ResetSkill()
        {
            base.ResetSkill();
        }

		void StartAutoAttackReachTarget(ITargetable targetable)
        {
            // The reach target is stored even when null; a null value ends the call without
            // touching the skill or the flag.
            reachTarget = targetable;

            if (reachTarget == null)
                return;

            ResetSkill();
            // The SelectSkill override turns the flag off when CanBeInterrupted, so the flag has
            // to be set after selecting for the auto attack to stay on.
            SelectSkill(true, false);

            IsAutoAttacking = true;
        }

		public void StopAutoAttackReachTarget(bool stopAutoAttack, bool force = false)
        {
            // Same order as starting: reset, then deselect, which may itself clear the flag. The
            // flag is then cleared in every case and the reach target dropped.
            ResetSkill();
            SelectSkill(false, false);

            IsAutoAttacking = false;

            reachTarget = null;

            // Clearing AutoAttackTarget also unsubscribes from the target's death event.
            if (stopAutoAttack)
                AutoAttackTarget = null;
        }

        void ReachTargetDeathEvent(object sender, DamageReceivedEventArgs e)
		{
			StopAutoAttackReachTarget (true);
		}

        public void Pause(SkillComponent skill)
        {
            ResetSkill();
        }

        /// <summary>
        /// What a sequence asks this auto attack to play: its normal or its alternative animation,
        /// special or not.
        /// </summary>
        public class AnimationRequest
        {
            public AutoAttackSkillComponent Skill;
            public bool Normal;
            public bool Special;
        }

        /// <summary>
        /// The request to play this auto attack's normal (else alternative) animation, special or
        /// not; handed on by the sequence's auto-attack animation block.
        /// </summary>
        public AnimationRequest GetAnimationRequest(bool normal, bool special)
        {
            return new AnimationRequest { Skill = this, Normal = normal, Special = special };
        }

        void CurrentlyApplyingSkillChanged(SkillComponent previous, SkillComponent current)
        {
            // When another skill becomes the one being applied, this auto attack is paused
            // (reset); a change to null or to this skill does nothing.
            if (current != null && current != this)
                Pause(current);
        }
    }
}
