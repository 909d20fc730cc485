/*
 * Checks the date helpers against the current clock: a null date gives an empty string, a day
 * either side gets a relative day name, older times fall back to a dated format, and a lunar date
 * maps to its solar day.
 */
using System;
using Printery.Common.Extensions;
using Xunit;

namespace Printery.Tests.Foundation
{
    public class TimeExtensionTests
    {
        [Fact]
        public void FriendlyTimesNameTheDayRelativeToToday()
        {
            DateTime now = DateTime.Now;
            Assert.Equal("", ((DateTime?)null).ToFirendTime());
            Assert.Equal("昨天", now.AddDays(-1).ToFirendDate());
            Assert.Equal("明天", now.AddDays(1).ToFirendDate());
            Assert.Equal(string.Format("{0:yyyy-MM-dd HH':'mm}", now.AddYears(-2)), now.AddYears(-2).ToFirendTime());
            Assert.True(now.LaterDayThan(now.AddDays(-3), 3));
            Assert.Equal(2, now.SubtractDays(now.AddDays(-2)));
        }

        [Fact]
        public void LunarDateConvertsToSolar()
        {
            // 2024 lunar new year's day fell on 10 February 2024
            Assert.Equal(new DateTime(2024, 2, 10), new DateTime(2024, 1, 1).ToSolarDate());
        }
    }
}
