using System.Collections.Generic;

namespace UserInterface.Bridges.ChinaSpecifics
{
    /// <summary>
    /// Bridge to the game's ChinaSpecificsComponent (the notice board and its images).
    /// </summary>
    public class ChinaSpecificsBridge : Bridge
    {
        /// <summary>
        /// The bridge the UI root registered for this type.
        /// </summary>
        public static ChinaSpecificsBridge Instance { get { return UserInterface.Managers.RootManager.Instance?.BridgesByType.GetValueOrDefault(typeof(ChinaSpecificsBridge)) as ChinaSpecificsBridge; } }

        /// <summary>
        /// The game's notices: its ChinaSpecificsComponent's (none without one).
        /// </summary>
        private List<Game.NoticeBoardItem> Notices
        {
            get { return Ixtarex.Engine.GameApplication.Instance.GameDefinition.GetComponent<Game.ChinaSpecificsComponent>(true)?.NoticeboardList ?? new List<Game.NoticeBoardItem>(); }
        }

        /// <summary>
        /// Whether the game has notices for the board.
        /// </summary>
        public bool HaveNotice
        {
            get { return Notices.Count > 0; }
        }

        /// <summary>
        /// Whether one of the notices is on now (between its start and its end).
        /// </summary>
        public bool IsNoticeOpen
        {
            get
            {
                System.DateTime now = Ixtarex.Engine.GameApplication.Instance.ServerTime;
                return Notices.Exists(notice => now >= notice.StartDate && now <= notice.EndDate);
            }
        }

    }
}
