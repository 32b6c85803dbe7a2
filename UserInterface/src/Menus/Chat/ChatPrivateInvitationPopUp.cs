/*
 * A ContainerBase pop-up with public Show, Hide and RefreshData entry points and a public OnUpdate
 * delegate. Its private handlers take list view item events (item data, item tap, filter tab
 * select and deselect) and a touch event for closing. It has private refresh routines, one of
 * which receives a UserInterfaceRequestResponse. It implements IFastAccess explicitly and keeps a
 * static FastTokenKey-to-int map.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Chat = UserInterface.Bridges.Chat;
using UI = UserInterface.Components;
using UserInterface.Components;
using Ixtarex.Aspects;
using Game;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Bridges.PlayerProfile.VO;
using TextField = Ixtarex.Engine.UI.Flash.Text.Textfield;

namespace UserInterface.Menus.Chat
{
    internal class ChatPrivateInvitationPopUp : ContainerBase, IFastAccess
    {
        /// <summary>
        /// Public delegate field that is null until some caller assigns it. Any holder of the
        /// pop-up can replace or invoke it, so a null check belongs before any call.
        /// </summary>
        public Action OnUpdate;

        private Sprite mc_blocker;

        private Sprite mc_holder;

        private Sprite mc_background;

        private TextBase tf_title;

        /// <summary>
        /// NoInlining, used on most members here, stops the JIT from inlining the method, so each
        /// call runs as its own frame.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ChatPrivateInvitationPopUp()
        {

        }

        /// <summary>
        /// Paired with UnregisterEventListeners below. A handler attached here belongs in the
        /// detach list there too.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void RegisterEventListeners()
        {

        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void UnregisterEventListeners()
        {

        }

        /// <summary>
        /// Takes a sender and ListViewItemEventArgs, so it fits a list view item event delegate, as
        /// do the tap and filter tab handlers further down.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void PlayersItemDataHandler(object sender, ListViewItemEventArgs e)
        {

        }

        /// <summary>
        /// Takes TouchEventArgs rather than list arguments, so it fits a touch-end event, not a
        /// list event.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void CloseTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {

        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void Hide()
        {

        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]       
        public override void Show()
        {

        }

        /// <summary>
        /// The only public refresh method. RefreshMobaAvailablePlayers, RefreshCallback,
        /// RefreshGuildChatMembersCallback and RefreshContactList are private, so outside code
        /// refreshes through this one.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void RefreshData()
        {

        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void PlayersItemTapHandler(object sender, ListViewItemEventArgs e)
        {

        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void FilterTabButtonSelectHandler(object sender, ListViewItemEventArgs e)
        {

        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void FilterTabButtonDeselectHandler(object sender, ListViewItemEventArgs e)
        {

        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void RefreshMobaAvailablePlayers()
        {

        }

        /// <summary>
        /// Takes a UserInterfaceRequestResponse, the shape of a completion callback for a request.
        /// RefreshGuildChatMembersCallback takes no argument at all.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void RefreshCallback(UserInterfaceRequestResponse obj)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void RefreshGuildChatMembersCallback()
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void RefreshContactList()
        {
        }

        /// <summary>
        /// Explicit interface implementation: it can be called only through an IFastAccess
        /// reference, not on a variable typed as the pop-up. The SuppressMessage attribute silences
        /// code analysis rule CA1800 for this method alone.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily")]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {

        }

        /// <summary>
        /// Static, so one map is shared by every instance of the class. Keys are FastTokenKey
        /// values and values are ints.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;
    }
}
