using Ixtarex;
using Ixtarex.Engine;

namespace Game.Character
{
	/// <summary>
	/// Apply movement <see cref="Game.ForcedMovements.Follow"/> to the character so it
	/// approaches its taget (provoker).
	/// When the character is provoked it is not allowed to use AutoAttack.
	/// </summary>
	class ProvokedState : CharacterState
	{
		/// <summary>
		/// The name of the buff that will provoke.
		/// </summary>
		readonly string ProvokeBuffID;
		/// <summary>
		/// The provoke buff.
		/// </summary>
		BuffData provokeBuff;

		/// <summary>
		/// The main character manager.
		/// </summary>
		MainCharacterManagerComponent mainCharacterManager;

		/// <summary>
		/// True if provoked.
		/// </summary>
		bool provoked = false;

		/// <summary>
		/// Enter this instance.
		/// </summary>
		public override void Enter()
		{
		}

		/// <summary>
		/// Raises the buff added event.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">Event parameters.</param>
		void OnBuffAdded(object sender, BuffComponent.BuffEventArgs e)
		{
		}

		/// <summary>
		/// Raises the buff removed event.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">Event parameters.</param>
		void OnBuffRemoved(object sender, BuffComponent.BuffEventArgs e)
		{
		}

		/// <summary>
		/// Raises the main character changed event.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">Event parameters.</param>
		void OnMainCharacterChanged(object sender, MainCharacterChangedEventArgs e)
		{
		}

		/// <summary>
		/// Exit this state.
		/// </summary>
		public override void Exit()
		{
		}

		/// <summary>
		/// Always false for this state, whether or not the provoke buff or a provoker is present,
		/// so player move input is ignored for as long as the character stays provoked.
		/// </summary>
		public override bool CanUsePlayerMoveInput
		{
			get
			{
				// The buff handlers do not change this result.
				return false;
			}
		}
	}
}
