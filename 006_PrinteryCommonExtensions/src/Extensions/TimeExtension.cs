/*
 * Formats nullable and plain DateTime values as short Chinese display strings and gives a few
 * whole-day comparison helpers. The labels are relative to the current date, such as minutes or
 * hours ago, today, yesterday or tomorrow, and fall back to fixed patterns for other days. Each
 * non-nullable overload casts to DateTime? and calls its nullable twin, so the output and null
 * handling live in one place. ToSolarDate reads a date's fields as a lunar date and converts it
 * through ChineseLunisolarCalendar.
 */
using System;

namespace Printery.Common.Extensions
{
    public static class TimeExtension
    {
        public static string ToFirendTime(this DateTime? time)
        {
            // A null value gives an empty string; times from other years skip the relative labels
            // and get the full date and time.
            if (!time.HasValue) return "";

            TimeSpan span = TimeSpan.MinValue;
            TimeSpan subSpan = TimeSpan.MinValue;
            if (time.Value.Year == DateTime.Today.Year)
            {
                try
                {
                    // span compares calendar dates only, so its TotalDays is a whole number.
                    // subSpan keeps the exact gap, and is negative for past times.
                    span = time.Value.Date - DateTime.Today;
                    subSpan = time.Value - DateTime.Now;
                }
                catch 
                {
                    return string.Format("{0:yyyy-MM-dd}", time);
                }
                // A day difference of -1 means yesterday. Every other day of the current year,
                // past or future, falls to the month-day pattern with the time.
                switch ((int)span.TotalDays)
                {
                    case 0:
                        // The int cast truncates toward zero. A time 90 minutes ago gives
                        // TotalHours -1.5, which becomes -1 and returns the one-hour label.
                        // Anything under a full hour either way is 0 and is shown in minutes, with
                        // Math.Abs making the count positive.
                        switch ((int)subSpan.TotalHours)
                        {
                            case 0:
                                return string.Format("{0}分钟前", (int)Math.Abs(subSpan.TotalMinutes));
                            case -1:
                                return "1小时前";
                            case -2:
                                return "2小时前";
                            // Today's times at least three hours ago, or an hour or more ahead,
                            // show the clock time after the today label.
                            default:
                                return string.Format("今天{0:HH':'mm}", time);
                        }
                    case -1:
                        return string.Format("昨天{0:HH':'mm}", time);
                    default:
                        return string.Format("{0:MM-dd HH':'mm}", time);
                }
            }
            else
                return string.Format("{0:yyyy-MM-dd HH':'mm}", time);
        }
        public static string ToFirendTime(this DateTime time)
        {
            return (((DateTime?)time).ToFirendTime());
        }

        /// <summary>
        /// Follows the same rules as ToFirendTime, but yesterday has no time, other days of this
        /// year show month-day only, and other years show the date only.
        /// </summary>
        public static string ToFirendTime2(this DateTime? time)
        {
            if (!time.HasValue) return "";
            TimeSpan span = TimeSpan.MinValue;
            TimeSpan subSpan = TimeSpan.MinValue;
            if (time.Value.Year == DateTime.Today.Year)
            {
                try
                {
                    span = time.Value.Date - DateTime.Today;
                    subSpan = time.Value - DateTime.Now;
                }
                catch 
                {
                    return string.Format("{0:yyyy-MM-dd}", time);
                }
                switch ((int)span.TotalDays)
                {
                    case 0:
                        switch ((int)subSpan.TotalHours)
                        {
                            case 0:
                                return string.Format("{0}分钟前", (int)Math.Abs(subSpan.TotalMinutes));
                            case -1:
                                return "1小时前";
                            case -2:
                                return "2小时前";
                            default:
                                return string.Format("今天{0:HH':'mm}", time);
                        }
                    case -1:
                        return "昨天";
                    default:
                        return string.Format("{0:MM-dd}", time);
                }
            }
            else
                return string.Format("{0:yyyy-MM-dd}", time);
        }
        public static string ToFirendTime2(this DateTime time)
        {
            return (((DateTime?)time).ToFirendTime2());
        }


