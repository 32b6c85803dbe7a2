/*
 * Guild-war menu: Init requests the clan leaderboard. Selecting a tab or pressing find-me calls
 * RefreshTabDisplay, which issues a new leaderboard request when the tab has changed or a find-me
 * is pending. It then rewrites the title, league icon, guild name, banner and rank text from the
 * menu's properties. The list data handlers turn RankVO rows into reward or ranking records for
 * their items. The kicked popup sends the player to the Guild menu unless one is already on the
 * stack.
 */
using System.Collections.Generic;
using Game;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.VFX;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;
using UserInterface.Bridges.Leaderboard;
using UserInterface.Bridges.Leaderboard.VO;
using UserInterface.Components;
using UserInterface.Controls;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.GuildWar;
using Event = Ixtarex.Engine.UI.Flash.Events.Event;
using Ixtarex.Aspects;
using System;
using Ixtarex.Engine;
using System.Threading;
using UserInterface.Bridges.Leaderboards;
using UserInterface.Managers;
using UserInterface.Common;

namespace UserInterface.Menus.GuildWar {
	[Aspect]
	internal class GuildWar : MenuBase, IFastAccess {
		private List<GuildWarTabs> _activeTabs;
		/// <summary>
		/// Integer value of the tab whose data was last requested; RefreshTabDisplay compares it
		/// with CurrentTab to avoid repeating a request.
		/// </summary>
		private int lastTab;
		private GameClanComponent guildComponent;

		public GuildWarTabs CurrentTab { get; private set; }

		public bool AroundMe { get; private set; }

		public LeaderboardVO GuildwarLeaderboard { get; private set; }

		/// <summary>
		/// These four start at -1 to mean no value. RefreshTabDisplay tests RewardsScore against -1
		/// and CurrentRank against 0.
		/// </summary>
		public int RewardsScore { get; private set; } = -1;

		public int CurrentRank { get; private set; } = -1;

		public int CurrentRewardsLeagueIndex { get; private set; } = -1;

		public int GuildReward { get; private set; } = -1;

        #region FAST ACCESS
        #endregion FAST ACCESS


		private Sprite mc_bannerHolder;
		private BitmapBase mc_banner;
		private Sprite mc_leaderboardBannerHolder;
		private BitmapBase mc_aliasBackground;
		private TextBase tf_alias;
		private TextBase tf_title;
		private TextBase tf_rewardDesc;
		private TextBase tf_guildRankLabel;
		private TextBase tf_guildName;
		private TextBase tf_guildRank;
		public GuildWar() : base()
		{
		}

		protected override void Init()
		{

			new LeaderboardsBridge().GetGuildwarClanLeaderboardRequest(CancellationToken.None, LeaderBoardCallback, true);
		}

		protected override void RegisterFocusedListeners()
		{
		}

		protected override void UnregisterFocusedListeners()
		{
		}

		protected override void OnFocusIn(object sender, EventArgs e)
		{
		}

		private void RefreshTabDisplay()
		{
            // Example: with lastTab holding the LeaderBoard value and Rewards now selected, a
            // request is sent. Selecting the same tab again with AroundMe false skips the request
            // but still refreshes the texts below.
            if ((int)CurrentTab != lastTab || AroundMe)
            {
	            // The loader is shown only for a find-me refresh; both callbacks clear it.
	            if (AroundMe)
		            ControllerHelper.ShowLoader("LOADING");

	            if (CurrentTab == GuildWarTabs.LeaderBoard)
	            {
		            // The leaderboard tab passes one more true than the rewards tab and Init do,
		            // and uses LeaderBoardCallback rather than RewardsCallback.
		            new LeaderboardsBridge().GetGuildwarClanLeaderboardRequest(CancellationToken.None, LeaderBoardCallback, true, true);
	            }
	            else if (CurrentTab == GuildWarTabs.Rewards)
	            {
		            new LeaderboardsBridge().GetGuildwarClanLeaderboardRequest(CancellationToken.None, RewardsCallback, true);
	            }

	            // Recording the tab and clearing AroundMe means the next call re-requests only
	            // after another tab change or another find-me tap.
	            lastTab = (int)CurrentTab;
	            AroundMe = false;
            }


            if (GuildwarLeaderboard != null)
            {
	            string title;
	            string actionDescription;
	            // A set RewardsScore selects the war title with an empty description; otherwise
	            // the leaderboard title with the trophy description.
	            if (RewardsScore != -1)
	            {
		            title = "GUILD_CLANWAR_SEO_TITLE";
		            actionDescription = string.Empty;
	            }
	            else
	            {
		            title = "GUILD_LEADERBOARD";
		            actionDescription = "GUILD_TROPHY";
	            }
	            tf_title.Text = LocalizationManager.GetString(title);
	            tf_rewardDesc.Text = LocalizationManager.GetString(actionDescription);
	            LoadLeagueIcon(GuildwarLeaderboard.image);
            }
            if (guildComponent != null)
            {
	            tf_guildName.Text = guildComponent.Clan.Name;
	            // The banner object is not kept; its callback writes the loaded bitmap into
	            // mc_banner when it arrives.
	            var clanBanner = new CustomGameClanBanner(guildComponent.Clan.AvatarUrl,
		            banner => { mc_banner.BitmapData = banner; });

            }

            // Guild Rankings
            if (CurrentRank > 0)
		            tf_guildRank.Text = String.Format(LocalizationManager.GetString("SEO_GUILD_RANKING_DATE"), CurrentRank);
            else
	            tf_guildRank.Text = LocalizationManager.GetString("GUILD_RANKING_NOT_RANKED");
		}

