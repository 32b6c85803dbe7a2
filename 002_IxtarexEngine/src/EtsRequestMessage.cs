using Ixtarex.OnlinePlatform;
using System.Collections.Generic;

namespace Ixtarex.Engine
{
    /// <summary>
    /// GDID, AnonId and Token are write-only. Events can be added one at a time or from any
    /// enumerable.
    /// </summary>
    public class EtsRequestMessage : Ixtarex.OnlinePlatform.FedRequestMessage
    {
        /// <summary>
        /// A package of tracking events for the session's player, posted to the tracking service.
        /// </summary>
        public EtsRequestMessage(Session session) : base(OnlineService.Tracking, "events", session)
        {
            Method = System.Net.Http.HttpMethod.Post;
        }

        public string GDID
        {
            set
            {
            }
        }

        public string AnonId
        {
            set
            {
            }
        }

        public uint Token
        {
            set
            {
            }
        }

        protected void ComputeSHA1()
        {
        }

        public void AddTrackingEvent(Ixtarex.Engine.EtsRequestMessage.TrackingEvent evt)
        {
        }

        public void AddTrackingEvents(System.Collections.Generic.IEnumerable<Ixtarex.Engine.EtsRequestMessage.TrackingEvent> evts)
        {
        }

        /// <summary>
        /// Timestamp is private, so callers can set only Id and Data.
        /// </summary>
        public class TrackingEvent
        {
            public TrackingEvent()
            {
            }

            public uint Id
            {
                set
                {
                }
            }

            /// <summary>
            /// Typed as object, so this accepts a value of any type.
            /// </summary>
            public object Data
            {
                set
                {
                }
            }

            private long Timestamp
            {
                set
                {
                }
            }
        }
    }
}
