/*
 * Shows one guild's ranking panel. Write-only properties push the guild name, rank, alias and rank
 * description straight into their mapped text fields, and the constructor fills in the fixed rank
 * label. No value is cached, so a setter only changes what is on screen and a caller must set
 * every value again to refresh the panel.
 */
#region

using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Util;
using UserInterface.Components;
using UserInterface.Managers;
using MovieClip = Ixtarex.Engine.UI.Flash.Display.MovieClip;
using Rectangle = Ixtarex.Engine.UI.Flash.Geom.Rectangle;
using Shape = Ixtarex.Engine.UI.Flash.Display.Shape;
using Sprite = Ixtarex.Engine.UI.Flash.Display.Sprite;
using TextFieldAutoSize = Ixtarex.Engine.UI.Flash.Text.TextFieldAutoSize;

#endregion
 
namespace UserInterface.Menus.Guild.Controls
{
    [UI_VarSyncPrimitive]
    class GuildInfoTabRanking : Sprite
    {

        #region Member Variables

        [UI_FieldMapping("mc_bannerHolder")]
        private Sprite mc_bannerHolder = null;

        [UI_FieldMapping("tf_guildName")]
        private TextBase tf_guildName = null;

        [UI_FieldMapping("tf_guildRankLabel")]
        private TextBase tf_guildRankLabel = null;

        [UI_FieldMapping("tf_guildRank")]
        private TextBase tf_guildRank = null;

        [UI_FieldMapping("mc_banner")]
        private BitmapBase mc_banner = null;

        [UI_FieldMapping("tf_alias")]
        private TextBase tf_alias = null;

        [UI_FieldMapping("tf_desc")]
        private TextBase tf_desc = null;

        #endregion

        #region Accessors

        public string GuildName { set { tf_guildName.Text = value; } }
        public string GuildRank { set { tf_guildRank.Text = value; } }
        public string GuildAlias { set { tf_alias.Text = value; } }
        public string RankDescription { set { tf_desc.Text = value; } }

        #endregion

        #region Initialization

        public GuildInfoTabRanking()
        {
            // Builds the label from the localized string plus a trailing colon, so a translation
            // "Guild Rank" becomes "Guild Rank:". The rank value itself goes into tf_guildRank
            // through GuildRank.
            tf_guildRankLabel.Text = LocalizationManager.GetString("TROPHY_GUILD_RANK") + ":";
        }

        #endregion

        #region Updating

        /// <summary>
        /// Has no body, like the Animate hook on the other guild tabs.
        /// </summary>
        internal void Animate()
        {
        }

        #endregion
    }
}
