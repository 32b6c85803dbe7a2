/*
 * Carries one UI tracking event. Callers read and write the event id and parameter map. The menu,
 * tab and button values can only be set: they go into private fields that this class never reads
 * back.
 */
using System.Runtime.CompilerServices;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace UserInterface.Bridges.Tracking
{
    public class UITrackingEventArgs
    {
        /// <summary>
        /// These three fields are filled only through the write-only setters below. Nothing in this
        /// class reads them.
        /// </summary>
        private string _currentMenu;
        private int _currentTab;
        private string _buttonId;

        public string CurrentMenu
        {
            set { _currentMenu = value; }
        }

        public int CurrentTab
        {
            set { _currentTab = value; }
        }

        public string ButtonId
        {
            set { _buttonId = value; }
        }

        /// <summary>
        /// The menu the event is about and its details (TrackingBridge's focus, tab and loot-hint events).
        /// </summary>
        public string EventId { get; set; }
        public System.Collections.Generic.Dictionary<string, object> ParametersMap { get; set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public UITrackingEventArgs()
        {
        }
    }
}
