/*
 * Backs the dialog for assigning electronic components to a component time profile. It passes the
 * logger, info bar and UI services straight to the generic DetailViewModel and adds only a dialog
 * title.
 */
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using ObroRio.EasyAccess.Common.Localization.Presentation.Time.TimeProfiles;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.TimeProfiles.ViewModels
{
    //////////////////////////////////////////////////////////////////////
    /// Component Time Profile Assign Electronic Components Detail ViewModel
    /// /////////////////////////////////////////////////////////////////////
    public class
        ComponentTimeProfileAssignElectronicComponentsDetailViewModel : DetailViewModel
            <ComponentTimeProfileAssignElectronicComponentsViewModel, ComponentTimeProfile>
    {
        //////////////////////////////////////////////////////////////////////////////////////
        /// Properties
        /// /////////////////////////////////////////////////////////////////////////////////
        public string DialogTitle
        {
            // The localized format string gets the current profile's Name inserted, and the title
            // is rebuilt from EntityViewModel on every read.
            get { return string.Format(TimeProfilesStrings.AssignElectronicComponentsToComponentTimeProfileTitle, EntityViewModel.Name); }
        }
        //////////////////////////////////////////////////////////////////////////////////////
        /// Constructors
        /// /////////////////////////////////////////////////////////////////////////////////
        public ComponentTimeProfileAssignElectronicComponentsDetailViewModel(ILogger logger, IInfoBarService infobarService, IUiServicesFacade uiServices)
            : base(logger, infobarService, uiServices)
        {
        }

    }
}
