using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Game;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.Leaderboard.VO;
using UserInterface.Bridges.Leaderboards;
using UserInterface.Bridges.Multiplayer;
using UserInterface.Bridges.Multiplayer.VO;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.DataList;
using UserInterface.Controls.GenericAlert;
using UserInterface.Menus.MOBA.Controls;
using static Game.PlayerProfileComponent;

namespace UserInterface.Menus.MOBA
{
    /// <summary>
    /// The lobby's timeline members and the other half of its logic: its panels' reveal, its tabs, its
    /// rankings, its statistics and the glue between the multiplayer bridge's events and its handlers.
    /// </summary>
    public partial class MobaLobby
    {
        /// <summary>
        /// The lobby's top menu (the player's avatar, back), its statistics, its HUD frame with the badges,
        /// the runes of a player and the league filter tabs.
        /// </summary>
        private MobaTopMenu mc_topMenuHolder;

        private ButtonBase btn_back;

        private MobaStatsHolder mc_statsHolder;

        private Sprite mc_hudMenuBg;

        private RunesPopup mc_runesPopup;

        private MobaFilterTabsModule mc_filterTabsModule;

        /// <summary>
        /// The buttons of the lobby's party: leaving the group.
        /// </summary>
        private MobaLobbyButtons ButtonsHolder
        {
            get { return mc_playersHolder.GetChildByName<MobaLobbyButtons>("mcButtonsHolder"); }
        }

        /// <summary>
        /// The list the party's players show in.
        /// </summary>
        private MobaPartyPlayerList mc_partyPlayerList
        {
            get { return mc_playersHolder.GetChildByName<MobaPartyPlayerList>("mcPartyPlayerList"); }
        }

        /// <summary>
        /// The panels' reveal, step by step: the players, the banner and title, the tabs, the rankings.
        /// </summary>
        private bool mc_progressionComplete1;
        private bool mc_progressionComplete2;
        private bool mc_progressionComplete3;
        private bool mc_progressionComplete4;

        private MobaLobbyData _lobbyData;

        /// <summary>
        /// The board each leaderboard type shows (the lobby's one type, its MOBA board), as the role
        /// filter picks it.
        /// </summary>
        private readonly LeaderboardNames[] _leaderboardNames = { LeaderboardNames.MobaPVP };

        private int _leaderboardType;

        /// <summary>
        /// The champion class the lobby's banner and rankings are for (none: every class).
        /// </summary>
        private int _selectedRole;

        /// <summary>
        /// The player's MOBA wins and losses, as the multiplayer bridge counted them.
        /// </summary>
        private int _mobaWins
        {
            get { return _multiplayerBridge.MobaWins; }
        }

        private int _mobaLosses
        {
            get { return _multiplayerBridge.MobaLosses; }
        }

        /// <summary>
        /// The player's statistics, as a query of the leaderboard's service (the losses and wins).
        /// </summary>
        private string _statistics = string.Empty;

        /// <summary>
        /// What the lobby sends the matchmaking of the player (score, rank, name, champion, league).
        /// </summary>
        private readonly List<Dictionary<string, string>> playerViaMatchmaking = new List<Dictionary<string, string>>();

        private bool _hasNoChampion;

        /// <summary>
        /// The progression hands its score changes back to the lobby through this.
        /// </summary>
        private Action<int> onScoreCallback;

        /// <summary>
        /// The player's MOBA rank (-1: unranked).
        /// </summary>
        private int MobaRank = -1;

        /// <summary>
        /// The reward rows' mode and the player's reward tier.
        /// </summary>
        private int _rewardsMode;

        private int _rewardsTier;

        /// <summary>
        /// Whether the last ranking listed the local player.
        /// </summary>
        private bool _isLocalPlayerListed;

        /// <summary>
        /// The menu's own set-up (its root, its push and focus handlers) before its parts.
        /// </summary>
        private void InitBaseComponents()
        {
            base.Init();
            _lobbyData = new MobaLobbyData(this);
            onScoreCallback = score => SetLeagueInfos(score);
        }

