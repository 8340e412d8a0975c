using System;
using System.Collections.Generic;
using System.Linq;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;
using TimeZone = ObroRio.EasyAccess.Data.Model.TimeProfiles.TimeZone;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.TimeProfiles.Validators;
using Utility.Logging;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.TimeProfiles
{
    public abstract class TimeZoneRepository : Repository<TimeZone, Int32>, ITimeZoneRepository
    {
        protected TimeZoneRepository(IUnitOfWork unitOfWork, ILogger logger) : base(unitOfWork, logger)
        {
        }

        /// <summary>
        /// Subclasses choose the device-family validator that Validate applies after the base
        /// checks.
        /// </summary>
        protected abstract TimeZoneValidator TimeZoneValidator
        {
            get;
        }

        /// <summary>
        /// Gets a dictionary with the ids of the time zone states as keys and their names as values.
        /// </summary>
        /// <returns>a dictionary with the ids of the time zone states as keys and their names as values.</returns>
        public IDictionary<Int32, String> GetTimeZoneStateIdsAndNamesDictionary()
        {
            // Maps each state id to its localization key code, not to a display text.
            return Context.TimeZoneStates.ToDictionary(tzs => tzs.Id, tzs => tzs.LocKeyCode);
        }

        public override ValidationResult<TimeZone> Validate(TimeZone entity)
        {
            // Null is rejected up front because the device validator dereferences the entity
            // without a check.
            if (entity == null) throw new ArgumentNullException("entity");

            var result = base.Validate(entity);

            TimeZoneValidator.Validate(entity, result);

            return result;
        }
    }
}
