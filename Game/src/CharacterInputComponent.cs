using System;

using Ixtarex.Engine;
using Ixtarex.Engine.Input;
using Ixtarex.Aspects;

namespace Game
{
	/// <summary>
	/// Exposes character related input actions.
	/// Contains character input actions for the desktop version as default.
	/// </summary>
	[Component("Character/Character Input")]
	public class CharacterInputComponent : GameInputComponent, IFastAccess
	{
		/// <summary>
		/// Each direction accepts WASD or the matching arrow key as a hold, so either key keeps the
		/// action active while it is down.
		/// </summary>
		public readonly InputAction Forward;
		public readonly InputAction Back;
		public readonly InputAction Right;
		public readonly InputAction Left;
        /// <summary>
        /// The AI actions have no control mappings, so only values written from code drive them.
        /// AIMove combines them the same way Move combines the keyboard directions.
        /// </summary>
        public readonly InputAction AIForward;
        public readonly InputAction AIBack;
        public readonly InputAction AIRight;
        public readonly InputAction AILeft;
		/// <summary>
		/// Skill targeting follows mouse motion. Skill Target Up is bound to downward movement and
		/// Skill Target Down to upward movement, so keep the pairing in mind when changing either.
		/// </summary>
		public readonly InputAction SkillTargetRight;
		public readonly InputAction SkillTargetLeft;
		public readonly InputAction SkillTargetUp;
		public readonly InputAction SkillTargetDown;
		/// <summary>
		/// Mouse0 also drives MOBA Auto Attack Minion Target, Cancel Skill and Lock Skill. Mouse1
		/// drives Skill Five, MOBA Auto Attack Tower Target, Cancel Skill and Lock Skill. A single
		/// click can set several actions at once.
		/// </summary>
		public readonly InputAction AutoAttack;
		public readonly InputAction SkillOne;
		public readonly InputAction SkillTwo;
		public readonly InputAction SkillThree;
		public readonly InputAction SkillFour;
		public readonly InputAction SkillFive;
		public readonly InputAction MOBAAutoAttackMinionTarget;
		public readonly InputAction MOBAAutoAttackTowerTarget;
		/// <summary>
		/// Axis arguments go negative X, positive X, negative Y, positive Y, as Move shows with
		/// Left, Right, Back, Forward. For MoveSkill, Down is the negative and Up the positive
		/// vertical.
		/// </summary>
		public readonly InputActionDoubleAxis MoveSkill;
		public readonly InputActionDoubleAxis Move;
        public readonly InputActionDoubleAxis AIMove;

		Vector3 activeDeviceLastAxis;

		/// <summary>
		/// The last non-zero skill aim axis of the active device, on the ground plane (X, 0, Y).
		/// </summary>
		public Vector3 ActiveDeviceLastAxis
		{
			get
			{
				Vector2 axis = MoveSkill.Value;
				if (axis.Length > float.Epsilon)
					activeDeviceLastAxis = new Vector3(axis.X, 0f, axis.Y);
				return activeDeviceLastAxis;
			}
		}

		/// <summary>
		/// Set by the skill targeting: the aimed target can take the current skill.
		/// </summary>
		public bool CurrentTargetIsValid { get; set; }

		/// <summary>
		/// The character of these inputs is using one of its skills.
		/// </summary>
		public bool IsUsingSkill { get { return character != null && character.SkillManager != null && character.SkillManager.SkillsInProgress; } }
		/// <summary>
		/// Unlike Forward and the others, Moving uses press mappings and only WASD, so the arrow
		/// keys never set it.
		/// </summary>
		public readonly InputAction Moving;
		public readonly InputAction MovingSkill;
		public readonly InputAction InCancelZone;
		public readonly InputAction CancelSkill;
		public readonly InputAction InLockZone;
		public readonly InputAction LockSkill;
		public readonly InputAction SwitchCharacterSequence;
		public readonly InputAction SwitchCharacter1;
		public readonly InputAction SwitchCharacter2;
		public readonly InputAction SwitchCharacter3;
		public readonly InputAction SwitchCharacter4;
		public readonly InputAction CheatKill;
		public readonly InputAction CheatTakeDamage;
		public readonly InputAction CheatAddBuff;
		

