namespace ObroRio.EasyAccess.Common.Services
{
    using System;
    using System.Collections.Generic;

    using ObroRio.EasyAccess.Data.DataLayer.Facades;
    using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;

    using TimeZone = ObroRio.EasyAccess.Data.Model.TimeProfiles.TimeZone;

    /// <summary>
    /// Manages time zones through a shared entity manipulator and its validators. Callers should
    /// check CanDeleteTimeZone before DeleteTimeZone and use RevertTimeZoneChanges to drop unsaved
    /// edits, since validation only reports errors and does not itself block a save or delete.
    /// ValidateTimeProfileProperty takes a time zone despite its name, and validates only the
    /// property picked by the expression, for example tz =&gt; tz.Name.
    /// </summary>
    public interface ITimeZoneManager
    {
        /// <summary>
        /// Gets the IEntityManipulator for time zones.
        /// </summary>
        IEntityManipulator<TimeZone, int> TimeZoneManipulator { get; }

        /// <summary>
        /// Returns the possible tv time zones and their translations ordered by Id.
        /// The dictionary keys are the Ids of the time zones.
        /// </summary>
        IDictionary<int, string> GetTimeZoneStateIdsAndNames(bool refresh = false);

        /// <summary>
        /// Creates new time zone populating some necessary data.
        /// </summary>
        /// <returns>An instance of time zone.</returns>
        TimeZone CreateNewTimeZone();

        /// <summary>
        /// Deletes time zone.
        /// </summary>
        /// <param name="timeZone">The time zone to delete.</param>
        void DeleteTimeZone(TimeZone timeZone);

        /// <summary>
        /// Rolls back all pending changes and restores the latest saved state of a time zone.
        /// </summary>
        /// <param name="timeZone">The time zone for which to revert changes.</param>
        void RevertTimeZoneChanges(TimeZone timeZone);

        /// <summary>
        /// Validates whether the specified time zone can be deleted.
        /// </summary>
        /// <param name="timeZone">The time zone to validate.</param>
        /// <returns>The validation result.</returns>
        ValidationResult<TimeZone> CanDeleteTimeZone(TimeZone timeZone);

        /// <summary>
        /// Validates the specified time profile entering into pre-defined manipulator validators.
        /// </summary>
        /// <param name="timeZone">Time zone instance.</param>
        /// <returns>Result of validation containing validation result owner (timeZone) and potential error messages.</returns>
        ValidationResult<TimeZone> ValidateTimeZone(TimeZone timeZone);

        /// <summary>
        /// Validates the specified time zone entering into pre-defined manipulator validators.
        /// </summary>
        /// <param name="timeZone">Time zone instance.</param>
        /// <param name="propertyDescriptor">Specified name of property to be validated.</param>
        /// <returns>Result of validation containing validation result owner (timeZone) and potential error message.</returns>
        ValidationResult<TimeZone> ValidateTimeProfileProperty(
            TimeZone timeZone, System.Linq.Expressions.Expression<Func<TimeZone, object>> propertyDescriptor);
    }
}
