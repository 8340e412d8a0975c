using System;
using System.Text.RegularExpressions;

namespace ObroRio.EasyAccess.Presentation.Common.Helpers
{    
    /// <summary>
    /// Provides method necessary to parse time strings to <see cref="TimeSpan"/> and format <see cref="TimeSpan"/>
    /// so they can be displayed in a user-friendly manner.
    /// </summary>
    public static class TimeSpanHelper
    {
        /// <summary>
        /// Hours 0 to 24 with an optional leading zero, an optional colon, and minutes 00 to 59.
        /// For example "9:05", "0905" and "24:59" all match.
        /// </summary>
        private static readonly Regex Pattern = new Regex(@"^(0?\d|1[0-9]|2[0-4])\:?([0-5]\d)$");

        /// <summary>
        /// Converts a string with the expected format HH:mm to TimeSpan.
        /// </summary>
        /// <param name="timeString">A string containing time in format hh:mm</param>
        /// <param name="timeRangeStepSize">Step size in minutes for the time range (for example 15minutes)</param>
        /// <returns>A TimeSpan representing the time given by the string.</returns>
        public static TimeSpan StringToRoundedTimeSpan(string timeString, int timeRangeStepSize = 1)
        {
            int hoursNumber;
            int minutesNumber;

            // Check match of time
            var match = Pattern.Match(timeString);
            // A null string throws ArgumentNullException from Match, and a non-matching one throws
            // ArgumentException.
            if (match.Success)
            {
                int.TryParse(match.Groups[1].Value, out hoursNumber);
                int.TryParse(match.Groups[2].Value, out minutesNumber);
            }
            else
            {
                throw new ArgumentException("timeString");
            }
            // Round minutes
            minutesNumber = RoundMinutes(minutesNumber, timeRangeStepSize);
            // Minutes may round up to 60, and the TimeSpan constructor carries that into the hour.
            // For example "14:53" with step 15 gives 15:00.
            return new TimeSpan(hoursNumber, minutesNumber, 0);
            
        }

        /// <summary>
        /// Rounds minutes to the nearest multiple of timeRangeStepSize
        /// </summary>
        /// <param name="minutes">Minutes you want rounded. E.g. 19</param>
        /// <param name="timeRangeStepSize">The step size of the time range. E.g. 15 </param>
        /// <returns>Returns the rounded minutes. E.g. 15</returns>
        private static int RoundMinutes(int minutes, int timeRangeStepSize)
        {
            // Rounding to nearest multiple of timeRangeStepSize
            var diff = minutes % timeRangeStepSize;
            int minutesRounded;
            // Ties round down because of integer division. With step 15 the half is 7, so a diff
            // of 7 goes down and 8 goes up. A step of 0 throws DivideByZeroException.
            if (diff > (timeRangeStepSize / 2))
            {
                // Next multiple
                minutesRounded = minutes + (timeRangeStepSize - diff);
            }
            else
            {
                // Previous multiple
                minutesRounded = minutes - diff;
            }

            return minutesRounded;
        }
    }
}
