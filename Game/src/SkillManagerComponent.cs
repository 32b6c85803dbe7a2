using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Templates;
using Ixtarex.Logs;
using Ixtarex.Sequences;
using Game.Util;
using Ixtarex.Aspects;
using System.Runtime.CompilerServices;
using Component = Ixtarex.Engine.Component;

namespace Game
{
    [Component("Skills/SkillManager")]
    public partial class SkillManagerComponent : Component, IRecyclableCharacterComponent
    {
        #region SKILLS_members
        /// <summary>
        /// TargetingTemplate reads and writes skillSet. It is the key that selects the current set
        /// in skillSets for ApplySkillUps, UpdateEnabled, ForceNextSkill and StopForceOneSkill.
        /// </summary>
        private string skillSet;
        public string TargetingTemplate { get { return skillSet; } set { skillSet = value; } }

        private List<string> customTargetingTemplates;
        public List<string> CustomTargetingTemplates { get { return customTargetingTemplates; } set { customTargetingTemplates = value; } }

        private string _additionalSkillSet;

        private CharacterComponent charComp;
        private CharacterInputComponent charInputComp;
        private MainCharacterSlaveComponent mainCharacterSlave;
        private SkillTargetingComponent skillTargeting;
        private TacticalModeComponent tacticalModeComponent;
        private BlackBoardComponent BB;

        /// <summary>
        /// The outer key is a skill set name and the inner key is the HUD slot, so a set holds at
        /// most one skill per slot.
        /// </summary>
        private Dictionary<string, Dictionary<SkillComponent.SkillHudPositionId, SkillComponent>> skillSets;
        private Dictionary<SkillComponent.SkillHudPositionId, SkillComponent> activeSkills;
        /// <summary>
        /// Pairs are queued by AddSkillToUpdateList and consumed on the next OnUpdate. OnStop drops
        /// them unprocessed.
        /// </summary>
        private List<Tuple<SkillComponent, InputAction>> updateList;
        private List<ISkillEffect> skillEffects;
        /// <summary>
        /// At most one start action is pending, together with its own token.
        /// </summary>
        private StartSkillDelegate startNextSkillAction;
        private StartSkillCancellationToken startNextSkillCancellationToken;

        public bool IsInitialized { get; private set; }
        /// <summary>
        /// This lazily walks every skill of every set, so changing skillSets during enumeration
        /// throws InvalidOperationException.
        /// </summary>
        public IEnumerable<SkillComponent> AllSkills
        {
            get
            {
                foreach (Dictionary<SkillComponent.SkillHudPositionId, SkillComponent> skillSet in skillSets.Values)
                {
                    foreach (SkillComponent skill in skillSet.Values)
                    {
                        yield return skill;
                    }
                }
            }
        }
        public IEnumerable<SkillComponent> ActiveSkills { get { return activeSkills.Values; } }

        /// <summary>
        /// The skill wanted at each HUD slot, given to the skills of those slots by SetSkillSet.
        /// </summary>
        public Dictionary<SkillComponent.SkillHudPositionId, string> SkillPositionNames { get; } = new Dictionary<SkillComponent.SkillHudPositionId, string>();

        /// <summary>
        /// Each skill at a slot named in SkillPositionNames takes that skill's id.
        /// </summary>
        public void SetSkillSet()
        {
            foreach (SkillComponent skill in AllSkills)
            {
                string skillID;
                if (SkillPositionNames.TryGetValue(skill.SkillHudPosition, out skillID))
                    skill.SkillID = skillID;
            }
        }

        /// <summary>
        /// The skill wanted at each HUD slot by the slot's name (a co-op preset's skill list);
        /// UseSelector hands it to the slots.
        /// </summary>
        [TemplateIgnore(true), Browsable(false)]
        public Dictionary<string, string> SkillList { get; set; }

        /// <summary>
        /// The character uses the selector: each HUD slot named in SkillList wants its skill, the
        /// skill set of the selector's name is switched to, and the slots take their skills.
        /// </summary>
        public void UseSelector(SkillSelection selection)
        {
            if (SkillList != null)
            {
                foreach (KeyValuePair<string, string> entry in SkillList)
                {
                    SkillComponent.SkillHudPositionId slot;
                    if (Enum.TryParse(entry.Key, out slot))
                        SkillPositionNames[slot] = entry.Value;
                }
            }
            BroadcastSwitchAdditionalSkillSet(selection.SelectorName);
            SetSkillSet();
        }

        /// <summary>
        /// The skill becomes the active skill at that HUD slot (the index of SkillHudPositionId),
        /// enabled.
        /// </summary>
        public void SetSkill(SkillComponent skill, int slot)
        {
            skill.Enabled = true;
            activeSkills[(SkillComponent.SkillHudPositionId)slot] = skill;
        }

        /// <summary>
        /// The skills by id (the first of each id).
        /// </summary>
        public Dictionary<string, SkillComponent> Skills
        {
            get
            {
                Dictionary<string, SkillComponent> skills = new Dictionary<string, SkillComponent>();
                foreach (SkillComponent skill in AllSkills)
                {
                    if (skill.SkillID != null && !skills.ContainsKey(skill.SkillID))
                        skills[skill.SkillID] = skill;
                }
                return skills;
            }
        }
        [TemplateIgnore(true)]
        public SkillComponent CurrentlyApplyingSkill { get { return _currentlyApplyingSkill; }
        // CurrentlyApplyingSkillChanged is raised only on a real change, with the old and new
        // values. Assigning the same skill again raises nothing.
        private set
        {
            if (value != _currentlyApplyingSkill)
            {
                SkillComponent previous = _currentlyApplyingSkill;
                _currentlyApplyingSkill = value;

                if (CurrentlyApplyingSkillChanged != null)
                {
                    CurrentlyApplyingSkillChanged(previous, value);
                }
            }
        } }