		/// <summary>
		/// The actions come from the component's own input, by name; the composite axes combine them.
		/// </summary>
		public CharacterInputComponent()
		{
			Forward = GetAction("Forward");
			Back = GetAction("Back");
			Right = GetAction("Right");
			Left = GetAction("Left");
			AIForward = GetAction("AIForward");
			AIBack = GetAction("AIBack");
			AIRight = GetAction("AIRight");
			AILeft = GetAction("AILeft");
			SkillTargetRight = GetAction("Skill Target Right");
			SkillTargetLeft = GetAction("Skill Target Left");
			SkillTargetUp = GetAction("Skill Target Up");
			SkillTargetDown = GetAction("Skill Target Down");
			AutoAttack = GetAction("Auto Attack");
			SkillOne = GetAction("Skill One");
			SkillTwo = GetAction("Skill Two");
			SkillThree = GetAction("Skill Three");
			SkillFour = GetAction("Skill Four");
			SkillFive = GetAction("Skill Five");
			MOBAAutoAttackMinionTarget = GetAction("MOBA Auto Attack Minion Target");
			MOBAAutoAttackTowerTarget = GetAction("MOBA Auto Attack Tower Target");
			MoveSkill = new InputActionDoubleAxis(SkillTargetLeft, SkillTargetRight, SkillTargetDown, SkillTargetUp);
			Move = new InputActionDoubleAxis(Left, Right, Back, Forward);
			AIMove = new InputActionDoubleAxis(AILeft, AIRight, AIBack, AIForward);
			Moving = GetAction("Moving");
			MovingSkill = GetAction("Moving Skill");
			InCancelZone = GetAction("In Cancel Zone");
			CancelSkill = GetAction("Cancel Skill");
			InLockZone = GetAction("In Lock Zone");
			LockSkill = GetAction("Lock Skill");
			SwitchCharacterSequence = GetAction("Switch Character Sequence");
			SwitchCharacter1 = GetAction("Switch Character 1");
			SwitchCharacter2 = GetAction("Switch Character 2");
			SwitchCharacter3 = GetAction("Switch Character 3");
			SwitchCharacter4 = GetAction("Switch Character 4");
			CheatKill = GetAction("Cheat Kill");
			CheatTakeDamage = GetAction("Cheat Take Damage");
			CheatAddBuff = GetAction("Cheat Add Buff");
		}

		/// <summary>
		/// The desktop bindings of the actions: WASD or the arrows to move, the mouse to aim skills,
		/// the buttons and keys for attacks, skills, character switches and cheats.
		/// </summary>
		public static void AddDesktopBindings(GameInputPreset preset)
		{
			preset.AddBinding("Forward", Keyboard.Key.W, Keyboard.Key.Up);
			preset.AddBinding("Back", Keyboard.Key.S, Keyboard.Key.Down);
			preset.AddBinding("Right", Keyboard.Key.D, Keyboard.Key.Right);
			preset.AddBinding("Left", Keyboard.Key.A, Keyboard.Key.Left);
			preset.AddBinding("Skill Target Right", Mouse.InputSource.PositiveX);
			preset.AddBinding("Skill Target Left", Mouse.InputSource.NegativeX);
			preset.AddBinding("Skill Target Up", Mouse.InputSource.NegativeY);
			preset.AddBinding("Skill Target Down", Mouse.InputSource.PositiveY);
			preset.AddBinding("Auto Attack", Mouse.InputSource.LeftButton);
			preset.AddBinding("Skill One", Keyboard.Key.Q);
			preset.AddBinding("Skill Two", Keyboard.Key.E);
			preset.AddBinding("Skill Three", Keyboard.Key.R);
			preset.AddBinding("Skill Four", Keyboard.Key.F);
			preset.AddBinding("Skill Five", Mouse.InputSource.RightButton);
			preset.AddBinding("MOBA Auto Attack Minion Target", Mouse.InputSource.LeftButton);
			preset.AddBinding("MOBA Auto Attack Tower Target", Mouse.InputSource.RightButton);
			preset.AddBinding("Moving", Keyboard.Key.W, Keyboard.Key.D, Keyboard.Key.S, Keyboard.Key.A);
			preset.AddBinding("Cancel Skill", Mouse.InputSource.RightButton, Mouse.InputSource.LeftButton);
			preset.AddBinding("Lock Skill", Mouse.InputSource.RightButton, Mouse.InputSource.LeftButton);
			preset.AddBinding("Switch Character Sequence", Keyboard.Key.Tab);
			preset.AddBinding("Switch Character 1", Keyboard.Key.Number1);
			preset.AddBinding("Switch Character 2", Keyboard.Key.Number2);
			preset.AddBinding("Switch Character 3", Keyboard.Key.Number3);
			preset.AddBinding("Switch Character 4", Keyboard.Key.Number4);
			preset.AddBinding("Cheat Kill", Keyboard.Key.K);
			preset.AddBinding("Cheat Take Damage", Keyboard.Key.I);
			preset.AddBinding("Cheat Add Buff", Keyboard.Key.L);
		}

