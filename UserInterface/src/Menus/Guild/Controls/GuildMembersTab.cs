/*
 * Holds the guild members page. The list control is handed in through List_members, and the
 * member-count label and the reward amount field are exposed so the owner can fill them. The
 * constructor sets only the daily reward title, from localization.
 */
#region

using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Util;
using UserInterface.Components;
using TextFieldAutoSize = Ixtarex.Engine.UI.Flash.Text.TextFieldAutoSize;
using UserInterface.Managers;

#endregion

namespace UserInterface.Menus.Guild.Controls
{
    [UI_VarSyncPrimitive]
    
    partial class GuildMembersTab : Sprite
    {
        #region Accessors

        /// <summary>
        /// The setter only stores the reference; the tab does not add to, lay out or read the list.
        /// </summary>
        public ScrollableListBase List_members { set { _members = value; } }
        
        public TextBase GuildMembersLabel { get { return tf_members; } }
        

        /// <summary>
        /// Handed out directly, so the owner writes the daily reward amount into it.
        /// </summary>
        public TextBase GuildRewardsAmount { get { return tf_rewardAmount; } }
        #endregion
        
        #region Member Variables

        private ScrollableListBase _members;

        // - Members -----------------------------------------------------
        [UI_FieldMapping("tf_members")] private TextBase tf_members = null;

        // - Reward ------------------------------------------------------
        [UI_FieldMapping("mc_rewardBg")] private BitmapBase mc_rewardBg = null;


        [UI_FieldMapping("mc_rewardHolder")] private Sprite mc_rewardHolder = null;

        [UI_FieldMapping("tf_dailyRewardTitle")]
        private TextBase tf_dailyRewardTitle = null;

        [UI_FieldMapping("mc_rewardIcon")] private BitmapBase mc_rewardIcon = null;

        [UI_FieldMapping("tf_rewardAmount")] private TextBase tf_rewardAmount = null;

        #endregion

        #region Initialization

        public GuildMembersTab()
        {
            tf_dailyRewardTitle.Text = LocalizationManager.GetString("GUILD_REWARD_DAILY");
        }
        #endregion
        #region Updating

        internal void Animate()
        {
        }
        #endregion
    }
}
