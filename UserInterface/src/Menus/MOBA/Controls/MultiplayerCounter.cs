using System;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;

namespace UserInterface.Menus.MOBA.Controls
{
    /// <summary>
    /// The matchmaking's countdown in the lobby: the seconds left, counted down on its timer.
    /// </summary>
    public class MultiplayerCounter : Sprite
    {
        private TimerText mc_timer;

        /// <summary>
        /// Whether the counter counts (a screen may switch it off).
        /// </summary>
        public bool enabled = true;

        public MultiplayerCounter()
        {
            InitSymbols();
        }

        /// <summary>
        /// Counts down from that many seconds.
        /// </summary>
        public void SetCounter(float seconds)
        {
            mc_timer.UsableTime = seconds;
            mc_timer.IsRewinding = true;
            mc_timer.StopsAtZero = true;
            mc_timer.StartTimer();
        }
    }
}
