using System;

namespace Game
{
    /// <summary>
    /// Time stamps as the clan's member states keep them.
    /// </summary>
    public static class TimeUtils
    {
        /// <summary>
        /// A time stamp in seconds since the Unix epoch (UTC), as the device's local time.
        /// </summary>
        public static DateTime TimestampToDateTime(long timestamp)
        {
            return DateTimeOffset.FromUnixTimeSeconds(timestamp).LocalDateTime;
        }
    }
}