        /// <summary>
        /// Reveals the lobby's panels in order: the players first, then the banner and title, the tabs and
        /// the rankings; each step is done once until its flag is cleared.
        /// </summary>
        private void usingProgression()
        {
            if (mc_progressionComplete1)
            {
                mc_playersHolder.Visible = true;
                mc_progressionComplete2 = true;
            }
            if (mc_progressionComplete2)
            {
                mc_bannerHolder.Visible = !_hasNoChampion;
                mc_titleHolder.Visible = true;
                mc_progressionComplete3 = true;
            }
            if (mc_progressionComplete3)
            {
                mc_tabsHolder.Visible = true;
                mc_progressionComplete4 = true;
            }
            if (mc_progressionComplete4)
            {
                mc_rankingsHolder.Visible = _currentTab == MobaTab.Ranking;
                UpdateRanking();
            }
        }

        /// <summary>
        /// The tab at that index is the lobby's current one: its panel shows and its data is asked for.
        /// </summary>
        private void SelectTab(int index, bool refresh = true)
        {
            if (index < 0 || index >= _lobbyData.AllTabs.Count)
                return;
            _selectedTabIndex = index;
            _lobbyData.CurrentTabIndex = index;
            _currentTab = _lobbyData.AllTabs[index];
            CurrentTab = _currentTab;
            mc_rankingsHolder.Visible = _currentTab == MobaTab.Ranking && mc_progressionComplete4;
            if (refresh)
                RefreshCurrentRanking();
        }

        /// <summary>
        /// The player's rank is asked for; the rankings of the current board follow.
        /// </summary>
        private void UpdateRanking()
        {
            _multiplayerBridge.GetMobaRank(SetMobaRank);
            RefreshCurrentRanking();
        }

        /// <summary>
        /// The current board (its role filter) is asked of the leaderboards, around the player or from
        /// its top.
        /// </summary>
        private void RefreshCurrentRanking()
        {
            _leaderboardBridge.GetOnlineLeaderboardRequest(_leaderboardNames[_leaderboardType].ToString(), CancellationToken.None, RankingDataCallback, true, AroundMe);
        }

        /// <summary>
        /// The player's arena data changed (a MOBA match counted): its rank is asked again.
        /// </summary>
        private void OnMobaRankUpdated(object sender, EventArgs e)
        {
            UpdateRanking();
        }

        /// <summary>
        /// A player was kicked from the group the player is a guest of: the player, kicked, goes home.
        /// </summary>
        private void OnPlayerKickedOut(PlayerVO playerVo)
        {
            if (playerVo != null && playerVo.FedId == _multiplayerBridge.CurrentPlayer.FedId)
                Root.routerManager.RouteHomeMobile();
        }

        /// <summary>
        /// A rank as the reward rows show it (thousands grouped).
        /// </summary>
        private string GenerateString(int rank)
        {
            return rank.ToString("N0");
        }

        /// <summary>
        /// The ranks of the board show in the rankings' list, one row each
        /// ("rank,name,score,level"), and "About Me" last unless only the player's rows are shown.
        /// </summary>
        private void LoadRankings(LeaderboardVO vo, bool aroundMe)
        {
            List<string> rows = (vo.Ranks ?? new List<RankVO>()).ConvertAll(rank => string.Join(",", rank.Rank, rank.Name, rank.Score, rank.Level));
            if (!aroundMe)
                rows.Add("About Me");
            DataList list = mc_rankingsHolder.GetChildByName<DataList>("mcRankingsList");
            // Each row is the ranking item's symbol (blank without its movie).
            list.CellRenderer = "MobaRankingItem";
            list.CreateItemFunction = (index, args) => new Sprite(list.CellRenderer) { IsBlankSymbol = true };
            list.ListViewItemDataHandler = RankItemDataHandler;
            list.ItemTap -= RankItemTapHandler;
            list.ItemTap += RankItemTapHandler;
            list.Data = rows;
        }

        /// <summary>
        /// The banner shows the player's name and whether the last ranking listed the player.
        /// </summary>
        private void RefreshLocalUserElement()
        {
            tf_playerName.Text = _multiplayerBridge.CurrentPlayer.PlayerName;
            tf_playerRankLabel.Visible = _isLocalPlayerListed;
        }

        /// <summary>
        /// The statistics' query: the text with each "{key}" of the key/value pairs replaced by its value,
        /// after the url.
        /// </summary>
        private void AddUrl(string url, string text, string[] pairs)
        {
            for (int i = 0; i + 1 < pairs.Length; i += 2)
                text = text.Replace("{" + pairs[i] + "}", pairs[i + 1]);
            _statistics = url + text;
        }

