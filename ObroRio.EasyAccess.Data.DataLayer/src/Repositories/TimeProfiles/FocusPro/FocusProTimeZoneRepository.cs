/*
 * Connects the shared TimeZoneRepository to FocusPro validation. The constructor creates one
 * FocusProTimeZoneValidator, and the overridden TimeZoneValidator property returns it, so the base
 * class receives that same instance on each access.
 */
using System.Data.Entity;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.TimeProfiles.Validators;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.TimeProfiles.FocusPro
{
    /// <summary>
    /// Time zone repository for the FocusPro and Foreign philosophies; its range-3 rules come from
    /// FocusProTimeZoneValidator.
    /// </summary>
    [PhilosophySpecific(Philosophy.FocusPro, Philosophy.Foreign)]
    public class FocusProTimeZoneRepository :
        TimeZoneRepository,
        IFocusProTimeZoneRepository
    {
        private readonly TimeZoneValidator timeZoneValidator;

        public FocusProTimeZoneRepository(IUnitOfWork unitOfWork, Utility.Logging.ILogger logger) :
            base(
                unitOfWork,
                logger)
        {
            timeZoneValidator = new FocusProTimeZoneValidator();
        }

        /// <summary>
        /// Typed as the abstract TimeZoneValidator, which holds the range 1 and range 2 checks; the
        /// derived validator supplies at least the range 3 rule.
        /// </summary>
        protected override TimeZoneValidator TimeZoneValidator => timeZoneValidator;
    }
}
