/*
 * Converts between DateTime values and whole-second counts since the Unix epoch, with extension
 * methods that forward to the same static methods.
 */
using System;
using Epoch.Extensions;

namespace Epoch
{
    public class Epoch
    {
        /// <summary>
        /// Built without a DateTimeKind, so ToUnix subtracts wall-clock values and treats a local
        /// DateTime as if it were UTC.
        /// </summary>
        private static readonly DateTime epochStart = new DateTime (1970, 1, 1, 0, 0, 0); 
        private static readonly DateTimeOffset epochDateTimeOffset = new DateTimeOffset (1970, 1, 1, 0, 0, 0, TimeSpan.Zero);

        public static DateTime FromUnix (int secondsSinceEpoch)
        {
            return epochStart.AddSeconds (secondsSinceEpoch);       
        }

        /// <summary>
        /// Example: 0 seconds with 120 minutes gives 02:00 at offset +02:00, the same instant as
        /// 00:00 UTC.
        /// </summary>
        public static DateTimeOffset FromUnix (int secondsSinceEpoch, int timeZoneOffsetInMinutes)
        {
            DateTimeOffset ret = epochDateTimeOffset.AddSeconds (secondsSinceEpoch);
            TimeSpan zoneOffset = TimeSpan.FromMinutes (timeZoneOffsetInMinutes);
            DateTime dt = ret.DateTime.Add (zoneOffset);

            return new DateTimeOffset (dt, zoneOffset);
        }

        public static int ToUnix (DateTime dateTime)
        {
            // The cast drops any fraction toward zero, so 1.9 seconds becomes 1; the int result
            // spans about 68 years either side of the epoch.
            return (int)(dateTime - epochStart).TotalSeconds;
        }

        public static int Now {
            get {
                return (int)(DateTime.UtcNow - epochStart).TotalSeconds;
            }
        }
    }
}

namespace Epoch.Extensions
{
    public static class EpochExtensions {
        //DateTime Extensions
        public static int ToUnix (this DateTime dateTime)
        {
            return Epoch.ToUnix (dateTime);
        }

        //Int Extensions
        public static DateTime FromUnix (this int secondsSinceEpoch)
        {
            return Epoch.FromUnix (secondsSinceEpoch);
        }

        public static DateTimeOffset FromUnix(this int secondsSinceEpoch, int timeZoneOffsetInMinutes)
        {
            return Epoch.FromUnix (secondsSinceEpoch, timeZoneOffsetInMinutes);
        }
    }
}
