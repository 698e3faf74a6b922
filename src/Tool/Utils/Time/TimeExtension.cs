/*
 * Both directions go through DateTimeOffset; the cast to long drops any fraction of a millisecond.
 */
using System;

namespace Tool.Utils.Time
{
    /// <summary>
    /// Converts between local times and milliseconds since 1970.
    /// </summary>
    public static class TimeExtension
    {
        public static DateTime TimestampToDateTimeOnMillisecons(double timeStamp)
        {
            return DateTimeOffset.FromUnixTimeMilliseconds((long)timeStamp).LocalDateTime;
        }

        public static double DateTimeToTimeStampOnMillisecons(this DateTime time)
        {
            // A DateTime of unspecified kind is taken as local time here.
            return new DateTimeOffset(time).ToUnixTimeMilliseconds();
        }
    }
}
