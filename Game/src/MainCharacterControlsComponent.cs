/*
 * Turns the player's clicks and key presses into orders for the followed main character and its
 * slaves, and keeps the AI's blackboard keys in step with those orders. OnCreate adds the helper
 * components and builds the fixed input presets. It must run before OnStart, which subscribes to
 * the character manager and replays the current character and slaves through the same handlers
 * that later events use. On each update with a followed character, OnUpdate reads the click: a
 * click on a character makes it the picked target, and a click elsewhere goes through GoTo, which
 * writes MC_GOTO and its flags, moves the character and spawns a marker. Presets are swapped per
 * character: TouchPreset on the main character and a stored per-slave preset on each slave while
 * bound, DisabledPreset once unbound, and DefaultPreset through SetControlMode.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.Input;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.Sequences;
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Aspects = Ixtarex.Aspects;

namespace Game
{
	[Component("Character/Main Character/Main Character Controls")]
	[Scriptable]
	[KeepInHeadlessMode(false)]
	public partial class MainCharacterControlsComponent : Component
	{
		/// <summary>
		/// Whether the player drives the characters by hand or leaves them to their AI (automode).
		/// </summary>
		public enum InputMode
		{
			Manual,
			AutoMode,
		}

		/// <summary>
		/// Set by the AI controller as it activates and deactivates a character's automode.
		/// </summary>
		[Ixtarex.Templates.TemplateIgnore(true)]
		public InputMode CurrentInputMode { get; set; }

		/// <summary>
		/// The template is looked up through GameApplication.FindDataFile each time a GoTo marker
		/// is spawned; a null or unfound name spawns no marker.
		/// </summary>
		[FileName("*.tx", "*.*"), PrePool(4, 4, false, false)]
		public string GoToTargetMarkerTemplate { set; private get; }
		/// <summary>
		/// Spawned at the current target when it is replaced or dies, and played through its
		/// disappear clip; the spawned object must carry an EmbeddedAnimatorComponent.
		/// </summary>
		[FileName("*.bdae", "*.*")]
		[PrePool(1, 1, false, false)]
		public string VfxForTargetPickedByPlayer { set; private get; }

		[FileName("*.bdae", "*.*")]
		[PrePool(1, 1, false, false)]
		public string OtherVfxForTargetPickedByPlayer { set; private get; }

		/// <summary>
		/// Largest distance from the followed character at which AddMarkerForTargetPickedByPlayer
		/// accepts the object picked last frame; the comparison is strict, so a range left at 0
		/// accepts nothing.
		/// </summary>
		public float TargetSelectionRange { set; private get; }


        /// <summary>
        /// Has a setter only; it and EnableFocusFire both write the static FocusFireEnabled, so the
        /// setting is shared by every instance.
        /// </summary>
        [Debug("AI")]
        public static bool FocusFire { set { FocusFireEnabled = value; } }
        [Scriptable]
        public void EnableFocusFire(bool enable)
        {
            FocusFireEnabled = enable;
        }
        public static bool FocusFireEnabled { get; private set; }


        /// <summary>
        /// Valid only after OnCreate has added the ControlModeManager.
        /// </summary>
        internal void InitTouchControlForTacticalMode()
        {
            controlModeManager.SetTouchControlMode(true);
        }

        public class FocusFireEventArgs : EventArgs
        {
            public GameObject Focus { set; get; }
        }

        public event EventHandler<FocusFireEventArgs> FocusFireEvent;
        public event EventHandler<FocusFireEventArgs> FocusTrackingFireEvent;

        [Scriptable]
        public event EventHandler<FocusFireEventArgs> ValidatedFocusFireEvent;
        /// <summary>
        /// Built once in OnCreate: DefaultPreset goes to the main character through SetControlMode,
        /// TouchPreset through BindControls, and DisabledPreset through UnbindInputs and to slaves
        /// added in Touch mode.
        /// </summary>
        readonly GameInputPreset DefaultPreset = new GameInputPreset();
        readonly GameInputPreset TouchPreset = new GameInputPreset();
        readonly GameInputPreset GamepadPreset = new GameInputPreset();
        readonly GameInputPreset LookOnlyPreset = new GameInputPreset();
        readonly GameInputPreset DisabledPreset = new GameInputPreset();

        string GoToKey, GoToIndicator, AttackMove;
        float GoToLineFxSpeed;
        static GameplayComponent gameplayCmp;
        MainCharacterManagerComponent mainCharacterManager;
        GameInputPreset currentInputPreset;
        CharacterComponent characterFollowed;
		/// <summary>
		/// Input of the followed character, refreshed by BindControls and UnbindControls; GoTo and
		/// SeekAndAttack do nothing while it is null, and OnUpdate dereferences it without a check.
		/// </summary>
		CharacterInputComponent characterInput;
		BlackBoardComponent blackboard;
        /// <summary>
        /// Per-slave presets, created in OnStart, emptied on each main character change and
        /// refilled by OnMainCharacterSlaveAdded; BindControls indexes it directly, so every
        /// current slave needs an entry by then.
        /// </summary>
        Dictionary<MainCharacterSlaveComponent, GameInputPreset> slaveInputPresets;
        TacticalModeComponent tacticalModeComponent;
        ControlModeManager controlModeManager;
        HudGamepadComponent hudGamepad;
        NavMeshComponent navMesh;
        AreaPermissionComponent areaPermission;
        /// <summary>
        /// Set by GoTo and SeekAndAttack, and cleared by Reset or by OnPlayerAction's arrival
        /// check; OnUpdate clears the picked target on click only while it is set.
        /// </summary>
        bool shouldStop;
        ITargetable target; //The target you moved toward.
        ITargetable targetPickedLastFrame; //ITargetable with cursor upon in the last frame.

        public bool automodeEnabled = false;
        /// <summary>
        /// Static, so shared by every instance, and set back to false in each OnStart; while it is
        /// true, OnScreenTouch leaves the dash alone.
        /// </summary>
        static bool autodashDisabled;
        static bool focusFireEnabled = true;

        protected override void OnCreate()
        {
            // The running level's gameplay component, shared by every instance.
            gameplayCmp = World.Root.GetComponent<GameplayComponent>(true);
            var controlTrajectoryCmp = GameObject.AddComponent<ControlTrajectoryComponent>();

            // Looked up, not added: the manager must already be on this object, since OnStart and
            // OnDestroy use it without a null check.
            mainCharacterManager = GameObject.GetComponent<MainCharacterManagerComponent>();
            tacticalModeComponent = GameObject.AddComponent<TacticalModeComponent>();
            controlModeManager = GameObject.AddComponent<ControlModeManager>();
            blackboard = GameObject.AddComponent<BlackBoardComponent>();
            blackboard.PersistentKeys = PersistentKeys.None;

            // The level's navigation mesh and area permissions come from the gameplay object;
            // OnUpdate later re-reads the mesh from the root on every update.
            navMesh = gameplayCmp.GameObject.GetComponent<NavMeshComponent>();
            areaPermission = gameplayCmp.GameObject.GetComponent<AreaPermissionComponent>();

            // The default preset reads movement from the left stick and look from the right stick.
            DefaultPreset.AddBinding("MCBothMoveX", new Gamepad.Binding(Gamepad.InputSource.LeftStickX));
            DefaultPreset.AddBinding("MCBothMoveY", new Gamepad.Binding(Gamepad.InputSource.LeftStickY));
            DefaultPreset.AddBinding("MCBothLookX", new Gamepad.Binding(Gamepad.InputSource.RightStickX));
            DefaultPreset.AddBinding("MCBothLookY", new Gamepad.Binding(Gamepad.InputSource.RightStickY));
            // SetupKeyboardBindings carries [Conditional("PC_DEV")], so this call is compiled only
            // in builds that define PC_DEV.
            SetupKeyboardBindings();
            SetupHudGamepadBindings();
            SetupGamepadBindings();
            // The main character is bound to TouchPreset (BindControls): it carries the character
            // input's own desktop actions and the click OnUpdate reads.
            CharacterInputComponent.AddDesktopBindings(TouchPreset);
            TouchPreset.AddBinding("MCControlledClick", Mouse.InputSource.LeftButton);


            // Move actions are bound with the 0.0f argument and look actions without it;
            // DisabledPreset below gives all four actions 0.0f.
            LookOnlyPreset.Bind("MCBothMoveX", "MCBothMoveX", 0.0f);
            LookOnlyPreset.Bind("MCBothMoveY", "MCBothMoveY", 0.0f);
            LookOnlyPreset.Bind("MCBothLookX", "MCBothLookX");
            LookOnlyPreset.Bind("MCBothLookY", "MCBothLookY");

            DisabledPreset.Bind("MCBothMoveX", "MCBothMoveX", 0.0f);
            DisabledPreset.Bind("MCBothMoveY", "MCBothMoveY", 0.0f);
            DisabledPreset.Bind("MCBothLookX", "MCBothLookX", 0.0f);
            DisabledPreset.Bind("MCBothLookY", "MCBothLookY", 0.0f);
        }

        public override void OnStart()
        {
            GoToKey = "MC_GOTO";
            GoToIndicator = "MC_GOTO_INDICATOR";
            AttackMove = "MC_ATTACK_MOVE";
            autodashDisabled = false;

            // The dictionary exists only from here, so slave events can be handled only after
            // OnStart.
            slaveInputPresets = new Dictionary<MainCharacterSlaveComponent, GameInputPreset>();

            mainCharacterManager.CharacterChangedEvent += OnMainCharacterChanged;
            mainCharacterManager.SlaveAddedEvent += OnMainCharacterSlaveAdded;
            mainCharacterManager.SlaveRemovedEvent += OnMainCharacterSlaveRemoved;

            // A character that is already followed is handled as if its change event had just
            // fired: controls are unbound, slave presets are rebuilt and controls are bound again.
            if (mainCharacterManager.CharacterFollowed != null)
            {
                OnMainCharacterChanged(this, new MainCharacterChangedEventArgs(mainCharacterManager.CharacterFollowed));
            }

            foreach (var slave in mainCharacterManager.Slaves)
            {
                OnMainCharacterSlaveAdded(this, new SlaveChangedEventArgs(slave));
            }

            controlModeManager.ControlChangeEvent += OnControlChangeEvent;
            tacticalModeComponent.TouchControlInTacticalMode += HandleTouchInTacticalMode;
            // The HUD gamepad is optional; without it, screen touches never reach OnScreenTouch,
            // and OnDestroy repeats the null check.
            hudGamepad = World.Root.GetComponent<HudGamepadComponent>(true);
            if (hudGamepad != null)
                hudGamepad.OnScreenTouch += OnScreenTouch;

            // Static events hold on to this instance until OnDestroy removes the handlers.
            MainCharacterManagerComponent.PlayerMovedStarted += OnPlayerMovedStarted;
            SkillComponent.AnySkillStartedGlobal += OnAnySkillStarted;
        }

        public override void OnUpdate()
        {
            //Update the navMesh in case it is changed by the LevelNavMeshComponent
            navMesh = GameObject.Root().GetComponent<NavMeshComponent>();

            // Nothing is read until a character is followed; by then BindControls must have set
            // characterInput.
            if (characterFollowed != null)
            {
                var mouse = characterInput;
                // When there is no click position, the default Vector3.Front is used as the ground
                // point.
                var navPoint = mouse.Get<Vector3>("MCControlledClick", Vector3.Front);

                //Move to target or go to a point on the ground
                if (mouse.IsPressed("MCControlledClick"))
                {
                    // With the Default control mode and no character followed by the manager, the
                    // press goes to the tactical touch handler; otherwise an order is given only
                    // when PressCount is exactly 1.
                    if (controlModeManager.CurrentControlMode == ControlModeManager.ControlMode.Default && mainCharacterManager.CharacterFollowed == null)
                        HandleTouchInTacticalMode();
                    else if (mouse.PressCount("MCControlledClick") == 1)
                    {
                        ITargetable newTarget = null;

                        // A character under the cursor wins over the ground point; the character
                        // walks to navPoint only when no character is picked.
                        var manualTarget = GetTargetCharacterFromCursor();
                        if (manualTarget != null)
                        {
                            ChangeTargetPickedByPlayer(characterFollowed, manualTarget);
                            newTarget = manualTarget;
                        }
                        if (newTarget == null)
                        {
                            GoTo(navPoint);
                        }
                    }
                }

                // While an order is pending, a click whose PressCount is from 1 to 6 clears the
                // picked target and resets the movement keys; a count of 0, or of 7 and more,
                // leaves them in place.
                if (shouldStop && mouse.PressCount("MCControlledClick") > 0 && mouse.PressCount("MCControlledClick") < 7)
                {
                    ChangeTargetPickedByPlayer(characterFollowed, null);
                    Reset();
                }

                // The pick is kept for AddMarkerForTargetPickedByPlayer and then cleared, so the
                // next update sees only its own pick.
                targetPickedLastFrame = characterInput.ObjectPickedByCursor;
                characterInput.ResetObjectPickedByCursor();
            }
        }

        /// <summary>
        /// The squared length of a screen movement (pixels squared).
        /// </summary>
        static float LengthSquared(Vector2 v)
        {
            // The squared length avoids a square root; callers compare it with a squared
            // threshold.
            return v.X * v.X + v.Y * v.Y;
        }

        private void HandleTouchInTacticalMode()
        {
            // Repeats OnUpdate's guard, because TacticalModeComponent's event also calls this
            // method directly.
            if(controlModeManager.CurrentControlMode == ControlModeManager.ControlMode.Default && mainCharacterManager.CharacterFollowed == null)
            {
                var keyboardActions = characterInput;
                var mouse = characterInput; // its screen point for the click (SetScreenPoint)
                // The gameplay object's camera turns the click's screen point into a world point,
                // with 40.0f as the second argument; every AoE skill test below uses that point.
                var wPos = gameplayCmp.GameObject.GetComponent<CameraComponent>().ScreenToWorldPoint(
                    mouse.Get<Vector2>("MCControlledClick", Vector2.Zero), 40.0f);

                // A tap counts only on the frame the button goes down and when its movement is
                // under 40 squared pixels, about 6.3 pixels: a movement of (5, 3) gives 34 and
                // counts, while (6, 3) gives 45 and does not.
                if (mouse.JustPressed("MCControlledClick") && LengthSquared(mouse.GetMovement("MCControlledClick")) < 40.0f)
                {

                    // With the N1 key held, the first usable skill is searched for instead of
                    // using the key-by-key mapping below.
                    if (keyboardActions.IsPressed("PC_ATTACK_N1_MAIN_CHARACTER"))
                    {
                        var skill = characterFollowed.GameObject.GetComponent<SkillComponent>();
                        // Common skill 0 is tried first; the skill banks are tried only when it
                        // cannot start at wPos.
                        if (skill.CanStartAoESkill(wPos, GetTargetCharacterFromCursor()))
                        {
                            // Use basic skills in priority
                            characterInput.UseCommonSkill(0);
                        }
                        else
                        {
                            // Tests every other skill
                            int nbSkills = 2;
                            // Skill slots 0 and 1 are tried in order, and the first that can start
                            // is pressed; the univ loop below runs whatever this loop found, so
                            // one skill from each bank can fire on the same tap.
                            for (int i = 0; i < nbSkills; ++i)
                            {
                                if (skill.CanStartAoESkill(SkillComponent.SkillBankType.Skill, i, wPos, GetTargetCharacterFromCursor()))
                                {
                                    characterInput.UseSkills(i);
                                    break;
                                }
                            }

                            // Tests univ skills
                            nbSkills = 8;
                            // Univ skill slots 0 to 7 are tried the same way, stopping at the
                            // first usable one.
                            for (int i = 0; i < nbSkills; ++i)
                            {
                                if (skill.CanStartAoESkill(SkillComponent.SkillBankType.UnivSkill, i, wPos, GetTargetCharacterFromCursor()))
                                {
                                    characterInput.UseUnivSkills(i);
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Each held action presses its own skill: N1 to N3 map to skills 0 to 2,
                        // shift to common skill 0, and the two slave actions to skills 3 and 4;
                        // several held keys press several skills.
                        HandleAoESkill("PC_ATTACK_N1_MAIN_CHARACTER", 0);
                        HandleAoESkill("PC_ATTACK_N2_MAIN_CHARACTER", 1);
                        HandleAoESkill("PC_ATTACK_N3_MAIN_CHARACTER", 2);
                        HandleAoESkill("PC_ATTACK_SHIFT_MAIN_CHARACTER", 0, true);
                        HandleAoESkill("PC_ATTACK_N1_SLAVE_CHARACTER_1", 3);
                        HandleAoESkill("PC_ATTACK_N1_SLAVE_CHARACTER_2", 4);
                    }
                }
            }
        }

        /// <summary>
        /// While the action's key is held, the main character's skill of that index is pressed
        /// (its common skill of that index for the shift variant).
        /// </summary>
        void HandleAoESkill(string actionName, int skillIndex, bool shift = false)
        {
            // An action that is not held does nothing, so callers can try every action on each
            // tap.
            if (!characterInput.IsPressed(actionName))
                return;
            if (shift)
                characterInput.UseCommonSkill(skillIndex);
            else
                characterInput.UseSkills(skillIndex);
        }

        public void AddGoToMarker(Vector3 pos)
        {
            // The marker is made from its template and added to the level at once.
            var asset = SpawnTemplate(GoToTargetMarkerTemplate,
                pos,
                Quaternion.Identity);

            var goTo = asset;
            // A missing or unfound template gives no marker and raises no error.
            if (goTo == null)
                return;

            // skip back goto fx
            if (MainCharacterDeathComponent.hudMode == MainCharacterDeathComponent.ModeHud.Map)
            {
                // In map HUD mode the marker is still created and added, just disabled (neither
                // updated nor drawn).
                goTo.Enabled = false;
            }

        }

        /// <summary>
        /// An object made from the template file under the level's root, placed there; null when
        /// the file is not found.
        /// </summary>
        GameObject SpawnTemplate(string template, Vector3 position, Quaternion rotation)
        {
            // A null template name skips the lookup, and an unfound file returns null.
            string file = template == null ? null : GameApplication.FindDataFile(template);
            if (file == null)
                return null;
            GameObject go;
            // The stream is closed once the template has been read and instantiated under the
            // root; position and rotation are set afterwards.
            using (var stream = System.IO.File.OpenRead(file))
                go = World.Instantiate(World.ReadTemplate(stream, file), World.Root);
            go.WorldPosition = position;
            go.WorldRotation = rotation;
            return go;
        }


        /// <summary>
        /// Clears the target field and, by default, MC_GOTO; MC_TARGET is left as it is, and
        /// MC_TARGET_CHANGED is raised either way.
        /// </summary>
        private void RemoveTarget(bool removeGoTo = true)
        {
			target = null;
			if(removeGoTo)
			{
				blackboard.SetNil("MC_GOTO");
			}
            blackboard.SetBool("MC_TARGET_CHANGED", true);
        }


        private void ResetMovementVariables()
        {
            shouldStop = false;
            //Reset key value from the blackboard
            if (blackboard != null)
			{
				// With a blackboard set in OnCreate, the range flag is lowered, MC_TARGET and then
				// MC_GOTO are emptied, and the target-changed flag is raised through RemoveTarget.
				blackboard.SetBool("MC_TARGET_IN_ATTACK_RANGE_CHANGED", false);
				blackboard.SetNil("MC_TARGET");

				RemoveTarget();
			}
        }

        /// <summary>
        /// Public entry to ResetMovementVariables, used by OnUpdate and OnStop.
        /// </summary>
        public void Reset()
        {
            ResetMovementVariables();
        }

        public override void OnStop()
        {
            navMesh = null;

            // Reset runs before SetControlMode, which sets the main character's preset: a level stopped
            // before its main character came or after it went (a match client's, whose champion comes
            // from the server and goes with it) has none to set.
            Reset();
            if (characterFollowed?.GameObject != null)
                SetControlMode(ControlModeManager.ControlMode.Touch);
        }

        protected override void OnDestroy()
        {
            // Every handler added in OnStart is removed here; the static PlayerMovedStarted and
            // AnySkillStartedGlobal handlers matter most, since a static event keeps a destroyed
            // component reachable and keeps calling it.
            mainCharacterManager.CharacterChangedEvent -= OnMainCharacterChanged;
            mainCharacterManager.SlaveAddedEvent -= OnMainCharacterSlaveAdded;
            mainCharacterManager.SlaveRemovedEvent -= OnMainCharacterSlaveRemoved;
            controlModeManager.ControlChangeEvent -= OnControlChangeEvent;
            tacticalModeComponent.TouchControlInTacticalMode -= HandleTouchInTacticalMode;
            if (hudGamepad != null)
                hudGamepad.OnScreenTouch -= OnScreenTouch;

            SkillComponent.AnySkillStartedGlobal -= OnAnySkillStarted;
            MainCharacterManagerComponent.PlayerMovedStarted -= OnPlayerMovedStarted;
        }

        void OnMainCharacterChanged(object sender, MainCharacterChangedEventArgs e)
        {
            // The old main character's inputs are unbound before the new one is followed (RebindControls unbinds the one followed).
            UnbindControls();
            characterFollowed = e.CharacterFollowed;
            // Presets are rebuilt for the slaves the manager lists now, before RebindControls
            // looks them up.
            slaveInputPresets.Clear();

            foreach (var slave in mainCharacterManager.Slaves)
            {
                //Add slaves from previous main character
                OnMainCharacterSlaveAdded(this, new SlaveChangedEventArgs(slave));
            }

            RebindControls();
        }

        void OnMainCharacterSlaveAdded(object sender, SlaveChangedEventArgs e)
        {
            // Each slave gets its own preset: the right stick moves it, its look actions are bound
            // to the actions of the same names, and keyboard moves are added below.
            GameInputPreset slavePreset = new GameInputPreset();
            slavePreset.AddBinding("MCBothMoveX", new Gamepad.Binding(Gamepad.InputSource.RightStickX));
            slavePreset.AddBinding("MCBothMoveY", new Gamepad.Binding(Gamepad.InputSource.RightStickY));
            slavePreset.Bind("MCBothLookX", "MCBothLookX");
            slavePreset.Bind("MCBothLookY", "MCBothLookY");

            //Bind keyboard incase it is a pc game
            slavePreset.Bind("MCBothMoveX", new CompoundInputOR(
                new CompoundInputOR(new KeyboardKeyInput(Keyboard.Key.Right), new KeyboardKeyInput(Keyboard.Key.D)),
                new CompoundInputOR(new CompoundInputAND(new KeyboardKeyInput(Keyboard.Key.Left), new CompoundInputNOT(new KeyboardKeyInput(Keyboard.Key.Right))),
                new CompoundInputAND(new KeyboardKeyInput(Keyboard.Key.A), new CompoundInputNOT(new KeyboardKeyInput(Keyboard.Key.D))))));
            // Like MoveX above (Right or D, Left only without Right, A only without D), MoveY is
            // Down or S, or Up only while Down is not held, or W only while S is not held.
            slavePreset.Bind("MCBothMoveY", new CompoundInputOR(
                new CompoundInputOR(new KeyboardKeyInput(Keyboard.Key.Down), new KeyboardKeyInput(Keyboard.Key.S)),
                new CompoundInputOR(new CompoundInputAND(new KeyboardKeyInput(Keyboard.Key.Up), new CompoundInputNOT(new KeyboardKeyInput(Keyboard.Key.Down))),
                new CompoundInputAND(new KeyboardKeyInput(Keyboard.Key.W), new CompoundInputNOT(new KeyboardKeyInput(Keyboard.Key.S))))));

            // Add throws ArgumentException if the slave already has a preset, so each slave may be
            // added only once between the Clear calls in OnMainCharacterChanged.
            slaveInputPresets.Add(e.Slave, slavePreset);

            //Check if can control the slave by default
            if (controlModeManager.CurrentControlMode != ControlModeManager.ControlMode.Touch)
            {
                // Outside Touch mode the slave gets its own preset at once; in Touch mode it
                // starts with DisabledPreset, and BindControls later gives it the stored one.
                e.Slave.GameObject.GetComponent<CharacterInputComponent>().Preset = slavePreset;
            }
            else
            {
                e.Slave.GameObject.GetComponent<CharacterInputComponent>().Preset = DisabledPreset;
            }

        }

        void OnMainCharacterSlaveRemoved(object sender, SlaveChangedEventArgs e)
        {
            var characterInput = e.Slave.GameObject.GetComponent<CharacterInputComponent>();
            // The check makes removing an unknown slave harmless.
            if (slaveInputPresets.ContainsKey(e.Slave))
            {
                slaveInputPresets.Remove(e.Slave);
            }

            // Only a slave controlled by a human player loses its input here; any other slave
            // keeps its preset.
            if (e.Slave.Character.IsControlledByHumanPlayer)
                characterInput.Preset = DisabledPreset;

            // When the removed slave is the manager's followed character and it has an input,
            // controls are rebound onto the cached followed character, which is then marked as
            // human controlled.
            if (mainCharacterManager.CharacterFollowed == e.Slave.Character)
            {
                if (mainCharacterManager.CharacterFollowed.GameObject.GetComponent<CharacterInputComponent>() != null)
                {
                    RebindControls();

                    characterFollowed.IsControlledByHumanPlayer = true;
                }
            }
        }

        void OnControlChangeEvent(object sender, ControlChangeEventArgs e)
        {
            // Forwards the mode from the ControlModeManager added in OnCreate.
            SetControlMode(e.ControlMode);
        }

        void OnScreenTouch(object sender, HudGamepadComponent.ScreenTouchEventArgs args)
        {
            // A release over a slave portrait that has something picked counts as being over a
            // friendly.
            bool isOverFriendly = !args.pressed && HudSlavesController.currentSlavePressed != null && HudSlavesController.currentSlavePressed.ObjectPickedByCursor != null;
            bool isOverAlly = false;
            bool isOverHeal = false;

            if (isOverFriendly && !args.pressed)
            {
                var friendMC = HudSlavesController.currentSlavePressed.ObjectPickedByCursor.GameObject.GetComponent<MainCharacterSlaveComponent>();

                CharacterComponent mcTeam, fTeam;
                // A picked object hostile to the followed character's faction turns the flag into
                // isOverAlly; otherwise a slave tagged "HEALER" turns it into isOverHeal. Reading
                // TeamTag needs a MainCharacterSlaveComponent on the picked object.
                if (characterFollowed.GameObject.TryGetComponent(out mcTeam)
                 && HudSlavesController.currentSlavePressed.ObjectPickedByCursor.GameObject.TryGetComponent(out fTeam)
                 && mcTeam.Faction != null && mcTeam.Faction.IsHostile(fTeam.GameObject))
                {
                    isOverFriendly = false;
                    isOverAlly = true;
                }
                else if (friendMC.TeamTag == "HEALER")
                {
                    isOverFriendly = false;
                    isOverHeal = true;
                }
            }

            var keyboardActions = characterInput;

            // The dash is reset unless PC_INTERACT_ZONE is held without PICK_AIM: with both held
            // or neither held it resets, and with only PC_INTERACT_ZONE held it does not.
            if (!keyboardActions.IsPressed("PC_INTERACT_ZONE") || keyboardActions.IsPressed("PICK_AIM"))
            {
                // The reset happens only in Touch mode while autodash is on, along the character's
                // current travel direction.
                if (!autodashDisabled && controlModeManager.CurrentControlMode == ControlModeManager.ControlMode.Touch)
                {
                    var characterMovement = characterInput.GameObject.GetComponent<CharacterMovementComponent>();
                    characterMovement.ResetDash(characterMovement.TravelDirection);
                }
            }

            if (controlModeManager.CurrentControlMode == ControlModeManager.ControlMode.Touch && tacticalModeComponent != null)
            {
                // Inside the tactical touch control mode, the hold is cancelled with true only for
                // a release over a portrait target; outside that mode, every touch cancels it
                // without the flag.
                if (tacticalModeComponent.inTouchControlMode && (isOverFriendly || isOverAlly || isOverHeal))
                {
                    tacticalModeComponent.CancelTacticalHold(true);
                }
                else if(!tacticalModeComponent.inTouchControlMode)
                {
                    tacticalModeComponent.CancelTacticalHold();
                }
            }
            else if (controlModeManager.CurrentControlMode == ControlModeManager.ControlMode.Touch
                || controlModeManager.CurrentControlMode == ControlModeManager.ControlMode.Touch)
            {
                if (isOverFriendly || isOverAlly || isOverHeal)
                {
                    tacticalModeComponent.CancelTacticalHold(true);
                }
                else
                {
                    tacticalModeComponent.CancelTacticalHold();
                }
            }
        }

        void OnPlayerMovedStarted(object sender, EventArgs e)
        {
            // Each call of NotifyPlayerMovedStarted, including GoTo's, ends the tactical hold in
            // Touch mode.
            if (controlModeManager.CurrentControlMode == ControlModeManager.ControlMode.Touch && tacticalModeComponent != null)
            {
                tacticalModeComponent.CancelTacticalHold();
            }
        }

        void OnAnySkillStarted(object sender, SkillComponent e)
        {
            //If the skill hold tacctical mode and is in point and click (or within the tactical mode in touch), set the tactical hold to false when starts an skill
            if (e.SkillHoldTactical && (controlModeManager.CurrentControlMode == ControlModeManager.ControlMode.Touch
                || controlModeManager.CurrentControlMode == ControlModeManager.ControlMode.Touch && tacticalModeComponent != null && tacticalModeComponent.inTouchControlMode))
            {
                tacticalModeComponent.CancelTacticalHold();
            }
        }

        public void BindControls()
        {
            // Uncontrollable characters are skipped entirely, and characterInput then keeps its
            // old value.
            if (characterFollowed != null && characterFollowed.CurrentControlState != CharacterComponent.ControlledState.Uncontrollable)
            {
                characterInput = characterFollowed.GameObject.GetComponent<CharacterInputComponent>();

                //Bind to current input preset
                if (characterInput != null)
                {
                    // The main character always takes TouchPreset here, whatever the control mode.
                    BindInputs(characterInput, TouchPreset);
                }

                //Bind to MC's current slaves
                foreach (var slave in mainCharacterManager.Slaves)
                {
                    var slaveCharInput = slave.GameObject.GetComponent<CharacterInputComponent>();
                    // Indexing throws KeyNotFoundException for a slave without a stored preset.
                    var slavePreset = slaveInputPresets[slave];

                    if (slaveCharInput != null)
                    {
                        BindInputs(slaveCharInput, slavePreset);
                    }
                }
            }
        }
        
        void BindInputs(CharacterInputComponent characterInput, GameInputPreset preset)
        {
            // The world's input manager binds the preset to every connected device it suits.
            characterInput.Preset = preset;
        }

        public void UnbindControls()
        {
            // Same guard as BindControls; slaves are disabled only together with a controllable
            // main character.
            if (characterFollowed != null && characterFollowed.CurrentControlState != CharacterComponent.ControlledState.Uncontrollable)
            {
                characterInput = characterFollowed.GameObject.GetComponent<CharacterInputComponent>();

                //Unbind to current input preset
                if (characterInput != null)
                {
                    UnbindInputs(characterInput);
                }

                //Unbind to MC's current slaves
                foreach (var slave in mainCharacterManager.Slaves)
                {
                    var slaveCharInput = slave.GameObject.GetComponent<CharacterInputComponent>();

                    if (slaveCharInput != null)
                    {
                        UnbindInputs(slaveCharInput);
                    }
                }
            }
        }
        
        void UnbindInputs(CharacterInputComponent characterInput)
        {
            characterInput.Preset = DisabledPreset;
        }
        
        void RebindControls()
        {
            // Unbinding first leaves every old input disabled before the new ones get presets.
            UnbindControls(); //Unbind old inputs
            BindControls(); //Bind new inputs
        }

        public void SetControlMode(ControlModeManager.ControlMode controlMode)
        {
            // characterFollowed and its GameObject must be set, which OnStop checks before
            // calling; the main character's input then takes DefaultPreset.
            var characterInputMainC = characterFollowed.GameObject.GetComponent<CharacterInputComponent>();
            characterInputMainC.Preset = DefaultPreset;
        }

        public void GoTo(Vector3 position)
        {
            // Without the followed input or a navigation mesh, the order is dropped.
            if (characterInput != null && navMesh != null)
            {
                //check that nav point is within the demarcation layer (or not, if permission is 0)
                if (gameplayCmp.levelData.GoToPointDemarcationLayer == GameplayComponent.DemarcationLayerType.Checked
                            && !areaPermission.IsAreaPermitted(position))
                {
                    //Return if the position isn't walkable
                    return;
                }

                // RemoveTarget empties MC_GOTO and raises the change flag; the writes below then
                // set MC_GOTO again, so the blackboard ends with a fresh goto and no target.
                RemoveTarget(); //Remove all targets

                //Keep value to the blackboard
                target = null;
                blackboard.SetNil("MC_TARGET");
                blackboard.SetBool("MC_TARGET_CHANGED", true);
                blackboard.SetBool("MC_TARGET_IN_ATTACK_RANGE_CHANGED", false);
                blackboard.Set<Vector3>("MC_GOTO", position);
                blackboard.SetBool("MC_GOTO_CHANGED", true);
                // The followed character walks there.
                characterFollowed.GoTo(position);
                // Marks the move as pending for OnUpdate and OnPlayerAction.
                shouldStop = true;
                MainCharacterManagerComponent.NotifyPlayerMovedStarted(this);

				//Add marker for GoTo
				AddGoToMarker(position);

                PauseMenuComponent.StartHintDisplayer(PauseMenuComponent.HintType.GO_TO_WHILE_ATTACKING);
            }
        }

        public void SeekAndAttack(ITargetable newTarget)
        {
            // A null target or a missing input drops the request; otherwise MC_GOTO is always
            // emptied.
            if (characterInput != null && newTarget != null)
            {
                blackboard.SetNil("MC_GOTO");
                // The flags are raised only for a different target, so asking again for the same
                // one leaves the pursuit keys alone; the target field is not changed here.
                if (blackboard.Get<ITargetable>("MC_TARGET", null) != newTarget)
                {
                    blackboard.Set("MC_TARGET", newTarget as Object);
                    blackboard.SetBool("MC_TARGET_CHANGED", true);
                    blackboard.SetBool("MC_TARGET_IN_ATTACK_RANGE_CHANGED", false);
					blackboard.SetBool("MC_PURSUIT_STRAFING", false);
                }

                shouldStop = true;

                PauseMenuComponent.StartHintDisplayer(PauseMenuComponent.HintType.AUTO_ATTACK_WHILE_MOVING);
            }
        }

        public void AddMarkerForTargetPickedByPlayer()
        {
            CharacterComponent character = null;

            // Picking the current target again re-runs ChangeTargetPickedByPlayer on it, which
            // spawns the disappear vfx and renews the death subscription.
            if (target != null && target.GameObject != null && targetPickedLastFrame != null && target.GameObject == targetPickedLastFrame.GameObject)
            {
                //Change target previously targeted
                ChangeTargetPickedByPlayer(targetPickedLastFrame, true);
            }
            else if (characterFollowed.CurrentControlState != CharacterComponent.ControlledState.Uncontrollable
                && targetPickedLastFrame != null && targetPickedLastFrame.GameObject != null && characterFollowed.GetPlayerTargetPriority(targetPickedLastFrame) >= 0.0f)
            {
                character = targetPickedLastFrame.GameObject.GetComponent<CharacterComponent>();
                float distance = 0.0f;
                // A character is measured from its Position and any other object from its
                // WorldPosition; for example, a range of 10 accepts a pick 8 away and refuses one
                // 12 away.
                if (character != null)
                    distance = (character.Position - characterFollowed.Position).Length;
                else
                    distance = (targetPickedLastFrame.GameObject.WorldPosition - characterFollowed.Position).Length;

				if (distance < TargetSelectionRange)
				{
                    RemoveTargetPickedByPlayer();
                    ChangeTargetPickedByPlayer(targetPickedLastFrame, false);
                }
            }

            // With no target left, MC_GOTO is emptied and the change flag is raised.
            if(target == null)
                RemoveTarget();
        }


        public void RemoveMarkerForTargetPickedByPlayer()
        {
            // Nothing is shown without a target, or when its object is gone.
            if (target != null)
            {
                var gameobject = target.GameObject;
                if (gameobject != null)
                {
                    // The vfx is placed at the target's position and orientation, and plays its
                    // disappear clip.
                    var vfxAsset = SpawnTemplate(VfxForTargetPickedByPlayer, gameobject.WorldPosition, gameobject.WorldRotation);
                    var endPulsating = vfxAsset;
                    // Made at once (no load to wait for)
                    if (endPulsating != null)
                        {
                            var animation = endPulsating.GetComponent<EmbeddedAnimatorComponent>();
                            animation.CurrentClipName = "FX_Target_disappear";
                            animation.TimeMS = 0;
                            // The vfx destroys itself when its clip ends.
                            animation.AnimatorFinishEvent += () => endPulsating.Destroy();

                        }
                }
            }
        }

        public void ChangeTargetPickedByPlayer(CharacterComponent character, ITargetable newTarget)
        {
            // Forwards to the private overload with selected set to false.
            ChangeTargetPickedByPlayer(newTarget, false);
        }

        void ChangeTargetPickedByPlayer(ITargetable newTarget, bool selected)
        {
            // The old target's disappear vfx is spawned and its death handler removed first, so
            // picking the same object again leaves a single handler.
            if (target != null)
            {
                RemoveMarkerForTargetPickedByPlayer();
                RemoveTargetPickedByPlayer();
            }

            // Only a GameObject target carrying a CharacterComponent and a HealthComponent
            // gets the death subscription. Any other ITargetable is stored without one.
            var objectpicked = newTarget as GameObject;

            if (objectpicked != null)
            {
                CharacterComponent character = objectpicked.GetComponent<CharacterComponent>();

                if (character != null)
                {
                    var damageReceiver = character.GameObject.GetComponent<HealthComponent>();
                    if (damageReceiver != null)
                    {
                        damageReceiver.DeathEvent += OnTargetPickedByPlayerDeathEvent;
                    }
                }
            }

            // Only the field and the change flag are written; MC_TARGET on the blackboard is not
            // set here.
            target = newTarget;
            blackboard.SetBool("MC_TARGET_CHANGED", true);

			// Don't handle adding marker target here since it will be show immediately since it's moving
        }

        public void RemoveTargetPickedByPlayer()
        {
            // Removes only the death handler; the target field stays set.
            if (target != null)
            {
                //Remove event unsubscribe to the character killed event
                GameObject gameObject = target.GameObject;
                if (gameObject != null)
                {
                    var damageReceiver = gameObject.GetComponent<HealthComponent>();
                    if(damageReceiver != null)
                        damageReceiver.DeathEvent -= OnTargetPickedByPlayerDeathEvent;
                }
            }
        }

        public void OnPlayerAction()
        {
            // With no character followed by the manager, the arrival check runs; otherwise focus
            // is requested for the root of the cached followed character.
            if (mainCharacterManager.CharacterFollowed == null)
            {
                if (characterInput != null)
                {
                    // Arrival means within 0.9 units: a character at (0.5, 0, 0.5) from
                    // GotoPosition is about 0.71 away, so the order ends, clearing shouldStop, the
                    // target and MC_GOTO.
                    if (characterInput.CurrentAction == "GoTo" && (characterFollowed.Position - characterInput.GotoPosition).Length < 0.9f)
                    {
                        shouldStop = false;
                        RemoveTarget();

                        characterInput.CurrentAction = "";
                    }

                    else if (characterInput.CurrentAction != "GoTo"
                        && (blackboard.Get<Vector3>("MC_GOTO", Vector3.Zero) - characterFollowed.Position).Length < 0.9f)
                    {
                        // For any other action, the blackboard's MC_GOTO is the goal; when it is
                        // nil the default Vector3.Zero is used, so a character within 0.9 of the
                        // origin also ends its order here.
                        shouldStop = false;
                        RemoveTarget();

                        characterInput.CurrentAction = "";
                    }
                }
            }
            else
            {
                GameObject.Root().GetComponent<MainCharacterManagerComponent>().RequestFocus(characterFollowed.GameObject.Root());
            }
        }

        /// <summary>
        /// The character under the cursor (the input's pick), null when the pick is no character.
        /// </summary>
        ITargetable GetTargetCharacterFromCursor()
        {
            // Used both to pick targets on click and as the target passed to every AoE skill test.
            ITargetable picked = characterInput.ObjectPickedByCursor;
            return picked != null && picked.GameObject != null && picked.GameObject.GetComponent<CharacterComponent>() != null ? picked : null;
        }

        void OnTargetPickedByPlayerDeathEvent(object sender, DamageReceivedEventArgs e)
        {
            // Shows the disappear vfx and unsubscribes; the target field and blackboard keys stay
            // until RemoveTarget or a new pick.
            RemoveMarkerForTargetPickedByPlayer();
            RemoveTargetPickedByPlayer();
        }

        [Conditional("PC_DEV")]
        void SetupKeyboardBindings()
        {
			// Global UI Controller bindings
			// The zoom binds go on the gameplay preset (DefaultPreset, the one the main
			// character's input takes), so they hold only while that preset is active.
			var uiPreset = DefaultPreset;
			{
				uiPreset.Bind("UI_ZOOM_OUT", new KeyboardKeyInput(Keyboard.Key.NumpadMinus));
				uiPreset.Bind("UI_ZOOM_OUT", new KeyboardKeyInput(Keyboard.Key.Minus));
				uiPreset.Bind("UI_ZOOM_OUT_PAD", new KeyboardKeyInput(Keyboard.Key.Numpad1));
				uiPreset.Bind("UI_ZOOM_OUT_PAD", new KeyboardKeyInput(Keyboard.Key.Number1));
				uiPreset.Bind("UI_ZOOM_RESET", new KeyboardKeyInput(Keyboard.Key.NumpadPeriod));
				uiPreset.Bind("UI_ZOOM_RESET", new KeyboardKeyInput(Keyboard.Key.Period));
				uiPreset.Bind("UI_ZOOM_RESET_PAD", new KeyboardKeyInput(Keyboard.Key.Numpad2));
				uiPreset.Bind("UI_ZOOM_RESET_PAD", new KeyboardKeyInput(Keyboard.Key.Number2));
				uiPreset.Bind("UI_ZOOM_IN", new KeyboardKeyInput(Keyboard.Key.NumpadPlus));
				uiPreset.Bind("UI_ZOOM_IN", new KeyboardKeyInput(Keyboard.Key.Plus));
				uiPreset.Bind("UI_ZOOM_IN_PAD", new KeyboardKeyInput(Keyboard.Key.Numpad3));
				uiPreset.Bind("UI_ZOOM_IN_PAD", new KeyboardKeyInput(Keyboard.Key.Number3));
				
				uiPreset.Bind("PC_WINDOW", "UI_ZOOM_OUT");
				uiPreset.Bind("PC_WINDOW", "UI_ZOOM_RESET");
				uiPreset.Bind("PC_WINDOW", "UI_ZOOM_IN");
				uiPreset.Bind("PC_WINDOW_PAD", "UI_ZOOM_OUT_PAD");
				uiPreset.Bind("PC_WINDOW_PAD", "UI_ZOOM_RESET_PAD");
				uiPreset.Bind("PC_WINDOW_PAD", "UI_ZOOM_IN_PAD");
			}
        }
        void SetupHudGamepadBindings()
        {
            // Touch and gamepad presets get only left-stick movement here; TouchPreset's other
            // actions come from CharacterInputComponent.AddDesktopBindings in OnCreate.
            TouchPreset.AddBinding("MCBothMoveX", new Gamepad.Binding(Gamepad.InputSource.LeftStickX));
            TouchPreset.AddBinding("MCBothMoveY", new Gamepad.Binding(Gamepad.InputSource.LeftStickY));
        }

        void SetupGamepadBindings()
        {
            GamepadPreset.AddBinding("MCBothMoveX", new Gamepad.Binding(Gamepad.InputSource.LeftStickX));
            GamepadPreset.AddBinding("MCBothMoveY", new Gamepad.Binding(Gamepad.InputSource.LeftStickY));
        }
    }

	/// <summary>
	/// The game's side of the HUD's slave portraits: the UI sets the input of the slave whose
	/// portrait is held, and the main character's controls read what it picks.
	/// </summary>
	public static class HudSlavesController
	{
		/// <summary>
		/// The input of the slave whose portrait is held, null when none.
		/// </summary>
		public static CharacterInputComponent currentSlavePressed;
	}
}
