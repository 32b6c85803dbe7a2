/*
 * Subclasses GenericAlert without adding any members, so it keeps the base alert's queue and
 * button handling.
 */
using UserInterface;
using UserInterface.Components;
using UserInterface.Controls.Tutorial;
using Ixtarex.Engine.UI.VFX;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using UserInterface.Controls.CommonButtons;
using Ixtarex.Engine.UI.Flash.Media;
using UserInterface.Managers;
using Ixtarex.Aspects;
using UserInterface.Bridges.Chat;
using Game;

namespace UserInterface.Controls.GenericAlert
{
    public class SystemAlert : GenericAlert
    {
        /// <summary>
        /// This runs the base constructor, which creates the alert queue.
        /// </summary>
        public SystemAlert()
        {
        }
    }
}
