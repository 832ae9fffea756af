/*
 * Extension methods that turn numbers into TimeSpan durations and shift SystemTime.Now by a
 * duration, so call sites read like 5.Minutes().Ago().
 */
namespace Obrotro.DeliveryServices.CoreUtilities
{
    using System;

    public static class TimeExtensions
    {
        #region Public Methods and Operators

        /// <summary>
        /// The integer overloads go through TimeSpan's double-based factories. Values beyond
        /// TimeSpan's range throw OverflowException.
        /// </summary>
        public static TimeSpan Days(this int days)
        {
            return TimeSpan.FromDays(days);
        }

        public static TimeSpan Days(this double days)
        {
            return TimeSpan.FromDays(days);
        }

        public static TimeSpan Hours(this int hours)
        {
            return TimeSpan.FromHours(hours);
        }

        public static TimeSpan Hours(this double hours)
        {
            return TimeSpan.FromHours(hours);
        }

        public static TimeSpan Minutes(this int minutes)
        {
            return TimeSpan.FromMinutes(minutes);
        }

        public static TimeSpan Minutes(this double minutes)
        {
            return TimeSpan.FromMinutes(minutes);
        }

        public static TimeSpan Seconds(this int seconds)
        {
            return TimeSpan.FromSeconds(seconds);
        }

        public static TimeSpan Seconds(this double seconds)
        {
            return TimeSpan.FromSeconds(seconds);
        }

        public static DateTime Ago(this TimeSpan time)
        {
            // Subtracts from SystemTime.Now, so 2.Hours().Ago() is two hours before that clock's
            // current reading. FromNow adds instead.
            return SystemTime.Now - time;
        }

        public static DateTime FromNow(this TimeSpan time)
        {
            return SystemTime.Now + time;
        }

        #endregion
    }
}
