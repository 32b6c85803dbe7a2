/*
 * Declares a lobby portrait that inherits all of GroupLobbyChampionPortraitItem, including the
 * readable PlayerVo, the ready setters and the touch-hold override. The only thing it changes is
 * its own IFastAccess implementation.
 */
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.Menus.MOBA.Controls
{
    /// <summary>
    /// Champion portrait item for lobbies.
    /// </summary>
    public class MobaLobbyChampionPortraitItem : GroupLobbyChampionPortraitItem, IFastAccess
    {
        #region constructor


        [MethodImpl(MethodImplOptions.NoInlining)]
        public MobaLobbyChampionPortraitItem()
        {
        }


        #endregion //---- constructor ----

        /// <summary>
        /// Re-declaring IFastAccess routes interface calls here instead of to the base class's
        /// explicit method.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value) { }
    }
}
