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
	/// The internal class for the charactersFSM (Finite state machine) effect
	/// it also holds all the CharacterState objects, based on the unit CharacterStates file 
	/// defined in the template
	/// </summary>
	class CharacterStateMachine : ICharacterStateEffect
	{
		#region States

		// A list of states which the state machine supports
		private List<CharacterState> possibleStates;

		// Default state is currently our only straight forward "return" state
		// However, it is not a high priority one
		// If the previous state is not auto attack, we use the default state from the moment the character finish the skill
		private CharacterState defaultState;

		// State variable modification is completely controlled by the current state
		// Only primary state is "nominated" through one of the SetState calls and will
		// later be decided by UpdateState whether it CAN be the primary "current" state
		private CharacterState currentState;

		// This list servers as backup for the current state
		private List<CharacterState> previousStates;

		// Next state secondary state compared to the current State
		// We should only have one here
		private CharacterState nextState;

		#endregion
		#region CurrentState
		// Upon the updating, if the state is changed, we will have the in/out event call back
		private CharacterState CurrentState {
			// Only a real change adds the old state to previousStates and raises
			// CurrentStateChanged(old, new). Assigning the same state is silent. currentState must
			// already be non-null, since Equals is called on it.
			get {
				return currentState;
			}
			set {
				// Check if there's a state change first
				if (false == currentState.Equals(value)) {
					// Add the current state to the previous state list before we replace it
					previousStates.Add(currentState);
					// Call the CurrentStateChanged event call back
					CurrentStateChanged(currentState, value);
					// Set the current state
					currentState = value;
				}
				else {
					currentState = value;
				}
			}
		}

		// Current state changed event
		public delegate void CurrentStateChangedDelegate(CharacterState oldState, CharacterState newState);
		/// <summary>
		/// The empty delegate lets the setter raise the event without a null check.
		/// </summary>
		public event CurrentStateChangedDelegate CurrentStateChanged = delegate { }; // Set to a delegate to avoid null checking below

		/// <summary>
		/// The state the character is in now.
		/// </summary>
		public CharacterState GetState()
		{
			return CurrentState;
		}

		/// <summary>
		/// Puts the character in its state of type T at once (the state change event is raised);
		/// nothing happens when the character has no such state.
		/// </summary>
		public void ChangeState<T>() where T : CharacterState
		{
			CharacterState state = possibleStates.Find(s => s is T);
			if (state != null)
				CurrentState = state;
		}

		/// <summary>
		/// True while a skill's recovery animation plays; the skill clears it when the recovery ends.
		/// </summary>
		public bool IsRecovering { get; private set; }

		public void SetRecovering(bool recovering)
		{
			IsRecovering = recovering;
		}
		#endregion

		/// <summary>
		/// Most of the character state machine actions have been done at CSM
		/// Now the CMS just call CharacterStateMachine constructor to vend all the state objects from
		/// the overall state list "possibleStates"
		/// </summary>
		/// <param name="possibleStates"></param>
		public CharacterStateMachine(List<CharacterState> possibleStates)
		{
			this.possibleStates = possibleStates;
			// Starts empty. CleanupPreviousState then removes at most one entry per call, aiming
			// to keep a single state blending out.
			previousStates = new List<CharacterState>();
			// The first state vended is the default one, where the character starts.
			defaultState = currentState = possibleStates.FirstOrDefault();
		}

		/// <summary>
		/// Reset all the states and revert back to the default state.
		/// This can come from a skill finish call back
		/// </summary>
		public void Reset()
		{
			// After returning to the default state, this checks whether the new current state's
			// stop list names the pending next state.
			CurrentState = defaultState;
			ValidateNextStates();
		}

		/// <summary>
		/// Called every frame when the update state is Active and the CSM has this effect
		/// The "mother function" calls all the other functions
		/// </summary>
		/// <param name="dt"></param>
		public void Update(Time dt)
		{
			// Order matters: a ready next state is promoted first, so this frame's update runs on
			// the chosen state. Previous states blend out last.
			UpdateNextStates();
			UpdateCurrentState(dt);
			UpdatePrimaryStateChange();
			CleanupPreviousState();
		}

		/// <summary>
		/// Called for the CSM update from skill state
		/// Currently only used on Skill State
		/// </summary>
		public void ForceStateChangeUpdate()
		{
			// Update nextstate once, validate it.
			if (null != nextState && UpdateState.Update == nextState.State) {
				// Only a next state already in its Update phase is promoted. The pending slot then
				// falls back to the default state.
				CurrentState = nextState;
				nextState = defaultState;
			}
			ValidateNextStates();
		}

		/// <summary>
		/// Called for the CSM post update
		/// </summary>
		public void PostUpdate()
		{
            UpdatePrimaryStateChange();
			CleanupPreviousState();
		}

		private void UpdatePrimaryStateChange()
		{
		}

		/// <summary>
		/// Clean up the previous state, only leave one states inside previousStates
		/// And then, based on the order in previous states, for each, we call each of its state call back effect update
		/// </summary>
		private void CleanupPreviousState()
		{
			// Only need once state to blend out
			if (1 < previousStates.Count) {
				// This drops the oldest entry. Each call removes one, so two extra entries take
				// two calls to clear.
				previousStates.RemoveAt(0);
			}
			
			// Update called at the old states because they could be still blending out so we want to update effects appropriately
			foreach (CharacterState state in previousStates) {
				if (UpdateState.FinalUpdate != state.State) {
					// Previous states advance by their own BlendOutTime, not by the frame delta.
					// States already in FinalUpdate are only logged.
					state.Update(state.StateData.BlendOutTime);
				}
				else {
                    Ixtarex.Log.Info("State " + state.ToString());
                }
			}
		}

		/// <summary>
		/// Called every frame when the update state is Active and the CSM has this effect
		/// Call the current state update
		/// </summary>
		/// <param name="dt"></param>
		public void UpdateCurrentState(Time dt)
		{
			currentState.Update(dt);
		}

		/// <summary>
		/// Update the next state, First we are seeing if we have the next state, if the state is not in update phase, 
		/// we will call the UpdateNextState -> SetState to set the next state
		/// </summary>
		private void UpdateNextStates()
		{
			// We only have one next state
			if (null != nextState) {
				// A next state that is not yet in its Update phase stays pending and untouched.
				if (UpdateState.Update == nextState.State)
					SetState(nextState);
			}
		}
		
		/// <summary>
		/// Set the next state into a pending state
		/// Check if the next state is something else, or the current state, or discard it
		/// </summary>
		/// <param name="nextState"></param>
		private void SetState(CharacterState nextState)
		{
			// Null or InActive candidates are only logged and change nothing.
			if (null != nextState && (UpdateState.InActive != nextState.State)) {
				// If HasToSwitchState allows leaving the current state, the candidate becomes
				// current at once. Otherwise it may be kept as the single pending next state.
				if (nextState.HasToSwitchState(currentState))
					CurrentState = nextState;
				else if (nextState.HasToSwitchState(this.nextState))
					this.nextState = nextState;
			}
			else {
                Ixtarex.Log.Info("Usetting StateE " + (nextState == null ? "null" : nextState.ToString()));
			}
		}

		// Validate next states check if the stop state for the next state is the same as the current state
		// If so, we just remove all the previous states and take them out of the update list to end the scope
		// of the transiion
		private void ValidateNextStates()
		{
			// We only have one state left, next
			if (nextState != null) {
                // StopStates is a JArray of state names. When it is null, no next state can stop
                // the current one.
                JArray Stop = currentState.StopStates;
                if (null != Stop) {
                    foreach (string stopState in Stop) {
                        // This is an ordinal, case-sensitive name match. On the first match the
                        // pending state becomes current and the default state is offered as the
                        // next candidate.
                        if (stopState.Equals(nextState.Name)) {
                            // Set our state back to the next state.
                            CurrentState = nextState;
                            SetState(defaultState);
                            break;
                        }
                    }
                }
			}
		}

		#region CsmOutputs
		/// <summary>
		/// Every output here reads only the current state (what it allows, a state such as
		/// StunnedState forbidding more than its data). CharacterStateFlagList instead combines
		/// all of its active states.
		/// </summary>
		public bool CanOverridePosition {
			get {
				return currentState.CanOverridePosition;
			}
		}

		public bool CanSlideToDestination {
			get {
				return currentState.CanSlideToDestination;
			}
		}

		public bool CanMove {
			get {
				return currentState.CanMove;
			}
		}

		public bool CanRotate {
			get {
				return currentState.CanRotate;
			}
		}

		public bool CanUsePlayerMoveInput {
			get {
				return currentState.CanUsePlayerMoveInput;
			}
		}

		public bool CanUseAutoAttack {
			get {
				return currentState.CanUseAutoAttack;
			}
		}

		public bool CanCullMorpheme {
			get {
				return currentState.CanCullMorpheme;
			}
		}

		public bool CanUseSkill(SkillComponent skill)
		{
			return currentState.CanUseSkill(skill);
		}
		#endregion
	}
}
