/*
 * Checks a TimeZone's three time ranges and records each problem as a PropertyValidationError in
 * the caller's ValidationResult rather than throwing. Validate runs three passes in a fixed
 * sequence. First, each range must be empty or have its start before its end. Second, no time may
 * exceed TimeRange.MaximumTime. Third, range 2 must start and end after range 1 ends, and range 3
 * is checked by whatever rule the derived class supplies. Property names are resolved once in the
 * constructor and reused to build the nested keys that errors are filed under.
 */
using System;
using System.Globalization;
using System.Resources;
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;
using TimeZone = ObroRio.EasyAccess.Data.Model.TimeProfiles.TimeZone;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.TimeProfiles.Validators
{
    public abstract class TimeZoneValidator
    {
        /// <summary>
        /// Names of the Time1 and Time2 properties of TimeZone, joined with a dot to the TimeRange
        /// member names to form the key for each error.
        /// </summary>
        private readonly string time1PropertyName;
        private readonly string time2PropertyName;
        /// <summary>
        /// Protected, unlike the two names above, so derived validators can build the same keys for
        /// range 3 and for start and end times.
        /// </summary>
        protected readonly string Time3PropertyName;
        protected readonly string TimeStartPropertyName;
        protected readonly string TimeEndPropertyName;
        

        /// <summary>
        /// Resolves each name once from a lambda over the model types, so the checks reuse these
        /// strings instead of looking them up on every call.
        /// </summary>
        protected TimeZoneValidator()
        {
            this.time1PropertyName =
                PropertyHelper.GetPropertiesName<TimeZone, TimeRange>(
                    tz => tz.Time1);
            this.time2PropertyName =
                PropertyHelper.GetPropertiesName<TimeZone, TimeRange>(
                    tz => tz.Time2);
            this.Time3PropertyName =
                PropertyHelper.GetPropertiesName<TimeZone, TimeRange>(
                    tz => tz.Time3);
            this.TimeStartPropertyName =
                PropertyHelper.GetPropertyName<TimeRange, TimeSpan>(
                    tr => tr.StartTime);
            this.TimeEndPropertyName =
                PropertyHelper.GetPropertyName<TimeRange, TimeSpan>(
                    tr => tr.EndTime);
        }

        
        /// <summary>
        /// Runs all three passes without stopping at the first failure, so one range can collect
        /// several errors, for example a start time past the maximum that is also not before its
        /// end. The method is virtual, so a derived validator can add checks around these.
        /// </summary>
        public virtual void Validate(TimeZone entity, ValidationResult<TimeZone> validationResult)
        {
            ValidateStartEndTimeComparison(entity, validationResult);
            ValidateTimeMaxValue(entity, validationResult);
            ValidateTimeRanges(entity, validationResult);
            
        }

        /// <summary>
        /// Range 2 is checked here, and the range 3 check is handed to the derived class's rule,
        /// which runs after it.
        /// </summary>
        private void ValidateTimeRanges(TimeZone entity, ValidationResult<TimeZone> returnValue)
        {
            ValidateTimeRange2(entity, returnValue);
            ValidateTimeRange3(entity, returnValue);
        }

        /// <summary>
        /// Flags any range that is neither empty nor in order. Each failure adds two errors, one
        /// keyed to the start property and one to the end, so both fields show a message.
        /// </summary>
        private void ValidateStartEndTimeComparison(TimeZone entity, ValidationResult<TimeZone> returnValue)
        {
            if (!IsValidTimeRangeStartAndEndTime(entity.Time1))
            {
                string startPropertyName = $"{time1PropertyName}.{TimeStartPropertyName}";
                string endPropertyName = $"{time1PropertyName}.{TimeEndPropertyName}";
                // The format hh':'mm prints hours and minutes with a literal colon, so a start of
                // 9 h 5 min appears as 09:05 in the message.
                string errorMessage = string.Format(CultureInfo.CurrentUICulture,
                    ErrorMessages.TimeZoneStartTimeIsEqualOrBiggerThanEndTime,
                    entity.Time1.StartTime.ToString("hh':'mm"),
                    entity.Time1.EndTime.ToString("hh':'mm"));
                returnValue.PropertyValidationErrors.Add(new PropertyValidationError(startPropertyName, errorMessage));

                // Reuses errorMessage for the end-time message, whose format arguments name the
                // end first and the start second.
                errorMessage = string.Format(CultureInfo.CurrentUICulture,
                    ErrorMessages.TimeZoneEndTimeIsEqualOrLessThanStartTime, entity.Time1.EndTime.ToString("hh':'mm"),
                    entity.Time1.StartTime.ToString("hh':'mm"));
                returnValue.PropertyValidationErrors.Add(new PropertyValidationError(endPropertyName, errorMessage));
            }

            if (!IsValidTimeRangeStartAndEndTime(entity.Time2))
            {
                string startPropertyName = $"{time2PropertyName}.{TimeStartPropertyName}";
                string endPropertyName = $"{time2PropertyName}.{TimeEndPropertyName}";
                string errorMessage = string.Format(CultureInfo.CurrentUICulture,
                    ErrorMessages.TimeZoneStartTimeIsEqualOrBiggerThanEndTime,
                    entity.Time2.StartTime.ToString("hh':'mm"),
                    entity.Time2.EndTime.ToString("hh':'mm"));
                returnValue.PropertyValidationErrors.Add(new PropertyValidationError(startPropertyName, errorMessage));

                errorMessage = string.Format(CultureInfo.CurrentUICulture,
                    ErrorMessages.TimeZoneEndTimeIsEqualOrLessThanStartTime, entity.Time2.EndTime.ToString("hh':'mm"),
                    entity.Time2.StartTime.ToString("hh':'mm"));
                returnValue.PropertyValidationErrors.Add(new PropertyValidationError(endPropertyName, errorMessage));
            }

            if (!IsValidTimeRangeStartAndEndTime(entity.Time3))
            {
                string startPropertyName = $"{Time3PropertyName}.{TimeStartPropertyName}";
                string endPropertyName = $"{Time3PropertyName}.{TimeEndPropertyName}";
                string errorMessage = string.Format(CultureInfo.CurrentUICulture,
                    ErrorMessages.TimeZoneStartTimeIsEqualOrBiggerThanEndTime,
                    entity.Time3.StartTime.ToString("hh':'mm"),
                    entity.Time3.EndTime.ToString("hh':'mm"));
                returnValue.PropertyValidationErrors.Add(new PropertyValidationError(startPropertyName, errorMessage));

                errorMessage = string.Format(CultureInfo.CurrentUICulture,
                    ErrorMessages.TimeZoneEndTimeIsEqualOrLessThanStartTime, entity.Time3.EndTime.ToString("hh':'mm"),
                    entity.Time3.StartTime.ToString("hh':'mm"));
                returnValue.PropertyValidationErrors.Add(new PropertyValidationError(endPropertyName, errorMessage));
            }
        }

        /// <summary>
        /// The comparison is strict, so a time equal to TimeRange.MaximumTime passes. Each of the
        /// six times is checked on its own and may add its own error, whose message takes no format
        /// arguments.
        /// </summary>
        private void ValidateTimeMaxValue(TimeZone entity, ValidationResult<TimeZone> returnValue)
        {
            if (entity.Time1.StartTime > TimeRange.MaximumTime)
            {
                string startTimePropertyName = $"{time1PropertyName}.{TimeStartPropertyName}";
                returnValue.PropertyValidationErrors.Add(new PropertyValidationError(startTimePropertyName,
                    ErrorMessages.TimeZoneTimeMaximum));
            }

            if (entity.Time1.EndTime > TimeRange.MaximumTime)
            {
                string endTimePropertyName = $"{time1PropertyName}.{TimeEndPropertyName}";
                returnValue.PropertyValidationErrors.Add(new PropertyValidationError(endTimePropertyName,
                    ErrorMessages.TimeZoneTimeMaximum));
            }

            if (entity.Time2.StartTime > TimeRange.MaximumTime)
            {
                string startTimePropertyName = $"{time2PropertyName}.{TimeStartPropertyName}";
                returnValue.PropertyValidationErrors.Add(new PropertyValidationError(startTimePropertyName,
                    ErrorMessages.TimeZoneTimeMaximum));
            }

            if (entity.Time2.EndTime > TimeRange.MaximumTime)
            {
                string endTimePropertyName = $"{time2PropertyName}.{TimeEndPropertyName}";
                returnValue.PropertyValidationErrors.Add(new PropertyValidationError(endTimePropertyName,
                    ErrorMessages.TimeZoneTimeMaximum));
            }

            if (entity.Time3.StartTime > TimeRange.MaximumTime)
            {
                string startTimePropertyName = $"{Time3PropertyName}.{TimeStartPropertyName}";
                returnValue.PropertyValidationErrors.Add(new PropertyValidationError(startTimePropertyName,
                    ErrorMessages.TimeZoneTimeMaximum));
            }

            if (entity.Time3.EndTime > TimeRange.MaximumTime)
            {
                string endTimePropertyName = $"{Time3PropertyName}.{TimeEndPropertyName}";
                returnValue.PropertyValidationErrors.Add(new PropertyValidationError(endTimePropertyName,
                    ErrorMessages.TimeZoneTimeMaximum));
            }
        }

        /// <summary>
        /// Derived validators define the range 3 rule; it receives the same result object and adds
        /// its errors alongside the others.
        /// </summary>
        protected abstract void ValidateTimeRange3(TimeZone entity, ValidationResult<TimeZone> returnValue);

        /// <summary>
        /// A range passes when both ends sit at TimeRange.MinimumTime, which marks it as unused, or
        /// when its start is strictly before its end. So 09:00 to 10:00 passes, 10:00 to 09:00
        /// fails, and equal start and end fail unless both are MinimumTime.
        /// </summary>
        private bool IsValidTimeRangeStartAndEndTime(TimeRange timeRange)
        {
            return ((timeRange.StartTime == TimeRange.MinimumTime && timeRange.EndTime == TimeRange.MinimumTime)
                    ||
                    timeRange.StartTime < timeRange.EndTime);
        }

        /// <summary>
        /// Requires a used range 2 to lie wholly after the end of range 1. With range 1 at 08:00 to
        /// 12:00, a range 2 of 12:00 to 13:00 gets a start error, because 12:00 is not after 12:00,
        /// while its end of 13:00 passes. Range 1 being empty is not tested here, so range 2 then
        /// only has to start and end after MinimumTime.
        /// </summary>
        private void ValidateTimeRange2(TimeZone entity, ValidationResult<TimeZone> returnValue)
        {
            if (entity.Time2.StartTime == TimeRange.MinimumTime &&
                entity.Time2.EndTime == TimeRange.MinimumTime)
            {
                //Time range 2 does not exist.
                return;
            }

            if (entity.Time2.StartTime <= entity.Time1.EndTime)
            {
                string startTimePropertyName = $"{time2PropertyName}.{TimeStartPropertyName}";
                string errorMessage = string.Format(CultureInfo.CurrentUICulture,
                    ErrorMessages.TimeZoneStartTimeWithinPreviousTimeRange,
                    entity.Time2.StartTime.ToString("hh':'mm"));
                returnValue.PropertyValidationErrors.Add(
                    new PropertyValidationError(startTimePropertyName, errorMessage));
            }

            if (entity.Time2.EndTime <= entity.Time1.EndTime)
            {
                string endTimePropertyName = $"{time2PropertyName}.{TimeEndPropertyName}";
                string errorMessage = string.Format(CultureInfo.CurrentUICulture,
                    ErrorMessages.TimeZoneEndTimeWithinPreviousTimeRange,
                    entity.Time2.EndTime.ToString("hh':'mm"));
                returnValue.PropertyValidationErrors.Add(
                    new PropertyValidationError(endTimePropertyName, errorMessage));
            }
        }
    }
}
