/*
 * Sprite that lays out a guild's summary in chat: text fields for the guild name, alias and
 * level-and-member line, plus a BattleRating control. RefreshData takes a PublicClanInfo, and the
 * class joins the IFastAccess scheme through its own static token map.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.FreemiumBar.Controls;

using Game;
using UserInterface.Bridges.Chat;
using UserInterface.Bridges.Chat.VO;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Util;

namespace UserInterface.Menus.Chat.Controls
{
    class ChatGuildInfoItem : Sprite, IFastAccess
    {
        /// <summary>
        /// Message value object tied to this panel; no outside code can read it, because ItemVO has
        /// no getter.
        /// </summary>
        private ChatMessageVO _itemVO;
        public ChatMessageVO ItemVO { set { } }

        private TextBase tf_guildName;
        private TextBase tf_guildAlias;
        private BattleRating mc_guildBattleRating;
        private TextBase tf_levelAndMember;

        /// <summary>
        /// Static, so a single map serves every ChatGuildInfoItem.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ChatGuildInfoItem()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RefreshData(PublicClanInfo clanInfo)
        {
        }

        /// <summary>
        /// Explicit interface implementation, so it can be called only through an IFastAccess
        /// reference.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
