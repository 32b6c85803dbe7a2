/*
 * Declares a champion-selection loadout list on top of TeamLoadoutList. It overrides the list's
 * layout and lock drawing and adds player removal. Every body is empty, so calls return without
 * changing the list.
 */
using System.Runtime.CompilerServices;

using Ixtarex.Util;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;

using UserInterface.Components;
using UserInterface.Controls.ChampionPortraitItem;
using UserInterface.Controls.TeamLoadoutList;
using UserInterface.Menus.Moba;

using TextFormat = Ixtarex.Engine.UI.Flash.Text.TextFormat;
using DisplayObject = Ixtarex.Engine.UI.Flash.Display.DisplayObject;

namespace UserInterface.Menus.MOBA.Controls
{
    /// <summary>
    /// Designer code
    /// </summary>
    public class MobaChampionSelectionLoadoutList : TeamLoadoutList, IFastAccess
    {
        /// <summary>
        /// Overrides the base layout without calling base.RefreshItemsLayout, so the
        /// TeamLoadoutList version does not run for this list.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void RefreshItemsLayout()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetFiveVsFiveLayout()
        {
        }

        /// <summary>
        /// Replaces the base DrawLocks without calling it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void DrawLocks()
        {
        }

        /// <summary>
        /// Unlike MobaPartyPlayerList.RemovePlayer, this method is not virtual, so a subclass
        /// cannot override it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemovePlayer(int index)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClearPlayers()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MobaChampionSelectionLoadoutList()
        {
        }

        /// <summary>
        /// Because IFastAccess is re-declared here, interface calls on this list reach this method.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value) { }
    }
}
