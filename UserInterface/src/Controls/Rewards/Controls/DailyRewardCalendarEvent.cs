/*
 * A daily-login calendar control built on ContainerBase that implements IDailyLoginCalendar. It
 * keeps private fields for two calendar identifiers, the reward index and count, the title, tab
 * and description string ids, and the claim pre- and post-delays. Beside these sit elements for
 * the description and for the final reward's text, day and background. Profile data is reached
 * through ProfileBridge, which resolves the player profile bridge from RootManager's bridge map on
 * each access and can yield null.
 */
using System.Collections.Generic;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Menus.ActivityJournal;
using UserInterface.Menus.SOLO.Controls;
using UserInterface.Utilities;

namespace UserInterface.Controls.Rewards.Controls
{
    public class DailyRewardCalendarEvent : ContainerBase, IDailyLoginCalendar
    {
        private BitmapBase BgBackground;
        /// <summary>
        /// LaunchCalendar and LaunchCalendarReward are separate flags, so the calendar launch and
        /// the reward launch are tracked independently.
        /// </summary>
        private bool LaunchCalendar;
        private bool LaunchCalendarReward;
        /// <summary>
        /// Two calendar identifiers are kept side by side; neither is derived from the other here.
        /// </summary>
        private string calendarId;
        private string calendarSemId;
        private int dailyRewardIndex;
        private int rewardCount;
        private string titleStrId;
        private string tabStrId;
        private string descriptionStrId;
        private int claimPreDelay;
        private int claimPostDelay;

        //-- component members
        private DialogCharacter mc_character;
        private TextBase tf_description;
        private TextBase tf_finalReward;
        private TextBase tf_finalRewardDay;
        private Sprite mc_finalRewardBackground;
        //-- component members

        private PlayerProfileBridge ProfileBridge
        {
            // This is looked up from the root's bridges on every read and never stored, so it
            // reflects the bridge the root holds at the moment of the call.
            get
            {
                // Three steps can each yield null. The root instance may be missing (?.
                // short-circuits), BridgesByType may have no entry for PlayerProfileBridge
                // (GetValueOrDefault returns the default), or the entry may be of another type (as
                // returns null). Callers must therefore check the result before use.
                return UserInterface.Managers.RootManager.Instance?.BridgesByType.GetValueOrDefault(typeof(PlayerProfileBridge)) as PlayerProfileBridge;
            }
        }

        public bool IsInitialized
        {
            set { }
        }

        public bool IsFirstLogin
        {
            set
            {
            }
        }

        public string CalendarId
        {
            set { }
        }

        public string CalendarSemId
        {
            set { }
        }

        public int DailyRewardIndex
        {
            set { }
        }

        public int RewardCount
        {
            set { }
        }

        public string TitleStrId
        {
            set { }
        }

        public string TabStrId
        {
            set { }
        }

        public string DescriptionStrId
        {
            set { }
        }

        public int ClaimPreDelay
        {
            set { }
        }

        public int ClaimPostDelay
        {
            set { }
        }

        public DailyRewardCalendarEvent()
        {
        }

        protected override void Init()
        {

        }

        protected override void RegisterEventListeners()
        {

        }

        protected override void UnregisterEventListeners()
        {

        }

        private void RewardsItemDataHandler(object sender, ListViewItemEventArgs e)
        {

        }

        private void RewardsItemTapHandler(object sender, ListViewItemEventArgs e)
        {

        }

        public void RefreshData()
        {

        }

        public void PlayClaimAnimation()
        {

        }

        private void ClaimFinalReward()
        {

        }

        private void DisplayTodayReward(object param)
        {

        }

        private void DisplayNextCalendarReward(object param)
        {

        }

        private void DisplayFinalReward(object param)
        {

        }

        private void DisplayFinalRewardScreen(object param)
        {
        }
    }
}
