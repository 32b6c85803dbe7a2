/*
 * Declares a champion-selection player row that builds on MobaLobbyPlayerItem and replaces its
 * InstantiateChildren hook. The bodies are empty, so the row adds no children or state of its own.
 */
using System.Runtime.CompilerServices;

using Ixtarex.Util;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Controls;

using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Menus.Moba;
using UserInterface.Menus.PowerUp;
using UserInterface.Menus.TeamSelection.Controls;

using DisplayObject = Ixtarex.Engine.UI.Flash.Display.DisplayObject;

using Timer = System.Timers.Timer;

namespace UserInterface.Menus.MOBA.Controls
{
    /// <summary>
    /// Designer code for MobaChampionSelectionPlayerItem component.
    /// </summary>
    public class MobaChampionSelectionPlayerItem : MobaLobbyPlayerItem, IFastAccess
    {
        #region constructor
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MobaChampionSelectionPlayerItem()
        {
        }
        #endregion //---- constructor ----

        /// <summary>
        /// Overrides the hook without calling base.InstantiateChildren, so the MobaLobbyPlayerItem
        /// version does not run for this row.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void InstantiateChildren()
        {
        }

        /// <summary>
        /// An explicit IFastAccess member, reached only through an interface reference; its
        /// arguments are ignored.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value) { }
    }
}