        private Dictionary<SkillComponent.SkillHudPositionId, int> skillUpsToApply;
        /// <summary>
        /// Before initialization the dictionary is only stored. Once initialized, it is applied at
        /// once and then dropped.
        /// </summary>
        internal void SetSkillUps(Dictionary<SkillComponent.SkillHudPositionId, int> skillups, bool forceApplyIfInitialized = false)
        {
            skillUpsToApply = skillups;

            if (IsInitialized)
            {
                ApplySkillUps(skillUpsToApply);
                // We empty skillUpsToApply if not doing this,
                // any character that will use this function after it's already initialized will get skillupped multiple times
                skillUpsToApply = null;
            }
        }

        private bool CanMoveSkillManager;
        public bool CanMove
        {
            get { return CanMoveSkillManager; }
        }

        private bool CanRotateSkillManager;
        public bool CanRotate
        {
            get { return CanRotateSkillManager; }
        }


        private bool CanBeMovedSkillManager;
        public bool CanBeMoved
        {
            get { return CanBeMovedSkillManager; }
        }


        private float SpeedModifierSkillManager;
        public float SpeedModifier
        {
            get { return SpeedModifierSkillManager; }
        }


        private bool CanExitAOESkillManager;
        public bool CanExitAOE
        {
            get { return CanExitAOESkillManager; }
        }

        /// <summary>
        /// This stays true from the moment a skill becomes CurrentlyApplyingSkill until that value
        /// is set back to null.
        /// </summary>
        public bool SkillsInProgress { get { return _currentlyApplyingSkill != null; } }

        #endregion

        #region Excluded skills members

        private SkillComponent _currentlyApplyingSkill;
        private bool _needSkillTargetingComponent;
        [TemplateIgnore(true)]
        public bool NeedSkillTargetingComponent { get { return _needSkillTargetingComponent; } set { _needSkillTargetingComponent = value; } }

        // Events
        /// <summary>
        /// Raised by any character's skill (the sender) when its cooldown is over and it can be
        /// used again.
        /// </summary>
        public static event System.EventHandler OnSkillReady;

        internal static void RaiseSkillReady(SkillComponent skill)
        {
            OnSkillReady?.Invoke(skill, System.EventArgs.Empty);
        }

        /// <summary>
        /// Whether one of the character's skills could be cast now.
        /// </summary>
        public bool IsAnySkillReady()
        {
            return AllSkills.Any(skill => skill.IsUsable);
        }

        public event System.EventHandler<SkillComponent> OnSkillStarted;
        public event System.EventHandler<SkillComponent> OnSkillFinished;
        public event System.EventHandler<SkillComponent> SkillRegisteredEvent;
        /// <summary>
        /// Relays of the character's skills, raised with the character as sender: one of its skill
        /// damages is about to hit its target; one of its skills' cooldown changed.
        /// </summary>
        internal event System.EventHandler<SkillDamageComponent.ReadyToDamageTargetEventArgs> ReadyToDamageTargetEvent;
        internal event System.EventHandler<SkillCooldownChangedEventArgs> SkillCooldownModifiedEvent;
        public event System.EventHandler AdditionalSkillSetChangedEvent;
        public event CurrentlyApplyingSkillChangedDelegate CurrentlyApplyingSkillChanged;

        public delegate bool IsAuthorizedToUseSkillDelegate(SkillComponent.SkillHudPositionId hudPosition);
        public delegate void StartSkillDelegate(bool canStart);
        /// <summary>
        /// Each pending start action gets a fresh token, and the previous token is marked cancelled
        /// when the action is taken.
        /// </summary>
        public class StartSkillCancellationToken
        {
            private bool m_IsCancelled;
            public bool IsCancelled { set { m_IsCancelled = value; } }
        }
        public delegate void CurrentlyApplyingSkillChangedDelegate(SkillComponent previous, SkillComponent current);

        private IsAuthorizedToUseSkillDelegate isAuthorizedToUseSkillDelegate;

        private Game.Util.ApplicationRole applicationRole;

        private bool skillSynchronizationEnabled;

        private Dictionary<SkillComponent.SkillHudPositionId, bool> previousUsableState;
        private Dictionary<SkillComponent.SkillHudPositionId, bool> currentUsableState;

        protected override void OnCreate()
        {
            skillSets = new Dictionary<string, Dictionary<SkillComponent.SkillHudPositionId, SkillComponent>>();
            activeSkills = new Dictionary<SkillComponent.SkillHudPositionId, SkillComponent>();
            updateList = new List<Tuple<SkillComponent, InputAction>>();
            skillEffects = new List<ISkillEffect>();

            IsInitialized = false;
            GameObject.AnyChildComponentAdded += OnChildComponentAdded;
            GameObject.AnyChildComponentRemoved += OnChildComponentRemoved;
            GameObject.AnyChildGameObjectAdded += OnChildGameObjectAdded;
            // The parts the character's template already holds are filed as if added now.
            foreach (Ixtarex.Engine.Component part in GameObject.GetComponentsInChildren<Ixtarex.Engine.Component>(true))
                AddSkillPart(part);

            applicationRole = new Game.Util.ApplicationRole(World);
            skillSynchronizationEnabled = false;

            previousUsableState = new Dictionary<SkillComponent.SkillHudPositionId, bool>();
            currentUsableState = new Dictionary<SkillComponent.SkillHudPositionId, bool>();
            startNextSkillCancellationToken = new StartSkillCancellationToken();
        }

