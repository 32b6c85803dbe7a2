/*
 * Declares an invitation player row that builds on MobaLobbyPlayerItem and adds a coop display
 * switch. Its bodies are empty, so apart from these members it behaves like its base.
 */
using System.Runtime.CompilerServices;

using Ixtarex.Util;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI;

using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Menus.Moba;
using UserInterface.Menus.TeamSelection.Controls;

using Timer = System.Timers.Timer;

namespace UserInterface.Menus.MOBA.Controls
{
    /// <summary>
    /// Designer code for MobaInvitationPlayerItem component.
    /// </summary>
    public class MobaInvitationPlayerItem : MobaLobbyPlayerItem, IFastAccess
    {
        #region constructor
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MobaInvitationPlayerItem()
        {
        }
        #endregion //---- constructor ----

        /// <summary>
        /// A public switch with no arguments; as shown, a call leaves the row unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DisplayAsCoopInvitation()
        {
            
        }
        /// <summary>
        /// Re-declaring IFastAccess sends interface calls on this row here; the arguments are
        /// ignored.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value) { }
    }
}
