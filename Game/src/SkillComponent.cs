using System;
using Ixtarex.Aspects;
using Game.Character;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Templates;
using Ixtarex.Util;
using Ixtarex.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using Ixtarex.Logs;
using Game.Components;
using Game.Util;
using PreloadPhase = Game.ClientGameManager.PreloadPhase;
using Game.Movements;
using System.Linq;

namespace Game
{
    [Scriptable]
	[Component("Skills/Skill")]
	public partial class SkillComponent : PropertyTableComponent, ISkillEffect, IRecyclableCharacterComponent, ITargetSelectorOwner, ISkillTemplateConstantProvider, IFastAccess
	{
        #region Fields
		private GameObject owner;
		private bool targetValidated;
		private bool targetSet;
		private ITargetable savedTarget;

        /// <summary>
        /// Each priority level is a factor of a million below the one before.
        /// </summary>
        private const float prio1 = 1f;
        private const float prio2 = 1E-06f;
        private const float prio3 = 1E-12f;
        private const float prio4 = 1E-18f;
        private float previousCooldownTimer;
        private float modifiedCooldownTimer;

        private string _skillID;
        private float weightOverride;
        private string iconPath;
		private SkillUpComponent _skillUp;
        private ApplicationRole _applicationRole;
		private float endTime;
		private float startTime;
		private int chargeCount;
		private int multiCastCount;
		private float multiCastDelay;
		private float skillInUseDelay;
		private float skillInUseDelayVariation;
		private float skillInUseRandomDelay;
		private float cooldown;
		private float minimumCooldown;
		private bool cooldownCanBeReduced;
		private bool cooldownCanBeIncreased;

		private float range;
		private float threatRange;
		private float closingRange;
		private bool isQueued;
		private bool isSkillLocked;
		private SkillAnimationType animationType;
		private bool loopingSkillHasStartClip;
		private bool loopingSkillHasAlternativeLoop;
		private bool isChannelingSkill;
		private bool canInteractDuringChanneling;
		private bool canAiInteractDuringChanneling;
		private bool canOnlyInteractDuringLoopAnimation;
		private bool canTargetDuringChanneling;
		private bool canMoveDuringSkill;
		private bool canRotateDuringSkill;
		private bool canExitAOE;
		private bool useSkillDuration;
		private float skillDurationInSeconds;
		private int numberOfLoops;
		private int currentNumberOfLoops;
		private float moveSpeedModifier;
		private Curve moveSpeedModifierCurve;
		private bool displayProgressBar;
		private bool shouldResistToPushAndPull;
		private bool useForcedMovementState;
		private float rotationSpeedLimit;
		private bool useVariableMoveSpeedModifier;
		private bool skillDurationFinished;
		private float circlingRadius;
		private CirclingDirection circling;
		private bool canTriggerWithoutTarget;
		private float minOffsetDistance;
		private string singleTargetNoTargetErrorMessage;
		private string channellingInterruptedErrorMessage;
		private float cursorDeadZone;
		private int currentChargeCount;
		private bool skillCouldFinish;
		private bool pendingActivation;
		private bool pendingFinish;
		private bool needHudUpdate;
		private SkillState _skillCurrentState;
		private bool skillCanReceiveEventOnClient;
		private bool skillCanBeSynchronized;
		private SkillTargetType initialTargetType;
		private SkillTargetType currentTargetType;
		private bool mustFetchMainTargetSelector;
		private BaseTargetSelectorComponent mainTargetSelector;
		protected TargetFilters targetFilters;
		private List<TargetOrderingCriteria> initialTargetOrder;
		private Type skillType;
		private SkillHudPositionId skillHudPosition;
		private bool movementSkill;
		private bool forceCanUseSkill;
		private bool checkLoS;
		private float cooldownTimer;
		private float cooldownEndTime;
		private bool frozenCooldown;
		private float multiCastDelayTimer;
		private int multiCastCurrentValue;
		private GameRandom random;
		private GameRandom syncRandom;
		protected CharacterComponent charComp;
		protected SkillTargetingComponent skillTargeting;
		protected NavMeshComponent navMesh;
		private AreaPermissionComponent areaPermission;
		protected BlackBoardComponent BB;
		private AITargetingComponent aiTargeting;
		private ElementalScalerComponent elementalScaler;
		private GameplayComponent gameplayComponent;
		private GameDatabase gameDatabase;
		private HudComponent hud;
		private GridComponent grid;
		private MainCharacterControlsComponent mainCharacterControls;

		private TopDownCameraComponent topDownCamera;

		private SkillStackComponent skillStack;
		private SkillSoundComponent skillSound;
		private static bool canAttackStrongerElement;
		protected DateTime triggeredSkillTime;
		private int lastTriggeredSkillLatency;
		private SkillAnimationType currentAnimationType;
		private int currentSkillAnimation;
		private List<SkillDelayedCall> delayedCalls;

		private MultiplayerStartRecoveryState _multiplayerStartRecoveryCurrentState = MultiplayerStartRecoveryState.None;
		private bool passiveSkillActivationDone;
		#endregion

		#region Preview
		[Scriptable()]
		[Ixtarex.Templates.TemplateIgnore(true)]
		[Obsolete("Warning: use CanBeSelectedBy(CharacterComponent) instead", true)]
		[Browsable(false)]
		public bool IsTargetable {
			set {}
		}

		[Scriptable()]
		[Ixtarex.Templates.TemplateIgnore(true)]
		[Browsable(false)]
		public bool IsInvisible {
			set {}
		}

		[Scriptable()]
		[Ixtarex.Templates.TemplateIgnore(true)]
		[Browsable(false)]
		public bool IsInvulnerable {
			set {}
		}

		[Scriptable()]
		[Ixtarex.Templates.TemplateIgnore(true)]
		[Browsable(false)]
		public bool IsVisibleByTargeting {
			set {}
		}

		[Scriptable()]
		public bool IsMultiplayerServer { get; }

		[Scriptable()]
		public bool IsHeadless { get { return GameApplication.Instance != null && GameApplication.Instance.Args != null && GameApplication.Instance.Args.Headless; } }

		[Ixtarex.Sequences.Scriptable()]
		[Ixtarex.Templates.TemplateIgnore(true)]
		[Browsable(false)]
		public bool CanBeMoved {
			set {}
		}

		[Ixtarex.Sequences.Scriptable]
		public GameMorphemeAnimatorComponent Animator { get; private set; }

		public CharacterComponent CharComponent
		{
			get { return charComp; }
		}

		[Scriptable()]
        public GameObject SkillObject { get; }

		[Scriptable()]
		public float SecondsSinceLastSkillActivation { get; }

		[Scriptable()]
        public void TogglePermanentVFX(string name, bool enable) { }

		[Scriptable()]
		public void InvalidateMainTargetSelector() { }

		[Scriptable()]
		public void SwitchAdditionalSkillSet(string newSkillSet) { }

		[Scriptable()]
		public void ChangePreStartSkillTarget(GameObject target) { }

		[Scriptable()]
		public void ChangePreStartSkillOffset(Vector3 offset) { }

		[Scriptable()]
		public void ChangePreStartSkillDir(Vector3 dir) { }
		#endregion

		#region TemplateProperties
        public float AllyMinExtraCooldown {
			set {}
		}

		public float AllyMaxExtraCooldown {
			set {}
		}

		private Dictionary<string, string> SkillID_Values
		{
			get
			{
                Dictionary<string, string> values = new Dictionary<string, string>();
				return values;
			}
		}

		[Choice("SkillID_Values")]
		public string SkillID
		{
			set
			{
				_skillID = value;
				// The skill sits at the HUD position its row of the skills table gives.
				SkillData data;
				if (value != null && GameDatabase.Instance != null && GameDatabase.Instance.Skills != null && GameDatabase.Instance.Skills.TryGetValue(value, out data))
					SkillHudPosition = data.HudPosition;
			}
			get { return _skillID; }
		}

		public float WeightOverride
		{
			set { weightOverride = value; }
		}

        public string IconPath
		{
			set { iconPath = value; }
		}

		public string EffectiveIconPath
		{
			get { return iconPath; }
		}

		[Ixtarex.Templates.TemplateIgnore(true)]
		[Browsable(false)]
		public string SkillUpTable {
			set {}
		}

		/// <summary>
		/// The skill's row of the game's skill table, found by SkillID; null without a database or
		/// a row of that ID.
		/// </summary>
		/// <summary>
		/// The data of the skill's effect: its row of the skill table (SkillData), null without one.
		/// </summary>
		public SkillData CurrentEffectorData
		{
			get { return SkillData; }
		}

		public SkillData SkillData
		{
			get
			{
				SkillData data = null;
				if (gameDatabase != null && gameDatabase.Skills != null && !string.IsNullOrEmpty(_skillID))
				{
					gameDatabase.Skills.TryGetValue(_skillID, out data);
				}
				return data;
			}
		}

		/// <summary>
		/// The skill's effect of type T: on the skill's object or below it; null when the skill has
		/// none.
		/// </summary>
		public T FindSkillEffect<T>() where T : Ixtarex.Engine.Component
		{
			return GameObject.GetComponent<T>(true);
		}

		internal SkillUpComponent SkillUp
		{
			get
			{
				// The result is cached only once a lookup returns non-null. Until then every
				// access retries, and it needs both an ID and the database.
				if (_skillUp == null && !string.IsNullOrEmpty(_skillID) && gameDatabase != null)
				{
					_skillUp = GameObject.GetComponent<SkillUpComponent>(true);
				}

				return _skillUp;
			}
		}

        public ApplicationRole ApplicationRole
		{
			get { return _applicationRole; }
		}

		[Scriptable()]
		public bool IsUsable
		{
			get
			{
				SkillState skillCondition = SkillCurrentState;
				var character = CharComponent;
				// ForceCanUseSkill skips the state, death, cutscene, god mode, silence and lock
				// checks. It still needs an active skill with an input (player or AI) to drive it.
				// A skill that counts charges needs one left.
				return (SkillType == Type.Active && character != null && character.GameObject.GetComponent<CharacterInputComponent>() != null && (ChargeCount == 0 || currentChargeCount > 0))
					&& (forceCanUseSkill || (character.IsInvolvedInCutscene == false && skillCondition == SkillState.SkillIdle && !character.IsDead &&
						   !IsSkillInUse && !character.Health.GodModeCheat
						   && !(character.Stats.CalculatedStats[(int)CalculatedStatLevel.Combat].Silence > 0f)
						   && !IsSkillLocked));
			}
			// The manager marks a skill still in progress as used (false) so it is not usable
			// again until it ends.
			set { IsSkillInUse = !value; }
		}

		/// <summary>
		/// Whether the skill can start now at that point: it is usable and what it aims at lies
		/// within its Range of its owner on the ground (X/Z). A single-target skill aims at the
		/// target and needs one unless it can trigger without (then at the point); a self skill
		/// aims at its owner; any other aims at the point.
		/// </summary>
		public bool CanStartAoESkill(Vector3 position, ITargetable target)
		{
			if (!IsUsable || SkillOwner == null)
				return false;
			if (TargetType == SkillTargetType.Self)
				return true;
			if (TargetType == SkillTargetType.SingleTarget)
			{
				if (target != null)
					position = target.Position;
				else if (!canTriggerWithoutTarget)
					return false;
			}
			Vector3 offset = position - SkillOwner.WorldPosition;
			return new Vector3(offset.X, 0f, offset.Z).Length <= Range;
		}

		/// <summary>
		/// Whether the skill of that bank and index among this skill's character's active skills
		/// can start now at that point (CanStartAoESkill); false when no skill stands there.
		/// </summary>
		public bool CanStartAoESkill(SkillBankType bank, int index, Vector3 position, ITargetable target)
		{
			if (CharComponent == null || index < 0 || (bank == SkillBankType.Skill && index > (int)SkillHudPositionId.FifthSkill))
				return false;
			SkillComponent skill = CharComponent.SkillManager.ActiveSkills.FirstOrDefault(s => s.SkillHudPosition == (SkillHudPositionId)index);
			return skill != null && skill.CanStartAoESkill(position, target);
		}

		[Scriptable()]
		public int ChargeCount
		{
			set { chargeCount = value; }
			get { return chargeCount; }
		}

		[Scriptable()]
		public int MultiCastCount
		{
			set { multiCastCount = value; }
			get { return multiCastCount; }
		}

		public float MultiCastDelay
		{
			set { multiCastDelay = value; }
			get { return multiCastDelay; }
		}

		public float SkillInUseDelay
		{
			set { skillInUseDelay = value; }
		}

		public float SkillInUseDelayVariation
		{
			set { skillInUseDelayVariation = value; }
		}