        public override void OnStart()
        {
            // The character and its targeting, beside the manager on the character's object.
            charComp = GameObject.GetComponent<CharacterComponent>();
            skillTargeting = GameObject.GetComponent<SkillTargetingComponent>();
            charInputComp = GameObject.GetComponent<CharacterInputComponent>();
        }

        /// <summary>
        /// This queues a simulated press for the next OnUpdate. skillTargeting must be non-null
        /// here, because its targetPosition is read when the input is built.
        /// </summary>
        private void AddSkillToUpdateList(SkillComponent skill)
        {
            TargetingProperties targetingProps = new TargetingProperties
            {
                Range = skill.Range,
                TargetPattern = TargetingPattern.Unique,
                TargetType = TargetingTarget.TargetCharacter
            };

            InputAction playerSkillEvent = new InputAction
            {
                ActionID = skill.SkillID,
                // instead of passing the target (which only holds enemies), pass the targetPosition
                // the skill already knows what types of entity it can target and contains logic to adjust targeted position if necessary
                Target = skillTargeting.targetPosition,
                TargetingProperties = targetingProps
            };


            updateList.Add(new Tuple<SkillComponent, InputAction>(skill, playerSkillEvent));
        }

        /// <summary>
        /// Each queued entry is processed once and then the list is cleared. Adding to updateList
        /// from inside UpdateSkill would modify the list during this foreach and throw
        /// InvalidOperationException.
        /// </summary>
        public override void OnUpdate()
        {
            // The character input's skill presses (Skill One to Five, then Auto Attack: the order of
            // SkillHudPositionId) are queued for the active skills of those slots, once a press.
            if (charInputComp != null && skillTargeting != null)
            {
                string[] presses = { "Skill One", "Skill Two", "Skill Three", "Skill Four", "Skill Five", "Auto Attack" };
                foreach (KeyValuePair<SkillComponent.SkillHudPositionId, SkillComponent> slot in activeSkills)
                {
                    if ((int)slot.Key < presses.Length && charInputComp.PressCount(presses[(int)slot.Key]) == 1)
                        AddSkillToUpdateList(slot.Value);
                }
            }
            foreach (Tuple<SkillComponent, InputAction> entry in updateList)
            {
                UpdateSkill(entry.Item1, entry.Item2);
            }
            updateList.Clear();
        }

        /// <summary>
        /// Applies the skill inputs queued since the last update now (the character input commits
        /// them), instead of at the next update.
        /// </summary>
        public void Commit()
        {
            OnUpdate();
        }

        public override void OnStop()
        {
            updateList.Clear();
        }

        /// <summary>
        /// Drops the inputs still queued for the skill (its targeting goes away), so the next
        /// update does not run them.
        /// </summary>
        public void UnsetUpdateSkill(SkillComponent skill)
        {
            updateList.RemoveAll(entry => entry.Item1 == skill);
        }

        protected override void OnDestroy()
        {
            // Only an object tagged Constants.Original cancels its skills when destroyed.
            if (GameObject.TagHasObject(Constants.Original, new GameObjectTag("")))
            {
                CancelAllSkills();
            }
        }

        public void EnableSkillsSynchronization(bool enable)
        {
            skillSynchronizationEnabled = enable;
        }

        /// <summary>
        /// A null input gives a plain tick. Otherwise the state before and after the update is
        /// compared to trigger side effects once per transition.
        /// </summary>
        void UpdateSkill(SkillComponent skill, InputAction skillInput)
        {
            {
                if (skillInput == null)
                    skill.UpdateSkill();
                else
                {
                    // The state is captured before UpdateSkill so the branches below react once,
                    // on the transition, rather than every frame.
                    SkillComponent.SkillState previousState = skill.State;
                    //decrement skill usable because the character used it but the skill is still in progress
                    if ((previousState == SkillComponent.SkillState.SkillApplying) && skillInput.IsPressed)
                        skill.IsUsable = false;

                    skill.UpdateSkill(skillInput);

                    // Targeting starts only on entry into TargetSelected, not on every update
                    // spent in that state.
                    if ((skill.State != previousState) && (skill.State == SkillComponent.SkillState.TargetSelected))
                    {
                        // start use skill (sound only) concurently with targeting
                        if (skill.IsThreat)
                            skill.SkillSound.PlayLoopingSoundOnObject("targetSelected", GameObject);

                        // skill charge sound (new sound asset on Characters>>PC_skills and 
                        // this auto sound trigger if skill with charge animation is selected with the same skill sound 
                        // that is also used to charge the pet skill in Pets>>skills_montury so the sound can't be linked 
                        // to the character animation node ant needs this auto trigger on selection to work properly.
                        if (skill.TargetType == SkillComponent.SkillTargetType.DirectionalAOE)
                            skill.SkillSound.PlayLoopingSoundOnObject("aimSkill", GameObject);

                        // start the target selection cursor by sending a message to SkillTargetingComponent
                        skillTargeting.StartSkillTargeting(skill);
                    }
                    else if ((skill.State != previousState) && (skill.State == SkillComponent.SkillState.SkillApplying))
                    {
                        // (re)start the skill targeting component if it's not present or if it's not active
                        // except if another skill is currently being used
                        if ((skillTargeting == null || !skillTargeting.Enabled) && (CurrentlyApplyingSkill == null || CurrentlyApplyingSkill == skill))
                            skillTargeting.StartSkillTargeting(skill);

                        // if the currently applying skill is an active skill, switch to normal skill
                        // except if another skill is currently being used
                        if (CurrentlyApplyingSkill == null || CurrentlyApplyingSkill == skill)
                        {
                            // The slot is claimed only when it is free or already held by this
                            // skill. skillTargeting is dereferenced here and must be non-null.
                            CurrentlyApplyingSkill = skill;

                            skillTargeting.StopSkillTargeting(false, false, false);
                        }
                    }
                    else if (skill.State == SkillComponent.SkillState.SkillIdle)
                    {
                        // Once a selected skill returns to NotSelected, a message named by the
                        // state's hash code is sent for each listed state other than the previous
                        // one. For example, coming from SkillAnimationInProgress, messages go for
                        // SkillLogicInProgress and SkillInCooldown.
                        SkillComponent.SkillState[] InterruptableState = { SkillComponent.SkillState.SkillApplying, SkillComponent.SkillState.SkillAnimationInProgress, SkillComponent.SkillState.SkillInCooldown };
                        foreach (SkillComponent.SkillState state in InterruptableState)
                        {
                            if (state != previousState && previousState != SkillComponent.SkillState.SkillIdle)
                            {
                                EventManager.SendMessage(skill, state.GetHashCode().ToString());
                            }
                        }

                        // player has cancelled skill
                        if (skill.IsThreat)
                            skill.SkillSound.StopLoopingSoundOnObject("targetSelected", GameObject);

                        // skill charge sound to stop
                        if (skill.TargetType == SkillComponent.SkillTargetType.DirectionalAOE)
                            skill.SkillSound.StopLoopingSoundOnObject("aimSkill", GameObject);
                    }
                }
            }
        }

