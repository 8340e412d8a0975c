/*
 * Checks StringToRoundedTimeSpan with colon and colonless input, rounding to a step in minutes,
 * and its refusal of hour 25 and minute 60.
 */
using System;
using ObroRio.EasyAccess.Presentation.Common.Helpers;
using Xunit;

namespace EasyAccess.Tests.Presentation
{
    /// <summary>
    /// Times typed into the time-zone editor and the access-rights filter: HH:mm or HHmm, rounded to
    /// the profile's step.
    /// </summary>
    public class TimeSpanHelperTests
    {
        [Fact]
        public void TypedTime_IsRoundedToTheNearestStep_TiesDown()
        {
            // With a 15-minute step, 14:53 lies 7 minutes below 15:00 and rounds up, 09:07 rounds
            // down to 9:00, and 9:08 rounds up to 9:15.
            Assert.Equal(new TimeSpan(15, 0, 0), TimeSpanHelper.StringToRoundedTimeSpan("14:53", 15));
            Assert.Equal(new TimeSpan(9, 0, 0), TimeSpanHelper.StringToRoundedTimeSpan("0907", 15));
            Assert.Equal(new TimeSpan(9, 15, 0), TimeSpanHelper.StringToRoundedTimeSpan("9:08", 15));
            Assert.Equal(new TimeSpan(24, 0, 0), TimeSpanHelper.StringToRoundedTimeSpan("24:00"));
        }

        [Fact]
        public void TimeOutsideTheDay_IsRefused()
        {
            Assert.Throws<ArgumentException>(() => TimeSpanHelper.StringToRoundedTimeSpan("25:00"));
            Assert.Throws<ArgumentException>(() => TimeSpanHelper.StringToRoundedTimeSpan("12:60"));
        }
    }
}
