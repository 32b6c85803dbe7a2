// Stand-in for the analytics SDK's static helper (see DDNA.cs): called members only.
using System.Collections.Generic;

namespace Ixtarex.DeltaDNA
{
    /// <summary>
    /// Records game events on the SDK's instance.
    /// </summary>
    public static class DDNAAnalytic
    {
        /// <summary>Records an event of that name with those parameters, once the SDK has started.</summary>
        public static void SendGameEvent(string eventName, Dictionary<string, object> parameters)
        {
            DDNA.Instance?.RecordEvent(new GameEvent(eventName).AddParams(parameters));
        }
    }
}