		[Ixtarex.Templates.TemplateIgnore(true)]
		[Browsable(false)]
		public float SkillInUseRandomDelay
		{
			set { skillInUseRandomDelay = value; }
		}

		[Scriptable()]
		public virtual float Cooldown
		{
			set
			{
				// A zero or negative cooldown is never stored. It clears the timer and forces idle
				// so the skill is immediately usable.
				if (value > 0f)
				{
					cooldown = value;
				}
				else
				{
					CooldownTimer = 0;
					SkillCurrentState = SkillState.SkillIdle;
					cooldown = 0;
				}
			}
			get { return cooldown; }
		}

		/// <summary>
		/// How the skill's recovery animation ends or can be left (the animator starts it so).
		/// </summary>
		public RecoveryAnimationType RecoveryAnimationType { get; set; }

		/// <summary>
		/// Starting the skill ends a held tactical mode (the controls cancel the hold).
		/// </summary>
		public bool SkillHoldTactical { get; set; }

		/// <summary>
		/// The skill is its character's auto attack.
		/// </summary>
		public bool IsAutoAttack
		{
			get { return this is AutoAttackSkillComponent; }
		}

		/// <summary>
		/// What the skill's damage, heal and shield are multiplied by, and its VFX durations and
		/// walked distances: 1, or what its skill-ups made of it (SkillUpComponent).
		/// </summary>
		public float DamageMultiplier { get; set; } = 1f;

		public float HealMultiplier { get; set; } = 1f;

		public float ShieldMultiplier { get; set; } = 1f;

		public float VFXDurationMultiplier { get; set; } = 1f;

		public float WalkDistanceMultiplier { get; set; } = 1f;

		public float MinimumCooldown
		{
			set { minimumCooldown = value; }
			get { return minimumCooldown; }
		}

		public bool CooldownCanBeReduced
		{
			set { cooldownCanBeReduced = value; }
			get { return cooldownCanBeReduced; }
		}

		public bool CooldownCanBeIncreased
		{
			set { cooldownCanBeIncreased = value; }
			get { return cooldownCanBeIncreased; }
		}

		[Scriptable()]
		public virtual float Range
		{
			set { range = value; }
			get { return range; }
		}

		public float ThreatRange
		{
			set { threatRange = value; }
		}

		public Angle TargetInRangeMaxAngleDistance {
			set {}
		}

        [Scriptable]
        [Obsolete("Use GetClosingRange() instead.")]
        public virtual float ClosingRange
        {
            set { closingRange = value; }
        }

		/// <summary>
		/// The range from which the character closes in on its target to use the skill.
		/// </summary>
		public float GetClosingRange()
		{
			return closingRange;
		}

		public bool IsQueued
		{
			set { isQueued = value; }
		}

		public bool IsSkillLocked
		{
			set { isSkillLocked = value; }
			get { return isSkillLocked; }
		}

		protected virtual bool CanHaveDifferentAnimationType { get { return true; } }

		[VisibleIf("CanHaveDifferentAnimationType")]
		public SkillAnimationType AnimationType
		{
			set { animationType = value; }
			get { return animationType; }
		}

		private bool IsLoopingSkill
		{
			get
			{
				int clipsCount;
				// A missing or non-numeric clip count, or a count of zero, means not looping.
				return int.TryParse(GetAdditionalInfo("animationClipsCount_Idle"), out clipsCount) && clipsCount > 0;
			}
		}

		[VisibleIf("IsLoopingSkill")]
		public bool LoopingSkillHasStartClip
		{
			set { loopingSkillHasStartClip = value; }
		}

		[VisibleIf("IsLoopingSkill")]
		public bool LoopingSkillHasAlternativeLoop
		{
			set { loopingSkillHasAlternativeLoop = value; }
			get { return loopingSkillHasAlternativeLoop; }
		}

		public bool IsChannelingSkill
		{
			set { isChannelingSkill = value; }
			get { return isChannelingSkill; }
		}

		[VisibleIf("IsChannelingSkill")]
		public bool CanInteractDuringChanneling
		{
			set { canInteractDuringChanneling = value; }
			get { return canInteractDuringChanneling; }
		}

		[VisibleIf("IsChannelingSkill")]
		public bool CanAiInteractDuringChanneling
		{
			set { canAiInteractDuringChanneling = value; }
			get { return canAiInteractDuringChanneling; }
		}

        private bool _CanInteractAndIsLoopingSkill
        {
            get
            {
                return (CanInteractDuringChanneling || CanAiInteractDuringChanneling) && IsLoopingSkill;
            }
        }

        [VisibleIf("_CanInteractAndIsLoopingSkill")]
        public bool CanOnlyInteractDuringLoopAnimation
		{
            set { canOnlyInteractDuringLoopAnimation = value; }
		}

		[VisibleIf("IsChannelingSkill")]
		public bool CanTargetDuringChanneling
		{
			set { canTargetDuringChanneling = value; }
		}

		public bool CanMoveDuringSkill
		{
			set { canMoveDuringSkill = value; }
		}

		public bool CanRotateDuringSkill
		{
			set { canRotateDuringSkill = value; }
		}

		public bool CanExitAOE
		{
			set { canExitAOE = value; }
		}

		public bool UseSkillDuration
		{
			set { useSkillDuration = value; }
			get { return useSkillDuration; }
		}

        public bool UseNumberOfLoops
        {
            get
            {
                return (!UseSkillDuration) && IsLoopingSkill;
            }
        }

		[VisibleIf("UseSkillDuration")]
		public float SkillDurationInSeconds
		{
			set { skillDurationInSeconds = value; }
			get { return skillDurationInSeconds; }
		}

		[VisibleIf("UseNumberOfLoops")]
		public int NumberOfLoops
		{
			set { numberOfLoops = value; }
		}

		[VisibleIf("UseConstantMoveSpeedModifier")]
		public float MoveSpeedModifier
		{
			set { moveSpeedModifier = value; }
		}

		[VisibleIf("UseVariableMoveSpeedModifier")]
		public Curve MoveSpeedModifierCurve
		{
			set { moveSpeedModifierCurve = value; }
		}

		[VisibleIf("UseSkillDuration")]
		public bool DisplayProgressBar
		{
			set { displayProgressBar = value; }
		}

		public bool ShouldResistToPushAndPull
		{
			set { shouldResistToPushAndPull = value; }
		}

		public bool UseForcedMovementState
		{
			set { useForcedMovementState = value; }
			get { return useForcedMovementState; }
		}

		[VisibleIf("CanRotateDuringSkill")]
		public float RotationSpeedLimit
		{
			set { rotationSpeedLimit = value; }
		}

        public bool VariableMoveSpeedModifier
		{
			set { useVariableMoveSpeedModifier = value; }
		}

		private bool UseVariableMoveSpeedModifier
		{
			get { return useVariableMoveSpeedModifier; }
		}

		private bool UseConstantMoveSpeedModifier
		{
			get { return !useVariableMoveSpeedModifier; }
		}

        [Scriptable()]
        public float UsedMoveSpeedModifier
        {
			get
			{
				// The curve is evaluated at the time since the last skill activation.
				return UseConstantMoveSpeedModifier ? moveSpeedModifier : moveSpeedModifierCurve[SecondsSinceLastSkillActivation];
			}
        }

		public float CirclingRadius
		{
			set { circlingRadius = value; }
		}

		/// <summary>
        /// If set, the targeting component will always keep the same distance from it's target 
		/// </summary>
		[Ixtarex.Templates.TemplateIgnore(true)]
		[Browsable(false)]
		public CirclingDirection Circling
		{
			private set { circling = value; }
			get { return circling; }
		}

		public void StartCircling()
		{
			// Only starts from NotCircling, and always clockwise. A counter-clockwise circle is
			// left as it is.
			if (Circling == CirclingDirection.NotCircling)
			{
				Circling = CirclingDirection.Clockwise;
			}
		}

        public void StopCircling()
        {
            if (Circling != CirclingDirection.NotCircling)
            {
                Circling = CirclingDirection.NotCircling;
            }
        }

		private bool IsSingleTarget
		{
            get { return TargetType == SkillTargetType.SingleTarget; }
		}

		[VisibleIf("IsSingleTarget")]
		public bool CanTriggerWithoutTarget
		{
			set { canTriggerWithoutTarget = value; }
		}

		public float MinOffsetDistance
		{
			set { minOffsetDistance = value; }
		}

		/// <summary>
		/// A threatening skill: while it is aimed its target-selected sound loops, and its
		/// character is shown as a threat.
		/// </summary>
		public bool IsThreat { get; set; }

		/// <summary>
		/// The skill selects itself as soon as its manager registers it.
		/// </summary>
		public bool AutoTrigger { get; set; }

		/// <summary>
		/// How the AI ranks the skill when it picks one to cast at a new target: the highest
		/// ready one wins (set by the skill's template).
		/// </summary>
		public int CastingKind { get; set; }

		/// <summary>
		/// The level the skill is trained to, set by whoever hands it to a character (the guild
		/// war guardian's skill selector).
		/// </summary>
		[TemplateIgnore(true)]
		[Browsable(false)]
		public int TrainingLevel { get; set; }

		/// <summary>
		/// Set by the manager: the last selection was the player's own (a thumb on a player
		/// skill), not one made by other means.
		/// </summary>
		[TemplateIgnore(true)]
		[Browsable(false)]
		public bool manuallySelectSkill;

		/// <summary>
		/// Set by the manager: the target the skill's aim last picked, re-applied when an auto
		/// attack keeps aiming.
		/// </summary>
		[TemplateIgnore(true)]
		[Browsable(false)]
		public ITargetable targetCharacter;

		/// <summary>
		/// The picked target when it is a character; null otherwise.
		/// </summary>
		public CharacterComponent TargetCharacterComponent
		{
			get { return targetCharacter as CharacterComponent; }
		}

		[LocalizationString()]
		public string SingleTargetNoTargetErrorMessage
		{
			set { singleTargetNoTargetErrorMessage = value; }
		}

		[LocalizationString()]
		public string ChannellingInterruptedErrorMessage
		{
			set { channellingInterruptedErrorMessage = value; }
		}

		public float CursorDeadZone
		{
			set { cursorDeadZone = value; }
		}

		/// <summary>
		/// Starts true, so a skill that has never run reports done.
		/// </summary>
		[Scriptable()]
		public bool IsSkillDone { private set; get; } = true;

		[Scriptable()]
        public bool IsSkillInUse { get; private set; }

		[Scriptable()]
        public bool IsSkillBlocked { get; }

		[Scriptable()]
		public bool IsSkillRequestedByPlayer { private set; get; }

		public bool IsDirectionalSkill
		{
			get { return IsSingleTarget; }
		}

		public void QueueSkill(bool queued) { }

		public float CooldownRemainingTimeRatio
		{
			get
			{
                // Guards the division below. A skill with no cooldown reports 1.
                if (Cooldown == 0 || EffectiveCooldown == 0)
                    return 1.0f;

				// Clamped to 0..1. EffectiveCooldown excludes status extras, so the timer can
				// exceed it: base 10 plus +2 from statuses gives a timer of 12, and 12/10 clamps
				// to 1. Timer 2.5 of 10 gives 0.25.
				return System.Math.Min(System.Math.Max(CooldownTimer / EffectiveCooldown, 0f), 1f);
			}
		}

		public float EffectiveCooldown
		{
			get { return cooldown; }
		}

		public float MulticastDelayRemainingTimeRatio
		{
			get
			{
				var gs = SkillCurrentState;
				// Idle reports no delay left and cooldown reports a full bar. Only the other
				// states use the timer ratio.
				if (gs == SkillState.SkillIdle)
				{
					return 0f;
				}

				if (gs == SkillState.SkillInCooldown)
				{
					return 1f;
				}

                return System.Math.Min(System.Math.Max(multiCastDelayTimer / multiCastDelay, 0f), 1f);
			}
		}

		public float ChannelingRemainingTimeRatio { get; }

		public int CurrentChargeCount
		{
			set { currentChargeCount = value; }
			get { return currentChargeCount; }
		}

		[Scriptable()]
        public bool IsSkillInMultiCastDelay
        {
			get { return SkillCurrentState == SkillState.SkillInMultiCastDelay; }
        }

		[Ixtarex.Templates.TemplateIgnore(true)]
		[Browsable(false)]
		public bool WaitingForSkillAnimationToStart { private set; get; }

		[Scriptable()]
		public bool IsSkillAnimationPlaying { private set; get; }

		public bool SkillCanBeInterrupted { private set; get; }

		[Ixtarex.Templates.TemplateIgnore(true)]
		[Browsable(false)]
		public bool IsTargeting { protected set; get; }

