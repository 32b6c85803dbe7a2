/*
 * Shows one guild in the search results. The constructor blanks every field and sets the rating to
 * zero. The owner then assigns Data and calls RefreshDisplay, which copies the name, level, alias,
 * member count and battle rating from the Clan. Setting Data alone changes nothing on screen.
 */
#region

using System;
using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;
using UserInterface.Components;
using UserInterface.Controls.FreemiumBar.Controls;
using Sprite = Ixtarex.Engine.UI.Flash.Display.Sprite;

#endregion

namespace UserInterface.Menus.Guild.Controls
{

    [UI_VarSyncPrimitive]

    class GuildSearchInfo : Sprite
    {
        #region Private member variables

        // - Data Members -----------------------------------------------------
        private Clan _clan;

        // - Elements -----------------------------------------------------

        [UI_FieldMapping("tf_guildName")] private TextBase tf_guildName = null;

        [UI_FieldMapping("mc_guildAliasBg")] private BitmapBase mc_guildAliasBg = null;

        [UI_FieldMapping("tf_guildAlias")] private TextBase tf_guildAlias = null;

        [UI_FieldMapping("tf_guildLevel")] private TextBase tf_guildLevel = null;
        [UI_FieldMapping("mc_guildBattleRating")]

        private BattleRating mc_guildBattleRating = null;

        [UI_FieldMapping("tf_memberNumber")] private TextBase tf_memberNumber = null;

        #endregion

        #region Accessors

        // - Clan Info -------------------------------------------------------

        /// <summary>
        /// Clan data displayed
        /// </summary>
        public Clan Data { get { return _clan; } set { _clan = value; } }

        #endregion

        #region Initialization

        public GuildSearchInfo()
        {
            // InitSymbols runs before any of the mapped fields below are touched.
            InitSymbols();
            SetMinimumLoadingLevel(LoadingLevel.AfterRenderingLevel1);
            tf_guildName.Text = "";
            tf_guildLevel.Text = "";
            tf_guildAlias.Text = "";
            tf_memberNumber.Text = "";
            mc_guildBattleRating.BattleRatingAmount = 0;
        }

        #endregion

        #region Display

        internal void RefreshDisplay()
        {
            // With no clan the previous contents stay, and after construction those are the blank
            // values.
            if (_clan == null) return;

            tf_guildName.Text = _clan.Name;
            // The level comes from the clan's extra data under the "level" key, not from a typed
            // property.
            tf_guildLevel.Text = (_clan.GetExtraData("level")).ToString();
            tf_guildAlias.Text = _clan.Alias;

            int memberCount = _clan.MemberCount;
            // Shown as members over capacity, so 12 members and a MaxSize of 20 give "12/20".
            tf_memberNumber.Text = memberCount + "/" + _clan.MaxSize.ToString();

            GameClanComponent clanComponent = GameClanComponent.instance.Result;

            // The rating is looked up by the numeric clan id, so Id must hold a decimal integer or
            // Int32.Parse throws.
            mc_guildBattleRating.BattleRatingAmount = clanComponent.GetClanBattleRating(Int32.Parse(_clan.Id));
        }

        #endregion
    }

}
