/*
 * Checks the time zones of a time profile: every day must be active in exactly one zone, the
 * profile must hold exactly TimeZonesCountMax zones, and each zone must pass the TimeZoneValidator
 * supplied by the subclass. Problems are collected as entity errors on the caller's result,
 * nothing is thrown, and a null TimeZones collection skips both checks.
 */
using System;
using System.Globalization;
using System.Linq;
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Common.Localization.Presentation.Time.Days;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.TimeProfiles.Validators
{
    public abstract class TimeProfileValidator<TTimeProfile> where TTimeProfile : Data.Model.TimeProfiles.TimeProfile
    {
        protected abstract TimeZoneValidator TimeZoneValidator
        {
            get;
        }

        public virtual void Validate(TTimeProfile entity, ValidationResult<TTimeProfile> validationResult)
        {
            ValidateTimeZoneDayUniqueness(entity, validationResult);
            ValidateTimeZones(entity, validationResult);
        }

        private void ValidateTimeZones(TTimeProfile entity, ValidationResult<TTimeProfile> validationResult)
        {
            if (entity.TimeZones == null)
                return;

            // Example: with TimeZonesCountMax of 7 and 6 zones, one error naming 7 is added, and
            // the zones are still validated one by one.
            if (entity.TimeZones.Count != entity.TimeZonesCountMax)
            {
                validationResult.EntityValidationErrors.Add(
                    string.Format(ErrorMessages.TimeProfileIncorrectNumberOfTimeZones, entity.TimeZonesCountMax));
            }

            var entityTimeZoneError = string.Format(CultureInfo.CurrentUICulture,
                ErrorMessages.TimeProfileEntityTimeZoneError);

            foreach (var timeZone in entity.TimeZones)
            {
                // Each zone is validated into its own temporary result whose detailed errors are
                // dropped; only one generic message is added per invalid zone, so three invalid
                // zones give three identical entries.
                var validationResultTemp = new ValidationResult<Data.Model.TimeProfiles.TimeZone>(timeZone);
                TimeZoneValidator.Validate(timeZone, validationResultTemp);

                if (!validationResultTemp.IsValid)
                {
                    validationResult.EntityValidationErrors.Add(entityTimeZoneError);
                }
            }
        }

        private void ValidateTimeZoneDayUniqueness(TTimeProfile entity, ValidationResult<TTimeProfile> validationResult)
        {
            if (entity.TimeZones == null)
                return;

            // Counts, for each day, the zones in which that day is active; zero gives the
            // no-assignment error and two or more give the wrong-assignment error, both with the
            // localized day name.
            foreach (Day day in TimeZoneHelper.Days)
            {
                var countOfTimeZonesThisDay =
                    entity.TimeZones.Count(tz => TimeZoneHelper.IsActive(tz, day));

                if (countOfTimeZonesThisDay == 1)
                    continue;

                string dayString = TimeZoneHelper.GetLocalization(day, DayStrings.ResourceManager);

                if (countOfTimeZonesThisDay == 0)
                {
                    validationResult.EntityValidationErrors.Add(
                        string.Format(ErrorMessages.TimeProfileNoDayAssignment, dayString));
                }
                else
                {
                    validationResult.EntityValidationErrors.Add(
                        string.Format(ErrorMessages.TimeProfileWrongDayAssignment, dayString));
                }

            }
        }
    }
}
