using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Game;
using Ixtarex.Engine;
using UserInterface.Bridges.Leaderboard.Items;
using UserInterface.Bridges.Leaderboard.VO;
using static Ixtarex.OnlinePlatform.Leaderboard;

namespace UserInterface.Bridges.Leaderboards
{
    /// <summary>
    /// Requests leaderboards from LeaderboardsComponent. Results come back through callbacks that
    /// receive a LeaderboardVO.
    /// </summary>
    public class LeaderboardsBridge : Bridge
    {
        private LeaderboardsComponent _leaderboardsComponent;

        /// <summary>
        /// Holds a callback that receives both the raw response and the LeaderboardVO.
        /// </summary>
        private Action<LeaderboardsComponent.UILeaderboardRequestResponse, LeaderboardVO> rawDataInitCallback;

        private List<LeaderboardVO> _leaderboards;

        private int _currentIndex;

        private bool _hasBeenInit;

        /// <summary>
        /// Keyed by System.Type, so it holds at most one int per event type.
        /// </summary>
        private Dictionary<Type, int> _onlineIndexes;

        /// <summary>
        /// The ids of the coop events that are active.
        /// </summary>
        private List<string> _activeCoopEventIds;

        /// <summary>
        /// Asks the world's leaderboards component.
        /// </summary>
        public LeaderboardsBridge()
        {
            _leaderboardsComponent = GameApplication.Instance.World.Root.GetComponentsInChildren<LeaderboardsComponent>(true).FirstOrDefault();
        }

        /// <summary>
        /// The leaderboards of the world's leaderboards component, one tab each; absoluteIndex is
        /// the tab the menu opens on.
        /// </summary>
        public LeaderboardsBridge(LeaderboardType type, int absoluteIndex, int subIndex) : this()
        {
            _currentIndex = absoluteIndex;
        }

        /// <summary>
        /// One VO a leaderboard the component defines, in its order.
        /// </summary>
        public List<LeaderboardVO> Leaderboards
        {
            get { return _leaderboards; }
        }

        /// <summary>
        /// The league whose leaderboard is shown (its index among the leagues).
        /// </summary>
        public int SelectedLeagueIndex { get; set; }

        /// <summary>
        /// The leaderboards are read afresh: their cached entries are dropped when forced.
        /// </summary>
        public static void RefreshLeaderboardNames(bool forced, bool aroundMe)
        {
            if (forced)
                OnlinePlatformManager.Instance.Leaderboard.EmptyCache();
        }
        
        public override void Destroy()
        {
        }

        /// <summary>
        /// Builds one VO a leaderboard the component defines (its id, its index), once.
        /// </summary>
        public void Init()
        {
            if (_hasBeenInit)
                return;
            _leaderboards = _leaderboardsComponent.Leaderboards.Select((definition, index) => new LeaderboardVO(definition.DisplayScore) { Id = definition.LeaderboardId, index = index }).ToList();
            _hasBeenInit = true;
        }

        /// <summary>
        /// The reply for the current tab: its ranks are parsed into the tab's VO, then the raw data
        /// callback gets both.
        /// </summary>
        private void OnFetchLeaderBoardHandler(LeaderboardsComponent.UILeaderboardRequestResponse obj)
        {
            LeaderboardVO leaderboardVo = _leaderboards[_currentIndex];
            if (obj.Status == LeaderboardsComponent.UILeaderboardRequestResponse.RequestStatus.Success)
            {
                ParseData(obj.Data, leaderboardVo);
            }
            rawDataInitCallback?.Invoke(obj, leaderboardVo);
        }

        /// <summary>
        /// Requests the leaderboard of that tab from the component; the callback gets the reply and
        /// the tab's VO.
        /// </summary>
        public void GetRawDataRequest(int tabIndex, Action<LeaderboardsComponent.UILeaderboardRequestResponse, LeaderboardVO> callback, bool aroundMe = false)
        {
            Init();
            rawDataInitCallback = callback;
            _currentIndex = tabIndex;
            _leaderboardsComponent.GetLeaderboard(_leaderboards[tabIndex].Id, OnFetchLeaderBoardHandler);
        }