		GameInputPreset preset;

		/// <summary>
		/// The preset whose bindings feed the character's actions: setting it unbinds the old one
		/// and binds the new one to the connected devices it suits (the world's input manager).
		/// </summary>
		[Ixtarex.Templates.TemplateIgnore(true)]
		public GameInputPreset Preset
		{
			get { return preset; }
			set
			{
				preset = value;
				GameInputManagerComponent inputManager = World != null ? World.Root.GetComponent<GameInputManagerComponent>(true) : null;
				if (inputManager == null)
					return;
				inputManager.UnbindGameInput(this);
				if (preset != null)
					inputManager.BindGameInput(this, preset);
			}
		}

		/// <summary>
		/// The targetable object under the cursor this frame (set by the picking), null when none.
		/// </summary>
		[Ixtarex.Templates.TemplateIgnore(true)]
		public ITargetable ObjectPickedByCursor { get; set; }

		public void ResetObjectPickedByCursor()
		{
			ObjectPickedByCursor = null;
		}

		/// <summary>
		/// The action the controls run ("GoTo" while walking to GotoPosition), empty when none.
		/// </summary>
		[Ixtarex.Templates.TemplateIgnore(true)]
		public string CurrentAction { get; set; }

		[Ixtarex.Templates.TemplateIgnore(true)]
		public Vector3 GotoPosition { get; set; }

		/// <summary>
		/// Frames each asked action has been held (0 once released), counted at each commit.
		/// </summary>
		private readonly System.Collections.Generic.Dictionary<InputAction, int> pressCounts = new System.Collections.Generic.Dictionary<InputAction, int>();

		/// <summary>
		/// Whether the action of that name (bound by the preset) is held.
		/// </summary>
		public bool IsPressed(string actionName)
		{
			return GetAction(actionName).IsPressed;
		}

		/// <summary>
		/// Whether the action of that name was pressed in this frame.
		/// </summary>
		public bool JustPressed(string actionName)
		{
			return GetAction(actionName).WasPressed;
		}

		/// <summary>
		/// How many frames the action has been held: 1 on the frame it is pressed, 0 once released.
		/// </summary>
		public int PressCount(string actionName)
		{
			InputAction action = GetAction(actionName);
			int count;
			if (!pressCounts.TryGetValue(action, out count))
			{
				count = action.IsPressed ? 1 : 0;
				pressCounts[action] = count;
			}
			return count;
		}

