/*
 * Time zone validation that, after the base checks, requires range 3 to stay empty and accepts the
 * free-day flags 2 to 4 only on zones whose state is Forbidden. Errors are added per property to
 * the shared result, so one zone can collect several.
 */
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;
using TimeZone = ObroRio.EasyAccess.Data.Model.TimeProfiles.TimeZone;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.TimeProfiles.Validators
{
    public class StandardAndFocusTimeZoneValidator : TimeZoneValidator
    {
        /// <summary>
        /// Property names of the three free-day flags, resolved once in the constructor and used
        /// both as error keys and as the format argument of the message.
        /// </summary>
        private readonly string free2Property;
        private readonly string free3Property;
        private readonly string free4Property;

        public StandardAndFocusTimeZoneValidator()
        {
            this.free2Property = PropertyHelper.GetPropertiesName<TimeZone, bool>(tz => tz.Free2Active);
            this.free3Property = PropertyHelper.GetPropertiesName<TimeZone, bool>(tz => tz.Free3Active);
            this.free4Property = PropertyHelper.GetPropertiesName<TimeZone, bool>(tz => tz.Free4Active);
        }

        /// <summary>
        /// Base checks run first, so their errors precede the free-day errors in the result.
        /// </summary>
        public override void Validate(TimeZone entity, ValidationResult<TimeZone> validationResult)
        {
            base.Validate(entity, validationResult);
            ValidateFreeDays(entity, validationResult);
        }

        /// <summary>
        /// Unlike the FocusPro variant, any start or end other than MinimumTime is an error on its
        /// own, so setting only the end yields exactly one error, on the end property.
        /// </summary>
        protected override void ValidateTimeRange3(TimeZone entity, ValidationResult<TimeZone> returnValue)
        {
            // StartZeit des Zeitraumes 3 ist fehlerhaft.
            if (entity.Time3.StartTime != TimeRange.MinimumTime)
            {
                string startTimeProperty = $"{Time3PropertyName}.{TimeStartPropertyName}";
                returnValue.PropertyValidationErrors.Add(new PropertyValidationError(startTimeProperty,
                    ErrorMessages.TimeZoneTimeRange3StartTimIsNotAllowed));
            }

            // EndZeit des Zeitraumes 3 ist fehlerhaft.
            if (entity.Time3.EndTime != TimeRange.MinimumTime)
            {
                string endTimeProperty = $"{Time3PropertyName}.{TimeEndPropertyName}";
                returnValue.PropertyValidationErrors.Add(new PropertyValidationError(endTimeProperty,
                    ErrorMessages.TimeZoneTimeRange3EndTimeIsNotAllowed));
            }
        }

        /// <summary>
        /// Each flag is checked separately: a zone whose state is not Forbidden, with Free2Active
        /// and Free4Active set, gets two errors, one per property.
        /// </summary>
        private void ValidateFreeDays(TimeZone entity, ValidationResult<TimeZone> validationResult)
        {
            // Das Setzen des Freier Tag darf nur für Tag 1 erfolgen. 
            if (entity.TimeZoneStateId != TimeZoneState.Forbidden &&
                (entity.Free2Active))
            {
                validationResult.PropertyValidationErrors.Add(new PropertyValidationError(free2Property,
                    string.Format(ErrorMessages.TimeZoneFreeDayNotAllowed, free2Property)));
            }

            if (entity.TimeZoneStateId != TimeZoneState.Forbidden &&
                (entity.Free3Active))
            {
                validationResult.PropertyValidationErrors.Add(new PropertyValidationError(free3Property,
                    string.Format(ErrorMessages.TimeZoneFreeDayNotAllowed, free3Property)));
            }

            if (entity.TimeZoneStateId != TimeZoneState.Forbidden &&
                (entity.Free4Active))
            {
                validationResult.PropertyValidationErrors.Add(new PropertyValidationError(free4Property,
                    string.Format(ErrorMessages.TimeZoneFreeDayNotAllowed, free4Property)));
            }
        }
    }
}