        public static string ToFirendDate(this DateTime? date)
        {
            if (!date.HasValue) return "";

            int days = 0;
            try
            {
                // Both operands are midnight values, so the cast gives an exact day offset: -1 is
                // yesterday and 2 is the day after tomorrow.
                days = (int)(date.Value.Date - DateTime.Today).TotalDays;
            }
            catch
            {
                return string.Format("{0:yyyy-MM-dd}", date);
            }
            // The named cases run from -2 to 2 and do not check the year, so yesterday is still
            // named across a year boundary.
            switch (days)
            {
                case -2:
                    return "前天";
                case -1:
                    return "昨天";
                case 0:
                    return "今天";
                case 1:
                    return "明天";
                case 2:
                    return "后天";
                default:
                    if (date.Value.Year == DateTime.Today.Year)
                    {
                        return string.Format("{0:MM-dd}", date);
                    }
                    else
                        return string.Format("{0:yyyy-MM-dd}", date);
            }
        }
        public static string ToFirendDate(this DateTime date)
        {
            return (((DateTime?)date).ToFirendDate());
        }

        public static string ToFirendSimpleDate(this DateTime? date)
        {
            if (!date.HasValue) return "";

            if (date.Value.Year == DateTime.Today.Year)
            {
                return string.Format("{0:MM-dd}", date);
            }
            else
                return string.Format("{0:yyyy-MM-dd}", date);
        }
        public static string ToFirendSimpleDate(this DateTime date)
        {
            return (((DateTime?)date).ToFirendSimpleDate());
        }

        public static string ToDate(this DateTime? date)
        {
            // With a null argument, string.Format writes nothing for the placeholder and returns
            // an empty string.
            return string.Format("{0:yyyy-MM-dd}", date);
        }
        public static string ToDate(this DateTime date)
        {
            return (((DateTime?)date).ToDate());
        }

        public static string ToTime(this DateTime? time)
        {
            return string.Format("{0:yyyy-MM-dd HH':'mm}", time);
        }
        public static string ToTime(this DateTime time)
        {
            return (((DateTime?)time).ToTime());
        }
        /// <summary>
        /// Compares dates only and ignores the time of day. For the 5th against the 3rd with
        /// offsetDay 2, the check is 5th &gt;= 5th, which is true.
        /// </summary>
        public static bool LaterDayThan(this DateTime date, DateTime date2, int offsetDay)
        {
            return date.Date >= date2.Date.AddDays(offsetDay);
        }

        public static bool LaterDayThan(this DateTime date, DateTime date2)
        {
            return date.Date >= date2.Date;
        }

        public static int SubtractDays(this DateTime date, DateTime date2)
        {
            // Both values are truncated to midnight, so the result is an exact signed day count.
            return (int)(date.Date - date2.Date).TotalDays;
        }

        /// <summary>
        /// Year, Month and Day are read as a lunar date and returned as the matching Gregorian date
        /// at midnight.
        /// </summary>
        public static DateTime ToSolarDate(this DateTime lunarDate)
        {
            int year = lunarDate.Year;
            int month = lunarDate.Month;
            int day = lunarDate.Day;

            System.Globalization.ChineseLunisolarCalendar cal = new System.Globalization.ChineseLunisolarCalendar();
            var leapMonth = cal.GetLeapMonth(year);
            // In a leap year the calendar numbers months 1 to 13, with the leap month at index
            // GetLeapMonth. If that index is 5, lunar months 5 and later shift up by one, so month
            // 5 becomes 6 and month 4 stays 4.
            if (leapMonth > 0 && month >= leapMonth)
            {
                month++;
            }
            var monthDays = cal.GetDaysInMonth(year, month);
            // A lunar month has 29 or 30 days, so a day past the end is clamped to the last day
            // rather than passed to ToDateTime.
            if (day > monthDays)
            {
                day = monthDays;
            }
            return cal.ToDateTime(year, month, day, 0, 0, 0, 0);
        }
    }
}