		/// <summary>
		/// The action's value of that type while it is held (its target point, analog value or
		/// state), else the default given.
		/// </summary>
		public T Get<T>(string actionName, T defaultValue)
		{
			InputAction action = GetAction(actionName);
			if (!action.IsPressed)
				return defaultValue;
			object value = null;
			if (typeof(T) == typeof(Vector3))
				value = GroundPointUnder(actionName, action);
			else if (typeof(T) == typeof(float))
				value = action.Value.Value;
			else if (typeof(T) == typeof(bool))
				value = action.IsPressed;
			else if (typeof(T) == typeof(Vector2))
			{
				Vector2 point;
				if (screenPoints.TryGetValue(actionName, out point))
					value = point;
				else if (InputManager.Mouse != null)
					value = InputManager.Mouse.Position;
			}
			return value is T ? (T)value : defaultValue;
		}

		/// <summary>
		/// Where the world's main camera's ray through the action's screen point (from its near to
		/// its far depth) meets the level's nav mesh; the action's own target when there is no
		/// camera or nav mesh, or the ray meets none.
		/// </summary>
		Vector3 GroundPointUnder(string actionName, InputAction action)
		{
			CameraComponent camera = World.MainCamera;
			NavMeshComponent navMesh = GameObject.Root().GetComponent<NavMeshComponent>();
			Vector3 hit;
			if (camera == null || navMesh == null)
				return action.Target;
			Vector2 screen = Get(actionName, Vector2.Zero);
			if (!NavMeshComponent.Raycast(camera.ScreenToWorldPoint(screen, camera.Near), camera.ScreenToWorldPoint(screen, camera.Far), out hit, navMesh))
				return action.Target;
			return hit;
		}

		/// <summary>
		/// The last screen point (pixels) given for each action, and the one it had when pressed.
		/// </summary>
		private readonly System.Collections.Generic.Dictionary<string, Vector2> screenPoints = new System.Collections.Generic.Dictionary<string, Vector2>();
		private readonly System.Collections.Generic.Dictionary<string, Vector2> pressScreenPoints = new System.Collections.Generic.Dictionary<string, Vector2>();

		/// <summary>
		/// Keeps the screen point (pixels) of the pointer that drives the action of that name (the
		/// click or touch point), for Get&lt;Vector2&gt; and GetMovement. While the action is not
		/// held, the point is also taken as its press point.
		/// </summary>
		public void SetScreenPoint(string actionName, Vector2 point)
		{
			screenPoints[actionName] = point;
			if (!GetAction(actionName).IsPressed)
				pressScreenPoints[actionName] = point;
		}

		/// <summary>
		/// How far (pixels) the action's screen point has moved since it was pressed; zero when
		/// no point was given.
		/// </summary>
		public Vector2 GetMovement(string actionName)
		{
			Vector2 point, pressPoint;
			if (!screenPoints.TryGetValue(actionName, out point) || !pressScreenPoints.TryGetValue(actionName, out pressPoint))
				return Vector2.Zero;
			return new Vector2(point.X - pressPoint.X, point.Y - pressPoint.Y);
		}

		/// <summary>
		/// Presses the character's common skill of that index (0: its auto attack) for this frame.
		/// </summary>
		public void UseCommonSkill(int index)
		{
			new[] { AutoAttack }[index].SetValue(true);
		}

		/// <summary>
		/// Presses the character's skill of that index (0 to 4: Skill One to Skill Five) for this frame.
		/// </summary>
		public void UseSkills(int index)
		{
			new[] { SkillOne, SkillTwo, SkillThree, SkillFour, SkillFive }[index].SetValue(true);
		}

		/// <summary>
		/// Starts the character's skill at that HUD position (the index of SkillHudPositionId) as
		/// a player selection, through its skill manager.
		/// </summary>
		public void UseUnivSkills(int index)
		{
			character.SkillManager.RequestSkillStart(index);
		}

        public bool IsBound { set { isBound = value; } }
        public bool CanResetSkills { set { canResetSkills = value; } }

		private bool isBound;
		private bool canResetSkills;

		private CharacterComponent character;
		private TacticalModeComponent tacticalModeComponent;

		//preInputEvent 
		public event EventHandler PreCommitInputEvent;

