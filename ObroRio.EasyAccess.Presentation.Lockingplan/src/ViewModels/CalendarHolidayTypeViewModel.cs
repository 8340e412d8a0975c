/*
 * Wraps a CalendarHolidayType entity for creation and exposes its holiday description as a
 * bindable property. The setter writes straight to the entity and raises a change notification.
 * The constructor hands the calendar manager's CalendarHolidayTypeManipulator, the unit of work
 * and the UI services to the create-entity base, with null as the fourth argument.
 */
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Data.Model.Calendars;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;

namespace ObroRio.EasyAccess.Presentation.Lockingplan.ViewModels
{
   public class CalendarHolidayTypeViewModel : CreateEntityViewModel<CalendarHolidayType>
   {
      #region Properties

      public string HolidayDescription
      {
         get
         {
            return this.Entity.HolidayDescription;
         }
         set
         {
            this.Entity.HolidayDescription = value;
            this.RaisePropertyChanged(() => this.HolidayDescription);
         }
      }

      #endregion Properties

      #region Ctor

      public CalendarHolidayTypeViewModel(ICalendarManager calendarManager,
                                             IUnitOfWorkService unitOfWork,
                                             IUiServicesFacade uiServices)
         : base(calendarManager.CalendarHolidayTypeManipulator, unitOfWork, uiServices, null)
      {

      }

      #endregion Ctor
   }
}