        void SelectSkill(SkillComponent skill, bool isPlayerSelection)
        {
            // trigger skill selection input on skill object
            SelectAutoAttack(skill as AutoAttackSkillComponent, false, isPlayerSelection);
        }

        void SelectAutoAttack(AutoAttackSkillComponent autoAttackSkill, bool buttonRelease,
                              bool isPlayerSelection)
        {
            // Special case for a quick refactor, can't be bothered to rename all the components
            SkillComponent skill = autoAttackSkill;
            // This is never reassigned, so the delegate always takes the PrepareForEnemyTargets
            // branch.
            CharacterType characterTypeTargetFilterOverride = CharacterType.Champion | CharacterType.Building | CharacterType.TeamMinion | CharacterType.NeutralCreep | CharacterType.NeutralBoss | CharacterType.MobaBuilding;

            // A different skill that is still applying is exited first. Objects tagged
            // Constants.Note pass false as the first argument and all others pass true.
            if (CurrentlyApplyingSkill != null && CurrentlyApplyingSkill != autoAttackSkill)
            {
                if (GameObject.TagHasObject(Constants.Note, new GameObjectTag("")))
                {
                    CurrentlyApplyingSkill.InterruptSkillAnimation(true);
                }
                else
                {
                    CurrentlyApplyingSkill.InterruptSkillAnimation(true);
                }
            }

            // MGP-13911 : this new flag is to discriminate if we are dealing with a player specific selection (e.i. thumb pressed on a player only skill or any selection on an auto skill)
            // or a selection made by other means (e.i. thumb pressed on a dynamic skill while the enemy is revived)
            skill.manuallySelectSkill = isPlayerSelection;

            // Restore skill selectability
            // Mainly reset DirtyTarget and reset IsBeingSelected
            // This function is also called to terminate the targeting phase for the AutoAttack
            // (i.e. in INSTANT.OnFinish), so we must prevent the targeting phase from restarting
            if (isPlayerSelection || autoAttackSkill != null) // autoAttack/CD skills are in the reselectAutoAttack list to 
            {                                            // be continually reselected ; it should not be allowed to reset them in there, ever
                // This runs for player selections and for any auto attack. It disables targeting,
                // which SkillAimingInProgress reads just below.
                if (skillTargeting != null)
                {
                    skillTargeting.UnmarkTarget();
                    skillTargeting.Enabled = false;
                }
            }

            // if the skill is currently being applied, the skill is already being aimed and there's no need to recompute a target
            bool SkillAimingInProgress = (CurrentlyApplyingSkill == skill) && skillTargeting.Enabled;

            // The delegate may run now or later through PrepareCharacterFromNextSkillAction or
            // CheckStopSpell. It captures skill and the flags, but reads CurrentlyApplyingSkill
            // and skillTargeting when it runs.
            StartSkillDelegate startNextSkillDelegate = (bool canStart) =>
            {
                if (canStart)
                {
                    {
                        SkillComponent.SkillState previousState = skill.State;

                        // An already applying skill keeps the slot, and this one is only prepared.
                        if (CurrentlyApplyingSkill == null)
                            CurrentlyApplyingSkill = skill;

                        // if we are about to interrupt another skill currently aiming, we must not recompute the target, but prepare selection on the currently aiming skill
                        if (skillTargeting.Enabled && CurrentlyApplyingSkill != skill && CurrentlyApplyingSkill != null) // "CurrentlyApplyingSkill != null" because skill could have exited now
                            skillTargeting.SaveTargeting();

                        if (characterTypeTargetFilterOverride == CharacterType.Friendly)
                            skill.PrepareForFriendlyTargets(buttonRelease, skillTargeting.targetPosition);
                        else
                            skill.PrepareForEnemyTargets(buttonRelease, skillTargeting.targetPosition);

                        // special case for the rotation on target, because this autoskill doesn't contain logic
                        if (autoAttackSkill != null && SkillAimingInProgress)
                        {
                            skill.targetCharacter = skillTargeting.CurrentTarget; // re-apply target to this skill

                            skillTargeting.UnmarkTarget();     // restore target selectability so that the selection phase can be done again, otherwise the targeting would be prevented by the next forceaction message
                            charComp.IsBeingSelected = false;
                        }
                        else
                        {
                            skillTargeting.StopSkillTargeting(false, false, false);
                        }
                    }
                }
                else // didn't select a skill
                {
                    // get back to normal state - no action
                    if (CurrentlyApplyingSkill == null)
                    {
                        // Targeting is cancelled only when nothing is applying, so a skill still
                        // aiming keeps its cursor.
                        skillTargeting.StopSkillTargeting(false, true, false);
                    }
                }

                // This is reached on both branches, so the first completed selection marks the
                // manager initialized even when canStart is false.
                IsInitialized = true;
            };

            PrepareCharacterFromNextSkillAction(skill, startNextSkillDelegate);
        }