		// this is used when set to only commit inputs per physics update
		private CharacterInputWriter writer = null;
		private bool commitOnUpdate = false;

		/// <summary>
		/// Commit order is fixed to the CharacterController slot, so this component's inputs are
		/// committed at a set point relative to other input components.
		/// </summary>
		public override void OnPostStart()
		{
			base.OnPostStart();

			character = GameObject.GetComponent<CharacterComponent>();
			tacticalModeComponent = GameObject.GetComponent<TacticalModeComponent>();

			// setup fixed order controls
			InputCommitOrder = (int)CharacterInputCommitOrder.CharacterController;

		}

		public override void OnUpdate()
		{
			base.OnUpdate ();
		}

		public override void Commit ()
		{
			// Pre-commit handlers and ability commits run only while bound. base.Commit runs
			// either way and after them, so handlers can still write inputs into this commit.
			if (isBound)
			{
				if (PreCommitInputEvent != null)
				{
					PreCommitInputEvent(this, EventArgs.Empty);
				}

				// physics update timing is committed first then the frame update. 
				if (Writer != null && HasWriter && commitOnUpdate)
				{	
					// write the ability inputs, each component will update their player input component
					character.SkillManager.Commit(); 
				}
			}

			base.Commit ();
			// The composite axes read the actions just committed.
			MoveSkill.Commit();
			Move.Commit();
			AIMove.Commit();

			foreach (InputAction action in new System.Collections.Generic.List<InputAction>(pressCounts.Keys))
				pressCounts[action] = action.IsPressed ? pressCounts[action] + 1 : 0;
		}

		// interface to register the character input writer with the GameInputComponent
		public CharacterInputWriter Writer
		{
			// Reading Writer creates and registers the writer on first access, including the read
			// in Commit. Use HasWriter to test without creating one.
			get
			{
				if (writer == null)
				{
					writer = new CharacterInputWriter (this);
					AddInputWriter (writer);
				}
				return writer;
			}
		}

		public bool HasWriter { get { return writer != null; } }

		/// <summary>
		/// Every declared action must be listed here, composite axes included, or it keeps its last
		/// value across a reset.
		/// </summary>
		public void ResetInputs(bool resetPlayerInputs = false)
		{
			Reset(Forward, resetPlayerInputs);
			Reset(Back, resetPlayerInputs);
			Reset(Right, resetPlayerInputs);
			Reset(Left, resetPlayerInputs);
			Reset(SkillTargetRight, resetPlayerInputs);
			Reset(SkillTargetLeft, resetPlayerInputs);
			Reset(SkillTargetUp, resetPlayerInputs);
			Reset(SkillTargetDown, resetPlayerInputs);
			Reset(AutoAttack, resetPlayerInputs);
			Reset(SkillOne, resetPlayerInputs);
			Reset(SkillTwo, resetPlayerInputs);
			Reset(SkillThree, resetPlayerInputs);
			Reset(SkillFour, resetPlayerInputs);
			Reset(SkillFive, resetPlayerInputs);
			Reset(MOBAAutoAttackMinionTarget, resetPlayerInputs);
			Reset(MOBAAutoAttackTowerTarget, resetPlayerInputs);
			Reset(Moving, resetPlayerInputs);
			Reset(MovingSkill, resetPlayerInputs);
			Reset(InCancelZone, resetPlayerInputs);
			Reset(CancelSkill, resetPlayerInputs);
			Reset(InLockZone, resetPlayerInputs);
			Reset(LockSkill, resetPlayerInputs);
			Reset(SwitchCharacterSequence, resetPlayerInputs);
			Reset(SwitchCharacter1, resetPlayerInputs);
			Reset(SwitchCharacter2, resetPlayerInputs);
			Reset(SwitchCharacter3, resetPlayerInputs);
			Reset(SwitchCharacter4, resetPlayerInputs);
			Reset(CheatKill, resetPlayerInputs);
			Reset(CheatTakeDamage, resetPlayerInputs);
			Reset(CheatAddBuff, resetPlayerInputs);
			Reset(MoveSkill, resetPlayerInputs);
			Reset(Move, resetPlayerInputs);
            Reset(AIBack, resetPlayerInputs);
            Reset(AIForward, resetPlayerInputs);
            Reset(AILeft, resetPlayerInputs);
            Reset(AIRight, resetPlayerInputs);
            Reset(AIMove, resetPlayerInputs);
		}

