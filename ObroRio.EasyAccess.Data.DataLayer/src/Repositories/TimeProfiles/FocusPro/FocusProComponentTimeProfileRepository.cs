/*
 * Applies FocusPro time profile rules to component time profiles. All repository behavior comes
 * from ComponentTimeProfileRepository; this class only overrides the TimeProfileValidator property
 * so that it returns a FocusProTimeProfileValidator. That validator is built once in the
 * constructor and kept for the repository's lifetime.
 */
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.TimeProfiles.Validators;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.TimeProfiles.FocusPro
{
    /// <summary>
    /// Marked for the FocusPro and Foreign philosophies.
    /// </summary>
    [PhilosophySpecific(Philosophy.FocusPro, Philosophy.Foreign)]
    public class FocusProComponentTimeProfileRepository :
        ComponentTimeProfileRepository,
        IFocusProComponentTimeProfileRepository
    {
        private readonly TimeProfileValidator<ComponentTimeProfile> timeProfileValidator;

        public FocusProComponentTimeProfileRepository(
            IUnitOfWork unitOfWork, 
            Utility.Logging.ILogger logger) :
            base(unitOfWork, logger)
        {
            timeProfileValidator = new FocusProTimeProfileValidator<ComponentTimeProfile>();
        }

        /// <summary>
        /// The override hands the base class this stored instance on every access, never a new one.
        /// </summary>
        protected override TimeProfileValidator<ComponentTimeProfile> TimeProfileValidator => timeProfileValidator;

    }
}
