/*
 * Applies FocusPro time profile rules to medium time profiles. All repository behavior comes from
 * MediumTimeProfileRepository; this class only overrides the TimeProfileValidator property so that
 * it returns a FocusProTimeProfileValidator for MediumTimeProfile. That validator is built once in
 * the constructor and reused for the repository's lifetime.
 */
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.TimeProfiles.Validators;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.TimeProfiles.FocusPro
{
    /// <summary>
    /// Marked for the FocusPro and Foreign philosophies, as its component counterpart is.
    /// </summary>
    [PhilosophySpecific(Philosophy.FocusPro, Philosophy.Foreign)]
    public class FocusProMediumTimeProfileRepository :
        MediumTimeProfileRepository,
        IFocusProMediumTimeProfileRepository
    {
        private readonly TimeProfileValidator<MediumTimeProfile> timeProfileValidator;

        public FocusProMediumTimeProfileRepository(
            IUnitOfWork unitOfWork, 
            Utility.Logging.ILogger logger) :
            base(unitOfWork, logger)
        {
            timeProfileValidator = new FocusProTimeProfileValidator<MediumTimeProfile>();
        }

        /// <summary>
        /// Returns the one instance made in the constructor, so the base class sees the same
        /// validator on every access.
        /// </summary>
        protected override TimeProfileValidator<MediumTimeProfile> TimeProfileValidator => timeProfileValidator;
    }
}
