/*
 * Shows the guild's current stat bonus next to the bonus it would have after an upgrade. The
 * constructor fills in the titles and hides the upgrade panel and its arrow. RefreshData then
 * reads both the current and the new guild from the GameClanComponent and turns each one's
 * m_clanstat into a localized hint. It then lets ApplyUpgradeProperties decide whether the second
 * panel is shown. The descriptions have no text until RefreshData is called.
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
using TextField = Ixtarex.Engine.UI.Flash.Text.Textfield;
using TextFieldAutoSize = Ixtarex.Engine.UI.Flash.Text.TextFieldAutoSize;

#endregion
 
namespace UserInterface.Menus.Guild.Controls
{
    [UI_VarSyncPrimitive]
    partial class GuildInfoTabStats : Sprite
    {
        #region Member Variables

        [UI_FieldMapping("mc_guildStats")]
        private Sprite mc_guildStats = null;

        [UI_FieldMapping("tf_guildStatsTitle")]
        private TextBase tf_guildStatsTitle = null;

        [UI_FieldMapping("tf_guildStatsDesc")]
        private TextBase tf_guildStatsDesc = null;

        [UI_FieldMapping("mc_UpgradeArrow")]
        private BitmapBase mc_UpgradeArrow = null;

        [UI_FieldMapping("mc_guildUpgradeStats")]
        private Sprite mc_guildUpgradeStats = null;

        [UI_FieldMapping("tf_guildUpgradedStatsTitle")]
        private TextBase tf_guildUpgradedStatsTitle = null;

        [UI_FieldMapping("tf_guildUpgradedStatsDesc")]
        private TextBase tf_guildUpgradedStatsDesc = null;
        
        [UI_FieldMapping("mc_guildBankHolder")]
        private Sprite mc_guildBankHolder = null;

        [UI_FieldMapping("tf_guildBankTitle")]
        private TextBase tf_guildBankTitle = null;

        [UI_FieldMapping("tf_accessLabel")]
        private TextBase tf_accessLabel = null;

        #endregion

        #region Initialization

        public GuildInfoTabStats()
        {
            // Both stat panels use the same title key; only their descriptions differ.
            tf_guildStatsTitle.Text = LocalizationManager.GetString("GUILD_VAULT_MOD_TITLE");
            tf_guildUpgradedStatsTitle.Text = LocalizationManager.GetString("GUILD_VAULT_MOD_TITLE");
            tf_guildBankTitle.Text = LocalizationManager.GetString("GUILD_VAULT_CONTRIBUTE_TITLE");
            // Stays hidden until RefreshData finds a differing upgrade, so a tab that is never
            // refreshed shows only the current stats.
            mc_guildUpgradeStats.Visible = false;
            mc_UpgradeArrow.Visible = false;
        }

        #endregion

        #region Updating

        internal void Animate() { }

        internal void RefreshData(GameClanComponent guildComponent)
        {
            var guild = guildComponent.CurrentPlayerGuild;

            // The hint key is the fixed prefix plus the stat's ToString(); for an enum that is the
            // member name, so a stat named S looks up GUILD_LEADERBOARD_HINT_S. CurrentPlayerGuild
            // and NewPlayerGuild must both be non-null here.
            tf_guildStatsDesc.Text = LocalizationManager.GetString("GUILD_LEADERBOARD_HINT_" + guildComponent.CurrentPlayerGuild.m_clanstat.ToString());
            tf_guildUpgradedStatsDesc.Text = LocalizationManager.GetString("GUILD_LEADERBOARD_HINT_" + guildComponent.NewPlayerGuild.m_clanstat.ToString());
            ApplyUpgradeProperties(guildComponent);
        }

        /// <summary>
        /// The upgrade panel and its arrow show while the guild's next upgrade changes its stats row.
        /// </summary>
        private void ApplyUpgradeProperties(GameClanComponent guildComponent)
        {
            // Uses the != operator of the guild type; when both guild properties give back the
            // same object, the panel stays hidden.
            bool upgrades = guildComponent.NewPlayerGuild != guildComponent.CurrentPlayerGuild;
            mc_guildUpgradeStats.Visible = upgrades;
            mc_UpgradeArrow.Visible = upgrades;
        }

        #endregion
    }

}
