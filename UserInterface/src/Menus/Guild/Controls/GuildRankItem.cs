/*
 * Represents one row of the guild ranking list. It keeps the RankVO it is given and exposes the
 * rating icon, and IsPlayersGuild drives the row highlight. RefreshDisplay has no body, so setting
 * ItemVO changes nothing on screen.
 */
#region

using System;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.Leaderboard.VO;
using UserInterface.Components;
using Sprite = Ixtarex.Engine.UI.Flash.Display.Sprite;
using UserInterface.Controls.FreemiumBar.Controls;
using Rectangle = Ixtarex.Engine.UI.Flash.Geom.Rectangle;
using TextFieldAutoSize = Ixtarex.Engine.UI.Flash.Text.TextFieldAutoSize;
using Vector2 = Ixtarex.Engine.Vector2;

#endregion

namespace UserInterface.Menus.Guild.Controls
{
    [UI_VarSyncPrimitive]

    class GuildRankItem : Sprite
    {
        #region Public Properties

        public Rectangle BoundsRect { get; private set; }
        

        public RankVO ItemVO { set { this._itemVO = value; } }
        
        /// <summary>
        /// Marks the player's own guild through the background bitmap's IsSelected state rather
        /// than a separate highlight element.
        /// </summary>
        public bool IsPlayersGuild { set { mc_background.IsSelected = value; } }

        /// <summary>
        /// Lets code outside the row reach the rating icon bitmap.
        /// </summary>
        public BitmapBase RateIcon { get { return mc_battleRating; } }

        #endregion

        #region Member Variables

        private RankVO _itemVO;

        [UI_FieldMapping("mc_background")] private BitmapBase mc_background = null;

        [UI_FieldMapping("tf_userName")] private TextBase tf_userName = null;
        [UI_FieldMapping("tf_alias")] private TextBase tf_alias = null;
        [UI_FieldMapping("tf_userLevel")] private TextBase tf_userLevel = null;
        [UI_FieldMapping("tf_rank")] private TextBase tf_rank = null;

        [UI_FieldMapping("tf_battleRating")] private TextBase tf_battleRating = null;
        [UI_FieldMapping("tf_members")] private TextBase tf_members = null;
        [UI_FieldMapping("mc_battleRating")] private BitmapBase mc_battleRating = null;

        #endregion

        #region Initialization

        public GuildRankItem()
        {
        }

        #endregion

        #region Public Methods

        public void RefreshDisplay()
        {
        }

        #endregion
    }

}
