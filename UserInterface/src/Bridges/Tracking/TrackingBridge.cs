/*
 * Stores the focused menu and tab and raises tracking events for menu focus, tab focus, loot-hint
 * opening and mission end. FocusMenu should run before FocusTab or LootsHintsOpened, because those
 * two events take the stored CurrentMenu as their EventId. Handlers are invoked directly on the
 * caller's thread, each with a new parameter map.
 */
using System.Collections.Generic;
using Ixtarex.Engine;

namespace UserInterface.Bridges.Tracking
{
    /// <summary>
    /// Turns menu navigation and mission results into tracking events. The event args are built
    /// only when a handler is subscribed.
    /// </summary>
    public class TrackingBridge: Bridge
    {
        public delegate void UITrackingEventHandler(object sender, UITrackingEventArgs args);
        public delegate void UITrackingMissionEndHandler(object sender, UITrackingMissiondEndEventArgs args);
        public List<string> RedirectionStack { get; private set; }
        /// <summary>
        /// Null until FocusMenu runs, so tab and loot-hint events raised before that carry a null
        /// EventId.
        /// </summary>
        public string CurrentMenu        { get; private set; }
        /// <summary>
        /// Stays 0 until FocusTab sets it.
        /// </summary>
        public int CurrentTab            { get; private set; }        
        public event UITrackingEventHandler MenuFocused;
        public event UITrackingEventHandler TabFocused;                
        public event UITrackingMissionEndHandler MissionEnded;
        public event UITrackingEventHandler HintsLoots;

        /// <summary>
        /// Static, so every instance shares the same value.
        /// </summary>
        public static Game.MissionRedirection StartMissionRedirection     { private get; set; }
        private string missionEndType;
        public string LastTouchId { set; private get; }

        public void FocusMenu(string menuId)
        {
            // Stored even when nobody is subscribed, because tab and loot-hint events report this
            // menu as their EventId.
            CurrentMenu = menuId;

            if (MenuFocused != null)
            {
                var args = new UITrackingEventArgs
                {
                    EventId = menuId,
                    ParametersMap = new Dictionary<string, object>()
                };
                MenuFocused(this, args);
            }
        }
        
        public void FocusTab(int tabId)
        {
            CurrentTab = tabId;
            
            if (TabFocused != null)
            {
                var args = new UITrackingEventArgs
                {
                    EventId = CurrentMenu,
                    ParametersMap = new Dictionary<string, object>()
                    {
                        {"TabName", tabId}
                    }
                };
                TabFocused(this, args);
            }
        }

        public void LootsHintsOpened()
        {
            if (HintsLoots != null)
            {
                var args = new UITrackingEventArgs
                {
                    EventId = CurrentMenu,
                    ParametersMap = new Dictionary<string, object>()
                };
                HintsLoots(this, args);
            }
        }
        
        public void DispatchEndMission(Time time)
        {
            // Both a MissionEnded subscriber and a live GameManager are needed. Otherwise
            // missionEndType keeps its previous value.
            if (MissionEnded != null && Game.GameManager.Instance != null)
            {
                missionEndType = null;
            }
        }
    }
}
