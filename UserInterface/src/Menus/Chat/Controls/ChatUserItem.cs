/*
 * Sprite that shows one chat user: a portrait bitmap inside a frame, the player's name and level
 * as text, and a BattleRating control, with the user's data in the public ChatUserVo field.
 * RefreshData takes the chat tab and the game mode, defaulting to the general tab and normal mode,
 * and ShowPlayerProfile takes a RootManager. PrivateChannelItem derives from this class and reuses
 * its layout.
 */
using System;
using System.Collections.Generic;

using UserInterface.Components;
using UserInterface.Controls;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.FreemiumBar.Controls;
using UserInterface.Controls.GenericAlert;
using UserInterface.Managers;

using Game;

using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Util;

using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Bridges.Chat;
using UserInterface.Bridges.Chat.VO;

namespace UserInterface.Menus.Chat.Controls
{
    public class ChatUserItem : Sprite, IFastAccess
    {
        private GameMode _gameMode;

        private ChatTab _chatTab;

        /// <summary>
        /// This is a public field rather than a property, so any caller can replace the user data
        /// directly and the item gets no notice of it.
        /// </summary>
        public ChatUserVO ChatUserVo;

        private Sprite mc_portraitFrame;

        /// <summary>
        /// Protected so that subclasses such as PrivateChannelItem can reach the portrait bitmap;
        /// the other display fields stay private to this class.
        /// </summary>
        protected BitmapBase mc_portrait;

        private TextBase tf_playerName;
        private TextBase tf_playerLevel;

        private BattleRating mc_battleRating;

        /// <summary>
        /// Belongs to ChatUserItem alone; PrivateChannelItem declares its own map and does not
        /// share this one.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ChatUserItem()
        {
        }

        /// <summary>
        /// Private, so a subclass handler with the same name is a separate method and does not
        /// override this one.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnAddedToStage(object sender, EventArgs e)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnRemovedFromStage(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Here the portrait responds to a touch hold, while PrivateChannelItem declares a handler
        /// for the end of a touch on the portrait.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnPortraitTouchHoldHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        /// <summary>
        /// With no arguments the call uses ChatTab.General and GameMode.NORMAL.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void RefreshData(ChatTab chatTab = ChatTab.General, GameMode gameMode = GameMode.NORMAL)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ShowPlayerProfile(RootManager root)
        {
}
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnGroupInvite(string fedId)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnInvitationConfirm(object sender, PopUpAnswer args)
        {
        }

        /// <summary>
        /// Explicit interface implementation, reachable only through an IFastAccess reference.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
