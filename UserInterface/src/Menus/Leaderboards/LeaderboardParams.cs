/*
 * A plain holder for the three values a push of the Leaderboards menu carries: a leaderboard type,
 * an absolute index and a sub-index. The menu reads it in Init to build its bridge, and again in
 * OnPush.
 */
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Flash.Display;
using System.Runtime.CompilerServices;
using UserInterface.Bridges.Leaderboard.VO;
using UserInterface.Components;
using static Ixtarex.OnlinePlatform.Leaderboard;

namespace UserInterface.Menus.Leaderboards
{
        /// <summary>
        /// Push parameters for the Leaderboards menu. Init passes the type, absolute index and
        /// sub-index to LeaderboardsBridge unchanged.
        /// </summary>
        public class LeaderboardParams
    {
        private LeaderboardType _type;
        /// <summary>
        /// Used in OnPush as an index into the bridge's Leaderboards list and as the index of the
        /// first data request, so it must be within that list's range.
        /// </summary>
        private int _absoluteIndex;
        private int _subIndex;

        public LeaderboardType LeaderboardType { get { return _type; } [MethodImpl(MethodImplOptions.NoInlining)]set { _type = value; } }
        public int AbsoluteIndex { get { return _absoluteIndex; } [MethodImpl(MethodImplOptions.NoInlining)]set { _absoluteIndex = value; } }
        public int SubIndex { get { return _subIndex; } [MethodImpl(MethodImplOptions.NoInlining)]set { _subIndex = value; } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public LeaderboardParams()
        {
        }
    }
}
