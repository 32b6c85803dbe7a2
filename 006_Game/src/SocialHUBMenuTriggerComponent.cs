using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Templates;
using Ixtarex.Util;
using System;

namespace Game
{
    [Scriptable]
    public class SocialHUBMenuTriggerComponent : Component, ISocialHUBInteraction
    {
        private string _MenuID;
        public string MenuID { set {} }

        [Scriptable]
        public event EventHandler MenuTriggerInteractionEvent;

        /// <summary>
        /// Carries the MenuID of the clicked pedestal.
        /// </summary>
        public class ClickPiedestalEventArgs : RoutedEventArgs
        {
            public readonly string MenuID;

            public ClickPiedestalEventArgs(string menuID)
            {
                this.MenuID = menuID;
            }
        }
        /// <summary>
        /// Static, so one routed event serves every trigger; handlers pick the menu by the MenuID
        /// in the arguments.
        /// </summary>
        public static readonly RoutedEvent<ClickPiedestalEventArgs> OnClickPiedestal;
        private HudComponent hud;

        protected override void OnCreate()
        {

        }

        [Scriptable]
        public void Interact()
        {
        }
    }
}
