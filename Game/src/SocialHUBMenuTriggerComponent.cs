/*
 * Social hub pedestal that reports interactions both to scripts and up the object hierarchy. The
 * MenuID setter stores the ID. Interact carries that ID in the bubbling OnClickPiedestal routed
 * event.
 */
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
        public string MenuID { set { _MenuID = value; } }

        [Scriptable]
        public event EventHandler MenuTriggerInteractionEvent;

        /// <summary>
        /// MenuID is readonly, so it is fixed once the constructor sets it.
        /// </summary>
        public class ClickPiedestalEventArgs : RoutedEventArgs
        {
            public readonly string MenuID;

            public ClickPiedestalEventArgs(string menuID)
            {
                this.MenuID = menuID;
            }
        }
        public static readonly RoutedEvent<ClickPiedestalEventArgs> OnClickPiedestal = new RoutedEvent<ClickPiedestalEventArgs>(RoutingStrategy.Bubble);
        private HudComponent hud;

        protected override void OnCreate()
        {

        }

        /// <summary>
        /// A click on the pedestal: its sequences hear MenuTriggerInteractionEvent, the level hears
        /// the pedestal's MenuID.
        /// </summary>
        [Scriptable]
        public void Interact()
        {
            // Script handlers run before the routed event is raised, and nothing is invoked when
            // there are no subscribers.
            MenuTriggerInteractionEvent?.Invoke(this, EventArgs.Empty);
            // If MenuID was never set, the event args carry null.
            GameObject.RaiseEvent(OnClickPiedestal, new ClickPiedestalEventArgs(_MenuID));
        }
    }
}
