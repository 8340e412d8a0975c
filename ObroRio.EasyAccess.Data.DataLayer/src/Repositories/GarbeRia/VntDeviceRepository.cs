namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.GarbeRia
{
    using System.Data.Entity;

    using Common.Core.Helpers;
    using Data.Model.GarbeRia;
    using DataLayer.Repositories.Validation;
    using Utility.Logging;

    /// <summary>
    /// Represents the storage repository for VNTs.
    /// </summary>
    public class VntDeviceRepository : RepositoryForLockingplan<VntDevice, int>, IVntDeviceRepository
    {
        /// <summary>
        /// The maximum validation days.
        /// </summary>
        private const int MaxValidationDays = 400;

        /// <summary>
        /// The maximum events count.
        /// </summary>
        private const int MaxEventsCount = 200;

        /// <summary>
        /// The maximum value of valid port number.
        /// </summary>
        private const int MaxPortNumber = 65535;

        /// <summary>
        /// The name of the validation days of VNT property.
        /// </summary>
        private readonly string validationDaysPropertyName;

        /// <summary>
        /// The name of the events count of VNT property.
        /// </summary>
        private readonly string eventsCountPropertyName;

        /// <summary>
        /// The name of the port value property of VNT.
        /// </summary>
        private readonly string portValuePropertyName;

        /// <summary>
        /// Initializes a new instance of the <see cref="VntDeviceRepository"/> class.
        /// </summary>
        /// <param name="unitOfWork">The unit of work of the data source which operations are performed on.</param>
        /// <param name="logger">The logger</param>
        public VntDeviceRepository(IUnitOfWork unitOfWork, ILogger logger)
            : base(unitOfWork, logger)
        {
            // Property names are resolved once here and reused as error keys by the validators
            // below.
            this.validationDaysPropertyName = PropertyHelper.GetPropertyName<VntDevice, int>(vnt => vnt.ValidationDays);
            this.eventsCountPropertyName = PropertyHelper.GetPropertyName<VntDevice, int>(vnt => vnt.EventsCount);
            // The name is taken from the nested Port expression; errors for the port are keyed by
            // it.
            this.portValuePropertyName = PropertyHelper.GetPropertyName<VntDevice, int>(vnt => vnt.IpAddress.Port);
        }

        /// <inheritdoc />
        public override ValidationResult<VntDevice> CanDelete(VntDevice entity)
        {
            var returnValue = base.CanDelete(entity);

            // Deletion of these devices is always refused, in addition to any base errors.
            returnValue.EntityValidationErrors.Add("Entity cannot be deleted.");

            return returnValue;
        }

        /// <inheritdoc />
        public override ValidationResult<VntDevice> Validate(VntDevice entity)
        {
            var returnValue = base.Validate(entity);

            // All three range checks run independently, so one entity can collect several property
            // errors.
            this.ValidateValidationDays(entity, returnValue);

            this.ValidateEventCount(entity, returnValue);

            this.ValidatePort(entity, returnValue);

            return returnValue;
        }

        /// <summary>
        /// Validates the port value.
        /// </summary>
        /// <param name="entity">The entity which is being validated.</param>
        /// <param name="validationResult">The validation result.</param>
        private void ValidatePort(VntDevice entity, ValidationResult<VntDevice> validationResult)
        {
            var port = entity.IpAddress.Port;

            // Accepts 0 through 65535 inclusive, the range of a TCP/UDP port number.
            if (port < 0 || port > MaxPortNumber)
            {
                validationResult.PropertyValidationErrors.Add(new PropertyValidationError(this.portValuePropertyName, ErrorMessages.PortNumberNotValid));
            }
        }

        /// <summary>
        /// Validates the event count.
        /// </summary>
        /// <param name="entity">The entity which is being validated.</param>
        /// <param name="validationResult">The validation result.</param>
        private void ValidateEventCount(VntDevice entity, ValidationResult<VntDevice> validationResult)
        {
            var eventCount = entity.EventsCount;

            // Accepts 0 through 200 inclusive; negative counts fail with the same maximum message.
            if (eventCount < 0 || eventCount > MaxEventsCount)
            {
                validationResult.PropertyValidationErrors.Add(new PropertyValidationError(this.eventsCountPropertyName, string.Format(ErrorMessages.MaximumEventsCount, MaxEventsCount)));
            }
        }

        /// <summary>
        /// Validates the validation days of the VNT.
        /// </summary>
        /// <param name="entity">The entity which is being validated.</param>
        /// <param name="validationResult">The validation result.</param>
        private void ValidateValidationDays(VntDevice entity, ValidationResult<VntDevice> validationResult)
        {
            var validationDays = entity.ValidationDays;

            // Accepts 0 through 400 inclusive; the message reports only the upper limit.
            if (validationDays < 0 || validationDays > MaxValidationDays)
            {
                validationResult.PropertyValidationErrors.Add(new PropertyValidationError(this.validationDaysPropertyName, string.Format(ErrorMessages.MaximumValidationDays, MaxValidationDays)));
            }
        }
    }
}
