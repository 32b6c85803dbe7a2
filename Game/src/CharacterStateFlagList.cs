using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Collections;
using Ixtarex.Engine;
using Game.Character;
using Newtonsoft.Json.Linq;

namespace Game
{
	/// <summary>
	/// The internal class for the CharacterStateFlagList effect
	/// This effect will maintain "switch types" of statuses.
	/// Only one of each type can be active at a given time (CharacterState)
	/// Such as: AutoAttack and UsingSkill which cannot be active at the same time
	/// </summary>
	class CharacterStateFlagList : ICharacterStateEffect
	{
		// Possible States are the states we can vend
		private List<CharacterState> possibleStates;
		// Active States are all the states we can currently see
		private List<CharacterState> activeStates;

		#region Events
		/// <summary>
		/// Starts as an empty delegate, so raising the event needs no null check.
		/// </summary>
		public event EventHandler<CharacterState> StateFlagChanged = delegate { };
		#endregion

		/// <summary>
		/// Most of the character state management actions have been done at CSM
		/// Now the CSM just call CharacterStateFlagList constructor to vend all the state objects from
		/// the overall state list "possibleStates"
		/// </summary>
		/// <param name="possibleStates"></param>
		public CharacterStateFlagList(List<CharacterState> possibleStates)
		{
			this.possibleStates = possibleStates;
			// Starts empty. Exists is false on an empty list, so all four Can* flags come out true
			// until some active state forbids one.
			activeStates = new List<CharacterState>();
			UpdateStateEffect();
		}

		/// <summary>
		/// Called every frame when the update state is Active and the CSM has this effect
		/// </summary>
		/// <param name="dt"></param>
		public void Update(Time dt)
		{
			// The flags are recomputed last, so they reflect the list after this frame's finished
			// states have been handled.
			UpdateNextStates();
			UpdateFinishedStates();
			UpdateStateEffect();
		}

		/// <summary>
		/// Whether one of these states is active on the character now (states are named as the
		/// CharacterStates value they stand for).
		/// </summary>
		public bool HasAnyFlag(params CharacterStates[] states)
		{
			return activeStates.Any(active => states.Any(state => active.Name == state.ToString()));
		}

		private void UpdateNextStates()
		{
			// A possible state that has been entered (a buff roots the character) becomes active.
			foreach (CharacterState state in possibleStates)
			{
				if (state.State == UpdateState.Update && !activeStates.Contains(state))
				{
					activeStates.Add(state);
					StateFlagChanged(this, state);
				}
			}
		}

		/// <summary>
		/// Remove the states that are currently active, that are states we're using to vend the state flag
		/// Remove all active states, including status with duration or without
		/// </summary>
		/// <param name="removeAll"></param>
		private void RemoveActiveStates(bool removeAll)
		{
			// This loops over a copy in case Finish changes activeStates during the loop. Changing
			// a List while enumerating it directly would throw.
			List<CharacterState> copiedList = new List<CharacterState>(activeStates);
			for (int i = 0; i < copiedList.Count; i++)
			{
				copiedList[i].Finish();
			}

			copiedList.Clear();
		}

		/// <summary>
		/// Updated the finished states, remove on update state
		/// Determine if the status duration has ended. We will remove the status later
		/// </summary>
		private void UpdateFinishedStates()
		{
			// This also loops over a copy, because RemoveOnUpdateState may change activeStates.
			List<CharacterState> copiedList = new List<CharacterState>(activeStates);
			foreach (CharacterState status in copiedList)
			{
				if (status.State == UpdateState.Finished)
				{
					status.RemoveOnUpdateState();
					activeStates.Remove(status);
					StateFlagChanged(this, status);
				}
			}
		}

		/// <summary>
		/// Called every frame when the update state is Active and the CSM has this effect
		/// This is the core function for CharacterStateFlagList
		/// Update the skill state based on the effect structure defined
		/// </summary>
		/// <param name="dt"></param>
		public void UpdateActiveStates(Time dt)
		{
			foreach (CharacterState status in activeStates)
			{
				status.Update(dt);
			}
		}

		/// <summary>
		/// Reset the effect state will remove all states from the state list
		/// </summary>
		public void Reset()
		{
			RemoveActiveStates(true);
		}

		#region State Controlled Accessors
		// Only CharacterStateFlagList can set this variable;
		// If at least one of the active states has it as FALSE, it is FALSE
		public bool CanMove
		{
			get;
			private set;
		}

		public bool CanRotate
		{
			get;
			private set;
		}

		public bool CanUsePlayerMoveInput
		{
			get;
			private set;
		}

		public bool CanUseAutoAttack
		{
			get;
			private set;
		}

		// A skill is allowed only when no active state forbids it
		public bool CanUseSkill(SkillComponent skill)
		{
			return !activeStates.Exists(x => !x.CanUseSkill(skill));
		}

		// True when an active state carries that movement constraint
		public bool HasMovementConstraint(Game.Movements.MovementConstraint constraint)
		{
			return activeStates.Exists(x => (x.StateData.MovementConstraints & constraint) != 0);
		}

		// Ends the active root states whose root is released; they wait only for this call
		public void FinishReleasedRoots()
		{
			foreach (RootedState root in activeStates.OfType<RootedState>().ToList())
			{
				if (root.IsReleased)
				{
					root.Finish();
				}
			}
		}

		// Update the variables controlled by the active states
		private void UpdateStateEffect()
		{
			// Restrictions combine with AND: one active state with CanMove false is enough to make
			// CanMove false. With no active states the result is true.
			CanMove = !activeStates.Exists(x => x.CanMove.Equals(false));
			CanRotate = !activeStates.Exists(x => x.CanRotate.Equals(false));
			CanUsePlayerMoveInput = !activeStates.Exists(x => x.CanUsePlayerMoveInput.Equals(false));

			CanUseAutoAttack = !activeStates.Exists(x => x.CanUseAutoAttack.Equals(false));
		}
		#endregion
	}

}
