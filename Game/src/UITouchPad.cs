using System;

namespace Game
{
    /// <summary>
    /// The game's side of the HUD's touch pad: the game can't call the UI (the UI references the game),
    /// so a button priority change is raised here with the call's arguments, for the UI to apply.
    /// </summary>
    static class UITouchPad
    {
        /// <summary>
        /// The HUD's automatic mode button (named as the UI names it).
        /// </summary>
        public const string BTN_AUTOMODE = "hud_btn_autoMode";

        /// <summary>
        /// Raised with the panel's name, the button's name and the priority asked for.
        /// </summary>
        public static event Action<string, string, int> PriorityByNameSet;

        /// <summary>
        /// Asks the UI to give a touch pad button of a panel that priority.
        /// </summary>
        public static void SetPriorityByName(string panelName, string buttonName, int priority)
        {
            PriorityByNameSet?.Invoke(panelName, buttonName, priority);
        }
    }

    /// <summary>
    /// The names of the HUD's touch pad panels, as the UI sets them when it builds the panels.
    /// </summary>
    static class UITouchPadManager
    {
        /// <summary>
        /// The panel holding the gameplay actions (skills, automatic mode), or null before the UI
        /// has set it.
        /// </summary>
        public static string GameplayActionPanel { get; set; }
    }
}
