/*
 * A daily-login calendar control built on ContainerBase that implements IDailyLoginCalendar. It
 * keeps private fields for two calendar identifiers, the reward index and count, the title and tab
 * string ids, and the claim pre- and post-delays. It also holds elements for an extra reward: its
 * text, background and sprite. ProfileBridge resolves the player profile bridge from RootManager's
 * bridge map on every access. It returns null whenever the root, the map entry or the expected
 * type is missing.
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
    public class DailyRewardCalendarMain : ContainerBase, IDailyLoginCalendar
    {
        /// <summary>
        /// The calendar launch and the reward launch have their own flags, so each is tracked
        /// independently of the other.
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
        private int claimPreDelay;
        private int claimPostDelay;

        //-- component members
        private TextBase tf_extraRewards;
        //-- component members

        //-- background elements
        private BitmapBase mc_extraBackground;

        //-- reward elements
        private Sprite mc_extraReward;

        private PlayerProfileBridge ProfileBridge
        {
            // This is looked up from the root's bridges on every read and never stored, so it
            // reflects the bridge the root holds at the moment of the call.
            get
            {
                // Null can come from three places. RootManager.Instance may be null (?.
                // short-circuits), BridgesByType may have no PlayerProfileBridge entry
                // (GetValueOrDefault returns the default), or the stored value may be another type
                // (as returns null). Every caller must handle a null bridge.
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
            set
            {
            }
        }

        public string CalendarSemId
        {
            set
            {
            }
        }

        public int DailyRewardIndex
        {
            set
            {
            }
        }

        public int RewardCount
        {
            set 
            {
            }
        }

        public string TitleStrId
        {
            set
            {
            }
        }

        public string TabStrId
        {
            set
            {
            }
        }

        public int ClaimPreDelay
        {
            set
            {
            }
        }

        public int ClaimPostDelay
        {
            set
            {
            }
        }

        public DailyRewardCalendarMain()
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

        private void ClaimExtraReward()
        {

        }

        private void DisplayTodayReward(object param)
        {
        }

        private void DisplayTodayExtraReward(object param)
        {
        }

        private void DisplayNextCalendarReward(object param)
        {

        }
    }
}
