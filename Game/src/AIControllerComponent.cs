/*
 * Switches a character between manual control and one of several behaviour-tree AIs on its object,
 * and feeds touch-control requests (skills, targets, moves) into the character's blackboard.
 * OnStart maps each AIType to its BT_Root, and OnPostStart and FinishInitialize cache sibling
 * components; ActivateAI and DeactivateCurrentAI use those caches without null checks, so both
 * start phases must run first. Activation normally goes through MobaTestActivateAutomode, which
 * picks the type from LastAITypeActivated or the bot settings. ActivateAI then stops any running
 * root, enables the new one and puts input into AutoMode. A touch skill request is kept in
 * skillRequested until its cancel or finish event, or ClearFormerCommand, clears it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Util;
using Ixtarex.Templates;

namespace Game
{
    [Component("AI/AI Controller", false)]
    partial class AIControllerComponent : Component, IRecyclableCharacterComponent
    {
        /// <summary>
        /// Filled in OnStart and null before it. A type whose tree component is missing maps to
        /// null, and None always maps to null, so ActivateAI refuses both.
        /// </summary>
        Dictionary<AIType, BT_Root> availableAIs;
        /// <summary>
        /// The root that is running now; null means the character is under manual control.
        /// IsAIActive and CurrentActivatedAIType are derived from it.
        /// </summary>
        BT_Root currentActivatedAI = null;

        /// <summary>
        /// Lists every key, including None and types whose component was missing.
        /// </summary>
        public IEnumerable<AIType> AvailableAIs { get { return availableAIs.Select(kv => kv.Key); } }
        public bool IsAIActive { get { return currentActivatedAI != null; } }
        [TemplateIgnore(true)]
        public bool IsNeutral { get { return isNeutral; } set { isNeutral = value; } }
        bool isNeutral = false;
        public AIType CurrentActivatedAIType { get { return currentActivatedAI != null ? currentActivatedAI.AIType : AIType.None; } }
        /// <summary>
        /// The character is run by the AI rather than by a player.
        /// </summary>
        bool CharacterIsAI { get { var c = character ?? GameObject.GetComponent<CharacterComponent>(); return c != null && !c.IsPlayer; } }

        /// <summary>
        /// Cached in OnPostStart. The activation, deactivation and command methods dereference
        /// controls and socialHUBController without checking them.
        /// </summary>
        TacticalModeComponent tacticalModeComponent;
        MainCharacterControlsComponent controls;
        MainCharacterSocialHUBControllerComponent socialHUBController;
        GameplayComponent gameplayComponent;
        /// <summary>
        /// Written only through IsTacticalModeEnabledOnThisCharacter. OnPostStart and OnStop read
        /// it to register or unregister with MainCharacterManagerComponent, and OnSkillCanceled
        /// reads it to decide whether to keep the tactical target.
        /// </summary>
        bool IsTacticalModeCommandIssued { set; get; }
        public bool IsTacticalModeEnabledOnThisCharacter { set { IsTacticalModeCommandIssued = value; } }
        [TemplateIgnore(true)]
        [System.ComponentModel.Browsable(false)]
        public ITargetable TacticalModeCurrentTarget
        {
            get { return _targetLocked; }
            // Moves the DamageReceivedEvent subscription from the old target to the new one, so
            // only the current target's damage is watched. The target's object must carry a
            // CharacterComponent, because its Health is dereferenced directly. Assigning null only
            // unsubscribes.
            private set
            {
                if (_targetLocked != null && _targetLocked.GameObject != null)
                {
                    _targetLocked.GameObject.GetComponent<CharacterComponent>().Health.DamageReceivedEvent -= TacticalModeCurrentTargetDeath;
                }

                _targetLocked = value;
                if (_targetLocked != null && _targetLocked.GameObject != null)
                {
                    _targetLocked.GameObject.GetComponent<CharacterComponent>().Health.DamageReceivedEvent += TacticalModeCurrentTargetDeath;
                }
            }
        }

        /// <summary>
        /// Runs on every hit the locked target takes and drops it once it is no longer alive.
        /// Because the reset goes through the setter, it also unsubscribes this handler.
        /// </summary>
        private void TacticalModeCurrentTargetDeath(object sender, DamageReceivedEventArgs e)
        {
            if(!TacticalModeCurrentTarget.GameObject.GetComponent<CharacterComponent>().Health.Alive)
            {
                TacticalModeCurrentTarget = null;
            }
        }
        ITargetable _targetLocked;

        /// <summary>
        /// The skill the player last asked for through touch controls. The request methods compare
        /// skills by SkillHudPosition, not by reference.
        /// </summary>
        SkillComponent skillRequested;
        /// <summary>
        /// Set in FinishInitialize and cleared in Cleanup. CharacterIsAI and characterSpawner fall
        /// back to GetComponent while it is null.
        /// </summary>
        CharacterComponent character;
        CharacterInputComponent charInputs;
        MainCharacterSlaveComponent mainCharacterSlave;
        /// <summary>
        /// Fetched lazily by ClearTargetAndPath; MainTarget falls back to GetComponent while it is
        /// null.
        /// </summary>
        BlackBoardComponent BB;
        FightManagerComponent fightManager;
        SkillManagerComponent skillbank;
        CharacterMarkerComponent markerComponent;
        RangeBoundariesComponent rangeBoundaries;
        /// <summary>
        /// The record the character was spawned from.
        /// </summary>
        CharacterSpawnInfo characterSpawner { get { return (character ?? GameObject.GetComponent<CharacterComponent>())?.SpawnInfo; } }
        /// <summary>
        /// The AI type to restore on the next automatic-mode activation; None lets the bot
        /// settings choose.
        /// </summary>
        AIType LastAITypeActivated { get; set; }

        /// <summary>
        /// The character the AI attacks, as its blackboard holds it.
        /// </summary>
        public CharacterComponent MainTarget { get { return (BB ?? GameObject.GetComponent<BlackBoardComponent>())?.MainTarget; } }
        /// <summary>
        /// GetComponent yields null for a tree that is not on the object, so that type stays listed
        /// but cannot be activated.
        /// </summary>
        public override void OnStart()
        {            
            availableAIs = new Dictionary<AIType, BT_Root>()
            {
                {AIType.Defensive, GameObject.GetComponent<BT_AI_Def>() },
                {AIType.Offensive, GameObject.GetComponent<BT_AI_Off>() },
                {AIType.Champion, GameObject.GetComponent<BT_AI_Player>() },
                {AIType.Minion, GameObject.GetComponent<BT_AI_Min>() },
                {AIType.GolemH, GameObject.GetComponent<BT_AI_Golem>() },
                {AIType.TeleportMinion, GameObject.GetComponent<BT_AI_TeleportMinion>() },
                {AIType.None, null }
            };
        }

        /// <summary>
        /// Registration happens here only if the tactical flag was set before start. OnStop undoes
        /// it under the same flag.
        /// </summary>
        public override void OnPostStart()
        {
            tacticalModeComponent = GameObject.GetComponent<TacticalModeComponent>();
            controls = GameObject.GetComponent<MainCharacterControlsComponent>();
            socialHUBController = GameObject.GetComponent<MainCharacterSocialHUBControllerComponent>();
            gameplayComponent = GameObject.GetComponent<GameplayComponent>();

            if(IsTacticalModeCommandIssued)
            {
                MainCharacterManagerComponent.Instance?.Register(GameObject);
            }
        }

        public override void OnStop()
        {
            if(IsTacticalModeCommandIssued)
            {
                MainCharacterManagerComponent.Instance?.UnRegister(GameObject);
            }

            // Going through the setter also unsubscribes from the target's damage event.
            if(TacticalModeCurrentTarget != null)
            {
                TacticalModeCurrentTarget = null;
            }
        }

        /// <summary>
        /// Reset the AI if it isn't neutral or if it is one of type "Champion"
        /// </summary>
        public void ResetAI()
        {
            // Neutral characters are reset only while they run the Champion AI. Clearing
            // LastAITypeActivated makes MobaTestActivateAutomode choose from the bot settings
            // instead of restoring a saved type.
            if (!this.isNeutral || this.CurrentActivatedAIType == AIType.Champion)
            {
                LastAITypeActivated = AIType.None;
                this.MobaTestActivateAutomode();
            }
        }

        /// <summary>
        /// Activate the AI on this character via network
        /// </summary>
        [Remote(RemoteAttribute.Permission.AnyUser, RemoteAttribute.Permission.Server, true, false)]
        public void MobaTestActivateAutomode()
        {
            // With no saved type, the current AI is stopped first, even if the chosen type then
            // proves unavailable. An AI character uses gameplayComponent.BotType, and a player
            // character is forced to Champion. Trace for a player: this call gives Champion, and
            // ActivateAI saves the spawn record's PreviousEntityAIType. The next call takes the
            // else branch and restores that type, then clears the saved type, so the call after
            // that returns to Champion.
            if (LastAITypeActivated == AIType.None)
            {
                this.DeactivateCurrentAI(false);

                if (this.CharacterIsAI)
                {
                    this.ActivateAI(gameplayComponent.BotType);
                }
                else
                {
                    gameplayComponent.BotType = AIType.Champion;
                    this.ActivateAI(AIType.Champion);
                }
            }
            else
            {
                gameplayComponent.BotType = LastAITypeActivated;
                this.ActivateAI(gameplayComponent.BotType);

                LastAITypeActivated = AIType.None;
            }
            // Runs whichever branch was taken, even when ActivateAI returned early with a warning.
            // It is skipped only when no matchmaking instance exists.
            GameMatchmakingComponent.Instance?.SetNetworkPlayerOntoAI(GameObject.GetComponent<GameplayComponent>().GameplayTeamID, false);
        }

        #region AI
        /// <summary>
        /// The AI of that type runs the sequence at path: a sequence component on the object of
        /// the AI root of that type (on the controller's own object when it has none). It is left
        /// out in headless mode unless keepInHeadless, and on multiplayer clients when
        /// keepOnServerOnly.
        /// </summary>
        public void AddAISequence(string path, AIType aiType, bool keepInHeadless, bool keepOnServerOnly)
        {
            if ((World.Headless && !keepInHeadless) || (keepOnServerOnly && new Game.Util.ApplicationRole(World).IsClientMultiplayer))
                return;

            // root stays null before OnStart has filled the map, or when the type has no tree
            // component. The sequence then goes onto the controller's own object.
            BT_Root root = null;
            if (availableAIs != null)
                availableAIs.TryGetValue(aiType, out root);

            SequenceComponent sequence = new SequenceComponent();
            sequence.KeepInHeadless = keepInHeadless;
            sequence.KeepOnServerOnly = keepOnServerOnly;
            sequence.SequencePath = path;
            (root != null ? root.GameObject : GameObject).AddComponent(sequence);
        }

        private void ActivateAI(AIType aiType)
        {
            // This covers unknown types, None and types whose component was missing.
            if (!availableAIs.ContainsKey(aiType) || availableAIs[aiType] == null)
            {
                Ixtarex.Log.Warning("Available AI doesn't contain an AI of the desired type: " + aiType);
                return;
            }

            // Stopping the old root first disables it and clears currentActivatedAI. Without this,
            // two trees could stay enabled at once.
            this.DeactivateCurrentAI(false);
            currentActivatedAI = availableAIs[aiType];

            // For a player taking the Champion AI, the spawn record's previous type is saved so
            // the next automode call restores it. An AI character saves the type it got. A player
            // given any other type leaves the saved value unchanged.
            if (aiType == AIType.Champion && !CharacterIsAI)
            {
                LastAITypeActivated = characterSpawner.PreviousEntityAIType;
            }
            else if (CharacterIsAI)
            {
                LastAITypeActivated = aiType;
            }

            // The flag is true only for Champion. AutomodeActivation is a remote method, so the
            // switch is also announced over the network.
            AutomodeActivation(aiType == AIType.Champion ? true : false);
            controls.CurrentInputMode = MainCharacterControlsComponent.InputMode.AutoMode;
            UITouchPad.SetPriorityByName(UITouchPadManager.GameplayActionPanel, UITouchPad.BTN_AUTOMODE, -1);
            // The root is enabled last, after the input mode and touch-pad state have been
            // switched.
            currentActivatedAI.Enabled = true;
        }

        /// <summary>
        /// Does nothing when no AI runs. Internal callers pass false because the activation that
        /// follows raises its own AutomodeActivation.
        /// </summary>
        public void DeactivateCurrentAI(bool sendOverNetwork = true)
        {
            if (currentActivatedAI != null)
            {
                ClearFormerCommand(false, false);
                // The slave component is fetched lazily and kept. ClearTargetAndPath relies on
                // this line having run before it.
                mainCharacterSlave = mainCharacterSlave != null ? mainCharacterSlave : GameObject.GetComponent<MainCharacterSlaveComponent>();
                // Dropping the slave's locked target is paired with a cancel notification, so any
                // skill it was aiming is abandoned.
                if(mainCharacterSlave != null && mainCharacterSlave.TargetLocked != null)
                {
                    mainCharacterSlave.TargetLocked = null;
                    mainCharacterSlave.OnSkillCanceled(null, System.EventArgs.Empty);
                }

                // Only the Champion AI has its blackboard target and path cleared.
                if(currentActivatedAI.AIType == AIType.Champion)
                {
                    ClearTargetAndPath();
                }

                if(sendOverNetwork)
                {
                    AutomodeActivation(false);
                }

                controls.CurrentInputMode = MainCharacterControlsComponent.InputMode.Manual;
                // Priority 1 here and -1 in ActivateAI move the automode button between the two
                // states.
                UITouchPad.SetPriorityByName(UITouchPadManager.GameplayActionPanel, UITouchPad.BTN_AUTOMODE, 1);
                currentActivatedAI.Enabled = false;
                currentActivatedAI = null;
            }
        }
        #endregion

        /// <summary>
        /// If the slave is not casting, the blackboard Target and Path are cleared. If it is
        /// casting at a target, the entries stay, and the slave is turned to face beyond the target
        /// and stops moving. It returns early when the blackboard, both entries or the slave
        /// component are missing.
        /// </summary>
        private void ClearTargetAndPath()
        {
            BB = BB != null ? BB : GameObject.GetComponent<BlackBoardComponent>();
            if (BB == null)
                return;

            var target = BB.Get(BlackBoardComponent.Keys.Target) as ITargetable;
            var path = BB.Get(BlackBoardComponent.Keys.Path) as List<Vector3>;
            if ((target == null && path == null) || mainCharacterSlave == null)
                return;

            if(mainCharacterSlave.SkillImCasting == null)
            {
                BB.Set(BlackBoardComponent.Keys.Target, null);
                BB.Set(BlackBoardComponent.Keys.Path, null);
                return;
            }

            if(target != null)
            {
                var posTo = target.Position;
                var posFrom = GameObject.LocalPosition.Sizzle.XZ;
                // The look-at point is the target reflected away from the character, 2·target −
                // own position. For example, standing at (0, 0) with the target at X 3, Z 4 gives
                // (6, 0, 8).
                mainCharacterSlave.LookAtPosition = new Vector3(2 * posTo.X - posFrom.X, 0, 2 * posTo.Z - posFrom.Y);
                mainCharacterSlave.ForceLookAtPosition = true;
                mainCharacterSlave.MovementDirection = 0;
            }
        }

        #region Morpheme Controls
        /// <summary>Used in manual mode, to become a player again after hooking it in AI.</summary>
        public void OnPlayerHooked()
        {
            controls.Enabled = true;
            socialHUBController.Enabled = true;
        }

        /// <summary>Used in manual mode, to disable and run the ai, while keeping controls/other components disabled.</summary>
        public void OnPlayerDetached()
        {
            controls.Enabled = false;
            socialHUBController.Enabled = false;
        }
        #endregion

        #region Tactical Mode
        /// <summary>
        /// The tactical mode component is fetched lazily, and the character registers with the
        /// manager on every call. Enable is called without a null check, so the component must
        /// exist.
        /// </summary>
        public void EnableTacticalMode()
        {
            if (tacticalModeComponent == null)
                tacticalModeComponent = GameObject.GetComponent<TacticalModeComponent>();

            Ixtarex.Log.Info("Enable tactical mode on AI");
            MainCharacterManagerComponent.Instance?.Register(GameObject);
            tacticalModeComponent.Enable();
        }

        /// <summary>
        /// Order matters: the queued tactical actions are played before tactical mode is exited and
        /// the character unregistered.
        /// </summary>
        public void ExecuteAndLeaveTacticalMode()
        {
            if (tacticalModeComponent == null)
                return;

            tacticalModeComponent.PlayInTacticalMode();
            ClearFormerCommand(false, false);
            tacticalModeComponent.ExitTacticalMode();
            MainCharacterManagerComponent.Instance?.UnRegister(GameObject);
        }

        /// <summary>
        /// Ignored when either argument is null. An auto-attack only writes the manual target and
        /// clears SkillToCast, without locking a tactical target. Any other skill locks the target,
        /// and writes the target and skill to the blackboard only when no request is pending.
        /// </summary>
        public void OnTouchControlSkillRequested(SkillComponent skill, ITargetable target)
        {
            if (skill == null || target == null)
                return;

            var aiTarget = this.GameObject.GetComponent<BlackBoardComponent>();

            Ixtarex.Log.Info(" SKILL REQUEST TARGET  =============================== "+ target);

            if ((int)skill.SkillHudPosition == (int)SkillComponent.SkillHudPositionId.AutoAttackSkill)
            {
                if (aiTarget != null)
                {
                    Ixtarex.Log.Info(aiTarget.ToString());
                    aiTarget.Set(BlackBoardComponent.Keys.TargetManual, target);
                    aiTarget.Set(BlackBoardComponent.Keys.SkillToCast, null);
                }

            }
            else
            {
                if (this.TacticalModeCurrentTarget != target)
                {                    
                    this.TacticalModeCurrentTarget = target;      
                    Ixtarex.Log.Info("OnControlSkillRequested : " + GameObject.Name + ", set targeted character : " + target.Position + "+" + target.GameObject.Name);                    
                }

                // While a request is pending, the blackboard keeps its earlier entries, even if
                // the check below replaces skillRequested with a skill from another slot.
                if (skillRequested == null)
                {
                    if (aiTarget != null)
                    {
                        Ixtarex.Log.Info(aiTarget.ToString());
                        aiTarget.Set(BlackBoardComponent.Keys.TargetManual, target);
                        aiTarget.Set(BlackBoardComponent.Keys.SkillToCast, skill);
                    }
                }
            }

            var trailController = this.GameObject.GetComponent<Trail.TrailControllerComponent>();

            if (trailController != null)
                trailController.Play();
            

            // A repeated request for the same HUD slot changes nothing. A different slot hides the
            // old skill and unsubscribes from it. The -= before each += keeps a handler from being
            // attached twice when a skill is requested again.
            if (skillRequested == null || (int)skill.SkillHudPosition != (int)skillRequested.SkillHudPosition)
            {
                if (skillRequested != null)
                {
                    this.fire(ref skillRequested.OnSkillHidden, this, EventArgs.Empty);
                    skillRequested.OnSkillLockingCancelled -= OnSkillCanceled;
                    skillRequested.OnSkillFinished -= OnSkillFinished;
                }

                skillRequested = skill;
                this.fire(ref skillRequested.OnSkillRequestedByPlayer, this, System.EventArgs.Empty);
                skill.OnSkillLockingCancelled -= OnSkillCanceled;
                skill.OnSkillLockingCancelled += OnSkillCanceled;
                skill.OnSkillFinished -= OnSkillFinished;
                skill.OnSkillFinished += OnSkillFinished;
            }
        }

        /// <summary>
        /// Only a cancel for the pending skill's slot counts. Firing OnSkillLockingCancelled runs
        /// OnSkillCanceled, which nulls skillRequested, so the local copy keeps the reference
        /// needed to unsubscribe.
        /// </summary>
        public void OnTouchControlSkillRequestCancelled(SkillComponent skill)
        {
            if (skillRequested == null || (int)skill.SkillHudPosition != (int)skillRequested.SkillHudPosition)
            {
                return;
            }
            var requested = skillRequested;
            this.fire(ref requested.OnSkillLockingCancelled, this, EventArgs.Empty);
            requested.OnSkillLockingCancelled -= OnSkillCanceled;
            requested.OnSkillFinished -= OnSkillFinished;
            skillRequested = null;            
        }

        /// <summary>
        /// Any rally point and manual target are cleared before the move. The blackboard Target is
        /// nulled so the AI does not pursue it, and the single-point destination goes to the
        /// IMovable.
        /// </summary>
        public void OnTouchControlMoveRequested(Vector3 pos)
        {
            ClearFormerCommand(true, true);

            NavigationDestination destination = new NavigationDestination();
            destination.targetPositions.Add(pos);
            
            if (this.GameObject.GetComponent<BlackBoardComponent>() != null)
                this.GameObject.GetComponent<BlackBoardComponent>().Set(BlackBoardComponent.Keys.Target, null);
            if(this.GameObject.GetComponent<IMovable>() != null)
                this.GameObject.GetComponent<IMovable>().GotoPath(destination);
        }

        /// <summary>
        /// Does nothing when both flags are false. removeMarkers raises RallypointReached, clears
        /// the rally point and flags RallymarkerRemoved. stopTargeting clears the tactical target,
        /// the pending skill and the manual target entry.
        /// </summary>
        public void ClearFormerCommand(bool removeMarkers, bool stopTargeting)
        {
            if (!removeMarkers && !stopTargeting)
                return;

            var aiTarget = GameObject.GetComponent<BlackBoardComponent>();

            if (removeMarkers)
            {
                if (socialHUBController.Rallypoint != null)
                {
                    this.fire(ref socialHUBController.RallypointReached, this, EventArgs.Empty);
                    socialHUBController.Rallypoint = null;
                    if (aiTarget != null)
                        aiTarget.Set(BlackBoardComponent.Keys.RallymarkerRemoved, true);
                }
            }

            if(stopTargeting)
            {
                Ixtarex.Log.Info("Clearing last manual request from character");
                this.TacticalModeCurrentTarget = null;
                this.skillRequested = null;
                if (aiTarget != null)
                    aiTarget.Set(BlackBoardComponent.Keys.TargetManual, null);
            }
        }

        /// <summary>
        /// Once a requested skill completes, targeting is cleared, the range markers are hidden and
        /// SkillToCast is emptied, so the AI does not cast it again.
        /// </summary>
        private void OnSkillFinished(object sender, System.EventArgs e)
        {
            ClearFormerCommand(false, true);
            DeactivateTacticalModeMarkers();
            var aiTarget = this.GameObject.GetComponent<BlackBoardComponent>();
            if (aiTarget != null)
                aiTarget.Set(BlackBoardComponent.Keys.SkillToCast, null);
        }

        void OnSkillCanceled(object sender, System.EventArgs e)
        {
            Ixtarex.Log.Info("ON SKILL CANCELLED");
            // While a tactical command is issued, the locked target survives a cancel; only the
            // skill request is dropped.
            if(!this.IsTacticalModeCommandIssued)
            {
                this.TacticalModeCurrentTarget = null;
            }
            skillRequested = null;
        }

        /// <summary>
        /// Whenever a tactical mode component exists, this exits tactical mode and disables the
        /// component.
        /// </summary>
        private void ShowTacticalMode(bool show)
        {
            if(tacticalModeComponent != null)
            {
                tacticalModeComponent.ExitTacticalMode();
                tacticalModeComponent.Enabled = false;
            }
        }
        #endregion

        void OnFightOver(object sender, FightOverEventArgs e)
        {
            // Uses the default, so the switch back to manual is announced over the network.
            DeactivateCurrentAI();
        }

        /// <summary>
        /// Raises the event held in the field, if anyone listens.
        /// </summary>
        void fire(ref EventHandler handler, object sender, EventArgs e)
        {
            handler?.Invoke(sender, e);
        }

        /// <summary>
        /// Told to the other side of the match when the automatic mode is switched on or off on this
        /// character (from wherever the switch runs): true when the champion AI takes over.
        /// </summary>
        [Remote(RemoteAttribute.Permission.Any, RemoteAttribute.Permission.Any, true, false)]
        public void AutomodeActivation(bool championAI)
        {
            // Raised on whichever side executes the call, whether locally or from a remote
            // invocation.
            AutomodeActivationChanged?.Invoke(this, championAI);
        }

        /// <summary>
        /// Raised where AutomodeActivation runs, with its flag.
        /// </summary>
        public event EventHandler<bool> AutomodeActivationChanged;

        /// <summary>
        /// Hides the tactical mode's markers of the character: its target range boundaries.
        /// </summary>
        void DeactivateTacticalModeMarkers()
        {
            // Does nothing when FinishInitialize found no range boundaries.
            if (rangeBoundaries != null)
                rangeBoundaries.Enabled = false;
        }

        #region Cleanup
        /// <summary>
        /// rangeBoundaries is set only when the marker component has a target range sender. Cleanup
        /// clears everything set here.
        /// </summary>
        public void FinishInitialize()
        {
            character = GameObject.GetComponent<CharacterComponent>();
            skillbank = GameObject.GetComponent<SkillManagerComponent>();
            charInputs = GameObject.GetComponent<CharacterInputComponent>();
            markerComponent = GameObject.GetComponent<CharacterMarkerComponent>();
            if (markerComponent != null && markerComponent.TargetRangeSender != null)
            {
                rangeBoundaries = markerComponent.TargetRangeSender.GetComponent<RangeBoundariesComponent>();
            }
        }

        public void Cleanup()
        {
            // Markers are hidden before rangeBoundaries is cleared, because afterwards this call
            // would find nothing to hide. Clearing TacticalModeCurrentTarget also unsubscribes
            // from its damage event.
            DeactivateTacticalModeMarkers();
            character = null;
            skillbank = null;
            charInputs = null;
            markerComponent = null;
            rangeBoundaries = null;
            TacticalModeCurrentTarget = null;
        }
        #endregion
    }
}