        /// <summary>
        /// Requests the leaderboard of that VO for the raw data callback, and gives its rows as
        /// known now.
        /// </summary>
        public List<LeaderboardItemData> GetLeaderboardList(LeaderboardVO leaderboardVo)
        {
            GetRawDataRequest(leaderboardVo.index, rawDataInitCallback);
            return (leaderboardVo.Ranks ?? new List<RankVO>()).ConvertAll(rank => new LeaderboardItemData { Rank = rank });
        }

        public void SetCoopEventsActiveStatus(List<string> coopEventIds)
        {
            _activeCoopEventIds = coopEventIds;
        }

        /// <summary>
        /// T must derive from TimeLimitedLeaderboardEvent. aroundMe defaults to false.
        /// </summary>
        public void GetOnlineLeaderboardRequest<T>(Action<LeaderboardsComponent.UILeaderboardRequestResponse, LeaderboardVO> callback, bool aroundMe = false) where T : TimeLimitedLeaderboardEvent
        {
        }

        /// <summary>
        /// The optional aroundMe and isGuild parameters default to false.
        /// </summary>
        public void GetOnlineLeaderboardRequest(string leaderboardId, CancellationToken ct, Action<LeaderboardsComponent.UILeaderboardRequestResponse, LeaderboardVO> callback, bool displayScore, bool aroundMe = false, string title = "", bool isGuild = false)
        {
            // The world's leaderboards answer with the board's entries, parsed into its VO.
            _leaderboardsComponent?.GetLeaderboard(leaderboardId, response =>
            {
                if (ct.IsCancellationRequested)
                    return;
                LeaderboardVO leaderboardVo = new LeaderboardVO(displayScore) { Id = leaderboardId };
                if (response.Status == LeaderboardsComponent.UILeaderboardRequestResponse.RequestStatus.Success)
                    ParseData(response.Data, leaderboardVo, isGuild);
                callback?.Invoke(response, leaderboardVo);
            });
        }

        /// <summary>
        /// The callback receives only the LeaderboardVO, not the raw response.
        /// </summary>
        public void GetEventLeaderboardRequest(CancellationToken ct, PlayerProfileComponent.EventType eventType, bool isGuild, Action<LeaderboardVO> callback, bool displayScore, bool aroundMe = false)
        {
        }
        
        /// <summary>
        /// Guild variants take a CancellationToken. The arena, moba and guild-war user variants do
        /// not.
        /// </summary>
        public void GetGuildArenaLeaderboardRequest(CancellationToken ct, Action<LeaderboardVO> callback, bool displayScore, bool aroundMe = false)
        {
        }

        public void GetArenaLeaderboardRequest(Action<LeaderboardVO> callback, bool displayScore, bool aroundMe = false)
        {
        }

        public void GetGuildMobaLeaderboardRequest(CancellationToken ct, Action<LeaderboardVO> callback, bool displayScore, bool aroundMe = false)
        {
        }

        public void GetMobaLeaderboardRequest(Action<LeaderboardVO> callback, bool displayScore, bool aroundMe = false)
        {
        }

        public void GetGuildwarClanLeaderboardRequest(CancellationToken ct, Action<LeaderboardVO> callback, bool displayScore, bool aroundMe = false)
        {
        }

        public void GetGuildwarUsersLeaderboardRequest(Action<LeaderboardVO> callback, bool displayScore, bool aroundMe = false)
        {
        }

        /// <summary>
        /// Uses the same constraint on T as the generic GetOnlineLeaderboardRequest.
        /// </summary>
        private void RegisterOnlineLeaderboard<T>(int index) where T : TimeLimitedLeaderboardEvent
        {
        }

        private void UnregisterOnlineLeaderboard<T>() where T : TimeLimitedLeaderboardEvent
        {
        }

        /// <summary>
        /// data maps string keys to untyped values. isGuild defaults to false.
        /// </summary>
        private void ParseData(Dictionary<string, object> data, LeaderboardVO leaderboardVo, bool isGuild = false)
        {
            // One rank a entry, as the leaderboard's data holds it.
            leaderboardVo.Ranks = ((List<LeaderboardEntry>)data["entries"]).ConvertAll(entry => new RankVO(leaderboardVo.DisplayScore)
            {
                Rank = entry.Rank,
                Score = entry.Score,
                Name = entry.Name
            });
        }
    }
}
