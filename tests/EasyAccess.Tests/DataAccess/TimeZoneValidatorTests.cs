/*
 * Runs the two time-zone validators directly on hand-built time zones and reads the property
 * errors they add to a ValidationResult.
 */
using System;
using System.Linq;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.TimeProfiles.Validators;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;
using Xunit;
using TimeZone = ObroRio.EasyAccess.Data.Model.TimeProfiles.TimeZone;

namespace EasyAccess.Tests.DataAccess
{
    public class TimeZoneValidatorTests
    {
        /// <summary>
        /// Whole hours only: Range(8, 12) spans 08:00 to 12:00, and Range(12, 8) ends before it
        /// starts.
        /// </summary>
        private static TimeRange Range(int fromHour, int toHour)
        {
            return new TimeRange { StartTime = TimeSpan.FromHours(fromHour), EndTime = TimeSpan.FromHours(toHour) };
        }

        /// <summary>
        /// Validate fills a result passed to it instead of returning one, so the helper creates the
        /// result around the time zone and hands it back.
        /// </summary>
        private static ValidationResult<TimeZone> Validate(TimeZoneValidator validator, TimeZone timeZone)
        {
            var result = new ValidationResult<TimeZone>(timeZone);
            validator.Validate(timeZone, result);
            return result;
        }

        [Fact]
        public void ValidTimeZone_PassesTheStandardRules()
        {
            // Two ordered ranges, an empty third range and a second free day in state 3 pass the
            // standard rules.
            var timeZone = new TimeZone { Time1 = Range(8, 12), Time2 = Range(13, 17), Time3 = new TimeRange(), TimeZoneStateId = 3, Free2Active = true };

            Assert.True(Validate(new StandardAndFocusTimeZoneValidator(), timeZone).IsValid);
        }

        [Fact]
        public void RangeEndingBeforeItStarts_FlagsStartAndEndWithTheirTimes()
        {
            var timeZone = new TimeZone { Time1 = Range(12, 8), Time2 = new TimeRange(), Time3 = new TimeRange() };

            var errors = Validate(new FocusProTimeZoneValidator(), timeZone).PropertyValidationErrors.ToList();

            // The reversed range is flagged on both its ends, start first, and on no other
            // property.
            Assert.Equal(new[] { "Time1.StartTime", "Time1.EndTime" }, errors.Select(e => e.PropertyName).ToArray());
            Assert.False(string.IsNullOrEmpty(errors[0].ErrorMessage));
        }

        [Fact]
        public void StandardRules_AllowNoThirdRangeAndFreeDaysOnlyInStateThree()
        {
            // Three faults at once: a third range and a third free day outside state 3;
            // Free2Active is left unset, so it must not be flagged.
            var timeZone = new TimeZone { Time1 = Range(8, 12), Time2 = Range(13, 17), Time3 = Range(18, 20), TimeZoneStateId = 1, Free3Active = true };

            var properties = Validate(new StandardAndFocusTimeZoneValidator(), timeZone).PropertyValidationErrors.Select(e => e.PropertyName).ToList();

            Assert.Contains("Time3.StartTime", properties);
            Assert.Contains("Time3.EndTime", properties);
            Assert.Contains("Free3Active", properties);
            Assert.DoesNotContain("Free2Active", properties);
        }
    }
}
