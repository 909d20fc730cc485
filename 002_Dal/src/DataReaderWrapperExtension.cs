/*
 * Extension methods on DataReaderWrapper that read integer columns as booleans and long columns as
 * DateTime tick counts, each in a plain form and in a nullable form that returns null for a null
 * column.
 */
using System;
using FirebirdSql.Data.FirebirdClient;
using Torravio.Common.Data;

namespace Dal
{
    public static class DataReaderWrapperExtension
    {
        public static bool GetBoolFromInt(this DataReaderWrapper reader, string column)
        {
            var num = reader.GetInt(column);
            return num == 1;
        }

        public static bool? GetNullableBoolFromInt(this DataReaderWrapper reader, string column)
        {
            var num = reader.Get<int?>(column);
            if (num == null) return null;
            // Unlike GetBoolFromInt, which is true only for exactly 1, any value of 1 or more
            // counts as true here, so 2 gives true.
            return num.Value >= 1;
        }

        public static DateTime GetDateTimeFromLong(this DataReaderWrapper reader, string column)
        {
            var num = reader.GetLong(column);
            // The long is used as a tick count, and a value outside DateTime's range makes the
            // constructor throw.
            return new DateTime(num);
        }

        public static DateTime? GetNullableDateTimeFromLong(this DataReaderWrapper reader, string column)
        {
            var num = reader.Get<long?>(column);
            if (num == null)
                return null;
            return new DateTime(num.Value);
        }
    }
}