        /// <summary>
        /// If a skill is applying and has no TargetCharacterComponent, startSkillAction is not
        /// called here. With a target, the next skill waits on CheckStopSpell only while the
        /// current hit is the last active one.
        /// </summary>
        private void PrepareCharacterFromNextSkillAction(SkillComponent skill, StartSkillDelegate startSkillAction)
        {
            // if one skill has been registered but not applied yet, force it to be applied first
            // TMP FIX (not pretty) Try to exit test cinematic sequence after selecting a skill requiring to stop the main target character
            if (CurrentlyApplyingSkill != null && !skill.IsTestCinematicExit)
            {
                if (CurrentlyApplyingSkill.TargetCharacterComponent != null)
                {
                    // TMP FIX (not pretty) The dodge testing is not applied if the player select too quickly dodge and abilities, better to wait on valid last hit event 
                    //  before applying the next ability on new enemy target
                    if (CurrentlyApplyingSkill.currentHit.lastActiveHit)
                    {
                        CheckStopSpell(skill, startSkillAction);
                    }
                    else
                    {
                        startSkillAction(true);
                    }
                }
            }
            else
            {
                // start next skill directly
                startSkillAction(true);
            }
        }

        /// <summary>
        /// Starts the next skill once the applying skill has finished (at once when none applies).
        /// </summary>
        void CheckStopSpell(SkillComponent skill, StartSkillDelegate startSkillAction)
        {
            SkillComponent applying = CurrentlyApplyingSkill;
            if (applying == null || applying.State == SkillComponent.SkillState.SkillIdle)
            {
                startSkillAction(true);
                return;
            }
            EventHandler<SkillFinishedEventArgs> onFinished = null;
            onFinished = (sender, e) =>
            {
                applying.OnSkillFinished -= onFinished;
                startSkillAction(true);
            };
            applying.OnSkillFinished += onFinished;
        }

        /// <summary>
        /// True when the character's current state is of that kind.
        /// </summary>
        bool lastCinematic(CharacterStates state)
        {
            return charComp.StateMachine.GetState()?.Name == state.ToString();
        }

        /// <summary>
        /// Raised when a skill locks the game's state, with the lock's name.
        /// </summary>
        public static event Action<string> GameStateLocked;

        void LockGameState(string lockName)
        {
            GameStateLocked?.Invoke(lockName);
        }

        void OnCharacterDeath(object sender, DamageReceivedEventArgs e)
        {
            CancelAllSkills();
        }

        void OnAnySkillStarted(object sender, System.EventArgs e)
        {
            if (OnSkillStarted != null)
                OnSkillStarted(sender, sender as SkillComponent);
        }

        void OnAnySkillFinished(object sender, System.EventArgs e)
        {
            if (OnSkillFinished != null)
                OnSkillFinished(sender, sender as SkillComponent);
        }

        /// <summary>
        /// Only IsUsable changes are compared, and they are compared against the last stored
        /// snapshot.
        /// </summary>
        void OnAnySkillPropertyChanged(Component sender, string propertyName)
        {
            if (propertyName == "IsUsable")
            {
                CheckIfUsableStatusChanged(previousUsableState);
            }
        }

