/*
 * Extension methods that turn a DateTime into other forms: a fixed floor date, formatted strings,
 * a Time object holding only its clock parts, seconds until now and a millisecond count since
 * 1970.
 */
using dalvilio.Extern.Objects;
using System;

namespace dalvilio.Extensions
{
    public static class DateTimeExtension
    {
        public static DateTime MinValueDB(this DateTime dt)
        {
            // The receiver is not read; every call returns 1 January 1900.
            return new DateTime(1900, 1, 1);
        }

        public static string ToSQLDateLong(this DateTime dt)
        {
            return String.Format("{0:yyyy-dd-MM HH:mm:ss.fff}", dt);
        }

        public static Time ToTime(this DateTime dt)
        {
            return new Time()
            {
                Hours = dt.Hour,
                Minutes = dt.Minute,
                Seconds = dt.Second,
                Milliseconds = dt.Millisecond
            };
        }

        public static int TotalSeconds(this DateTime dt)
        {
            // Now is subtracted from dt, so a future dt gives a positive count; the fraction is
            // cut toward zero, e.g. 90.7 s gives 90.
            return (int)(dt - DateTime.Now).TotalSeconds;
        }

        public static long ToTimeStamp(this DateTime dt)
        {
            // Milliseconds since 1970-01-01 on dt's own clock, with no time zone conversion; the
            // fraction is truncated.
            return (long)(dt.Subtract(new DateTime(1970, 1, 1))).TotalMilliseconds;
        }
        public static string ToISO(this DateTime dt)
        {
            return dt.ToLocalTime().ToString("yyyy-MM-ddTHH:mm:ss.fffffffzzz");
        }
    }
}
