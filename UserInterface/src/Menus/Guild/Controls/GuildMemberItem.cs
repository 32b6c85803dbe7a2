/*
 * Displays one row of a guild member list: name, level, portrait, battle rating, rank text, last
 * login and a selection highlight. Callers push data through write-only properties, and each one
 * updates its display element at once. Only the portrait path, the login time and the rank are
 * also kept in fields. RefreshDisplay re-applies the stored rank, so it repaints only the rank
 * text.
 */
#region

using System;
using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;
using UserInterface.Components;
using UserInterface.Controls.FreemiumBar.Controls;
using Rectangle = Ixtarex.Engine.UI.Flash.Geom.Rectangle;
using Sprite = Ixtarex.Engine.UI.Flash.Display.Sprite;
using Game;

#endregion

namespace UserInterface.Menus.Guild.Controls
{
    [UI_VarSyncPrimitive]
    
    partial class GuildMemberItem : Sprite
    {

        #region Public accessors

        public Rectangle BoundsRect { get; protected set; }

        public ClanMember PlayerInfo { set { _playerInfo = value; } }

        public string PlayerName { set { tf_playerName.Text = value; } }

        public DateTime LastLogin { set { UpdateLastLoginText(value); } }

        public string PlayerPortrait { set { _portrait = value; UpdatePortrait(); } }

        public int PlayerbattleRating { set { mc_battleRating.BattleRatingAmount = value; } }

        /// <summary>
        /// Writes to the same BattleRating widget as PlayerbattleRating, so whichever of the two is
        /// set last is the number shown.
        /// </summary>
        public int PlayerGuildContribution { set { PlayerbattleRating = value; } }

        public int Level { set { tf_playerLevel.Text = value.ToString(); } }

        /// <summary>
        /// Toggles the rating widget itself, which hides the value from either PlayerbattleRating
        /// or PlayerGuildContribution.
        /// </summary>
        public bool ShowContribution { set { mc_battleRating.Visible = value; } }

        public ClanHierarchy Rank { set { SetPlayerRank(value); } }

        public virtual bool IsSelected { set { mc_backgroundSelected.Visible = value; } }

        #endregion

        #region Member variables

        private ClanMember _playerInfo;
        private DateTime timeLastLogin;

        private string _portrait;
        private int _valueA;
        private int _valueB;
        private int _valueC;

        private bool _showContribution = false;

        private ClanHierarchy _clanRank;

        #endregion

        #region Subelements

        [UI_FieldMapping("mc_backgroundSelected")]
        private BitmapBase mc_backgroundSelected = null;

        [UI_FieldMapping("tf_playerName")]
        private TextBase tf_playerName = null;

        [UI_FieldMapping("tf_playerLevel")]
        private TextBase tf_playerLevel = null;

        [UI_FieldMapping("mc_battleRating")]
        private BattleRating mc_battleRating = null;

        [UI_FieldMapping("tf_memberStatus")]
        private TextBase tf_memberStatus = null;

        [UI_FieldMapping("tf_lastLogin")]
        private TextBase tf_lastLogin = null;

        [UI_FieldMapping("mc_background")]
        protected BitmapBase mc_background = null;

        [UI_FieldMapping("mc_portrait")]
        private BitmapBase mc_portrait = null;

        #endregion
        #region Initialization

        public GuildMemberItem()
        {
            SetMinimumLoadingLevel(LoadingLevel.AfterRenderingLevel1);
        }
        #endregion

        #region Public Methods

        public void RefreshDisplay()
        {
            // If Rank was never set, _clanRank holds the enum's default value and that name is
            // shown.
            SetPlayerRank(_clanRank);
        }

        #endregion

        #region Private Methods

        private void UpdateLastLoginText(DateTime lastLogin)
        {
            timeLastLogin = lastLogin;
            // ToLocalTime treats a value of DateTimeKind.Unspecified as UTC, and "g" is the
            // current culture's short date plus short time. The text therefore depends on the
            // device's time zone and culture.
            tf_lastLogin.Text = timeLastLogin.ToLocalTime().ToString("g");
        }

        private void UpdatePortrait()
        {
            // Starts loading on every PlayerPortrait assignment, even when the path has not
            // changed.
            mc_portrait.LoadBitmap(_portrait);
        }

        private void SetPlayerRank(ClanHierarchy rank)
        {
            _clanRank = rank;
            // Shows the enum member name as it stands, not a localized string.
            tf_memberStatus.Text = rank.ToString();
        }

        #endregion
    }
}
