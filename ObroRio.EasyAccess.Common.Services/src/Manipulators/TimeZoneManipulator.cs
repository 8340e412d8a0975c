/*
 * Connects an ITimeZoneManager to the generic manipulator and validator contracts for TimeZone.
 * Creation, validation and reverting go to the manager. Saving through this contract is rejected.
 */
using System;
using System.Linq.Expressions;
using ObroRio.EasyAccess.Data.DataLayer.Facades;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using TimeZone = ObroRio.EasyAccess.Data.Model.TimeProfiles.TimeZone;

namespace ObroRio.EasyAccess.Common.Services.Manipulators
{
    public class TimeZoneManipulator : IEntityManipulator<TimeZone, int>,
                                       IEntityValidator<TimeZone, int>
    {
        private readonly ITimeZoneManager timeZoneManager;

        public TimeZoneManipulator(ITimeZoneManager timeZoneManager)
        {
            this.timeZoneManager = timeZoneManager;
        }

        public TimeZone CreateNew()
        {
            return timeZoneManager.CreateNewTimeZone();
        }

        /// <summary>
        /// This always throws InvalidOperationException, so no generic save path can store a time
        /// zone through this adapter.
        /// </summary>
        public void InsertOrUpdate(TimeZone entity)
        {
            throw new InvalidOperationException("should not be used");
        }

        /// <summary>
        /// Property-level validation goes through the same whole-entity ValidateTimeZone call as
        /// Validate.
        /// </summary>
        public ValidationResult<TimeZone> ValidateProperty(TimeZone entity,
                                                           Expression<Func<TimeZone, object>> propertyDescriptor)
        {
            return timeZoneManager.ValidateTimeZone(entity);
        }

        public ValidationResult<TimeZone> Validate(TimeZone entity)
        {
            return timeZoneManager.ValidateTimeZone(entity);
        }

        public void RevertChanges(object untypedEntity)
        {
            // The explicit cast throws InvalidCastException for any object that is not a TimeZone.
            // A null reference reaches the manager as null.
            timeZoneManager.RevertTimeZoneChanges((TimeZone) untypedEntity);
        }
    }
}
