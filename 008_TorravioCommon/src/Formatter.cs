/*
 * Static helpers that turn values into display strings: a null-safe ToString that applies a format
 * string by runtime type, a byte-count formatter that scales by powers of 1024 using the SIZE_UNIT
 * table, a date-only reprinter for date text, and readers of the local clock that return fixed
 * date-time patterns.
 */
using System;

namespace Torravio.Common
{
    public class Formatter
    {
        public static string ToString(Object o)
        {
            if (o == null)
                return "";
            else
                return o.ToString();
        }

        public static string ToString(Object o, string format)
        {
            if (o == null)
                return "";
            else if (o is Nullable<int> || o is int)
            {
                return ((int)o).ToString(format);
            }
            else if (o is Nullable<long> || o is long)
            {
                return ((long)o).ToString(format);
            }
            else if (o is Nullable<Double> || o is Double)
            {
                return ((Double)o).ToString(format);
            }
            else if (o is Nullable<float> || o is float)
            {
                return ((float)o).ToString(format);
            }
            else if (o is Nullable<DateTime> || o is DateTime)
            {
                return ((DateTime)o).ToString(format);
            }
            else if (o is Nullable<Boolean> || o is Boolean)
            {
                // Boolean has no format overload, so the format string is ignored here, as it is
                // for every type not listed, decimal included.
                return ((Boolean)o).ToString();
            }
            else if (o is Nullable<Int16> || o is Int16)
            {
                return ((Int16)o).ToString(format);
            }
            else
                return o.ToString();

        }
        #region 友好显示存储或传输大小数字

        // 存储或传输单位
        static readonly char[] SIZE_UNIT = { 'B', 'K', 'M', 'G', 'T' };

        /// <summary>
        ///格式化存储或传输大小数字 
        /// </summary>
        /// <param name="size">具体数字</param>
        /// <returns>尺寸</returns>
        public static string FormatFileSize(long size)
        {
            return FormatFileSize(size, 1);
        }

        /// <summary>
        ///格式化存储或传输大小数字 
        /// </summary>
        /// <param name="size">具体数字</param>
        /// <param name="digitBit">保留位数</param>
        /// <returns>格式化后的尺寸</returns>
        public static string FormatFileSize(long size, ushort digitBit)
        {
            // unitIndex counts how many units up the value moves; the loop stops at the first
            // power of 1024 the size does not exceed, or at the last unit T. Example: 1500 > 1024
            // gives unitIndex 2, and 1500/1024 = 1.46 prints as "1.5K"; exactly 1024 stays
            // "1024.0B", and zero or negative sizes print in B.
            int unitIndex = 1;
            while (size > (long)(Math.Pow(1024, unitIndex)))
            {
                if (++unitIndex == SIZE_UNIT.Length)
                {
                    break;
                }
            }

            return (size / Math.Pow(1024, unitIndex - 1)).ToString("F" + digitBit) + SIZE_UNIT[unitIndex - 1];
        }

        #endregion
        /// <summary>
        /// 格式化日期，将"1900-01-01"的替换成空，显示到日
        /// </summary>
        /// <param name="datetimestr">日期值</param>
        /// <param name="replacestr">被替换的字符串</param>
        /// <returns></returns>
        public static string GetDate(string datetimestr, string replacestr)
        {
            if (datetimestr == null)
                return replacestr;
            if (datetimestr.Equals(""))
                return replacestr;
            try
            {
                // Parsing follows the current culture, and text that does not parse returns
                // replacestr from the catch. A parsed 1900-01-01 becomes replacestr whatever its
                // time part; any other value keeps only its yyyy-MM-dd part.
                datetimestr = Convert.ToDateTime(datetimestr).ToString("yyyy-MM-dd").Replace("1900-01-01", replacestr);
            }
            catch { return replacestr; }
            return datetimestr;
        }
        /// <summary>
        /// 获取当前时间(时分秒)
        /// </summary>
        /// <returns></returns>
        public static string GetTime()
        {
            return System.DateTime.Now.ToString("HH:mm:ss");
        }
        /// <summary>
        /// 获取当前日期(精确到秒)
        /// </summary>
        /// <returns></returns>
        public static string GetDateTime()
        {
            return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        }
        /// <summary>
        /// 获取相对当前日期若干天的日期(精确到秒)
        /// </summary>
        /// <returns></returns>
        public static string GetDateTime(int relativeday)
        {
            System.DateTime datetimes = System.DateTime.Now;
            // A negative relativeday moves back in time; the time of day is kept.
            datetimes = datetimes.AddDays(relativeday);
            return datetimes.ToString("yyyy-MM-dd HH:mm:ss");
        }
        /// <summary>
        /// 获取当前日期(精确到毫秒级)
        /// </summary>
        /// <returns></returns>
        public static string GetDateTimeF()
        {
            // The fraction has seven digits, ten-millionths of a second, and follows a colon
            // rather than a period.
            return System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fffffff");
        }
    }
}
