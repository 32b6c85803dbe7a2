/*
 * A view object holding one time-limited calendar's SEM id and calendar id, copied from the event
 * and pushed through SetVariable.
 */
using Game;
using UserInterface.Managers;

namespace UserInterface.Bridges.PlayerProfile.VO
{
    public class CalendarVO : VariableObject
    {
        private string semID;
        private string calendarID;

        public string SemID { set => SetVariable(nameof(SemID), value, ref semID); }
        public string CalendarID { set => SetVariable(nameof(CalendarID), value, ref calendarID); }

        public CalendarVO(TimeLimitedCalendarEvent data)
        {
            SemID = data.SemID;
            CalendarID = data.CalendarID;
        }
    }
}
