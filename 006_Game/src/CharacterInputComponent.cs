using System;

using Ixtarex.Engine;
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
		public readonly InputAction Forward = new InputAction ("Forward", "InputAction", false, new ControlMapping(0, 0, ControlType.KeyboardHold, KeyCode.W), new ControlMapping(0, 0, ControlType.KeyboardHold, KeyCode.UpArrow));
		public readonly InputAction Back = new InputAction("Back", "InputAction", false, new ControlMapping(0, 0, ControlType.KeyboardHold, KeyCode.S), new ControlMapping(0, 0, ControlType.KeyboardHold, KeyCode.DownArrow));
		public readonly InputAction Right = new InputAction("Right", "InputAction", false, new ControlMapping(0, 0, ControlType.KeyboardHold, KeyCode.D), new ControlMapping(0, 0, ControlType.KeyboardHold, KeyCode.RightArrow));
		public readonly InputAction Left = new InputAction("Left", "InputAction", false, new ControlMapping(0, 0, ControlType.KeyboardHold, KeyCode.A), new ControlMapping(0, 0, ControlType.KeyboardHold, KeyCode.LeftArrow));
        /// <summary>
        /// The AI actions have no control mappings, so only values written from code drive them.
        /// AIMove combines them the same way Move combines the keyboard directions.
        /// </summary>
        public readonly InputAction AIForward = new InputAction("AIForward");
        public readonly InputAction AIBack = new InputAction("AIBack");
        public readonly InputAction AIRight = new InputAction("AIRight");
        public readonly InputAction AILeft = new InputAction("AILeft");
		/// <summary>
		/// Skill targeting follows mouse motion. Skill Target Up is bound to downward movement and
		/// Skill Target Down to upward movement, so keep the pairing in mind when changing either.
		/// </summary>
		public readonly InputAction SkillTargetRight = new InputAction("Skill Target Right", "InputAction", false, new ControlMapping(0,0,ControlType.MouseMovingRight, MouseAxis.Horizontal, false));
		public readonly InputAction SkillTargetLeft = new InputAction("Skill Target Left", "InputAction", false, new ControlMapping(0,0,ControlType.MouseMovingLeft, MouseAxis.Horizontal, false));
		public readonly InputAction SkillTargetUp = new InputAction("Skill Target Up", "InputAction", false, new ControlMapping(0,0,ControlType.MouseMovingDown, MouseAxis.Vertical, false));
		public readonly InputAction SkillTargetDown = new InputAction("Skill Target Down", "InputAction", false, new ControlMapping(0,0,ControlType.MouseMovingUp, MouseAxis.Vertical, false));
		/// <summary>
		/// Mouse0 also drives MOBA Auto Attack Minion Target, Cancel Skill and Lock Skill. Mouse1
		/// drives Skill Five, MOBA Auto Attack Tower Target, Cancel Skill and Lock Skill. A single
		/// click can set several actions at once.
		/// </summary>
		public readonly InputAction AutoAttack = new InputAction("Auto Attack", "Combat", false, new ControlMapping(0,0,ControlType.KeyboardPress, KeyCode.Mouse0));
		public readonly InputAction SkillOne = new InputAction("Skill One", "Combat", false, new ControlMapping(0,0,ControlType.KeyboardPress, KeyCode.Q));
		public readonly InputAction SkillTwo = new InputAction("Skill Two", "Combat", false, new ControlMapping(0,0,ControlType.KeyboardPress, KeyCode.E));
		public readonly InputAction SkillThree = new InputAction("Skill Three", "Combat", false, new ControlMapping(0,0,ControlType.KeyboardPress, KeyCode.R));
		public readonly InputAction SkillFour = new InputAction("Skill Four", "Combat", false, new ControlMapping(0,0,ControlType.KeyboardPress, KeyCode.F));
		public readonly InputAction SkillFive = new InputAction("Skill Five", "Combat", false, new ControlMapping(0,0,ControlType.KeyboardPress, KeyCode.Mouse1));
		public readonly InputAction MOBAAutoAttackMinionTarget = new InputAction("MOBA Auto Attack Minion Target", "Combat", false, new ControlMapping(0,0,ControlType.KeyboardPress, KeyCode.Mouse0));
		public readonly InputAction MOBAAutoAttackTowerTarget = new InputAction("MOBA Auto Attack Tower Target", "Combat", false, new ControlMapping(0,0,ControlType.KeyboardPress, KeyCode.Mouse1));
		/// <summary>
		/// Axis arguments go negative X, positive X, negative Y, positive Y, as Move shows with
		/// Left, Right, Back, Forward. For MoveSkill, Down is the negative and Up the positive
		/// vertical.
		/// </summary>
		public readonly InputActionDoubleAxis MoveSkill = new InputActionDoubleAxis("Move Skill", "Combat", SkillTargetLeft, SkillTargetRight, SkillTargetDown, SkillTargetUp);
		public readonly InputActionDoubleAxis Move = new InputActionDoubleAxis("Move", "Combat", Left, Right, Back, Forward);
        public readonly InputActionDoubleAxis AIMove = new InputActionDoubleAxis("AIMove", "Combat", AILeft, AIRight, AIBack, AIForward);
		/// <summary>
		/// Unlike Forward and the others, Moving uses press mappings and only WASD, so the arrow
		/// keys never set it.
		/// </summary>
		public readonly InputAction Moving = new InputAction("Moving", "Combat", false, new ControlMapping(0,0,ControlType.KeyboardPress, KeyCode.W), new ControlMapping(0,0,ControlType.KeyboardPress, KeyCode.D), new ControlMapping(0,0,ControlType.KeyboardPress, KeyCode.S), new ControlMapping(0,0,ControlType.KeyboardPress, KeyCode.A));
		public readonly InputAction MovingSkill = new InputAction("Moving Skill", "Combat");
		public readonly InputAction InCancelZone = new InputAction("In Cancel Zone", "Combat");
		public readonly InputAction CancelSkill = new InputAction("Cancel Skill", "Combat", false, new ControlMapping(0,0,ControlType.KeyboardPress, KeyCode.Mouse1), new ControlMapping(0,0,ControlType.KeyboardPress, KeyCode.Mouse0));
		public readonly InputAction InLockZone = new InputAction("In Lock Zone", "Combat");
		public readonly InputAction LockSkill = new InputAction("Lock Skill", "Combat", false, new ControlMapping(0,0,ControlType.KeyboardPress, KeyCode.Mouse1), new ControlMapping(0,0,ControlType.KeyboardPress, KeyCode.Mouse0));
		public readonly InputAction SwitchCharacterSequence = new InputAction("Switch Character Sequence", "Combat", false, new ControlMapping(0, 0, ControlType.KeyboardPress, KeyCode.Tab));
		public readonly InputAction SwitchCharacter1 = new InputAction("Switch Character 1", "Combat", false, new ControlMapping(0, 0, ControlType.KeyboardPress, KeyCode.Alpha1));
		public readonly InputAction SwitchCharacter2 = new InputAction("Switch Character 2", "Combat", false, new ControlMapping(0, 0, ControlType.KeyboardPress, KeyCode.Alpha2));
		public readonly InputAction SwitchCharacter3 = new InputAction("Switch Character 3", "Combat", false, new ControlMapping(0, 0, ControlType.KeyboardPress, KeyCode.Alpha3));
		public readonly InputAction SwitchCharacter4 = new InputAction("Switch Character 4", "Combat", false, new ControlMapping(0, 0, ControlType.KeyboardPress, KeyCode.Alpha4));
		public readonly InputAction CheatKill = new InputAction("Cheat Kill", "Cheats", false, new ControlMapping(0, 0, ControlType.KeyboardPress, KeyCode.K));
		public readonly InputAction CheatTakeDamage = new InputAction("Cheat Take Damage", "Cheats", false, new ControlMapping(0, 0, ControlType.KeyboardPress, KeyCode.I));
		public readonly InputAction CheatAddBuff = new InputAction("Cheat Add Buff", "Cheats", false, new ControlMapping(0, 0, ControlType.KeyboardPress, KeyCode.L));
		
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
					character.Abilities.Commit(); 
				}
			}

			base.Commit ();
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
			inputStacks.SetManager.ApplyInput ("Forward", ForwardSet, Forward);
			inputStacks.SetManager.ApplyInput ("Turn", TurnSet, Turn, true);
			inputStacks.SetManager.ApplyInput ("Attack1", Attack1Set, Attack1);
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
					inputs.AutoAttack.AndValue(value);
				}
			}

			public bool SkillOne
			{
				set
				{
					inputs.SkillOne.AndValue(value);
				}
			}
			public bool SkillTwo
			{
				set
				{
					inputs.SkillTwo.AndValue(value);
				}
			}
			public bool SkillThree
			{
				set
				{
					inputs.SkillThree.AndValue(value);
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
					positive.ClearValue();
					negative.AndValue(-value);
				}
				else
				{
					negative.ClearValue();
					positive.AndValue(value);
				}
			}
            #endregion
        }
			
	}

}
