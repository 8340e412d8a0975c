/*
 * Time zone repository for the Standard and Focus philosophies. It inherits everything from
 * TimeZoneRepository and overrides TimeZoneValidator to return one
 * StandardAndFocusTimeZoneValidator made in the constructor.
 */
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.TimeProfiles.Validators;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.TimeProfiles.StandardAndFocus
{
    [PhilosophySpecific(Philosophy.Standard, Philosophy.Focus)]
    public class StandardAndFocusTimeZoneRepository :
        TimeZoneRepository,
        IStandardAndFocusTimeZoneRepository
    {
        private readonly TimeZoneValidator timeZoneValidator;

        public StandardAndFocusTimeZoneRepository(IUnitOfWork unitOfWork, Utility.Logging.ILogger logger) :
            base(unitOfWork, logger)
        {
            // This validator supplies its own range 3 rule to the shared TimeZoneValidator checks.
            timeZoneValidator = new StandardAndFocusTimeZoneValidator();
        }

        protected override TimeZoneValidator TimeZoneValidator => timeZoneValidator;
    }
}