		private void LeaderBoardCallback(LeaderboardVO obj)
		{
			ControllerHelper.ShowLoader(false);
		}

		private void RewardsCallback(LeaderboardVO obj)
		{
			ControllerHelper.ShowLoader(false);
		}


		/// <summary>
		/// async void: the caller does not wait and cannot catch its exceptions. It returns early
		/// once disposed, and it empties the holder before awaiting so the previous icon is gone
		/// while the new one loads. The new icon is then added at 1.5 times scale.
		/// </summary>
		private async void LoadLeagueIcon(string image) {

			if (IsDisposed) { return; }
			ControllerHelper.ShowLoader();
			mc_leaderboardBannerHolder.RemoveAllChildren(true);
			var webImage = await AccountProfilePictures.LoadRegionalImageAsync(GuildwarLeaderboard.image);
			if (webImage == null) { throw new Exception("Unable to load league image " + GuildwarLeaderboard.image); }
			var bitmap = webImage.CreateBitmap();
			mc_leaderboardBannerHolder.AddChild(bitmap);
			bitmap.ScaleX = bitmap.ScaleY = 1.5f;
			ControllerHelper.ShowLoader(false);
		}

		/// <summary>
		/// A null entry or a rank of 0 or below shows the not-ranked text. For example, rank 12
		/// shows the GUILD_RANKING text, a space, then 12.
		/// </summary>
		private void refreshGuildRanking(RankVO vo)
		{
			if (vo != null)
			{
				if (vo.Rank > 0)
					tf_guildRank.Text = LocalizationManager.GetString("GUILD_RANKING") + " " + vo.Rank;
				else
					tf_guildRank.Text = LocalizationManager.GetString("GUILD_RANKING_NOT_RANKED");
			}
			else
			{
				tf_guildRank.Text = LocalizationManager.GetString("GUILD_RANKING_NOT_RANKED");
			}
		}

		private void HelpTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			UserInterfaceHelpers.ContextualHelpShow("GuildWar_Help");
		}

		private void RewardsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			var mc = (ListViewItem)e.DisplayItem;
			var vo = (RankVO)e.Data;
			// A rewards row takes only rank and score from the RankVO, with an empty guild id.
			var data = new GuildRewardVO {rank = vo.Rank, guildId = "", score = vo.Score};
			var item = (RewardsListItem)mc;
			item.Data = (data);
			item.Selected = (CurrentTab == GuildWarTabs.Rewards && item.Data.guildId == data.guildId);
		}

		private void RankingsItemDataHandler(object sender, ListViewItemEventArgs e) {
			var mc = (ListViewItem)e.DisplayItem;
			var vo = ((RankVO)e.Data);
			var data = new GuildRankingVO();
			data.rank = vo.Rank;
			data.guildId = vo.Id;
			// Reads positions 1, 3 and 4 of vo.data: 1 and 4 are parsed as integers, which throws
			// FormatException on non-numeric text, and 3 is kept as text. A row with fewer than
			// five entries fails on the index.
			data.score = Int32.Parse(((JValue)vo.data[1]).Value.ToString());
			data.battleRemaining = ((JValue)vo.data[3]).Value.ToString();
			data.crownCount = Int32.Parse(((JValue)vo.data[4]).Value.ToString());
			var item = (GuildRankingsListItem)mc;
			item.Data = (data);
			item.Selected = (CurrentTab == GuildWarTabs.LeaderBoard && item.Data.guildId == data.guildId);
		}

		private void FindMeButtonTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// Setting AroundMe forces RefreshTabDisplay to re-request even when the tab has not
			// changed.
			AroundMe = true;
			RefreshTabDisplay();
		}
		private void LogItemDataHandler(object sender, ListViewItemEventArgs e) {
		}

		private void ContributionItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			var mc = (ListViewItem)e.DisplayItem;
			var vo = (RankVO)e.Data;
			var item = (PlayerProfileListItem)mc;
			item.Data = (vo);
		}

		private void TabsItemSelectHandler(object sender, ListViewItemEventArgs e)
		{
			var mc = (ListViewItem)e.DisplayItem;
			var item = (GuildWarTabItem)mc;
			// The tapped item's data becomes the current tab before the refresh compares it with
			// lastTab.
			CurrentTab = item.data;


			RefreshTabDisplay();
		}

		private void TabsItemDeselectHandler(object sender, ListViewItemEventArgs e)
		{
		}

		private void ShowKickedPopup()
		{
			GenericAlert.DisplayAlert(this, new GenericAlert.PopUpParams { Title = "GENERIC_ALERT_TITLE", Message = "GUILD_CLANWAR_KICK_PLAYER_DESCRIPTION", Buttons = new[] { "GUILD_TABS_MAIN_BUTTON_TEXT" } }, KickedFromGuildPopUpCloseHandler);
		}
		private void KickedFromGuildPopUpCloseHandler(object sender, PopUpAnswer args)
		{
			// If a Guild menu is anywhere on the stack, closing the popup does nothing more;
			// otherwise the stack switches to a new Guild menu.
			foreach (var menu in RootManager.Instance.MenuStack.Menus)
			{
				if (menu is Guild.Guild)
				{
					return;
				}
			}
			RootManager.Instance.MenuStack.Switch(typeof(Guild.Guild), null);
		}

        #region FAST ACCESS

        /// <summary>
        /// Accepts every token and sets nothing, so fast access has no effect on this menu.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value) {
        	return;
        }

        private static Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;

        #endregion FAST ACCESS
	}
}
