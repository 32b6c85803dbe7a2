using System;
using System.Collections.Generic;
using System.Threading;
using Game;
using UserInterface.Bridges.Leaderboard.VO;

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

        
        
        public override void Destroy()
        {
        }

        public void Init()
        {
        }

        private void OnFetchLeaderBoardHandler(LeaderboardsComponent.UILeaderboardRequestResponse obj)
        {
        }

        public void GetRawDataRequest(int tabIndex, Action<LeaderboardsComponent.UILeaderboardRequestResponse, LeaderboardVO> callback, bool aroundMe = false)
        {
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
        }
    }
}