		/// <summary>
		/// Clears the action's value. The engine keeps one value an action, fed by every source, so
		/// player and AI inputs are cleared alike.
		/// </summary>
		private void Reset(InputAction action, bool resetPlayerInputs)
		{
			action.Reset();
		}

		private void Reset(InputActionDoubleAxis axis, bool resetPlayerInputs)
		{
			axis.Reset();
		}

		/// <summary>
		/// Clears only the four keyboard directions. AI, skill target and composite Move values
		/// stay as they are.
		/// </summary>
		public void ResetMovementInputs(bool resetPlayerInputs = false)
		{
			Reset(Forward, resetPlayerInputs);
			Reset(Back, resetPlayerInputs);
			Reset(Right, resetPlayerInputs);
			Reset(Left, resetPlayerInputs);
		}

		/// <summary>
		/// The parameter names hide the Forward field, so inside this method Forward is the float
		/// argument, not the action.
		/// </summary>
		public void ApplyInputs(bool ForwardSet, float Forward, bool TurnSet, float Turn, bool Attack1Set, bool Attack1)
		{
			if (ForwardSet)
				Writer.Forward = Forward;
			if (TurnSet)
				Writer.Turn = Turn;
			if (Attack1Set)
				Writer.AutoAttack = Attack1;
		}

		#region Fast Access
		[Ixtarex.Aspects.FastAccessMethodAttribute()]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			switch(token)
			{
			}
		}
		#endregion

        /// <summary>
        /// Turns signed values from code into values on pairs of opposite actions of the owning
        /// component.
        /// </summary>
        public class CharacterInputWriter
        {
            #region variables

            private CharacterInputComponent inputs;

            #endregion

            public CharacterInputWriter(CharacterInputComponent inputs)
            {
                this.inputs = inputs;
            }

            #region setters

            public float Forward
            {
                set
                {
                    SetAxis(inputs.Back, inputs.Forward, value);
                }
            }
            public float Turn
            {
                set
                {
                    SetAxis(inputs.Left, inputs.Right, value);
                }
            }
			public float SkillHorizontalMove
			{
				set
				{
					SetAxis(inputs.SkillTargetLeft, inputs.SkillTargetRight, value);
				}
			}
			public float SkillVerticalMove
			{
				set
				{
					// Negative values drive Skill Target Up and positive values drive Skill Target
					// Down.
					SetAxis(inputs.SkillTargetUp, inputs.SkillTargetDown, value);
				}
			}
			public bool AutoAttack
			{
				set
				{
					inputs.AutoAttack.SetValue(value);
				}
			}

			public bool SkillOne
			{
				set
				{
					inputs.SkillOne.SetValue(value);
				}
			}
			public bool SkillTwo
			{
				set
				{
					inputs.SkillTwo.SetValue(value);
				}
			}
			public bool SkillThree
			{
				set
				{
					inputs.SkillThree.SetValue(value);
				}
			}

			/// <summary>
			/// Only one side holds a value after a call: the opposite side is cleared and the
			/// magnitude goes to the other. Zero counts as positive, so it clears the negative side
			/// and writes 0 to the positive. Example: -0.7 clears positive and writes 0.7 to
			/// negative.
			/// </summary>
			private void SetAxis(InputAction negative, InputAction positive, float value)
			{
				if (value < 0)
				{
					positive.SetValue(0f);
					negative.SetValue(-value);
				}
				else
				{
					negative.SetValue(0f);
					positive.SetValue(value);
				}
			}
            #endregion
        }
			
	}

}
