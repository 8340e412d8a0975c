/*
 * Holds the medium and component time profile repositories for the Standard and Focus
 * philosophies, as the PhilosophySpecific attribute on each marks. Both follow one pattern: they
 * inherit all storage behavior from their base repository and override TimeProfileValidator. The
 * override returns a StandardAndFocusTimeProfileValidator of the matching entity type, created
 * once in the constructor. The FocusPro repositories follow the same pattern with a different
 * validator, so a philosophy's rules are chosen by which repository class is used.
 */
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.TimeProfiles.Validators;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.TimeProfiles.StandardAndFocus
{
    [PhilosophySpecific(Philosophy.Standard, Philosophy.Focus)]
    public class StandardAndFocusMediumTimeProfileRepository :
        MediumTimeProfileRepository,
        IStandardAndFocusMediumTimeProfileReposiotry
    {
        private readonly TimeProfileValidator<MediumTimeProfile> timeProfileValidator;

        public StandardAndFocusMediumTimeProfileRepository(
            IUnitOfWork unitOfWork, 
            Utility.Logging.ILogger logger) :
            base(
                unitOfWork,
                logger)
        {
            timeProfileValidator = new StandardAndFocusTimeProfileValidator<MediumTimeProfile>();
        }

        protected override TimeProfileValidator<MediumTimeProfile> TimeProfileValidator => timeProfileValidator;
    }

    /// <summary>
    /// Same shape as the medium repository above, typed for ComponentTimeProfile.
    /// </summary>
    [PhilosophySpecific(Philosophy.Standard, Philosophy.Focus)]
    public class StandardAndFocusComponentTimeProfileRepository :
        ComponentTimeProfileRepository,
        IStandardAndFocusComponentTimeProfileRepository
    {
        private readonly TimeProfileValidator<ComponentTimeProfile> timeProfileValidator;

        public StandardAndFocusComponentTimeProfileRepository(
            IUnitOfWork unitOfWork, 
            Utility.Logging.ILogger logger) :
            base(
                unitOfWork, 
                logger)
        {
            timeProfileValidator = new StandardAndFocusTimeProfileValidator<ComponentTimeProfile>();
        }

        protected override TimeProfileValidator<ComponentTimeProfile> TimeProfileValidator => timeProfileValidator;
    }
}
