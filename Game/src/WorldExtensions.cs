/*
 * Adds two ShowDebugPopup extension methods to the engine World: one takes only a message, and the
 * other takes a title, a message and popup options.
 */
using System.Collections.Generic;
using Ixtarex.Engine;

namespace Game
{
    public static class WorldExtensions
    {
        public static void ShowDebugPopup( this Ixtarex.Engine.World world, string message )
        {
        }

        /// <summary>
        /// By default the popup can be closed, has no button actions and no icon, and dismissAfter
        /// is true.
        /// </summary>
        public static void ShowDebugPopup( this Ixtarex.Engine.World world, string title, string message, bool allowClose = true, 
            List<HudComponent.ButtonAction> actions = null, string icon = null, bool dismissAfter = true )
        {
        }
    }
}
