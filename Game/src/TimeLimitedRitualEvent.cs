/*
 * A time-limited event carrying ritual ids, which only the class sets.
 */
using Ixtarex.Engine;
using System.Collections.Generic;

namespace Game
{
    public class TimeLimitedRitualEvent : GameTimeLimitedEvent
    {
        public List<string> RitualIds { get; private set; }
    }
}