        void CharacterPropertyChanged(Component sender, string propertyName)
        {
            // Listen to CharacterState changes to cancel ongoing skills in case some states are set to non editable
            if (propertyName == "CharacterState")
            {
                Character.CharacterState currentState = charComp.StateMachine.GetState();
                string skillStateDirListString;

                // If character can't cast ability, cancel targeting
                if (!CanCastAbility(currentState, out skillStateDirListString))
                {
                    skillTargeting.StopSkillTargeting(false, true, false);

                    // A full exit needs the "Safe" rules index to exist, and then either death or
                    // a state with that rules index.
                    if (AnimationManager.GetRulesIndexFromName("AnimationRules", "Safe", out int safeIndex))
                    {
                        if (charComp.IsDead || AnimationManager.HasRulesIndex("AnimationRules", currentState, (uint)safeIndex, out int intendedRulesIndex, false))
                        {
                            // Cancel current skill if forbidden (force full cancel on hit)
                            SkillComponent.ExitLimitationType exitLimitation =
                                (CurrentlyApplyingSkill != null && lastCinematic((CharacterStates)CurrentlyApplyingSkill.SafeAnimationType)) ? SkillComponent.ExitLimitationType.ExitAtNextEvent : SkillComponent.ExitLimitationType.DontForbidCancel;

                            // The applying skill is exited only when it hits this character. The
                            // loop then exits every caster skill hitting it, using the same
                            // limitation.
                            if ((CurrentlyApplyingSkill != null) && (CurrentlyApplyingSkill.TargetCharacterComponent == charComp))
                                CurrentlyApplyingSkill.InterruptSkillAnimation(true);

                            // Remove all skills that are targeting character & called from other
                            foreach (SkillComponent skillComp in World.Root.GetComponentsInChildren<SkillComponent>())
                            {
                                if (skillComp.TargetCharacterComponent == charComp)
                                {
                                    skillComp.InterruptSkillAnimation(true);
                                }
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// A character may cast in a state that allows skills (no state counts as allowing); the
        /// out string names the state.
        /// </summary>
        bool CanCastAbility(Character.CharacterState state, out string skillStateDirListString)
        {
            skillStateDirListString = state != null ? state.Name : string.Empty;
            return state == null || state.StateData.CanUseSkill;
        }

        /// <summary>
        /// This cancels targeting, exits every active skill and skips empty slots.
        /// CurrentlyApplyingSkill is cleared last, so the change event fires once if a skill was
        /// still applying.
        /// </summary>
        internal void CancelAllSkills()
        {
            skillTargeting.StopSkillTargeting(false, true, false);
            foreach (SkillComponent skill in ActiveSkills)
            {
                if (skill != null)
                {
                    skill.InterruptSkillAnimation(true);
                }
            }
            CurrentlyApplyingSkill = null;
        }

        public void RegisterAllSkills()
        {
            foreach (SkillComponent skill in ActiveSkills)
            {
                RegisterSkill(skill);
            }
        }

        [Remote(RemoteAttribute.Permission.Any, RemoteAttribute.Permission.Client, true, false)]
        private void RegisterSkill(SkillComponent skill)
        {
            RegisterSkillImmediately(skill);
        }

        /// <summary>
        /// Only copies the player does not own register. The last registered skill decides
        /// charComp.IsThreat (its selectability is CanBeSelectedBy's). AutoTrigger skills are selected at once as player
        /// selections.
        /// </summary>
        private void RegisterSkillImmediately(SkillComponent skill)
        {
            if (!charComp.IsOwner)
            {
                activeSkills[skill.SkillHudPosition] = skill;
                skill.OnStartSkill += OnAnySkillStarted;
                skill.OnSkillFinished += OnAnySkillFinished;
                skill.PropertyChanged += OnAnySkillPropertyChanged;
                charComp.IsThreat = skill.IsThreat;
                if (skill.AutoTrigger)
                    SelectSkill(skill, true);
            }
        }

        /// <summary>
        /// A skill part added below the character joins it: a skill effect is kept in
        /// skillEffects, and a skill becomes the active skill at its HUD position and is filed in the
        /// current skill set there.
        /// </summary>
        private void OnChildComponentAdded(object sender, ComponentListItemArgs e)
        {
            AddSkillPart(e.Component);
        }

        /// <summary>
        /// An object put below the character with its parts (a skill given to a hero, or a server's skill made on a
        /// client) files them as if they were added now.
        /// </summary>
        private void OnChildGameObjectAdded(object sender, GameObjectListItemArgs e)
        {
            foreach (Ixtarex.Engine.Component part in e.GameObject.GetComponentsInChildren<Ixtarex.Engine.Component>(true))
                AddSkillPart(part);
        }

        private void AddSkillPart(Ixtarex.Engine.Component component)
        {
            ISkillEffect skillEffect = component as ISkillEffect;
            if (skillEffect != null)
                skillEffects.Add(skillEffect);

            SkillDamageComponent skillDamage = component as SkillDamageComponent;
            if (skillDamage != null)
                skillDamage.OnReadyToDamageTarget += RelayReadyToDamageTarget;

            SkillComponent skill = component as SkillComponent;
            if (skill != null)
            {
                skill.CooldownModifiedEvent += RelaySkillCooldownModified;
                AddActiveSkill(skill);
            }
            if (skill != null && TargetingTemplate != null)
            {
                Dictionary<SkillComponent.SkillHudPositionId, SkillComponent> skillSet;
                if (!skillSets.TryGetValue(TargetingTemplate, out skillSet))
                    skillSets[TargetingTemplate] = skillSet = new Dictionary<SkillComponent.SkillHudPositionId, SkillComponent>();
                skillSet[skill.SkillHudPosition] = skill;
            }
        }

        /// <summary>
        /// A skill part removed from below the character leaves its skill effects, skill sets and
        /// active skills.
        /// </summary>
        private void OnChildComponentRemoved(object sender, ComponentListItemArgs e)
        {
            ISkillEffect skillEffect = e.Component as ISkillEffect;
            if (skillEffect != null)
                skillEffects.Remove(skillEffect);

            SkillDamageComponent skillDamage = e.Component as SkillDamageComponent;
            if (skillDamage != null)
                skillDamage.OnReadyToDamageTarget -= RelayReadyToDamageTarget;

            SkillComponent skill = e.Component as SkillComponent;
            if (skill != null)
            {
                skill.CooldownModifiedEvent -= RelaySkillCooldownModified;
                SkillComponent filed;
                foreach (var skillSet in skillSets.Values)
                {
                    if (skillSet.TryGetValue(skill.SkillHudPosition, out filed) && filed == skill)
                        skillSet.Remove(skill.SkillHudPosition);
                }
                if (activeSkills.TryGetValue(skill.SkillHudPosition, out filed) && filed == skill)
                    activeSkills.Remove(skill.SkillHudPosition);
            }
        }

        private void RelayReadyToDamageTarget(object sender, SkillDamageComponent.ReadyToDamageTargetEventArgs e)
        {
            ReadyToDamageTargetEvent?.Invoke(charComp, e);
        }

        private void RelaySkillCooldownModified(object sender, SkillCooldownChangedEventArgs e)
        {
            SkillCooldownModifiedEvent?.Invoke(charComp, e);
        }

        private void AddActiveSkill(SkillComponent skill)
        {
            activeSkills[skill.SkillHudPosition] = skill;
        }

        private void SetStartNextSkillAction(StartSkillDelegate action)
        {
            startNextSkillAction = action;
            startNextSkillCancellationToken = new StartSkillCancellationToken();
        }

        /// <summary>
        /// The pending action is cleared before it is invoked, so a re-entrant call from inside it
        /// finds nothing to run. The old token is marked cancelled and a fresh one is stored.
        /// canStart false still invokes the action.
        /// </summary>
        public void ExecuteStartNextSkillAction(bool canStart)
        {
            StartSkillDelegate nextSkillAction = startNextSkillAction;
            startNextSkillAction = null;

            StartSkillCancellationToken cancellationToken = startNextSkillCancellationToken;
            startNextSkillCancellationToken = new StartSkillCancellationToken();

            cancellationToken.IsCancelled = true;

            if (nextSkillAction != null)
            {
                nextSkillAction(canStart);
            }
        }

        /// <summary>
        /// Selects the active skill at that HUD position (the index of SkillHudPositionId) as a
        /// player selection (an auto attack), or presses it as its key does (any other skill: SelectSkill
        /// takes auto attacks only); nothing when no skill stands there.
        /// </summary>
        public void RequestSkillStart(int skillIndex)
        {
            SkillComponent skill;
            if (activeSkills.TryGetValue((SkillComponent.SkillHudPositionId)skillIndex, out skill))
            {
                if (skill is AutoAttackSkillComponent)
                    SelectSkill(skill, true);
                else
                    AddSkillToUpdateList(skill);
            }
        }

        [Remote(RemoteAttribute.Permission.Any, RemoteAttribute.Permission.Client, true, false)]
        public void SetIsInitialized(bool isInitialized)
        {
            IsInitialized = isInitialized;
        }

        public void FinishInitialize()
        {
            IsInitialized = true;
        }

        /// <summary>
        /// This destroys every skill in every set, then clears the sets, then destroys this
        /// component.
        /// </summary>
        public void Cleanup()
        {
            foreach (var skillSet in skillSets.Values)
            {
                foreach (var skill in skillSet.Values)
                {
                    skill.Destroy();
                }
            }

            skillSets.Clear();
            CustomTargetingTemplates = null;
            Destroy();
        }

        /// <summary>
        /// Only the keys are used and each key counts as one point. Every key must exist in the set
        /// for TargetingTemplate, or the assert fails.
        /// </summary>
        void ApplySkillUps(Dictionary<SkillComponent.SkillHudPositionId, int> skillUps)
        {
            // Apply one upgradepoint for each skill at startup
            foreach (var skillToUpgradeIndex in skillUps.Keys)
            {
                var skill = skillSets.GetAndAssertValue(TargetingTemplate).GetAndAssertValue(skillToUpgradeIndex);

                //If it's the ultra skill, check if there's not 2 ultraskill
                if (skill.LogicSkillSlot == SkillComponent.SkillSlot.Ultra && !GameObject.TagHasObject(Constants.Fatigue, new GameObjectTag("")))
                {
                    var skillPointsCosts = skill.skillPointsCost;
                    int skillPoints, level;

                    GameLogics.GetSkillData(GameObject.Id, (int)skill.SkillHudPosition, out level, out skillPoints);

                    //If it's the first use or after a full respec
                    bool eligible = true;
                    // A stored point count equal to a cost value makes the skill ineligible and
                    // nothing is written. Otherwise the level comes from the cost that equals
                    // points + 1.
                    if (!skillPointsCosts.Contains(skillPoints))
                    {
                        for (int i = 0; i < skillPointsCosts.Length; ++i)
                        {
                            if (skillPoints + 1 == skillPointsCosts[i])
                            {
                                level = i + 1;
                                break;
                            }
                        }
                    }
                    else
                    {
                        eligible = false;
                    }

                    // Assuming we only have 2 ultra skills without fatigue limitation and only pass 1 ultra skill skillup
                    if (eligible)
                    {
                        GameLogics.SetSkillData((int)skill.SkillHudPosition, skillPoints + 1, level);
                    }
                }
                else
                {
                    // Increment skill level and skill point if not maxxed
                    var levelSet = skill.SkillLevelGlobalSet;
                    var pointSet = skill.Cost;
                    int skillPoints, level;

                    GameLogics.GetSkillData(GameObject.Id, (int)skill.SkillHudPosition, out level, out skillPoints);

                    // For example, with Cost {1,3,6} and 2 points stored, 2+1 matches Cost[1], so
                    // 3 points and level 2 are written. If no cost matches, the level read back is
                    // kept and the points still go up by one.
                    if (levelSet.Contains(level) &&
                        (!pointSet.Contains(skillPoints)))
                    {
                        for (int i = 0; i < pointSet.Length; ++i)
                        {
                            if (skillPoints + 1 == pointSet[i])
                            {
                                level = i + 1;
                                break;
                            }
                        }

                        GameLogics.SetSkillData((int)skill.SkillHudPosition, skillPoints + 1, level);
                    }
                }
            }
        }

        #endregion

        // Update the skills status depending on the current character state & stun
        public void UpdateEnabled()
        {
            // Only the HybridController state disables anything. It disables every non-Dodge
            // skill, and nothing here enables them again.
            if (charComp.StateMachine.GetState()?.Name == "HybridController") // Ugly hack end-system
            {
                foreach (var skillSetSlots in skillSets[TargetingTemplate])
                {
                    if (skillSetSlots.Value.LogicSkillSlot != SkillComponent.SkillSlot.Dodge)
                        skillSetSlots.Value.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Set the usable status of a skill
        /// </summary>
        /// <param name="hudPosition">The hud position of the skill.</param>
        /// <param name="isUsable">True if the skill should be usable.</param>
        public void SwitchSkillUsableStatus(SkillComponent.SkillHudPositionId hudPosition, bool isUsable)
        {
            // The snapshot is copied before the write so the comparison sees the state from before
            // this change.
            Dictionary<SkillComponent.SkillHudPositionId, bool> previousState = new Dictionary<SkillComponent.SkillHudPositionId, bool>(currentUsableState);
            currentUsableState[hudPosition] = isUsable;
            CheckIfUsableStatusChanged(previousState);
        }

        /// <summary>
        /// should only be used by MainCharacterManagerComponent
        /// </summary>
        public void EnableAllSkills()
        {
            // After each flag change, usable status is recomputed from skill.IsUsable, one
            // comparison per skill.
            foreach (var skill in AllSkills)
            {
                skill.Enabled = true;
                SwitchSkillUsableStatus(skill.SkillHudPosition, skill.IsUsable);
            }
        }

        /// <summary>
        /// should only be used by MainCharacterManagerComponent
        /// </summary>
        public void DisableAllSkills()
        {
            foreach (var skill in AllSkills)
            {
                skill.Enabled = false;
                SwitchSkillUsableStatus(skill.SkillHudPosition, skill.IsUsable);
            }
        }

        /// <summary>
        /// The slot must exist in the current set, or the assert fails.
        /// </summary>
        public void ForceNextSkill(SkillComponent.SkillHudPositionId hudPosition)
        {
            SkillComponent skill = skillSets.GetAndAssertValue(TargetingTemplate, hudPosition);
            EventManager.SendMessage(GameObject, "NextSkillSelected", skill);
        }

        void SkillManagerComponent_OnStartSkill(object sender, System.EventArgs e)
        {
            LockGameState($"Skill_{GameObject.Id}");
        }

        /// <summary>
        /// This hooks the current Primary0 occupant so that starting it locks game state, then
        /// restores Primary0 from the current set. Each call adds another subscription.
        /// </summary>
        public void StopForceOneSkill()
        {
            SkillComponent previousActiveSkill = activeSkills[SkillComponent.SkillHudPositionId.FirstSkill];
            previousActiveSkill.OnStartSkill += SkillManagerComponent_OnStartSkill;

            activeSkills[SkillComponent.SkillHudPositionId.FirstSkill] = skillSets.GetAndAssertValue(TargetingTemplate, SkillComponent.SkillHudPositionId.FirstSkill);
        }

        #region fatigue

        /// <summary>
        /// hasChanged is set when at least one slot's usable state, combined with its
        /// authorization, differs from the snapshot. Every key in previousState must exist in
        /// currentUsableState, or a KeyNotFoundException is thrown.
        /// </summary>
        private void CheckIfUsableStatusChanged(Dictionary<SkillComponent.SkillHudPositionId, bool> previousState)
        {
            bool hasChanged = false;

            // Make sure we fire the event only if the state changed for at least one entry on the same frame
            foreach (KeyValuePair<SkillComponent.SkillHudPositionId, bool> kvp in previousState)
            {
                // A null delegate authorizes every slot.
                bool isAuthorized = isAuthorizedToUseSkillDelegate == null || isAuthorizedToUseSkillDelegate(kvp.Key);
                bool isUsable = currentUsableState[kvp.Key] && isAuthorized;

                if (isUsable != kvp.Value)
                {
                    hasChanged = true;
                    break;
                }
            }

            if (hasChanged)
            {
                previousUsableState = currentUsableState.ToDictionary(entry => entry.Key, entry => entry.Value && (isAuthorizedToUseSkillDelegate == null || isAuthorizedToUseSkillDelegate(entry.Key)));
            }
        }

        // Let fatigue authorize / unauthorize the skills usable state without having to bother about knowing the skills / fatigue state implementation
        public void SetIsAuthorizedToUseSkillDelegate(IsAuthorizedToUseSkillDelegate isAuthorizedToUseSkillDelegate)
        {
            this.isAuthorizedToUseSkillDelegate = isAuthorizedToUseSkillDelegate;
        }

        #endregion

        #region Additional Skill Set

        /// <summary>
        /// The setter assigns directly, without the checks or the event of
        /// BroadcastSwitchAdditionalSkillSet.
        /// </summary>
        public string AdditionalSkillSet
        {
            get
            {
                return _additionalSkillSet;
            }
            set
            {
                _additionalSkillSet = value;
            }
        }

        [Remote(RemoteAttribute.Permission.Any, RemoteAttribute.Permission.Client, true, false)]
        /// <summary>
        /// The character's level or gear changed: each skill applies its skill-ups again and
        /// refreshes its enabled state.
        /// </summary>
        public void PlayerStatusChanged(int zeroBasedLevel, List<GearInstance> equippedGear)
        {
            foreach (SkillComponent skill in AllSkills)
            {
                SkillUpComponent skillUp = skill.SkillUp;
                if (skillUp != null)
                {
                    skillUp.RevertSkillUp();
                    skillUp.ApplySkillUp();
                }
                skill.UpdateSkill();
            }
        }

        /// <summary>
        /// The skill categories go back to their defaults: no additional skill set (the event is
        /// raised when one was set).
        /// </summary>
        public void ResetSkillCategories()
        {
            if (_additionalSkillSet != null)
            {
                _additionalSkillSet = null;
                AdditionalSkillSetChangedEvent?.Invoke(this, EventArgs.Empty);
            }
        }

        public void BroadcastSwitchAdditionalSkillSet(string newSkillSet)
        {
            // The switch happens only for a different name that is listed in
            // CustomTargetingTemplates, and the event is raised only then. While the list is null,
            // every switch is ignored.
            if (newSkillSet != _additionalSkillSet && CustomTargetingTemplates != null && CustomTargetingTemplates.Contains(newSkillSet))
            {
                _additionalSkillSet = newSkillSet;

                if (AdditionalSkillSetChangedEvent != null)
                {
                    AdditionalSkillSetChangedEvent(this, EventArgs.Empty);
                }
            }
        }
        #endregion
    }
}
