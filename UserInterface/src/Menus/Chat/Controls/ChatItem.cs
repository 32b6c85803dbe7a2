/*
 * Sprite for one chat line that pairs a ChatMessageVO with its display parts: text fields for the
 * sender name, message and notice, an item-name label with a background, a portrait frame and an
 * embedded ChatGuildInfoItem. The message comes in through ItemVO and is drawn by RefreshDisplay,
 * which copies the original sender name and message text into the two text fields, so ItemVO must
 * be assigned before the display refresh. RefreshData takes the tab, an invite flag and the game
 * mode. Touch handlers for the user name, portrait, invite button, guild info and chat text take
 * the engine's TouchEventArgs, and the stage handlers use the plain EventArgs form.
 */
using System;
using System.Collections.Generic;

using UserInterface.Components;
using UserInterface.Controls;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.FreemiumBar.Controls;
using UserInterface.Controls.GenericAlert;
using UserInterface.Managers;

using Game;

using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Util;
using UserInterface.Bridges.Chat;
using UserInterface.Bridges.Chat.VO;

namespace UserInterface.Menus.Chat.Controls
{
    public class ChatItem : Sprite, IFastAccess
    {
        /// <summary>
        /// Static, so every ChatItem shares one message width instead of keeping its own.
        /// </summary>
        private static int _messageWidth;
        public static int MessageWidth { set { } }

        private GameMode _gameMode;

        private ChatTab _chatTab;

        private bool _useInvite;

        /// <summary>
        /// Message shown by this line; RefreshDisplay reads OriginalSenderName and OriginalMessage
        /// from it, so it has to be set through ItemVO first.
        /// </summary>
        private ChatMessageVO _itemVO;
        public ChatMessageVO ItemVO { set { _itemVO = value; } }

        private Sprite mc_portraitFrame;
        private TextBase tf_userName;
        private TextBase tf_chatText;
        private TextBase tf_notice;

        private Sprite mc_itemNameBg;
        private TextBase tf_itemName;
        /// <summary>
        /// Embedded guild summary panel, of the ChatGuildInfoItem type defined next to this class.
        /// </summary>
        private ChatGuildInfoItem mc_guildInfo;

        /// <summary>
        /// Static token map for ChatItem alone; each chat control declares its own field, so their
        /// maps are kept apart.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        public SimpleButton InviteButton { set { } }

        /// <summary>
        /// Anyone can read it, but only code inside ChatItem can assign it, because the setter is
        /// private.
        /// </summary>
        public TextBase AssetChatText { get; private set; }

        /// <summary>
        /// The callback receives the whole ChatMessageVO, so a listener gets the full message and
        /// not just the sender name.
        /// </summary>
        private Action<ChatMessageVO> _onUserNameTouchEnd;
        public Action<ChatMessageVO> OnUserNameTouchEnd { set { } }
        public Rectangle HitBounds { set { } }

        [System.Runtime.CompilerServices.MethodImpl(
    System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ChatItem()
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void AddedToStageHandler(object sender, EventArgs e)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void UserNameTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void RemovedFromStageHandler(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// With no arguments the call uses the general tab, invite turned off and normal mode;
        /// named arguments such as RefreshData(useInvite: true) change one setting and keep the
        /// other two defaults.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void RefreshData(ChatTab chatTab = ChatTab.General, bool useInvite = false, GameMode gameMode = GameMode.NORMAL)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void RefreshDisplay(bool isDeveloper = false)
        {
            // Both text fields must already exist and _itemVO must be set, or these reads and
            // assignments throw. The text is taken from the Original* values with no formatting
            // applied here.
            tf_userName.Text = _itemVO.OriginalSenderName;
            tf_chatText.Text = _itemVO.OriginalMessage;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void PortraitTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnGroupInvite(string fedId)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void InviteTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        /// <summary>
        /// Takes a PopUpAnswer, which matches the callback shape of a confirmation popup, unlike
        /// the touch handlers around it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnInvitationConfirm(object sender, PopUpAnswer args)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void GuildInfoTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ChatTextTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        /// <summary>
        /// Runs once, before the first ChatItem is created or any static member of ChatItem is
        /// used.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static ChatItem()
        {
        }

        /// <summary>
        /// Explicit interface implementation, so only an IFastAccess reference can call it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }


	}
}
