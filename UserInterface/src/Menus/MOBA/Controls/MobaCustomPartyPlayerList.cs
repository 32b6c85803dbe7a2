/*
 * Declares a custom-game party list that inherits everything from MobaPartyPlayerList, including
 * ShowLoadout and the Players, Buffs and Runes lists. It overrides the layout and player removal.
 */
using System.Runtime.CompilerServices;

using Ixtarex.Aspects;
using Ixtarex.Util;
using Ixtarex.Engine.UI;
using UserInterface.Menus.MOBA;
using UserInterface.Menus.TeamSelection.Controls;
using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.Menus.MOBA.Controls
{
    /// <summary>
    /// CustomGame list.
    /// </summary>
    public class MobaCustomPartyPlayerList : MobaPartyPlayerList, IFastAccess
    {
        /// <summary>
        /// A write-only flag; the empty setter discards the value.
        /// </summary>
        public bool IsOpponent { [MethodImpl(MethodImplOptions.NoInlining)] set { } }

        /// <summary>
        /// Replaces MobaPartyPlayerList.RefreshItemsLayout without calling the base version.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void RefreshItemsLayout()
        {
        }

        /// <summary>
        /// Overrides the virtual base RemovePlayer and leaves Players, Buffs and Runes as they are.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void RemovePlayer(int index)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MobaCustomPartyPlayerList()
        {
        }

        /// <summary>
        /// Re-implements IFastAccess, so interface calls on this list reach this method rather than
        /// the one in MobaPartyPlayerList.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value) { }
    }
}
