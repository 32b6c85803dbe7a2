using System;
using System.Collections.Generic;

namespace Ixtarex.OnlinePlatform
{
    /// <summary>
    /// An event as the social service describes it: its keys and versions, and when and in which
    /// languages it runs on each platform.
    /// </summary>
    public partial class SocialEvent
    {
        public string id;
        public string simple_event_key;
        public string event_key;
        public string data_version;
        public string com_version;
        public string language_iso;
        public bool service_generated;
        public string status;
        public Platform ios;
        public Platform android;
        public Platform pc;
        public List<string> attachments;

        /// <summary>
        /// The event on one platform.
        /// </summary>
        public class Platform
        {
            public enum EnumPlatform
            {
                ios,
                android,
                pc,
            }

            public EnumPlatform platform;
            public DateTime start_date;
            public TimeSpan duration;
            public bool current;
        }
    }
}
