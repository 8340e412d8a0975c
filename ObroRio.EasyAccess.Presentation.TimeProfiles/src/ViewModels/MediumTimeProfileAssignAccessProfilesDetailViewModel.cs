using System;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Localization.Presentation.Time.TimeProfiles;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.TimeProfiles.ViewModels
{
    /// <summary>
    ///     View model for the MediumTimeProfile detail view.
    /// </summary>
    [PhilosophySpecific(Philosophy.FocusPro)]
    public class MediumTimeProfileAssignAccessProfilesDetailViewModel : DetailViewModel<MediumTimeProfileAssignAccessProfilesViewModel, MediumTimeProfile>
    {
        #region Constructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="MediumTimeProfileAssignAccessProfilesDetailViewModel" /> class.
        /// </summary>
        /// <param name="logger">The logger.</param>
        /// <param name="infobarService">The info bar service.</param>
        /// <param name="uiServices">The ui services.</param>
        public MediumTimeProfileAssignAccessProfilesDetailViewModel(ILogger logger, IInfoBarService infobarService, IUiServicesFacade uiServices)
            : base(logger, infobarService, uiServices)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        ///     Gets dialog title. Single place for generating dialog title.
        /// </summary>
        public string DialogTitle
        {
            // Computed on each read from the current entity name, so the title follows renames; a
            // null name simply formats as empty.
            get { return string.Format(TimeProfilesStrings.AssignAccessProfilesToMediumTimeProfileTitle, this.EntityViewModel.Name); }
        }

        #endregion
    }
}