		/// <summary>
		/// The skill's state as its manager sees it: TargetSelected while it is aimed,
		/// SkillAnimationInProgress while its animation plays, else SkillCurrentState.
		/// </summary>
		[Ixtarex.Templates.TemplateIgnore(true)]
		[Browsable(false)]
		public SkillState State
		{
			get
			{
				if (IsTargeting)
				{
					return SkillState.TargetSelected;
				}
				return IsSkillAnimationPlaying ? SkillState.SkillAnimationInProgress : SkillCurrentState;
			}
		}

		[Scriptable()]
		public SkillState SkillCurrentState
		{
			set
			{
				bool ready = _skillCurrentState == SkillState.SkillInCooldown && value == SkillState.SkillIdle;
				_skillCurrentState = value;
				if (ready)
					OnSkillReady_CallDeferred?.Invoke(this, EventArgs.Empty);
			}
			get { return _skillCurrentState; }
		}

		[Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Everyone)]
		public void SetSkillCurrentStateToIdle()
        {
			SkillCurrentState = SkillState.SkillIdle;
        }

        public bool SkillCanReceiveEvent { get; private set; }

		public bool SkillCanBeSynchronize
		{
			private set { skillCanBeSynchronized = value; }
			get { return skillCanBeSynchronized; }
		}

		[Scriptable()]
		public SkillTargetType TargetType
		{
			set
			{
				initialTargetType = value;
				// Setting the type also resets the current type to it, undoing any change made at
				// runtime.
				currentTargetType = initialTargetType;
			}
			get { return currentTargetType; }
		}

		private bool IsAOETargetType
		{
            get { return TargetType == SkillTargetType.AOE || TargetType == SkillTargetType.DirectionalAOE || TargetType == SkillTargetType.OffsetAOE; }
		}

        [VisibleIf("IsAOETargetType")]
        public Vector2 AOETargetingOffset {
            set {}
        }

        private bool HaveMainTargetSelector
        {
            get { return mainTargetSelector != null; }
        }

		private bool DoesNotHaveMainTargetSelector { get { return !HaveMainTargetSelector; } }

        [Scriptable()]
        internal BaseTargetSelectorComponent MainTargetSelector
        {
            get { return mainTargetSelector; }
        }

        [VisibleIf("DoesNotHaveMainTargetSelector")]
        [Obsolete("This variable is used for template serialization only. In game, use the targetFilters struct instead.")]
        public SkillTargetFilter TargetFilter
        {
            set { targetFilters.TargetFilter = value; }
        }

        [VisibleIf("DoesNotHaveMainTargetSelector")]
        [Obsolete("This variable is used for template serialization only. In game, use the targetFilters struct instead.")]
        public CharacterType TargetCharacterType
        {
            set { targetFilters.CharacterTypes = value; }
        }

        [VisibleIf("DoesNotHaveMainTargetSelector")]
        [Obsolete("This variable is used for template serialization only. In game, use the targetFilters struct instead.")]
        public bool TargetDestructibles
        {
            set { targetFilters.TargetDestructibles = value; }
        }

		public TargetFilters UsedTargetFilters
		{
			get
			{
                // The fallback order is: own filters when there is no main selector, then the
                // selector's filters, then the area permission on the selector's owner, then any
                // enemy including destructibles.
                return DoesNotHaveMainTargetSelector ? targetFilters : mainTargetSelector?.Filters
					?? mainTargetSelector?.Owner?.OwnerObject.GetComponent<AreaPermissionComponent>()?.SkillTargetFilters
					?? new TargetFilters(CharacterType.Champion | CharacterType.Building | CharacterType.TeamMinion | CharacterType.NeutralCreep | CharacterType.NeutralBoss | CharacterType.MobaBuilding, true, SkillTargetFilter.AnyEnemy);
			}
		}

        public List<TargetOrderingCriteria> InitialTargetOrder
        {
            set
            {
                this.initialTargetOrder = value;
            }
        }

        [Scriptable()]
        public GameObject SkillOwner
        {
            get { return owner; }
		}

        /// <summary>
        /// True when the skill's character is the one the player controls: the main character
        /// manager follows it.
        /// </summary>
        [Scriptable()]
        public bool IsSkillOnMainCharacter
        {
            get
            {
                var mainCharacterManager = World?.Components.OfType<MainCharacterManagerComponent>().FirstOrDefault();
                return charComp != null && mainCharacterManager != null && mainCharacterManager.CharacterFollowed == charComp;
            }
        }

        [Scriptable()]
		public bool IsOwnerAI
		{
			get { return !this.IsSkillOnMainCharacter; }
		}

		public Type SkillType
		{
			set { skillType = value; }
			get { return skillType; }
		}

		[Ixtarex.Templates.TemplateIgnore(true)]
		[Browsable(false)]
		[Scriptable()]
		public SkillHudPositionId SkillHudPosition
		{
			private set { skillHudPosition = value; }
			get { return skillHudPosition; }
		}

		private readonly Dictionary<Game.SequenceBlocks.SequenceBlocks.DeliveryContextVariable, Game.SequenceBlocks.SequenceBlocks.DeliveryContext> deliveryContexts =
			new Dictionary<Game.SequenceBlocks.SequenceBlocks.DeliveryContextVariable, Game.SequenceBlocks.SequenceBlocks.DeliveryContext>();

		/// <summary>
		/// The skill's delivery context of that kind, made the first time it is asked for.
		/// </summary>
		public Game.SequenceBlocks.SequenceBlocks.DeliveryContext GetVariableContext(Game.SequenceBlocks.SequenceBlocks.DeliveryContextVariable which)
		{
			Game.SequenceBlocks.SequenceBlocks.DeliveryContext context;
			if (!deliveryContexts.TryGetValue(which, out context))
			{
				context = new Game.SequenceBlocks.SequenceBlocks.DeliveryContext();
				deliveryContexts[which] = context;
			}
			return context;
		}

		/// <summary>
		/// Template-set: the impact effect template of the skill, which its effects set to select
		/// their template automatically play.
		/// </summary>
		public string impactVFXType { get; set; }

		/// <summary>
		/// Template-set: an exclusive skill, once started, cuts short the abilities of its character
		/// that movement interrupts.
		/// </summary>
		public bool IsExclusive { get; set; }

		public bool MovementSkill
		{
			set { movementSkill = value; }
		}

		public bool ForceCanUseSkill
		{
			set { forceCanUseSkill = value; }
		}

		public bool CheckLoS
		{
			private set { checkLoS = value; }
			get { return checkLoS; }
		}

		[Scriptable()]
		public float CooldownTimer
		{
			private set { cooldownTimer = value; }
			get { return cooldownTimer; }
		}

		public float CooldownEndTime
		{
			private set { cooldownEndTime = value; }
			get { return cooldownEndTime; }
		}

		[Ixtarex.Templates.TemplateIgnore(true)]
		public bool FrozenCooldown
		{
			set { frozenCooldown = value; }
			get { return frozenCooldown; }
		}

		[Ixtarex.Templates.TemplateIgnore(true)]
		[Scriptable()]
		public int MultiCastCurrentValue
		{
			private set { multiCastCurrentValue = value; }
			get { return multiCastCurrentValue; }
		}

        public GameRandom Random
		{
			get { return random; }
		}

        public GameRandom SyncRandom
		{
			get { return syncRandom; }
		}

		internal SkillSoundComponent SkillSound
		{
			get { return skillSound; }
		}
		#endregion

		#region Scriptable
		[Scriptable()]
		public event System.EventHandler<TargetPickedEventArgs> OnTargetPicked;

		bool ISkillEffect.EffectInProgress {
			get { return IsSkillInUse; }
		}

		GameObject ITargetSelectorOwner.OwnerObject {
			get { return GameObject; }
		}
		#endregion

		#region Unity Callback
		protected override void OnCreate()
		{
            OnCreate_Skills(this);
            OnCreate_SkillTemplateConstants(this);
			OnCreate_ScriptEventHolders(this);
			OnCreateDelayedCalls();
		}

		public override void OnStart()
		{
			OnStart_Skills(this);
			OnStart_SkillTemplateConstants(this);
			OnStart_ScriptEventHolders(this);
            // The level's controls and top-down camera, as the gameplay component finds its camera.
            mainCharacterControls = World.Root.GetComponent<MainCharacterControlsComponent>(true);
            topDownCamera = World.Root.GetComponent<TopDownCameraComponent>(true);

            OnStart_TriggerSetup();

			if (CooldownEndTime > 0)
			{
				SetSkillCurrentStateToIdle();
			}

			needHudUpdate = true;
			// The main selector is cleared on start, so UsedTargetFilters falls back to
			// targetFilters until a selector is fetched again.
			mainTargetSelector = null;
		}
		
		public override void OnPostStart()
		{
			OnPostStart_Skills(this);
			OnPostStart_SkillTemplateConstants(this);
			OnPostStart_ScriptEventHolders(this);
		}

		protected void UpdateEnabled()
		{
	        // Skill sounds play only when the skill is neither in use nor in a multicast delay.
	        SkillSound.SetSoundsEnabled((!IsSkillInUse) && (SkillCurrentState != SkillState.SkillInMultiCastDelay));
		}

		public override void OnUpdate()
		{
			OnUpdate_Skills(this);
			OnUpdate_SkillTemplateConstants(this);
			OnUpdate_ScriptEventHolders(this);
			UpdateEnabled();
		}

		[Scriptable()]
		public void FinishSkill()
		{
            if (IsChannelingSkill)
            {
                BroadcastFinishSkill();
                return;
            }

			SkillSound.OnSkillFinishing(GetClosingRange());

            ReleaseSkillEffects();

			if (HasAnimationFinished(CurrentAnimationType))
            {
                CompleteSkill();
            }
			else
			{
				{
					// Nothing signals the animation's end, so it is ended and completed at once.
					EndSkillAnimation();
					CompleteSkillAfterAnimation();
				}
			}
		}

