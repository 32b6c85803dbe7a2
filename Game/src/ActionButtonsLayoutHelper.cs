using System;

namespace Game
{
    /// <summary>
    /// The game's commands that have a button in the action buttons' layout.
    /// </summary>
    public enum GameButtonCommand
    {
        ShowBloom,
    }

    /// <summary>
    /// The action buttons' layout as the game reaches it: HideActionButtonItem raises
    /// ActionButtonItemHidden with the command whose button goes (the UI may subscribe).
    /// </summary>
    public static class ActionButtonsLayoutHelper
    {
        public static event Action<GameButtonCommand> ActionButtonItemHidden;

        public static void HideActionButtonItem(GameButtonCommand command)
        {
            ActionButtonItemHidden?.Invoke(command);
        }
    }
}
