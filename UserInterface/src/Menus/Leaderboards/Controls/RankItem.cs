/*
 * A leaderboard row sprite that shows one RankVO. Callers set the row's data through write-only
 * properties (ItemVO, IsGuild, IsCoop, IsPlayer) and then call RefreshDisplay, which copies the
 * VO's rank, name and score into the row's text fields.
 */
using System.Collections.Generic;
using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Util;
using UserInterface.Bridges.Leaderboard.VO;
using UserInterface.Components;
using UserInterface.Controls.FreemiumBar.Controls;
using UserInterface.Controls.GenericAlert;

namespace UserInterface.Menus.Leaderboards.Controls
{
    public class RankItem : Sprite, IFastAccess
    {
        private bool _isGuild;
        private bool _isCoop;
        private RankVO _itemVO;
        private Sprite mc_portraitBg;
        private TextBase tf_userName;
        private TextBase tf_userLevel;
        private TextBase tf_rank;
        private TextBase tf_score;
        private BattleRating mc_battleRating;
        private TextBase tf_alias;
        private TextBase tf_members;
        private BitmapBase mc_guildRankBaseIcon;
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        public bool IsGuild
        {
            set { _isGuild = value; }
        }

        public bool IsCoop
        {
            set { _isCoop = value; }
        }

        public RankVO ItemVO
        {
            set { _itemVO = value; }
        }

        public Rectangle BoundsRect { get; private set; }
        /// <summary>
        /// The getter is private, so other code can mark the row as the player's own but cannot
        /// read that mark back.
        /// </summary>
        public bool IsPlayer { private get; set; }

        /// <summary>
        /// Gives callers direct access to the guild rank icon bitmap.
        /// </summary>
        public BitmapBase RateIcon
        {
            get { return mc_guildRankBaseIcon; }
        }

        /// <summary>
        /// A new row starts as a plain entry, neither guild nor coop, and has no data.
        /// </summary>
        public RankItem()
        {
            _isGuild = false;
            _isCoop = false;
            _itemVO = null;
        }

        /// <summary>
        /// Reads _itemVO with no null check, and the constructor sets it to null, so ItemVO must be
        /// set before this runs. Rank and score are turned into text with ToString.
        /// </summary>
        public async void RefreshDisplay()
        {
            tf_rank.Text = _itemVO.Rank.ToString();
            tf_userName.Text = _itemVO.Name;
            tf_score.Text = _itemVO.Score.ToString();
        }

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