        [Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Everyone)]
        public void BroadcastFinishSkill()
        {
            if (HasAnimationFinished(CurrentAnimationType))
            {
                FinishSkill();
            }
        }

        // Send currentChargeCount to client if different. 
        private void UpdateCharge(bool force = false)
		{
			// Compares against the configured ChargeCount, not the last value sent. A full charge
			// count is only sent when forced.
			if (currentChargeCount != ChargeCount || force)
			{
				SyncCurrentChargeCount(currentChargeCount);
			}
		}
		
		[Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Everyone)]
		private void SyncCurrentChargeCount(int newNumberOfCharges)
		{
			// Applied on every receiver, so clients and server share the same count before the
			// changed event fires.
			currentChargeCount = newNumberOfCharges;

            PushCurrentChargeCountChangedEvent();
        }

		public override void OnStop()
		{
			// A stopped skill no longer hears the level's deaths (the listener its start added).
			RemoveCharacterDeathEventListener();
			// A skill with no cooldown is put back to idle when stopped, so it isn't left in the
			// applying or delay state.
			if (Cooldown <= 0)
			{
				SkillCurrentState = SkillState.SkillIdle;
			}

            if (IsSkillOnMainCharacter)
            {
                BB?.set("SkillFinished", 0);
            }
		}

		public void StartSkillCooldown(bool skillFinished)
		{
			if (CooldownEndTime > 0)
			{
				ResetSkillCooldown(true);
			}
			else
			{
				if (skillFinished)
				{
					OnSkillFinished += ResetCooldownOnSkillFinished;
				}
				else
				{
					// Starts from the base cooldown.
					var effectiveCooldown = EffectiveCooldown;

					// A total at or below zero stores zero for both timer and end time, never a
					// negative value.
					if (effectiveCooldown <= 0f)
					{
						CooldownTimer = 0f;
						CooldownEndTime = 0f;
					}
					else
					{
						CooldownTimer = effectiveCooldown;
						// CooldownEndTime is an absolute game time, while CooldownTimer is a
						// remaining duration.
						CooldownEndTime = World.TotalTime + effectiveCooldown;
						SkillCurrentState = SkillState.SkillInCooldown;
					}
		
					PushOnCooldownStartedEvent();
				}
			}
		}

		public void ResetSkillCooldown(bool waitToResetAtSkillEnd)
		{
			// Removing before adding keeps ResetCooldownOnSkillFinished subscribed at most once
			// however often this is called. Removing an absent handler does nothing.
			OnSkillFinished -= ResetCooldownOnSkillFinished;

			if (waitToResetAtSkillEnd)
			{
				OnSkillFinished += ResetCooldownOnSkillFinished;
			}
			else
			{
				SkillCurrentState = SkillState.SkillIdle;
				CooldownTimer = 0;
				CooldownEndTime = 0;

				PushOnCooldownOverEvent();
			}
		}

        // Call this when overriden skill ends so that we can reset override skill cooldown
		private void ResetCooldownOnSkillFinished(object sender, SkillFinishedEventArgs e)
		{
			// Calls with false, which also unsubscribes this handler, so it fires only once per
			// subscription.
			ResetSkillCooldown(false);
		}
		
		/// <summary>
        /// Enables or disables object synchronization. Should be only used with objects who don't already have this feature activated in their template, ie SkillHolder.
		/// </summary>
		public void EnableSkillSynchronization(bool enable)
		{
			// Only the synchronization follows the flag: the world's SynchronizationComponent
			// synchronizes an object unless it carries an UnsynchronizableComponent.
			if (enable)
			{
				GameObject.RemoveComponents<UnsynchronizableComponent>();
			}
			else if (GameObject.GetComponent<UnsynchronizableComponent>() == null)
			{
				GameObject.AddComponent<UnsynchronizableComponent>();
			}
		}

		[Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Everyone)]
		/// <summary>
		/// Starts the skill now with a fresh seed (the touch control starts the skill that just
		/// became the applying one).
		/// </summary>
		public void Start()
		{
			StartSkill(random.Next(0, int.MaxValue));
		}

		[Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Everyone)]
		public virtual void StartSkill(int rngSeed)
		{
			// Every side starts the skill with the seed the caller sent, so SyncRandom draws the
			// same numbers everywhere.
			syncRandom.Reinitialize(rngSeed);

			if (HasFlags(SkillPreviewState.BypassAllChecks))
			{
				KillPreview();
			}

			if (CanHaveDifferentAnimationType)
			{
				CurrentAnimationType = AnimationType;
			}
			else
			{
				CurrentAnimationType = SkillAnimationType.Normal;
			}

			Animator.PostEvent("SkillStart");
			// On a headless instance whose animation is already finished, the apply-begin
			// animation event is raised directly.
			if (Application.IsHeadless && HasAnimationFinished(CurrentAnimationType))
			{
				SkillAnimationEvent("!!SpellStartApplyBegin");
			}

			var stackAtSelectSkillTime = BB?.get<SkillStackComponent>("skillStack");
			// The stack on the blackboard must still be the one cached when the skill was
			// selected.
			Log.Assert(stackAtSelectSkillTime == skillStack);

			StopTargeting(true, false, false);

			charComp.forwardRequested = false;

			// Filters are captured at start, so the rest of the cast uses these values even if the
			// selector changes.
			targetFilters = UsedTargetFilters;
			SkillSound.OnSkillStart();

			PushStartSkillEvent();
		}

		public void ModifyCooldownTimer(float time, bool forceSet, bool broadcast = true)
		{
			previousCooldownTimer = CooldownTimer;
			// forceSet bypasses both permission flags. Otherwise a negative time needs
			// CooldownCanBeReduced, and zero or positive needs CooldownCanBeIncreased.
			if (forceSet || (time < 0 && CooldownCanBeReduced) || (time >= 0 && CooldownCanBeIncreased))
			{
				// The clamp also raises a timer that is below MinimumCooldown. For example, timer
				// 0 with time 0 and increases allowed becomes MinimumCooldown. With
				// MinimumCooldown above zero, an applied change never reaches zero.
				CooldownTimer = System.Math.Max(CooldownTimer + time, MinimumCooldown);
			}

			// Captured after the clamp, so listeners get the real change rather than the requested
			// one. Timer 3, time -5, minimum 0.5 gives 0.5, and the event delta is -2.5.
			modifiedCooldownTimer = CooldownTimer;

			if (broadcast)
			{
				// Sends the absolute timer rather than the delta, so every receiver ends on the
				// same value whatever it held before.
				BroadcastSyncCooldown(CooldownTimer);
			}

			// Also runs when the change was refused, so a timer already at or below zero still
			// returns the skill to idle.
			if (CooldownTimer <= 0)
			{
				SkillCurrentState = SkillState.SkillIdle;
			}

			PushCooldownModifiedEvent(modifiedCooldownTimer - previousCooldownTimer);
		}
		#endregion

        #region Skills
		[Ixtarex.Engine.UI.Diagnostics.Debug("AI")]
        public static bool CanAttackStrongerElement
	    {
	        set { canAttackStrongerElement = value; }
	    }

        public int LastTriggeredSkilllatency
		{
			private set { lastTriggeredSkillLatency = value; }
			get { return lastTriggeredSkillLatency; }
		}

		/// <summary>
        /// To be used in an animation event to play a specific skill animation (animationIndex is the index of the clip to play)
        /// </summary>
		public void PlaySkillAnimation(int animationIndex)
		{
			CurrentSkillAnimation = animationIndex;
			
			if (IsChannelingSkill || LoopingSkillHasAlternativeLoop)
			{
				// int.Parse throws if the info is missing or not numeric. Skills with channeling
				// or an alternative loop must therefore provide animationClipsCount_Idle.
				int clipIndex = int.Parse(GetAdditionalInfo("animationClipsCount_Idle"));
				// Indices at or above the clip count are mapped back into the first range. With a
				// count of 3, index 4 maps to 1 and index 2 stays 2.
				if (animationIndex >= clipIndex)
				{
					clipIndex = animationIndex - clipIndex;
				}
				else
				{
					clipIndex = animationIndex;
				}

				// Mapped clip 0 pushes no channeling interaction. With a count of 3, that applies
				// to both index 0 and index 3.
				if (clipIndex != 0)
				{
					SchedulePushChannelingInteractionEvent();
				}

				// Plays and broadcasts only when the animator is on a different clip, so repeating
				// the current index doesn't restart it.
				if (playedClipIndex != animationIndex)
				{
					PlaySkillClip(CurrentAnimationType, CurrentSkillAnimation);
					BroadcastPlaySkillAnimation(animationIndex);
				}
			}
			else
			{
				// While a bypass preview runs, the clip is replayed only once the previous
				// animation has finished.
				if (!HasFlags(SkillPreviewState.BypassAllChecks) || HasAnimationFinished(CurrentAnimationType))
				{
					PlaySkillClip(CurrentAnimationType, CurrentSkillAnimation);
					BroadcastPlaySkillAnimation(animationIndex);
				}
			}
		}
		
		[Scriptable]
		public void StartSkillDurationTimer()
		{
			if (HasFlags(SkillPreviewState.BypassAllChecks))
			{
				KillPreview();
			}
			skillDurationFinished = false;
			AddDelayedCall(SkillDurationInSeconds, SetSkillDurationTimerToEnd);
		}

		private void StopSkillDurationTimer()
		{
			skillDurationFinished = false;
		}

		[Scriptable()]
		public void SetSkillDurationTimerToEnd()
        {
			skillDurationFinished = true;
        }

		/// <summary>
		/// Interrupts the skill animation so that the character can start doing actiosn again.
		/// </summary>
		[Scriptable]
		public void InterruptSkillAnimation(bool forceInterrupt = false)
		{
            if (HasFlags(SkillPreviewState.BypassAllChecks))
            {
                KillPreview();
            }

			if (IsSkillOnMainCharacter)
			{
                SkillSound.OnSkillInterrupted((!IsSkillInUse) && (SkillCurrentState != SkillState.SkillInMultiCastDelay));
			}

			if (IsChannelingSkill || LoopingSkillHasAlternativeLoop)
			{
                int clipIndex = int.Parse(GetAdditionalInfo("animationClipsCount_Idle"));
				
				// Only the clip whose index equals the clip count, 3 for a count of 3, makes the
				// skill interruptible, unless forceInterrupt is set.
				if ((clipIndex == playedClipIndex) || forceInterrupt)
				{
					SkillCanBeInterrupted = true;
				}
			}
			// Completes early only after the skill could finish.
			if (skillCouldFinish)
			{
                TraceSkillStep(nameof(InterruptSkillAnimation));
				
				SkillCanBeInterrupted = true;
                CompleteSkill();
            }
		}

        protected void EndSkillAnimation()
        {
			if (IsChannelingSkill || LoopingSkillHasAlternativeLoop)
			{
				int clipIndex = int.Parse(GetAdditionalInfo("animationClipsCount_Idle"));
				// Channeling and alternative-loop skills report the animation finished only while
				// on the clip whose index equals the clip count. On any other clip this returns
				// without raising the event.
				if (clipIndex != playedClipIndex)
				{
					return;
				}
			}

            skillCouldFinish = false;
            LogSkillEvent("SkillAnimationFinished");
            PushSkillAnimationFinishedEvent();
        }

		protected void StartRecoveryAnimation(bool canMoveWithoutInterrupting)
		{
			// Recovery must not start while the skill animation is still flagged as playing.
			Log.Assert(!IsSkillAnimationPlaying);
			LogSkillEvent("StartRecoveryAnimation");
			TraceSkillStep(nameof(StartRecoveryAnimation));

			// Branch order matters. A movable preview or a movable silenced character gets the
			// interruptible recovery, and every other case posts the non-interruptible one.
			if (canMoveWithoutInterrupting && HasFlags(SkillPreviewState.BypassAllChecks))
			{
				Animator.PostEvent("RecoveryAnimationStart");
			}
			else if ((canMoveWithoutInterrupting) && charComp.Stats.CalculatedStats[(int)CalculatedStatLevel.Combat].Silence > 0f)
			{
				Animator.PostEvent("RecoveryAnimationStart");
			}
            else if (HasFlags(SkillPreviewState.BypassAllChecks))
            {
                Animator.PostEvent("RecoveryAnimationStartNotInterruptible");
            }
            else
            {
                Animator.PostEvent("RecoveryAnimationStartNotInterruptible");
            }

            // The state goes back to idle as soon as recovery is posted, not when the recovery
            // clip ends.
            SkillCurrentState = SkillState.SkillIdle;
        }
        #endregion

        #region Target Handling
		/// <summary>
        /// Called when a target is selected by the main target selector
		/// </summary>
		/// <param name="target">The selected target</param>
		[Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Everyone)]
		public void PickTarget(GameObject target)
		{
			// Picks arriving while the character is using a skill are ignored.
			if (!charComp.SkillManager.SkillsInProgress)
			{
				BroadcastOnTargetPicked(target);
			}
		}

		/// <summary>
        /// Triggers a human player selection. Allows the player to manually pick a target
		/// </summary>
		public void SelectTarget(bool isPlayerSelection)
		{
			// Being already in targeting mode counts as success, so reselecting doesn't report a
			// failure.
			skillTargeting.StartSkillTargeting(this);
			var startTargetingSucceeded = skillTargeting.IsTargeting;

			if (startTargetingSucceeded)
			{
				OnSkillTargetingStarted?.Invoke(this, EventArgs.Empty);
			}

			// Only a non-preview, non-headless selection is flagged as targeting.
			IsTargeting = startTargetingSucceeded && HasFlags(SkillPreviewState.None) && (!Application.IsHeadless);
		}

		/// <summary>
        /// Called when skill is selected. Sets up all the variables which will be used when triggering the skill
		/// </summary>
		/// <summary>
		/// Runs an input queued for the skill (a press aimed at input.Target): a usable idle skill
		/// is selected (its aim starts); a skill being aimed is triggered towards the position, at the
		/// character it aims at there.
		/// </summary>
		public void UpdateSkill(InputAction input)
		{
			if (State == SkillState.SkillIdle && IsUsable)
			{
				SelectSkill(true, manuallySelectSkill);
			}
			else if (State == SkillState.TargetSelected)
			{
				Vector3 offset = input.Target - owner.WorldPosition, dir = offset.Length > 0f ? offset.Normalized : Vector3.Front;
				// The input aims at one character (its targeting properties): the nearest the skill may aim at, in range ahead of the aim.
				targetCharacter = World.Root.GetComponentsInChildren<CharacterComponent>().Where(c => UsedTargetFilters.isValidTarget(c.GameObject, owner) && Vector3.Dot(c.Position - owner.WorldPosition, dir) > 0f
					&& Vector3.Distance(c.Position, owner.WorldPosition) <= input.TargetingProperties.Range).OrderBy(c => Vector3.Distance(c.Position, owner.WorldPosition)).FirstOrDefault();
				TriggerSkill(targetCharacter, offset, dir, manuallySelectSkill);
			}
			UpdateSkill();
		}

		/// <summary>
		/// One step of the skill outside the world's update: its enabled state follows its
		/// character.
		/// </summary>
		public void UpdateSkill()
		{
			UpdateEnabled();
		}

		/// <summary>
		/// Prepares the skill's selection among enemies at the aimed position: its filter aims at
		/// enemies, the area marker goes to the position, and the skill is selected on a press
		/// (unselected on the release).
		/// </summary>
		public void PrepareForEnemyTargets(bool buttonRelease, Vector3 targetPosition)
		{
			PrepareForTargets(SkillTargetFilter.AnyEnemy, buttonRelease, targetPosition);
		}

		/// <summary>
		/// As PrepareForEnemyTargets, among allies.
		/// </summary>
		public void PrepareForFriendlyTargets(bool buttonRelease, Vector3 targetPosition)
		{
			PrepareForTargets(SkillTargetFilter.AnyAlly, buttonRelease, targetPosition);
		}

		private void PrepareForTargets(SkillTargetFilter filter, bool buttonRelease, Vector3 targetPosition)
		{
			targetFilters.TargetFilter = filter;
			skillTargeting?.SetAoEPosition(targetPosition);
			SelectSkill(!buttonRelease, manuallySelectSkill);
		}

		public virtual void SelectSkill(bool select, bool isPlayerSelection)
		{
			if (IsSkillOnMainCharacter)
			{
				PushSkillProfilingEvent("RefreshAoETarget");
				skillTargeting.RefreshAoETarget(select, true);
				PopSkillProfilingEvent();

				if (!IsOwnerAI && HasFlags(SkillPreviewState.None) && (!IsHeadless))
				{
					if (TargetType != SkillTargetType.Self)
					{
						SelectTarget(isPlayerSelection);
					}
				}
			}
			else
			{
				if (skillStack != null)
				{
                    TraceSkillStep(nameof(SelectSkill));
					var skillStackComponent = skillStack;

					// When the blackboard holds a different stack than the cached one, the cached
					// references are checked through FinishInitialize and skillStack is read
					// again.
					BB.TryGetValue<SkillStackComponent>("skillStack", out var latestSkillStackComponent);
					if (skillStackComponent != latestSkillStackComponent)
					{
						((IRecyclableCharacterComponent)this).FinishInitialize();
						skillStackComponent = skillStack;
					}

					// The selector is fetched only once per request. The flag is cleared before
					// the lookup.
					if (mustFetchMainTargetSelector)
					{
						mustFetchMainTargetSelector = false;

						mainTargetSelector = GameObject.GetComponent<BaseTargetSelectorComponent>();
					}

					skillStackComponent.UpdateSkillTargetSelectorComponent();
				}
			}
		}

		protected void StartAction()
		{
            TraceSkillStep(nameof(StartAction));
		}

		public void StopTargeting(bool saveTargeting, bool canceled, bool locked)
		{
			skillTargeting?.StopSkillTargeting(saveTargeting, canceled, locked);
		}

		public void ShowTargeting(bool show)
		{
			skillTargeting.ShowTargeting(IsSkillOnMainCharacter && (!Application.IsHeadless) && show);
		}

		public void LockOrUnlockSkill()
		{
			SkillState state = SkillCurrentState;

			PushSkillTargetingEndedEvent(state == SkillState.SkillInCooldown, state == SkillState.SkillApplying,
				true);
		}

		public void TriggerSkill(ITargetable target, Vector3 offset, Vector3 dir, bool isPlayerSelection)
		{
			// A client lagging behind the server drops the trigger entirely. No parameters are
			// sent and nothing is executed.
			if (IsLaggingBehindServer())
			{
				return;
			}

			// A bypass preview only starts the preview and stops targeting. Nothing is sent or
			// executed.
			if (HasFlags(SkillPreviewState.BypassAllChecks))
			{
                IsSkillRequestedByPlayer = isPlayerSelection;
				StartPreview(offset, dir);
				skillTargeting.StopSkillTargeting(true, false, false);
				return;
			}

			SetTriggerSkillParams(target, offset, dir, isPlayerSelection);

			// A player preview stores the start parameters and returns without sending or
			// executing.
			if (HasFlags(SkillPreviewState.PlayerPreview))
			{
				ChangePreStartSkillTarget(target.GameObject);
				ChangePreStartSkillOffset(offset);
				ChangePreStartSkillDir(dir);
				return;
			}

			// Parameters go to the server before the local execution, which then runs on this
			// instance alongside the server-side execution.
			RemoteSource source = null;
			SendSkillParams(target, offset, dir, true, isPlayerSelection, source);

			ExecuteSkill(target, offset, dir);
		}

		public void TriggerSkill(ITargetable target, bool isPlayerSelection)
		{
			TriggerSkill(target, Vector3.Zero, Vector3.Front, isPlayerSelection);
		}

		private void SetTriggerSkillParams(ITargetable target, Vector3 offset, Vector3 dir, bool isPlayerSelection)
		{
			// DateTime.Now is local wall-clock time, not game time.
			triggeredSkillTime = DateTime.Now;
            
            charComp.tryChangeDirectionOnClient = false;

			if (IsSkillOnMainCharacter)
			{
				IsSkillRequestedByPlayer = isPlayerSelection;
				StopTargeting(true, false, true);
            }
		}

		[Remote(RemoteAttribute.Permission.Everyone, RemoteAttribute.Permission.Server)]
		private void SendSkillParams(ITargetable target, Vector3 offset, Vector3 dir, bool skillActivation,
            bool isPlayerSelection, RemoteSource source = null)
        {
			// A client's parameters go to the server, which runs them there.
			if (new ApplicationRole(World).IsClientMultiplayer)
			{
				InvokeRemote(nameof(SendSkillParams), Player.Server, target, offset, dir, skillActivation, isPlayerSelection);
				return;
			}

			if (charComp == null) //Can happen randomly
			{
				Log.Error("SendSkillParams: CharComponent is null, exiting, trying to find out what the bug was");
				Log.Error("source=" + (source == null ? "[NULL]" : source.Peer.ToString()));
				return;
			}

			// Under BlockSkillWithoutTarget, forwardRequested follows the target's own movement
			// when it has a MovebleTarget. Otherwise the current flag is kept.
			if (charComp.HasStatusEffectUsingFlag(Movements.MovementConstraint.BlockSkillWithoutTarget))
            {
                MovebleTarget t = target?.GameObject.GetComponent<MovebleTarget>();
                var forwardRequested = charComp.forwardRequested;
                if (t != null)
                {
                    forwardRequested = t.IsMoving;
                }
				
				charComp.forwardRequested = forwardRequested;
            }

            // The target saved here stays set until the channeling path below clears it.
            savedTarget = target;
            targetSet = true;

			// A cast (not a channeling interaction) pays one of its charges when the skill counts them.
			if (skillActivation && ChargeCount > 0)
			{
				currentChargeCount--;
				UpdateCharge();
			}

			// The execution goes to every connection (none offline); this instance runs its own in TriggerSkill, the server
			// its own of a client's parameters here, at the client's target.
			if (World.Synchronization != null) new RemoteCallContext(this, false, "SkillComponent.ExecuteSkill").Invoke(target, offset, dir);
			if (source != null)
			{
				targetCharacter = target;
				ExecuteSkill(target, offset, dir);
			}
		}

		private void ChannelingInteraction(ITargetable target, Vector3 offset, Vector3 dir)
		{
			TraceSkillStep(nameof(ChannelingInteraction));

			IsSkillRequestedByPlayer = false;

			if (IsLaggingBehindServer())
			{
				return;
			}

			// Channeling interactions are sent as neither an activation nor a player selection.
			SendSkillParams(target, offset, dir, false, false);
            AbortInterrupt();
            ExecuteSkill(target, offset, dir);

			// When a skill doesn't interrupt channeling at all, the target is never reset
			// This target reset allows us to trigger the skill directly to a same target without needing to go out of channeling state and press skill again
			savedTarget = null;
			targetSet = false;
		}

		[Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Everyone)]
		private void ExecuteSkill(ITargetable target, Vector3 offset, Vector3 dir)
		{
			PushSkillProfilingEvent("TriggerSkillTarget");
            
			var eventArgs = new SkillTriggerEventArgs(SkillOwner, target != null && SkillOwner != null ? Vector3.Distance(SkillOwner.WorldPosition, target.Position) : 0f);
            PushSkillActivationEvent(eventArgs);
			// An execution at a target is also one with that target (a revive at a tombstone).
			if (target != null)
				PushSkillActivationWithTargetEvent(new SkillTriggerWithTargetEventArgs(target.GameObject, dir));
            PopSkillProfilingEvent();

			// Any execution ends targeting mode.
			IsTargeting = false;
		}

		public void MarkTarget(ITargetable target)
		{
		}

		public void UnmarkTarget()
		{
		}

        public void ForceNeedHudUpdate()
        {
            needHudUpdate = true;
        }

		public void ModifySkillCooldown(float duration, GameObject inflictor)
		{
			BroadcastModifySkillCooldown(duration, inflictor);
		}

		[Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Everyone)]
		public void BroadcastModifySkillCooldown(float duration, GameObject inflictor)
		{
            BB.set("CooldownModified", true);
			PushCooldownModifiedEvent(duration);
		}

		[Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Everyone)]
		public void BroadcastSyncCooldown(float newCooldown)
		{
			// Overwrites the timer with the server value. Zero or less returns the skill to idle.
			CooldownTimer = newCooldown;
			if (newCooldown <= 0)
			{
				SkillCurrentState = SkillState.SkillIdle;
			}
		}
        #endregion Target Handling

		#region Handler
		public void OnUsableStatusChanged()
		{
			PushSkillUpdateEvent();
		}

		public SkillAnimationType CurrentAnimationType
		{
			private set { currentAnimationType = value; }
			get { return currentAnimationType; }
		}

		public int CurrentSkillAnimation
		{
			private set { currentSkillAnimation = value; }
			get { return currentSkillAnimation; }
		}

		internal void RemoveDelayedCall(SkillDelayedCall delayedCall)
		{
			delayedCalls.Remove(delayedCall);
		}

		/// <summary>
		/// Runs every pending delayed call in list order. An invoked call may remove entries, its
		/// own included, while the loop is running.
		/// </summary>
		private void UpdateDelayedCalls()
		{
			for (int j = 0, n = delayedCalls.Count; j < n; ++j)
			{
				var invocation = delayedCalls[j]?.ActionToCall;

				if (invocation != null)
				{
					invocation();
					// When an invoked call changes the list size, n is re-read and j steps back
					// one so the current slot is visited again. With [A, B, C], if A removes
					// itself, B shifts to index 0 and runs next instead of being skipped.
					if (n != delayedCalls.Count)
					{
						n = delayedCalls.Count;
						--j;
					}
				}
			}
		}

		public virtual void ResetSkill()
		{
			IsSkillRequestedByPlayer = false;
			Circling = CirclingDirection.NotCircling;
			// Only calls flagged SkillEndShouldInterrupt are dropped here. Other delayed calls
			// outlive the reset.
			delayedCalls.RemoveAll(delayedCall => delayedCall.SkillEndShouldInterrupt);
			if (charComp != null && charComp.StateMachine != null)
			{
				// Unsubscribes first, then feeds the handler the current state as both old and
				// new. This resyncs it once without waiting for a real state change.
				charComp.StateMachine.CurrentStateChanged -= OnCharacterStateChanged;
				OnCharacterStateChanged(charComp.StateMachine.GetState(), charComp.StateMachine.GetState());
			}

			ResetSkillState();

			if (BB != null && BB.has("damageList"))
			{
				BB.Reset("damageList");
			}

			PushSkillUpdateEvent();
		}

		public void SetSkillTargeting(SkillTargetingComponent skillTargeting)
		{
			this.skillTargeting = skillTargeting;
		}

		void IRecyclableCharacterComponent.FinishInitialize()
		{
			// Every reference used by selection and casting must be set once the component is
			// recycled back into use.
			Log.Assert(skillStack != null);
			Log.Assert(skillTargeting != null);
			Log.Assert(navMesh != null);
			Log.Assert(areaPermission != null);
			Log.Assert(BB != null);
			Log.Assert(gameDatabase != null);
		}

		/// <summary>
		/// Clears the references that belong to one character. Other cached references are kept
		/// across recycling.
		/// </summary>
		void IRecyclableCharacterComponent.Cleanup()
		{
			skillStack = null;
			skillTargeting = null;
			topDownCamera = null;
			mainCharacterControls = null;
			gameplayComponent = null;
			charComp = null;
			BB = null;
		}

		public void PushSkillProfilingEvent(string eventName)
		{        
			Ixtarex.Engine.Profiler.PushEvent(eventName);
		}

		public void PopSkillProfilingEvent()
		{
			Ixtarex.Engine.Profiler.PopEvent();
		}
		#endregion Handler

		#region Skill_Delegates
		[Scriptable()]
		public event EventHandler<SkillTriggerEventArgs> OnSkillActivation;
		[Scriptable()]
		public event EventHandler<SkillTriggerEventArgs> OnPassiveSkillActivation;
		[Scriptable()]
		public event EventHandler<SkillTriggerEventArgs> OnAutoAttackSkillActivation;
		[Scriptable()]
		public event EventHandler<SkillTriggerWithTargetEventArgs> OnSkillActivationWithTarget;
		[Scriptable()]
		public event EventHandler<SkillTriggerWithAreaEventArgs> OnSkillActivationWithArea;

		[Scriptable()]
		public event EventHandler<DamageReceivedSkillTriggerEventArgs> OnDamageReceivedSkillActivation;
		[Scriptable()]
		public event EventHandler<HealReceivedSkillTriggerEventArgs> OnHealReceivedSkillActivation;
		[Scriptable()]
        public event EventHandler<CriticalDamageReceivedSkillTriggerEventArgs> OnCriticalDamageReceivedSkillActivation;
		[Scriptable()]
        public event EventHandler<LethalDamageReceivedSkillTriggerEventArgs> OnLethalDamageReceivedSkillActivation;

		[Scriptable()]
        public event EventHandler<DamageDealtSkillTriggerEventArgs> OnSkillDamageDealt;
		[Scriptable()]
        public event EventHandler<CriticalDamageDealtSkillTriggerEventArgs> OnSkillCriticalDamageDealt;
		[Scriptable()]
        public event EventHandler<LethalDamageDealtSkillTriggerEventArgs> OnSkillLethalDamageDealt;

		[Scriptable()]
        public event EventHandler<DamageDealtSkillTriggerEventArgs> OnDamageDealtSkillActivation;
		[Scriptable()]
        public event EventHandler<CriticalDamageDealtSkillTriggerEventArgs> OnCriticalDamageDealtSkillActivation;
		[Scriptable()]
        public event EventHandler<LethalDamageDealtSkillTriggerEventArgs> OnLethalDamageDealtSkillActivation;
		[Scriptable()]
        public event EventHandler<HealDealtSkillTriggerEventArgs> OnSkillHealDealt;

        private event EventHandler<SkillTriggerOnDeathEventArgs> onSkillTriggerCharacterDeathEvent;

        [Scriptable()]
		public event EventHandler<SkillTriggerOnDeathEventArgs> OnSkillTriggerCharacterDeathEvent
		{
            add { onSkillTriggerCharacterDeathEvent += value; }
            remove { onSkillTriggerCharacterDeathEvent -= value; }
		}

		private event EventHandler<SkillTriggerOnDeathEventArgs> onSkillTriggerTargetCharacterDeathEvent;
		
		[Scriptable()]
		public event EventHandler<SkillTriggerOnDeathEventArgs> OnSkillTriggerTargetCharacterDeathEvent
		{
			add { onSkillTriggerTargetCharacterDeathEvent += value; }
			remove { onSkillTriggerTargetCharacterDeathEvent -= value; }
		}

        [Scriptable()]
        public event EventHandler OnChannelingSkillInteraction;
        [Scriptable()]
		public event EventHandler<SkillTriggerWithTargetEventArgs> OnChannelingSkillInteractionWithTarget;
		[Scriptable()]
		public event EventHandler<SkillTriggerWithAreaEventArgs> OnChannelingSkillInteractionWithArea;
        [Scriptable()]
		public event EventHandler<SkillMorphemeEventArgs> OnDiscreteAnimationEvent;
		[Scriptable()]
		public event EventHandler OnSkillAnimationFinished;
		[Scriptable()]
		public event EventHandler<SkillUpdateEventArgs> OnSkillUpdate;
		[Scriptable()]
		public event EventHandler<SkillFinishedEventArgs> OnSkillFinished;
		[Scriptable()]
        public event EventHandler OnSkillDurationFinished;
        /// <summary>
        /// Raised when the skill's cooldown is over and it can be used again.
        /// </summary>
        public event EventHandler OnSkillReady_CallDeferred;

		[Scriptable()]
		public event EventHandler CurrentChargeCountChanged;

		#region EventMultiCast
		[Scriptable()]
		public event EventHandler MultiCastCurrentValueChanged;

		[Scriptable()]
		public event EventHandler MultiCastDelayFinished;
		#endregion

		#region EventInCooldown
		[Scriptable()]
		public event EventHandler OnCooldownStarted;

		[Scriptable()]
        public event EventHandler OnCooldownOver;
        #endregion

		#region EventApplyingSkill
		[Scriptable()]
		public event EventHandler OnStartSkill;

		[Scriptable()]
        public event EventHandler<PreStartSkillEventArgs> OnPreStartSkill;
		#endregion

		public event EventHandler OnSkillUnlocked;
		public event EventHandler OnSkillTargetingStarted;
		public event EventHandler<SkillTargetingEndedEventArgs> OnSkillTargetingEnded;
		public event EventHandler<SkillCooldownChangedEventArgs> CooldownModifiedEvent;

		/// <summary>
		/// Raised when any skill of any character starts, after its own OnStartSkill.
		/// </summary>
		public static event EventHandler<SkillComponent> AnySkillStartedGlobal;

		/// <summary>
		/// Raised by the controller that asked for the skill: when it hides the skill, when the
		/// player requests it, and when the skill's locking is cancelled. Fields, so the raiser
		/// hands them on by reference.
		/// </summary>
		public EventHandler OnSkillHidden;
		public EventHandler OnSkillRequestedByPlayer;
		public EventHandler OnSkillLockingCancelled;
		#endregion Skill_Delegates


		#region Skills
		/// <summary>
		/// Resolves the parts of the skill's character that the skill works with (the skill sits
		/// under its character's object), the database and the skill's randoms.
		/// </summary>
		private static void OnCreate_Skills(SkillComponent skill)
		{
			GameObject owner = skill.GameObject.Root();
			skill.owner = owner;
			skill.charComp = owner.GetComponent<CharacterComponent>();
			skill.skillStack = owner.GetComponent<SkillStackComponent>();
			skill.skillTargeting = owner.GetComponent<SkillTargetingComponent>();
			skill.BB = owner.GetComponent<BlackBoardComponent>();
			skill.aiTargeting = owner.GetComponent<AITargetingComponent>();
			skill.elementalScaler = owner.GetComponent<ElementalScalerComponent>();
			skill.gameDatabase = owner.GetComponent<GameDatabase>();
			skill.skillSound = skill.GameObject.GetComponent<SkillSoundComponent>();
			skill.Animator = owner.GetComponent<GameMorphemeAnimatorComponent>();
			skill.random = new GameRandom();
			skill.syncRandom = new GameRandom(0);
		}

		/// <summary>
		/// Resolves the level's parts once every object of the world is created.
		/// </summary>
		private static void OnStart_Skills(SkillComponent skill)
		{
			IEnumerable<Ixtarex.Engine.Component> components = skill.World.Components;
			skill.navMesh = components.OfType<NavMeshComponent>().FirstOrDefault();
			skill.areaPermission = components.OfType<AreaPermissionComponent>().FirstOrDefault();
			skill.gameplayComponent = components.OfType<GameplayComponent>().FirstOrDefault();
			skill.hud = components.OfType<HudComponent>().FirstOrDefault();
			skill.grid = components.OfType<GridComponent>().FirstOrDefault();
			if (skill.gameDatabase == null)
			{
				skill.gameDatabase = components.OfType<GameDatabase>().FirstOrDefault() ?? GameDatabase.Instance;
			}
			// The effects on the skill's object and below act for it.
			foreach (SkillEffectComponent effect in skill.GameObject.GetComponentsInChildren<SkillEffectComponent>())
			{
				effect.Skill = skill;
			}
		}

		/// <summary>
		/// A skill starts with all its charges.
		/// </summary>
		private static void OnPostStart_Skills(SkillComponent skill)
		{
			skill.currentChargeCount = skill.ChargeCount;
		}

		/// <summary>
		/// Counts a running cooldown down (unless frozen) and ends it at zero, then runs the delayed
		/// calls that are due.
		/// </summary>
		private static void OnUpdate_Skills(SkillComponent skill)
		{
			float deltaTime = skill.World.DeltaTime;
			if (skill.CooldownTimer > 0f && !skill.FrozenCooldown)
			{
				skill.CooldownTimer = System.Math.Max(skill.CooldownTimer - deltaTime, 0f);
				if (skill.CooldownTimer <= 0f)
				{
					skill.ResetSkillCooldown(false);
				}
			}
			skill.UpdateDelayedCalls();
		}
		#endregion Skills

		#region SkillTemplateConstants
		private Dictionary<string, object> templateConstants;
		private SkillData templateConstantsData;

		/// <summary>
		/// Gathers the skill's constants: the template values of the skill and of its parts that
		/// provide skill constants (ISkillTemplateConstantProvider), by name.
		/// </summary>
		private static void OnCreate_SkillTemplateConstants(SkillComponent skill)
		{
			skill.templateConstants = new Dictionary<string, object>();
			foreach (Ixtarex.Engine.Component part in skill.GameObject.Components)
			{
				if (part is ISkillTemplateConstantProvider && part.Template != null)
				{
					foreach (TNode node in part.Template)
					{
						TValue value = node as TValue;
						if (value != null && value.Name != null)
						{
							skill.templateConstants[value.Name.Name] = value.Value;
						}
					}
				}
			}
		}

		private static void OnStart_SkillTemplateConstants(SkillComponent skill)
		{
			skill.ApplyTemplateConstants();
		}

		private static void OnPostStart_SkillTemplateConstants(SkillComponent skill)
		{
			skill.ApplyTemplateConstants();
		}

		/// <summary>
		/// A change of SkillID (a skill-up) gives the skill another row: it gets the constants too.
		/// </summary>
		private static void OnUpdate_SkillTemplateConstants(SkillComponent skill)
		{
			skill.ApplyTemplateConstants();
		}

		/// <summary>
		/// Hands the skill's constants to its row (SkillData.TemplateConstants, read by
		/// GetAdditionalInfo and the skill's description) once per row; a row that has its own keeps them.
		/// </summary>
		private void ApplyTemplateConstants()
		{
			SkillData data = SkillData;
			if (data == null || data == templateConstantsData || templateConstants == null)
			{
				return;
			}
			templateConstantsData = data;
			if (data.TemplateConstants == null)
			{
				data.TemplateConstants = new Dictionary<string, object>(templateConstants);
			}
		}
		#endregion SkillTemplateConstants

		#region ScriptEventHolders
		private List<ISkillEffect> scriptEventHolders;

		/// <summary>
		/// The skill's effect parts (on its object and below it) that hold the skill's script
		/// events while they act; the skill itself is not one of them.
		/// </summary>
		private static void OnCreate_ScriptEventHolders(SkillComponent skill)
		{
			skill.scriptEventHolders = new List<ISkillEffect>();
		}

		/// <summary>
		/// Collects the effect parts once every part of the skill's object is created.
		/// </summary>
		private static void OnStart_ScriptEventHolders(SkillComponent skill)
		{
			skill.scriptEventHolders.Clear();
			foreach (Ixtarex.Engine.Component part in skill.GameObject.AllComponents)
			{
				ISkillEffect effect = part as ISkillEffect;
				if (effect != null && part != skill)
				{
					skill.scriptEventHolders.Add(effect);
				}
			}
		}

		/// <summary>
		/// Parts added by other parts' starts (spawned effect objects) are held too.
		/// </summary>
		private static void OnPostStart_ScriptEventHolders(SkillComponent skill)
		{
			OnStart_ScriptEventHolders(skill);
		}

		/// <summary>
		/// Keeps EffectsInProgress: true while one of the skill's effect parts still acts.
		/// </summary>
		private static void OnUpdate_ScriptEventHolders(SkillComponent skill)
		{
			skill.EffectsInProgress = skill.scriptEventHolders.Any(effect => effect.EffectInProgress);
		}

		/// <summary>
		/// True while one of the skill's effect parts still acts (a projectile flies, a zone lasts).
		/// </summary>
		public bool EffectsInProgress { get; private set; }
		#endregion ScriptEventHolders

		/// <summary>
		/// True on a client whose character the server's state must set right (its position is
		/// overridden by the server's): its skill requests are dropped until it has caught up.
		/// </summary>
		private bool IsLaggingBehindServer()
		{
			CharacterSynchronizationComponent synchronization = owner != null ? owner.GetComponent<CharacterSynchronizationComponent>() : null;
			return synchronization != null && synchronization.NeedPositionOverride;
		}
		#region Skill_Animation
		/// <summary>
		/// The clip this skill last asked its animator to play (its animation index).
		/// </summary>
		private int playedClipIndex = -1;

		/// <summary>
		/// True once no animation of the skill is playing; a headless instance plays none.
		/// </summary>
		private bool HasAnimationFinished(SkillAnimationType animationType)
		{
			return IsHeadless || Animator == null || !IsSkillAnimationPlaying;
		}

		/// <summary>
		/// Has the character's animator play the skill's current animation (clip clipIndex).
		/// </summary>
		private void PlaySkillClip(SkillAnimationType animationType, int clipIndex)
		{
			playedClipIndex = clipIndex;
			WaitingForSkillAnimationToStart = false;
			if (IsHeadless || Animator == null || Animator.SkillAnimator == null)
			{
				return;
			}
			IsSkillAnimationPlaying = true;
			Animator.SkillAnimator.PlayCurrentSkillAnimation(this);
		}

		/// <summary>
		/// Plays the clip on the other sides as the server did.
		/// </summary>
		[Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Everyone)]
		public void BroadcastPlaySkillAnimation(int animationIndex)
		{
			CurrentSkillAnimation = animationIndex;
			PlaySkillClip(CurrentAnimationType, animationIndex);
		}

		/// <summary>
		/// Raises an animation event of the skill as the animator would (used where no animation
		/// plays).
		/// </summary>
		private void SkillAnimationEvent(string eventName)
		{
			OnDiscreteAnimationEvent?.Invoke(this, new SkillMorphemeEventArgs { EventName = eventName });
		}

		/// <summary>
		/// The running skill's state back to its rest values; a running cooldown is kept.
		/// </summary>
		private void ResetSkillState()
		{
			IsSkillInUse = false;
			IsSkillAnimationPlaying = false;
			WaitingForSkillAnimationToStart = false;
			SkillCanBeInterrupted = false;
			skillCouldFinish = false;
			IsSkillDone = true;
			if (SkillCurrentState != SkillState.SkillInCooldown)
			{
				SkillCurrentState = SkillState.SkillIdle;
			}
		}

		/// <summary>
		/// Ends the skill: its state is reset and OnSkillFinished is raised.
		/// </summary>
		private void CompleteSkill()
		{
			bool interrupted = !IsSkillDone && SkillCanBeInterrupted && IsSkillAnimationPlaying;
			ResetSkillState();
			OnSkillFinished?.Invoke(this, new SkillFinishedEventArgs(interrupted));
			SkillEffectComponent.RaiseAnySkillFinished(this);
		}

		/// <summary>
		/// Ends the skill once its animation is over.
		/// </summary>
		private void CompleteSkillAfterAnimation()
		{
			IsSkillAnimationPlaying = false;
			CompleteSkill();
		}

		/// <summary>
		/// Starts the skill as a preview: listeners get its pre-start (offset and direction);
		/// nothing is sent or executed.
		/// </summary>
		private void StartPreview(Vector3 offset, Vector3 dir)
		{
			OnPreStartSkill?.Invoke(this, new PreStartSkillEventArgs { IsSkillActivation = true, IsPlayerSelection = IsSkillRequestedByPlayer, Offset = offset, Direction = dir });
		}

		/// <summary>
		/// The finishing skill lets its effects go: each takes its skill-deactivated path.
		/// </summary>
		private void ReleaseSkillEffects()
		{
			foreach (SkillEffectComponent effect in GameObject.GetComponentsInChildren<SkillEffectComponent>().ToList())
			{
				effect.ReleaseFromSkill();
			}
		}

		/// <summary>
		/// A channeling interaction keeps the channel: the skill is no longer interruptible.
		/// </summary>
		private void AbortInterrupt()
		{
			SkillCanBeInterrupted = false;
		}

		/// <summary>
		/// Hands the character's and its animator's events to the skill's trigger handlers.
		/// </summary>
		private void OnStart_TriggerSetup()
		{
			if (charComp == null)
			{
				return;
			}
			if (charComp.Health != null)
			{
				charComp.Health.DamageReceivedEvent += OnDamageReceived;
				charComp.Health.HealReceivedEvent += OnHealReceived;
			}
			charComp.DamageDealtEvent += OnDamageDealt;
			charComp.HealDealtEvent += OnHealDealt;
			if (charComp.StateFlags != null)
			{
				charComp.StateFlags.StateFlagChanged += OnCharacterStateFlagsChanged;
			}
			if (Animator != null && Animator.Morpheme != null)
			{
				Animator.Morpheme.OnDiscreteEvent += OnDiscreteMorphemeEvent;
			}
			AddCharacterDeathEventListener();
		}
		#endregion Skill_Animation
		#region Skill_EventPushers
		private void PushCurrentChargeCountChangedEvent()
		{
			CurrentChargeCountChanged?.Invoke(this, EventArgs.Empty);
		}

		private void PushOnCooldownStartedEvent()
		{
			OnCooldownStarted?.Invoke(this, EventArgs.Empty);
		}

		private void PushOnCooldownOverEvent()
		{
			OnCooldownOver?.Invoke(this, EventArgs.Empty);
			SkillManagerComponent.RaiseSkillReady(this);
		}

		private void PushStartSkillEvent()
		{
			currentHit.lastActiveHit = false;
			OnStartSkill?.Invoke(this, EventArgs.Empty);
			AnySkillStartedGlobal?.Invoke(this, this);
		}

		private void PushCooldownModifiedEvent(float addedCooldown)
		{
			CooldownModifiedEvent?.Invoke(this, new SkillCooldownChangedEventArgs { AddedCooldown = addedCooldown, Skill = this });
		}

		private void PushSkillAnimationFinishedEvent()
		{
			currentHit.lastActiveHit = true;
			OnSkillAnimationFinished?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Ends targeting: the event tells whether it was canceled (neither put into cooldown nor
		/// applied). locked notifies that the skill is unlocked again.
		/// </summary>
		private void PushSkillTargetingEndedEvent(bool inCooldown, bool applying, bool locked)
		{
			OnSkillTargetingEnded?.Invoke(this, new SkillTargetingEndedEventArgs(!inCooldown && !applying));
			if (locked)
			{
				OnSkillUnlocked?.Invoke(this, EventArgs.Empty);
			}
		}

		private void PushSkillActivationEvent(SkillTriggerEventArgs eventArgs)
		{
			OnSkillActivation?.Invoke(this, eventArgs);
			// The world's parts that watch any skill's start by name hear its cast.
			World?.Get<Ixtarex.Engine.IPC.EventWatcher>()?.Raise(Ixtarex.Engine.IPC.EventSystem.Msg("OnAnySkillStartedEvent"), this, this);
		}

		private void PushPassiveSkillActivationEvent(SkillTriggerEventArgs eventArgs)
		{
			OnPassiveSkillActivation?.Invoke(this, eventArgs);
		}

		private void PushSkillActivationWithTargetEvent(SkillTriggerWithTargetEventArgs eventArgs)
		{
			OnSkillActivationWithTarget?.Invoke(this, eventArgs);
		}

		private void PushSkillActivationWithAreaEvent(SkillTriggerWithAreaEventArgs eventArgs)
		{
			OnSkillActivationWithArea?.Invoke(this, eventArgs);
		}

		private void PushMultiCastDelayFinishedEvent()
		{
			MultiCastDelayFinished?.Invoke(this, EventArgs.Empty);
		}

		private void PushChannelingSkillInteraction()
		{
			OnChannelingSkillInteraction?.Invoke(this, EventArgs.Empty);
		}

		private void PushChannelingSkillInteractionWithTarget(SkillTriggerWithTargetEventArgs eventArgs)
		{
			OnChannelingSkillInteractionWithTarget?.Invoke(this, eventArgs);
		}

		private void PushChannelingSkillInteractionWithArea(SkillTriggerWithAreaEventArgs eventArgs)
		{
			OnChannelingSkillInteractionWithArea?.Invoke(this, eventArgs);
		}

		/// <summary>
		/// The channeling interaction is pushed on the next update, once the new clip has started.
		/// </summary>
		private void SchedulePushChannelingInteractionEvent()
		{
			AddDelayedCall(0f, PushChannelingSkillInteraction);
		}

		private void PushSkillUpdateEvent()
		{
			OnSkillUpdate?.Invoke(this, new SkillUpdateEventArgs(World != null ? (float)World.DeltaTime : 0f));
		}

		private void PushDamageReceivedEvent(GameObject inflictor, float amount, float amountSoakedByShield)
		{
			OnDamageReceivedSkillActivation?.Invoke(this, new DamageReceivedSkillTriggerEventArgs(inflictor, amount, amountSoakedByShield));
		}

		private void PushDamageDealtEvent(float amount, GameObject receiver, Damage.Type damageType, bool isCriticalHit)
		{
			OnSkillDamageDealt?.Invoke(this, new DamageDealtSkillTriggerEventArgs(receiver, amount, GameObject.WorldPosition, true, damageType, GameObject, isCriticalHit));
		}

		private void PushHealReceivedEvent(float amount)
		{
			OnHealReceivedSkillActivation?.Invoke(this, new HealReceivedSkillTriggerEventArgs(null, this, amount));
		}

		private void PushHealDealtEvent(float amount, GameObject receiver)
		{
			OnSkillHealDealt?.Invoke(this, new HealDealtSkillTriggerEventArgs(receiver, amount));
		}

		private void PushCharacterDeathEvent(GameObject killed)
		{
			onSkillTriggerCharacterDeathEvent?.Invoke(this, new SkillTriggerOnDeathEventArgs(killed));
		}

		private void PushTargetCharacterDeathEvent(GameObject killed)
		{
			onSkillTriggerTargetCharacterDeathEvent?.Invoke(this, new SkillTriggerOnDeathEventArgs(killed));
		}

		private void PushDiscreteAnimationEventTriggered(MorphemeEventArgs e)
		{
			OnDiscreteAnimationEvent?.Invoke(this, new SkillMorphemeEventArgs { TrackName = e.TrackName, EventName = e.EventName });
		}
		#endregion Skill_EventPushers

		#region Preview
		/// <summary>
		/// The ways a skill can run as a preview instead of for real: a player preview keeps the
		/// start parameters without sending them, a bypass preview plays the skill skipping its
		/// checks. None is a real run.
		/// </summary>
		[Flags]
		public enum SkillPreviewState
		{
			None = 0,
			PlayerPreview = 1 << 0,
			BypassAllChecks = 1 << 1,
		}

		private SkillPreviewState previewState;

		/// <summary>
		/// True when the skill runs in that preview mode; for None, when it runs for real.
		/// </summary>
		/// <summary>
		/// The skill's constant of that name (its row's template constants), as text; null when
		/// the skill has none.
		/// </summary>
		private string GetAdditionalInfo(string key)
		{
			object value;
			SkillData data = SkillData;
			if (data == null || data.TemplateConstants == null || !data.TemplateConstants.TryGetValue(key, out value) || value == null)
			{
				return null;
			}
			return value.ToString();
		}

		private bool HasFlags(SkillPreviewState flags)
		{
			return flags == SkillPreviewState.None ? previewState == SkillPreviewState.None : (previewState & flags) == flags;
		}

		/// <summary>
		/// Ends any preview: the skill runs for real from now on.
		/// </summary>
		private void KillPreview()
		{
			previewState = SkillPreviewState.None;
		}
		#endregion Preview

		#region Trace
		/// <summary>
		/// Logs a step of the skill's run (debug level, category "Skills").
		/// </summary>
		private void TraceSkillStep(string step)
		{
			Log.Debug(SkillID + ": " + step, "Skills");
		}

		/// <summary>
		/// Logs an event of the skill (its animation's end, its recovery).
		/// </summary>
		private void LogSkillEvent(string eventName)
		{
			Log.Info(SkillID + " " + eventName, "Skills");
		}
		#endregion Trace

		#region DelayedCalls
		private void OnCreateDelayedCalls()
		{
			delayedCalls = new List<SkillDelayedCall>();
		}

		/// <summary>
		/// Calls action once delay seconds of world time have passed, from the skill's update. The
		/// call is dropped by a skill reset (SkillEndShouldInterrupt).
		/// </summary>
		internal SkillDelayedCall AddDelayedCall(float delay, Action action)
		{
			var delayedCall = new SkillDelayedCall { SkillEndShouldInterrupt = true };
			float elapsed = 0f;
			delayedCall.ActionToCall = () =>
			{
				if (elapsed >= delay)
				{
					RemoveDelayedCall(delayedCall);
					action();
				}
				elapsed += World != null ? (float)World.DeltaTime : 0f;
			};
			delayedCalls.Add(delayedCall);
			return delayedCall;
		}
		#endregion DelayedCalls

		#region Skill_Trigger
		private MultiplayerStartRecoveryState MultiplayerStartRecoveryCurrentState
		{
			set
			{
				_multiplayerStartRecoveryCurrentState = value;
			}
		}
		#endregion Skill_Trigger

		#region TimingFunctions
		private void OnDamageReceived(object sender, DamageReceivedEventArgs e)
		{
            if (e.Skill != null)
			{
				PushDamageReceivedEvent(e.Inflictor, e.Amount, e.DamageAmountSoakedByShield);
			}
        }

        private void OnHealReceived(object sender, HealReceivedEventArgs e)
		{
            if (e.Skill != null)
			{
				PushHealReceivedEvent(e.Amount);
			}
        }

		private void OnDamageDealt(object sender, DamageDealtEventArgs e)
        {
            PushDamageDealtEvent(e.Amount, e.Receiver, e.DamageType, e.IsCriticalHit);
        }

		private void OnHealDealt(object sender, HealDealtEventArgs e)
		{
            PushHealDealtEvent(e.Amount, e.Receiver);
        }

		private void OnCharacterDeathEvent(object sender, CharacterDeathEventArgs e)
		{
			// Deaths where the owner is the victim or the killer go to the owner event. All other
			// deaths go to the target event.
			if(e.Character.GameObject.Equals(owner) || Equals(e.Killer, owner))
			{
                PushCharacterDeathEvent(e.Character.GameObject);
            }
            else
            {
                PushTargetCharacterDeathEvent(e.Character.GameObject);
            }
        }

		private void OnDiscreteMorphemeEvent(object sender, MorphemeEventArgs e)
		{
			// Matches owners by name, not reference, so objects sharing a name both pass.
			if (owner.Name != ((Ixtarex.Engine.Component)sender).GameObject.Root().Name)
			{
				return;
			}

			if (!Application.IsHeadless)
			{
				Log.Info($"OnDiscreteMorphemeEvent {e.EventName} in {owner.Name}");
			}

			PushDiscreteAnimationEventTriggered(e);
		}

        private void OnCharacterStateChanged(Character.CharacterState oldState, Character.CharacterState newState)
        {
		}

		private void OnCharacterStateFlagsChanged(object sender, CharacterState e)
        {
            OnCharacterStateChanged(charComp.StateMachine.GetState(), charComp.StateMachine.GetState());
        }
		#endregion TimingFunctions

		#region ActionPerformed
		protected void OnRecoveryAnimationEnded(object sender, RecoveryAnimationType e)
		{
			switch (e)
			{
				case RecoveryAnimationType.OutOfAnimatorControl:
					{
						break;
					}
				case RecoveryAnimationType.Interruptible:
					{
						// Interruptible recovery releases roots only when the character can move.
						charComp.StateMachine.SetRecovering(false);

						Animator.SkillAnimator.RecoveryAnimationEnded -= OnRecoveryAnimationEnded;
						Animator.PostEvent("RecoverAnimationEnd");

						charComp.StateMachine.CurrentStateChanged -= charComp.OnRecoveryCharacterStateChanged;

						if (charComp.StateMachine.CanMove)
						{
							charComp.ReleaseReleasedRoots();
						}

						break;
					}
				case RecoveryAnimationType.NonInterruptible:
					{
						Animator.SkillAnimator.RecoveryAnimationEnded -= OnRecoveryAnimationEnded;

						charComp.StateMachine.SetRecovering(false);
						charComp.StateMachine.CurrentStateChanged -= charComp.OnRecoveryCharacterStateChanged;

						// Headless instances only clear the recovery state. Facing and roots are
						// restored only where something is rendered.
						if (!Application.IsHeadless)
						{
							charComp.SetAnimatorRotationToFaceForward();

							charComp.ReleaseReleasedRoots();
						}
						break;
					}
			}
		}
        #endregion ActionPerformed

        #region RPC
		[Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Everyone)]
		public void BroadcastPassiveSkillActivation(SkillTriggerEventArgs skillTriggerEvent)
		{
			PushPassiveSkillActivationEvent(skillTriggerEvent);
		}

		[Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Everyone)]
		public void BroadcastSkillActivation(SkillTriggerEventArgs skillTriggerEvent, Vector3 position)
		{
			if (!HasFlags(SkillPreviewState.PlayerPreview)
				&& skillTargeting != null)
			{
				skillTargeting.SetAoEPosition(position);
			}

			PushSkillActivationEvent(skillTriggerEvent);
		}

		[Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Everyone)]
		public void BroadcastOnTargetPicked(GameObject target)
		{
			OnTargetPicked?.Invoke(this, new TargetPickedEventArgs { Target = target, Skill = this });
		}

		[Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Everyone)]
		public void BroadcastMulticastDelayFinished()
		{
			PushMultiCastDelayFinishedEvent();
		}

		[Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Everyone)]
		public void BroadcastAutoAttackSkillActivation(SkillTriggerEventArgs skillTriggerEvent, Vector3 position)
		{
			BroadcastSkillActivation(skillTriggerEvent, position);
		}

		[Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Everyone)]
		public void BroadcastSkillActivationWithTarget(SkillTriggerWithTargetEventArgs skillTriggerEvent, Vector3 position)
		{
			skillTargeting.CachedLoS = true;

			if (!HasFlags(SkillPreviewState.PlayerPreview) && skillTargeting != null)
			{
				skillTargeting.SetAoEPosition(position);
			}

            PushSkillActivationWithTargetEvent(skillTriggerEvent);
        }

		[Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Everyone)]
		public void BroadcastSkillActivationWithArea(SkillTriggerWithAreaEventArgs skillTriggerEvent, Vector3 position)
		{
			if (!HasFlags(SkillPreviewState.PlayerPreview)
				&& skillTargeting != null)
			{
				skillTargeting.SetAoEPosition(position);
			}

			PushSkillActivationWithAreaEvent(skillTriggerEvent);
		}

		[Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Everyone)]
		public void BroadcastChannelingInteraction()
		{
			PushChannelingSkillInteraction();
		}

		[Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Everyone)]
		public void BroadcastChannelingInteractionWithTarget(SkillTriggerWithTargetEventArgs skillTriggerEvent)
		{
			skillTargeting.CachedLoS = true;
			PushChannelingSkillInteractionWithTarget(skillTriggerEvent);
		}

		[Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Everyone)]
		public void BroadcastChannelingInteractionWithArea(SkillTriggerWithAreaEventArgs skillTriggerEvent)
		{
			PushChannelingSkillInteractionWithArea(skillTriggerEvent);
		}
		#endregion RPC

		private void AddCharacterDeathEventListener()
		{
			if (charComp != null)
			{
				World.Root.AddHandler(CharacterComponent.CharacterDeathEvent, OnCharacterDeathEvent);
			}
		}

		private void RemoveCharacterDeathEventListener()
		{
			if (charComp != null)
			{
				World.Root.RemoveHandler(CharacterComponent.CharacterDeathEvent, OnCharacterDeathEvent);
			}
		}

		#region Events
		public struct TargetFilters
		{
			public CharacterType CharacterTypes;
			public bool TargetDestructibles;
			public SkillTargetFilter TargetFilter;
            public static readonly TargetFilters Default = new TargetFilters(CharacterType.Champion | CharacterType.Building | CharacterType.TeamMinion | CharacterType.NeutralCreep | CharacterType.NeutralBoss | CharacterType.MobaBuilding, true, SkillTargetFilter.AnyEnemy);

			public TargetFilters(CharacterType characterTypes, bool targetDestructibles, SkillTargetFilter targetFilter)
			{
				CharacterTypes = characterTypes;
				TargetDestructibles = targetDestructibles;
				TargetFilter = targetFilter;
			}

			/// <summary>
			/// The object can be aimed at by the owner under these filters: a live damageable that is a
			/// character of one of CharacterTypes (or, with TargetDestructibles, a destructible), on the
			/// side TargetFilter asks for (hostile to the owner's faction, in it, the owner itself, any).
			/// </summary>
			public bool isValidTarget(GameObject obj, GameObject owner)
			{
				IDamageable damageable = obj?.GetComponent<IDamageable>();
				if (damageable == null || damageable.IsDead)
					return false;

				CharacterComponent character = damageable as CharacterComponent;
				if (character != null ? (character.CharacterType & CharacterTypes) == 0 : !TargetDestructibles)
					return false;

				FactionComponent ownerFaction = owner?.GetComponent<CharacterComponent>()?.Faction;
				switch (TargetFilter)
				{
					case SkillTargetFilter.AnyEnemy:
						return ownerFaction != null && (character != null ? ownerFaction.IsHostile(obj) : damageable.Faction != ownerFaction);
					case SkillTargetFilter.AnyAlly:
						return obj != owner && ownerFaction != null && damageable.Faction == ownerFaction;
					case SkillTargetFilter.SelfAndAlly:
						return obj == owner || (ownerFaction != null && damageable.Faction == ownerFaction);
					case SkillTargetFilter.Self:
						return obj == owner;
					default:
						return true;
				}
			}
		}

		internal class SkillDelayedCall
		{
			public bool SkillEndShouldInterrupt;
			public Action ActionToCall;
		}

		public class TargetPickedEventArgs : SkillEventArgs
		{
			private GameObject target;

			/// <summary>
			/// The skill whose selector picked the target.
			/// </summary>
			public SkillComponent Skill { get; set; }

			public GameObject Target
			{
				set { target = value; }
				get { return target; }
			}
		}

        public enum CirclingDirection
        {
            NotCircling,
            Clockwise,
            CounterClockwise
        }

        private delegate float EvaluatePriority(CharacterComponent target);

        private enum MultiplayerStartRecoveryState
        {
            /// <summary>
            /// With None at -1, WaitingForHitFrame is 0.
            /// </summary>
            None = -1,
            WaitingForHitFrame,
            HasPendingStartRecovery,
            StartRecoveryOnNextUpdate
        }

		/// <summary>
		/// The skill's hit in progress: lastActiveHit once its animation has finished (no hit comes
		/// after it), cleared when the skill starts again.
		/// </summary>
		public class SkillHit
		{
			public bool lastActiveHit;
		}

		internal readonly SkillHit currentHit = new SkillHit();

		/// <summary>
		/// Template-set: selecting this skill tries to exit a test cinematic sequence at once.
		/// </summary>
		public bool IsTestCinematicExit { get; set; }

		/// <summary>
		/// Template-set: the character state (CharacterStates) this skill's animation is safe in.
		/// </summary>
		public int SafeAnimationType { get; set; }

		/// <summary>
		/// Template-set: the skill's logical slot (an ultra skill, the dodge, or a normal one).
		/// </summary>
		public SkillSlot LogicSkillSlot { get; set; }

		/// <summary>
		/// Template-set: the skill points needed for each level (ultra skills).
		/// </summary>
		public int[] skillPointsCost { get; set; } = new int[0];

		/// <summary>
		/// Template-set: the levels at which the skill takes a skill-up.
		/// </summary>
		public int[] SkillLevelGlobalSet { get; set; } = new int[0];

		/// <summary>
		/// Template-set: the skill points reached at each level.
		/// </summary>
		public int[] Cost { get; set; } = new int[0];

		public enum SkillSlot
		{
			Normal,
			Ultra,
			Dodge
		}

		/// <summary>
		/// How a skill is picked by index: Skill, among the character's own five skills (First to
		/// Fifth); UnivSkill, among every HUD position (the index of SkillHudPositionId).
		/// </summary>
		public enum SkillBankType
		{
			Skill,
			UnivSkill
		}

		/// <summary>
		/// How a skill interrupted by its character's state may end.
		/// </summary>
		public enum ExitLimitationType
		{
			DontForbidCancel,
			ExitAtNextEvent
		}

		[Ixtarex.Sequences.Scriptable]
		public enum SkillAnimationType
		{
			Normal,
			Looping,
			RunAndGun,
			Layer
		}

		#region enum
		[Ixtarex.Sequences.Scriptable]
		public enum SkillHudPositionId
		{
			FirstSkill,
			SecondSkill,
			ThirdSkill,
			FourthSkill,
			FifthSkill,
			AutoAttackSkill,
			GearSetSkill,
			LeaderSkill,
			PassiveSkill,
            Undefined
		}
		#endregion

        [Ixtarex.Sequences.Scriptable]
        public enum SkillState
        {
            /// <summary>
            /// Idle is 0, the default value of an unassigned state field.
            /// </summary>
            SkillIdle = 0,
            SkillApplying,
            SkillInMultiCastDelay,
            SkillInCooldown,
            /// <summary>
            /// The skill is aimed (State only: SkillCurrentState stays as it was).
            /// </summary>
            TargetSelected,
            /// <summary>
            /// The skill's animation plays (State only).
            /// </summary>
            SkillAnimationInProgress
        }

		public enum SkillTargetFilter
		{
			AnyEnemy,
			AnyAlly,
			SelfAndAlly,
			Self,
			All
		}

		[Ixtarex.Sequences.Scriptable]
		public enum SkillTargetType
		{
			Self,
			SingleTarget,
			Directional,
			AOE,
            DirectionalAOE,
            OffsetAOE
		}

		public enum Type
		{
			Active,
			Passive,
		}
		#endregion
    }
}
