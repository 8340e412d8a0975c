/*
 * Detail view model for the dialog that assigns electronic components to a calendar; it adds only
 * a dialog title to the generic DetailViewModel base, which takes the logger, info bar and UI
 * services.
 */
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using Utility.Logging;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Localization.Presentation.Time.Calendar;
using ObroRio.EasyAccess.Data.Model.Calendars;

namespace ObroRio.EasyAccess.Presentation.Calendar.ViewModels
{
    public class CalendarAssignElectronicComponentDetailViewModel : DetailViewModel<CalendarAssignElectronicComponentViewModel, Data.Model.Calendars.Calendar>
    {
        public string DialogTitle
        {
            get
            {
                // The title is built on each read from the localized template and the entity's
                // name, so EntityViewModel and its Entity must be set before the title is read.
                return string.Format(CalendarStrings.AssignElectronicComponentToCalendarTitle, EntityViewModel.Entity.Name);
            }
        }

        public CalendarAssignElectronicComponentDetailViewModel(ILogger logger, IInfoBarService infobarService, IUiServicesFacade uiServices)
            : base(logger, infobarService, uiServices)
        {
        }
    }
}
