using System;

namespace Game
{
	/// <summary>
	/// The game's side of the pause menu's hints: the game asks for a hint and the menu (the UI,
	/// which references the game) listens to HintDisplayerStarted and shows it.
	/// </summary>
	public static class PauseMenuComponent
	{
		/// <summary>
		/// The hints the game asks for.
		/// </summary>
		public enum HintType
		{
			GO_TO_WHILE_ATTACKING,
			AUTO_ATTACK_WHILE_MOVING,
		}

		public static event Action<HintType> HintDisplayerStarted;

		/// <summary>
		/// Asks the pause menu to show that hint.
		/// </summary>
		public static void StartHintDisplayer(HintType hint)
		{
			HintDisplayerStarted?.Invoke(hint);
		}
	}
}
