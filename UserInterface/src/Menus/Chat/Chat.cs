/*
 * Shows the global chat in a pop-up menu and sends the player's typed text to it. Init attaches
 * the ChatBridge and sets up the "list_chat" list with a ChatItem factory and a per-row data
 * handler. OnPush and every ChatMessageReceived event call RefreshMessageData, which points the
 * list at the bridge's GlobalChatMessages and redraws it. ChatItemDataHandler then binds each
 * message to a ChatItem. The send button passes the input text to the bridge and clears the field,
 * while the close button and the back key both close the menu.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using UserInterface.Bridges.Chat;
using UserInterface.Bridges.Chat.VO;
using UserInterface.Components;
using UserInterface.Controls;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.FreemiumBar.Controls;
using UserInterface.Controls.GenericAlert;
using UserInterface.Managers;
using UserInterface.Menus.Chat.Controls;
using UserInterface.Menus.Inventory.Controls;
using UserInterface.Utilities;

using Game;

using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Util;
using static Game.PrivateChat;

namespace UserInterface.Menus.Chat
{
    /// <summary>
    /// PopUpMenu supplies the lifecycle hooks overridden below. These are Init, the focused and
    /// base listener pairs, OnPush, OnFocusIn, OnFocusOut, OnPop, OnFocusRegained and
    /// OnBackKeyPress, so behaviour on show, hide and focus changes is spread across them.
    /// </summary>
    public class Chat : PopUpMenu, IFastAccess
    {
        private Ixtarex.Engine.UI.Animation.Tween.ITween tween_tick;
        private Ixtarex.Engine.UI.Animation.Tween.ITween tween_onlineStatusUpdate;

        private string _chatBuffer;
        private int _prevInputTextLength;

        private List<ChatTab> _tabs;

        private bool _forceDelay;

        private Ixtarex.Engine.UI.Animation.Tween.ITween tween_refresh;

        private ChatBridge _chatBridge;

        private Regex _htmlPattern;

        private ChatParams _params;

        private bool _stateFlag;
        private bool _secondaryStateFlag;
        private ChatPrivateInvitationPopUp _privateChatPopUp;

        private Sprite btn_blocker;
        private SimpleScrollIndicator mc_scrollIndicator;
        private Sprite mc_userPannel;
        private Sprite mc_privateChatPannel;
        private TextBase tf_inputLabel;
        private TextBase tf_input;
        private Sprite mc_inputBg;
        private TextBase tf_messageTitle;
        private TextBase tf_message;
        private TextBase tf_currentTime;
        private Ixtarex.Engine.UI.Animation.Tween.ITween tween_onshow;
        private float chatMinScale;
        private bool isTouchBeginOnBlocker;
        private float scaleWindow;
        private float chatScale;
        private bool refreshContactsResult;

        /// <summary>
        /// Static, so one map is shared by every Chat instance rather than kept per screen.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        /// <summary>
        /// Write-only: with no getter, callers can assign IsHolding but can never read a value back
        /// through it.
        /// </summary>
        private bool IsHolding
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        /// <summary>
        /// Write-only like IsHolding, so nothing can read IsFirstLoading through this property.
        /// </summary>
        private bool IsFirstLoading
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        /// <summary>
        /// NoInlining keeps each marked method as its own call frame, so the JIT never folds it
        /// into a caller and it stays visible by name in stack traces.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Chat()
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void Init()
        {
            base.Init();
            // _chatBridge is set only here, yet RegisterBaseListeners, UnregisterBaseListeners,
            // SendTouchEndHandler and RefreshMessageData all dereference it. Any of them running
            // before Init would throw a NullReferenceException.
            _chatBridge = AttachBridge<ChatBridge>();
            // The list is looked up by its name here and again in RefreshMessageData instead of
            // being cached. Both lookups must use the same "list_chat" name or they reach
            // different members.
            ListBase chatList = GetAS3Member<ListBase>("list_chat");
            // The factory ignores both the index and the args, so every row is built the same way,
            // as a ChatItem. ChatItemDataHandler casts each row back to ChatItem, so the factory
            // and that cast must stay in agreement.
            chatList.CreateItemFunction = (index, args) => Library.CreateInstance(typeof(ChatItem).FullName, null);
            // ItemData is attached once in Init, outside both register/unregister pairs. Focus
            // changes therefore never detach it, and rows keep being filled while the menu is
            // unfocused.
            chatList.ItemData += ChatItemDataHandler;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void RegisterFocusedListeners()
        {
            // Each subscription here must be matched by the removal in UnregisterFocusedListeners.
            // A delegate can be added twice, and a handler registered twice without removal would
            // send the same message twice per tap.
            GetAS3Member<Sprite>("btn_send").TouchEnd += SendTouchEndHandler;
            GetAS3Member<Sprite>("btn_close").TouchEnd += CloseBtnTouchEnd;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void UnregisterFocusedListeners()
        {
            // Removes exactly the handlers added in RegisterFocusedListeners. Removing a handler
            // that was never added does nothing, so an unbalanced call here does not throw.
            GetAS3Member<Sprite>("btn_send").TouchEnd -= SendTouchEndHandler;
            GetAS3Member<Sprite>("btn_close").TouchEnd -= CloseBtnTouchEnd;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void RegisterBaseListeners()
        {
            // The handler ignores the message and tab it receives and rebuilds the whole list.
            // Every incoming message, whatever its tab, costs one full refresh.
            _chatBridge.ChatMessageReceived += ChatMessageReceivedHandler;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void UnregisterBaseListeners()
        {
            // Must mirror RegisterBaseListeners. Otherwise the bridge keeps a reference to this
            // menu and refreshes a list that is no longer shown.
            _chatBridge.ChatMessageReceived -= ChatMessageReceivedHandler;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void OnPush(object sender, MenuEventArgs e)
        {
            // The base push handling runs first, and the list is filled afterwards. A freshly
            // pushed menu therefore shows the current messages without waiting for a new one to
            // arrive.
            base.OnPush(sender, e);
            RefreshMessageData(true);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void OnFocusIn(object sender, EventArgs e)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void RefreshContacts()
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void RefreshFriendsCallback(Game.UserInterfaceRequestResponse obj)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void RefreshGuildChatMembersCallback()
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void OnFocusOut(object sender, EventArgs e)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void OnPop(object sender, EventArgs e)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void StageResizedHandler(object sender, EventArgs e)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnOnlineStatusUpdate(Ixtarex.Engine.UI.Animation.Tween.ITween tween, object param)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SendGuildInfoTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnTick(Ixtarex.Engine.UI.Animation.Tween.ITween tween, object param)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ChatMessageReceivedHandler(ChatBridge sender, ChatMessageVO message, ChatTab tab)
        {
            // The new message reaches the screen only through GlobalChatMessages, read in
            // RefreshMessageData, and not through the message parameter. A message the bridge has
            // not yet stored there would not appear.
            RefreshMessageData();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void NewPrivateChatEventReceived(ChatEvent chat_event, string room_name, string fedId)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void CloseBtnTouchEnd(object sender, TouchEventArgs touchEvent)
        {
            // The close button and the back key (through OnBackKeyPress) both end here.
            Close();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void AddPrivateChatTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnPrivateChannelUpdated()
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnPrivateChannelRemoved()
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SendTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // The text is passed on as typed, with no check for empty or whitespace-only input at
            // this point. For example, an empty field sends "" to the bridge.
            _chatBridge.SendMessageToGlobalChat(tf_input.Text);
            // Clearing happens after the send because the bridge reads tf_input.Text when called.
            // Swapping these two lines would always send an empty string.
            tf_input.Text = "";
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void PasteTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void PasteTouchBeginHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void FocusOnTextBox()
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ReturnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SendTouchBeginHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void InputTextChangedHandler(object sender, EventArgs args)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void InputTextFocusInHandler(object sender, FocusEventArgs e)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void InputTextFocusOutHandler(object sender, FocusEventArgs e)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void TabsItemDataHandler(object sender, ListViewItemEventArgs e)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void TabsItemSelectHandler(object sender, ListViewItemEventArgs e)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void TabsItemDeselectionHandler(object sender, ListViewItemEventArgs e)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void UserItemDataHandler(object sender, ListViewItemEventArgs e)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void UserItemTapHandler(object sender, ListViewItemEventArgs e)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void PrivateChannelItemDataHandler(object sender, ListViewItemEventArgs e)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void PrivateChannelItemSelectHandler(object sender, ListViewItemEventArgs e)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void PrivateChannelItemDeselectHandler(object sender, ListViewItemEventArgs e)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ChatItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            // Both casts throw InvalidCastException if the list holds anything but ChatItem rows
            // or ChatMessageVO data. GlobalChatMessages and the factory in Init must supply
            // exactly these types.
            ChatItem item = (ChatItem)e.DisplayItem;
            // ItemVO must be set before RefreshDisplay. ChatItem.RefreshDisplay reads the sender
            // name and message from the stored VO, and a null VO there would throw.
            item.ItemVO = (ChatMessageVO)e.Data;
            item.RefreshDisplay();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ChatItemsScrollHandler(object sender, ScrollEventArgs e)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ChatItemsStartDragHandler(object sender, EventArgs e)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ChatItemsEndDragHandler(object sender, EventArgs e)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnUserNameTouchEnd(ChatMessageVO chatMessageVO)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void DeviceKeyboardWillShow(object sender, KeyboardEventArgs e)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void DeviceKeyboardWillHide(object sender, KeyboardEventArgs e)
        {
        }

        /// <summary>
        /// An override cannot change the accessibility of the member it overrides, so this stays
        /// public, just as the protected overrides above stay protected.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void OnBackKeyPress()
        {
            // Reuses the close button path with null sender and args. This is only safe because
            // CloseBtnTouchEnd reads neither of them, so it would break if that handler started
            // using its arguments.
            CloseBtnTouchEnd(null, null);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void RefreshDisplay()
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void RefreshPrivateChatDisplay()
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnChatRefreshed(Ixtarex.Engine.UI.Animation.Tween.ITween tween, object param)
        {
        }

        /// <summary>
        /// The default false is written into each call site when that caller is compiled, so
        /// changing it here does not affect callers already compiled against the old value.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void RefreshMessageData(bool init = false)
        {
            // Fetched by name on each call, matching the lookup in Init.
            ListBase chatList = GetAS3Member<ListBase>("list_chat");
            // The data provider is reassigned on every refresh, not only on the first. The list
            // therefore always shows the bridge's current GlobalChatMessages collection, even if
            // the bridge replaces it.
            chatList.DataProvider = _chatBridge.GlobalChatMessages;
            // Rebuilds the visible rows from the provider. Each row's contents then come from
            // ChatItemDataHandler, attached to ItemData in Init, so a refresh before Init has run
            // would find no handler attached.
            chatList.RefreshList();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void RefreshUserData()
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void OnFocusRegained()
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnDelayedTween(Ixtarex.Engine.UI.Animation.Tween.ITween tween, object param)
        {
        }

        /// <summary>
        /// An explicit interface implementation, so it can only be called through an IFastAccess
        /// reference, never through a Chat variable.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
