/*
 * Applies a rule for the third time range of a time zone: an empty range is accepted, otherwise
 * both its start and its end must lie after the end of the second range.
 */
using System.Globalization;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;
using TimeZone = ObroRio.EasyAccess.Data.Model.TimeProfiles.TimeZone;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.TimeProfiles.Validators
{
    public class FocusProTimeZoneValidator : TimeZoneValidator
    {
        protected override void ValidateTimeRange3(TimeZone entity, ValidationResult<TimeZone> returnValue)
        {
            // Ist Zeitraum 3 leer, dann wird nicht weiter überprüft.
            if (entity.Time3.StartTime == TimeRange.MinimumTime &&
                entity.Time3.EndTime == TimeRange.MinimumTime)
            {
                // A range whose start and end are both MinimumTime counts as empty, so no further
                // checks run.
                return;
            }

            // StartZeit des Zeitraumes 3 ist fehlerhaft.
            string startTimeProperty = $"{Time3PropertyName}.{TimeStartPropertyName}";
            // Equality counts as overlap: if range 2 ends at 12:00, a range 3 starting at 12:00 is
            // rejected.
            if (entity.Time3.StartTime <= entity.Time2.EndTime)
            {
                string errorMessageStartTime = string.Format(CultureInfo.CurrentUICulture,
                    ErrorMessages.TimeZoneStartTimeWithinPreviousTimeRange, entity.Time3.StartTime.ToString("hh':'mm"));

                returnValue.PropertyValidationErrors.Add(
                    new PropertyValidationError(startTimeProperty, errorMessageStartTime));
            }

            // EndZeit des Zeitraumes 3 ist fehlerhaft.
            string endTimeProperty = $"{Time3PropertyName}.{TimeEndPropertyName}";
            // The end is compared with the end of range 2 only, not with the start of range 3, and
            // both errors can be added for one zone.
            if (entity.Time3.EndTime <= entity.Time2.EndTime)
            {
                string errorMessageEndTime = string.Format(CultureInfo.CurrentUICulture,
                    ErrorMessages.TimeZoneEndTimeWithinPreviousTimeRange, entity.Time3.EndTime.ToString("hh':'mm"));

                returnValue.PropertyValidationErrors.Add(
                    new PropertyValidationError(endTimeProperty, errorMessageEndTime));
            }
        }
    }
}