        /// <summary>
        /// The banner of a champion: its portrait's image, by its unique id among the player's champions.
        /// </summary>
        private string BuildBannerUrl(ulong bannerId, long championId)
        {
            ChampionVO champion = AttachBridge<InventoryBridge>().GetChampions().Find(vo => vo.UniqueID == championId);
            return champion != null ? champion.GetSmallPortraitPath() : bannerId.ToString();
        }

        /// <summary>
        /// The lobby's statistics and progression show the player's MOBA results.
        /// </summary>
        private void setUpProgress()
        {
            mc_statsHolder.UpdateData();
            mc_mobaProgression.RefreshData();
        }

        /// <summary>
        /// The tooltip shows the element's title and text over the lobby (on the stage when the lobby holds
        /// none).
        /// </summary>
        private void ShowTooltip(SimpleTooltip tooltip, TooltipEventArgs e, string key)
        {
            string text = string.IsNullOrEmpty(e.Title) ? e.Text : e.Title + "\n" + e.Text;
            if (tooltip == null)
            {
                TooltipComponent.Instance.Show(new TooltipDetails(text));
                return;
            }
            tooltip.Name = key;
            tooltip.Text = text;
            tooltip.Target = e.Target as DisplayObject;
            tooltip.Show();
        }

        /// <summary>
        /// The player is asked to invite someone to the party: the answer goes to the handler, the slot's
        /// player with it.
        /// </summary>
        private void JoinInvitationsForGroup(PlayerVO playerVO, bool isFriend, PopUpAnswerHandler handler, object param)
        {
            Root.GlobalEventDispatcher.DispatchOnGenericAlertShow(new PopUpArgs
            {
                MessageStrID = isFriend ? "MOBA_INVITE_FRIEND" : "MOBA_INVITE_PLAYER",
                ShowConfirmButton = true,
                ShowCancelButton = true,
                Callback = (sender, answer) => handler?.Invoke(sender, new PopUpAnswer { Action = answer.Action, Params = playerVO })
            });
        }

        private void HomeTouchEndHandler(object sender, TouchEventArgs e)
        {
            OnHomePressed();
        }

        private void BackTouchEndHandler(object sender, TouchEventArgs e)
        {
            OnBackPressed();
        }

        /// <summary>
        /// The bridge put the player's party in the matchmaking queue.
        /// </summary>
        private void MatchQueuedHandler(object sender, EventArgs e)
        {
            OnMatchQueued();
        }

        /// <summary>
        /// The party's players show in the lobby's party list.
        /// </summary>
        private void RefreshPartyLoadout(List<PlayerVO> players)
        {
            RefreshLoadout(mc_partyPlayerList, players);
        }

        /// <summary>
        /// The room's info came: the player's friends are asked again.
        /// </summary>
        private void RoomInfoContactListHandler(MobaRoomVO room)
        {
            RefreshContactList();
        }

        /// <summary>
        /// What the lobby shows of its party and its tabs: the room's buffs and runes, its players by slot,
        /// whether the mode plays one against one and whether the player is ready.
        /// </summary>
        private class MobaLobbyData
        {
            private readonly MobaLobby _lobby;

            public MobaLobbyData(MobaLobby lobby)
            {
                _lobby = lobby;
            }

            public List<string> ListOfBuffs
            {
                get { return _lobby._multiplayerBridge.PlayerRoom.ListOfBuffs; }
            }

            public List<string> ListOfRunes
            {
                get { return _lobby._multiplayerBridge.PlayerRoom.ListOfRunes; }
            }

            /// <summary>
            /// The room's players by slot (the party's capacity of them, empty slots after the players).
            /// </summary>
            public MobaGroupListProvider MobaGroupListProvider
            {
                get { return new MobaGroupListProvider(_lobby._multiplayerBridge.PlayerRoom.Players, _lobby._multiplayerBridge.PlayerRoom.Capacity); }
            }

            /// <summary>
            /// "yes" when the client configuration plays the MOBA one against one.
            /// </summary>
            public string Are1v1Battles
            {
                get { return _lobby.Root.Config.GetBool("MOBA_1V1_BATTLES", false) ? "yes" : "no"; }
            }

            public bool IsReadyBtnPressed { get; set; }

            public List<MobaTab> AllTabs { get; } = new List<MobaTab> { MobaTab.Ranking, MobaTab.Rewards };

            public int CurrentTabIndex { get; set; }
        }
    }
}
