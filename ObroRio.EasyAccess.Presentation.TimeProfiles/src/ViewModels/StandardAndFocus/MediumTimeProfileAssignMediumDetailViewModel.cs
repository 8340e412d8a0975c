/*
 * Backs the dialog that assigns media to a medium time profile. Everything except the dialog title
 * comes from DetailViewModel, which receives the logger, info bar service and UI services.
 */
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Localization.Presentation.Time.TimeProfiles;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.TimeProfiles.ViewModels.StandardAndFocus
{
    [PhilosophySpecific(Philosophy.Standard, Philosophy.Focus)]
    public class MediumTimeProfileAssignMediumDetailViewModel : DetailViewModel<MediumTimeProfileAssignMediumViewModel, MediumTimeProfile>
    {
        /// <summary>
        /// The localized title is formatted with the name of the profile being edited, read from
        /// EntityViewModel.Name.
        /// </summary>
        public string DialogTitle => string.Format(TimeProfilesStrings.AssignMediumToMediumTimeProfileTitle, EntityViewModel.Name);

        public MediumTimeProfileAssignMediumDetailViewModel(
            ILogger logger,
            IInfoBarService infobarService,
            IUiServicesFacade uiServices) : base(logger, infobarService, uiServices)
        {
        }
    }
}
