using System;
using System.Linq;
using Game;
using Ixtarex.Engine;

namespace UserInterface.Bridges.Notification
{
    /// <summary>
    /// The game's events as the schedules show them: the time-limited events the game definition's
    /// event components hold.
    /// </summary>
    public class GameEventManager
    {
        public static GameEventManager Instance { get; } = new GameEventManager();

        /// <summary>
        /// The game's event of that title that runs some time this week (Monday to Sunday); null when
        /// none does.
        /// </summary>
        public TimeLimitedEvent GetGameEventOccurringThisWeekBy(string title)
        {
            DateTime now = GameApplication.Instance.ServerTime;
            DateTime weekStart = now.Date.AddDays(-(((int)now.DayOfWeek + 6) % 7));
            DateTime weekEnd = weekStart.AddDays(7);
            return GameApplication.Instance.GameDefinition.GetComponentsInChildren<GameTimeLimitedEventsComponent>()
                .SelectMany(events => events.Events)
                .FirstOrDefault(e => e.Title == title && e.StartDate < weekEnd && e.EndDate > weekStart);
        }
    }
}
