/*
 * Shows one leaderboard's ranks in a list and keeps that list on whichever leaderboard is
 * selected. Init reads the push parameters, builds the bridge and sets how rank rows are created
 * and filled. OnPush then initialises the bridge, selects the pushed entry and sends the data
 * request. The selected VO is the state the handlers share: a tab selection replaces it, a reply
 * is applied only if it still matches, and RefreshDisplay draws the list from its Ranks. Init has
 * to run before OnPush, and a selection must exist before any refresh.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using UserInterface.Bridges.Leaderboard.Items;
using UserInterface.Bridges.Leaderboard.VO;
using UserInterface.Bridges.Leaderboards;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.CommonMisc;
using UserInterface.Utilities;
using UserInterface.Menus.Leaderboards.Controls;
using Ixtarex.Util;
using Game;
using static Game.LeaderboardsComponent;
using static Game.PlayerProfileComponent;

namespace UserInterface.Menus.Leaderboards
{
    /// <summary>
    /// Leaderboards menu with tabs. The bridge built in Init serves the list for the selected tab,
    /// and responses for other tabs are dropped.
    /// </summary>
    [Aspect(Aspects.UIAspect)]
    public class Leaderboards : MenuBase, IFastAccess
    {
        /// <summary>
        /// Params must be null or a LeaderboardParams, because the cast in Init throws
        /// InvalidCastException for any other type.
        /// </summary>
        LeaderboardParams _pushParams;
        /// <summary>
        /// Only built in Init. Its own Init runs in OnPush, and only after that is its Leaderboards
        /// list indexed.
        /// </summary>
        LeaderboardsBridge _leaderboardBridge;

        /// <summary>
        /// Sent as the last argument of the data request made in OnPush.
        /// </summary>
        bool AroundMe = false;
        int? currentRewardLeagueIndex = null;

        private List<string> _coopEventIds;

        [SpriteAssetAttribute.ExportAttribute(InstanceName = "")]
        TextBase tf_desc;

        [SpriteAssetAttribute.ExportAttribute(InstanceName = "")]
        Sprite mc_bannerHolder;

        [SpriteAssetAttribute.ExportAttribute(InstanceName = "mc_guildInfo.tf_name")]
        TextBase tf_playerName;

        [SpriteAssetAttribute.ExportAttribute(InstanceName = "")]
        TextBase tf_playerRankLabel;

        [SpriteAssetAttribute.ExportAttribute(InstanceName = "")]
        TextBase tf_playerRank;

        [SpriteAssetAttribute.ExportAttribute(InstanceName = "mc_bannerHolder.mc_banner")]
        BitmapBase mc_banner;

        [SpriteAssetAttribute.ExportAttribute(InstanceName = "")]
        TimerText mc_leaderboardTimer;

        [SpriteAssetAttribute.ExportAttribute(InstanceName = "")]
        TextBase tf_alias;

        [SpriteAssetAttribute.ExportAttribute(InstanceName = "")]
        BitmapBase mc_aliasBackground;

        [SpriteAssetAttribute.ExportAttribute(InstanceName = "")]
        TextBase tf_notAvailable;

        [SpriteAssetAttribute.ExportAttribute(InstanceName = "")]
        BitmapBase mc_GuildRankLock;

        /// <summary>
        /// Set in OnPush and on tab selection. RefreshDisplay reads its Ranks, and OnDataHandler
        /// compares replies against it by reference.
        /// </summary>
        private LeaderboardVO _selectedLeaderboard;

        public int RewardEventCount { [MethodImpl(MethodImplOptions.NoInlining)]get;  }
        /// <summary>
        /// Forwards to the bridge, so Init must have run with push params first.
        /// </summary>
        public List<string> CoopEventIds { [MethodImpl(MethodImplOptions.NoInlining)]set { this._leaderboardBridge.SetCoopEventsActiveStatus(value); } }
        public Dictionary<string, List<RankedRewards>> CoopRewards { [MethodImpl(MethodImplOptions.NoInlining)]set {  } }
        public List<SpendingEventInfo> CurrencyEvents { [MethodImpl(MethodImplOptions.NoInlining)]set { } }
        public LeaderboardVO CurrentLeaderboard { [MethodImpl(MethodImplOptions.NoInlining)]set { } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Leaderboards()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Init()
        {
            base.Init();

            // With no push params, no bridge is created. Tab selection and CoopEventIds then have
            // no bridge to call.
            _pushParams = (LeaderboardParams)Params;

            if (_pushParams != null)
            {
                _leaderboardBridge = new LeaderboardsBridge(_pushParams.LeaderboardType, _pushParams.AbsoluteIndex, _pushParams.SubIndex);
            }

            // One row a rank of the selected leaderboard.
            ListBase rankList = GetAS3Member<ListBase>("list_ranks");
            // Index and args are ignored, so every row is a new RankItem built by its full type
            // name. RankItemDataHandler casts each row back to RankItem.
            rankList.CreateItemFunction = (index, args) => Library.CreateInstance(typeof(RankItem).FullName, null);
            // Fills each row with its data whenever the list asks for it.
            rankList.ItemData += RankItemDataHandler;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Destroy()
        {
            base.Destroy();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void RegisterFocusedListeners()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void UnregisterFocusedListeners()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnPush(object sender, MenuEventArgs e)
        {
            // The pushed tab is the selection, and its list is requested.
            if (_leaderboardBridge != null)
            {
                // Has to run before the indexing below reads the Leaderboards list.
                _leaderboardBridge.Init();
                // Set before the request, so the reply for this entry passes the reference check
                // in OnDataHandler.
                _selectedLeaderboard = _leaderboardBridge.Leaderboards[_pushParams.AbsoluteIndex];
                // AbsoluteIndex picks both the selection and the requested entry. With 2, the
                // third entry is selected and requested.
                _leaderboardBridge.GetRawDataRequest(_pushParams.AbsoluteIndex, OnDataHandler, AroundMe);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnFocusIn(object sender, System.EventArgs e)
        {
        }

        #region event handling

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HelpBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FindMeButtonTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TabsItemDataHandler(object sender, ListViewItemEventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TabsItemSelectHandler(object sender, ListViewItemEventArgs e)
        {
            // The tab's VO becomes the current selection before its list is requested.
            var tabItem = e.DisplayItem as LeaderboardTabIcon;

            // An item that is not a LeaderboardTabIcon leaves the selection and the list
            // unchanged.
            if (tabItem != null)
            {
                _selectedLeaderboard = tabItem.LeaderboardVO;

                // The icon is set up again with the VO it already holds.
                tabItem.Setup(_selectedLeaderboard);

                List<LeaderboardItemData> leaderboardData = _leaderboardBridge.GetLeaderboardList(_selectedLeaderboard);

                //CURRENT SELECTION
                this.CurrentLeaderboard = _selectedLeaderboard;

                // The list is rebound at once from the new selection's Ranks.
                RefreshDisplay();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TabsItemDeselectionHandler(object sender, ListViewItemEventArgs e)
        {
        }

        /// <summary>
        /// Both casts need the row to be a RankItem and the data to be a RankVO. That means every
        /// entry in Ranks has to be a RankVO, or an InvalidCastException is thrown.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RankItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            ((RankItem)e.DisplayItem).ItemVO = (RankVO)e.Data;
            ((RankItem)e.DisplayItem).RefreshDisplay();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RankItemTapHandler(object sender, ListViewItemEventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RewardsItemDataHandler(object sender, ListViewItemEventArgs e)
        {
        }
        #endregion


        #region communication callbacks

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnDataHandler(UILeaderboardRequestResponse obj, LeaderboardVO vo)
        {
            // Reference check: a late reply for a tab that is no longer selected does not refresh
            // the display.
            if (_selectedLeaderboard != vo)
                return;

            // The response object is not read. The list is rebound from the VO's Ranks.
            this.RefreshData();
        }

        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RefreshDisplay()
        {
            // Looked up again by name instead of being kept from Init.
            ListBase rankList = GetAS3Member<ListBase>("list_ranks");
            // Needs a selection: a null _selectedLeaderboard throws here. That happens when no
            // bridge was built and no tab has been selected yet.
            rankList.DataProvider = _selectedLeaderboard.Ranks;
            // Rebuilds the rows after the provider changes, so each row gets its RankVO through
            // RankItemDataHandler.
            rankList.RefreshList();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RefreshData()
        {
            // The path from a matching data reply to the redraw.
            RefreshDisplay();
        }
    }
}
