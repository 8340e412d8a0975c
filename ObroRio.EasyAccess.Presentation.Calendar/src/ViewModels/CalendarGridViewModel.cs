/*
 * Presents the calendars the calendar manager returns as grid rows and connects the shell's
 * calendar commands to this grid. Each command pairs an action with a can-execute check that joins
 * a base-class selection check to a CurrentUserManager permission code. Deleting first confirms
 * with the user and validates every selected calendar. Only then does it delete them all, save
 * once, and drop the rows. Row view models come from CreateEmptyViewModel and are filled by
 * SetEntity, both when loading and when opening a new-calendar dialog. Cleanup must run to
 * unregister the five commands the constructor registers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Input;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Localization.Presentation.Time.Calendar;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.Model.Calendars;
using ObroRio.EasyAccess.Data.ReadStore.Calendars;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.Utils;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Calendar.ViewModels
{
    /// <summary>
    /// Main grid view model for calendar
    /// </summary>
    [PhilosophySpecific(Philosophy.FocusPro, Philosophy.Foreign)]
    public class CalendarGridViewModel : GridViewModelBase<CalendarViewModel, Data.Model.Calendars.Calendar>
    {
        /// <summary>
        /// Kept after construction so Cleanup can unregister the same commands and the double-click
        /// command can return ModifyCalendarCommand.
        /// </summary>
        private readonly IShellCommands shellCommands;

        /// <summary>
        /// Passed into every CalendarViewModel built by CreateEmptyViewModel.
        /// </summary>
        private readonly ICalendarGridQuery dataQuery;

        #region Services

        /// <summary>
        /// Calendar manager
        /// </summary>
        protected ICalendarManager CalendarManager { get; private set; }

        /// <summary>
        /// Components manager
        /// </summary>
        protected IComponentsManager ComponentsManager { get; private set; }

        /// <summary>
        /// Jobs manager
        /// </summary>
        protected IJobManager JobsManager { get; private set; }

        /// <summary>
        /// Unit of work service
        /// </summary>
        protected IUnitOfWorkService UnitOfWork { get; private set; }

        /// <summary>
        /// User manager
        /// </summary>
        protected ICurrentUserManager CurrentUserManager { get; private set; }

        #endregion

        /// <summary>
        /// Registers the grid's handlers on the shell commands that Cleanup unregisters, and
        /// refreshes a row when its detail or assignment dialog closes.
        /// </summary>
        public CalendarGridViewModel(ILogger logger, ICalendarManager calendarManager, IComponentsManager componentsManager, IJobManager jobsManager, IUnitOfWorkService unitOfWork, IUiServicesFacade uiServices, IShellCommands shellCommands, ICurrentUserManager currentUserManager, ICalendarGridQuery dataQuery)
            : base(uiServices, shellCommands, logger)
        {
            this.shellCommands = shellCommands;
            this.dataQuery = dataQuery;
            CalendarManager = calendarManager;
            ComponentsManager = componentsManager;
            JobsManager = jobsManager;
            UnitOfWork = unitOfWork;
            CurrentUserManager = currentUserManager;

            // Each registration pairs a handler with its gate: modify and assign need exactly one
            // selected row, while delete goes through the all-selected check. All five gates also
            // check a user permission code.
            shellCommands.NewCalendarCommand.RegisterCommand(new SafeRelayCommand(OpenNewCalendarDetail, CanCreateCalendar));
            shellCommands.ModifyCalendarCommand.RegisterCommand(new SafeRelayCommand(OpenModifyCalendarDetail, CanExecuteForSingleSelectedItem));
            shellCommands.DeleteCalendarCommand.RegisterCommand(new SafeRelayCommand(DeleteCalendars, CanExecuteForSelectedCalendars));
            shellCommands.AssignElectronicComponentToCalendarCommand.RegisterCommand(new SafeRelayCommand(OpenAssignElectronicComponentDetail, CanExecuteForSelectedCalendar));
            shellCommands.GridPrintPreviewCommand.RegisterCommand(new SafeRelayCommand(OpenGridPrintPreview, CanOpenGridPrintPreview));

            // Both dialog types close through RefreshRow, so the edited calendar's row is reloaded
            // without reloading the whole grid.
            MessengerInstance.Register<ModalDialogClosedMessage<CalendarViewModel>>(this, CalendarDetailClosed);
            MessengerInstance.Register<ModalDialogClosedMessage<CalendarAssignElectronicComponentViewModel>>(this, ComponentsAssignDetailClosed);
        }

        private void DeleteCalendars()
        {
            // Any answer other than Yes returns here, before validation or any change to the data.
            var result = UiServices.MessageBoxService.ShowMessage(CalendarStrings.CalendarDeleteConfirmation,
                    CalendarStrings.CalendarDeleteConfirmationHeader,
                    MessageBoxButton.YesNo);

            if (result != MessageBoxResult.Yes)
            {
                return;
            }

            // Copies the selection because SelectedItems is cleared further down, yet the same
            // calendars are still needed to remove their rows.
            var currentItems = SelectedItems.ToList();

            // Validation is all-or-nothing: the first calendar that cannot be deleted shows its
            // errors, one per line, and stops the method. For example, with three calendars
            // selected where the second fails, none is deleted.
            foreach(var calendar in currentItems)
            {
                var validationResult = CalendarManager.CanDeleteCalendar(calendar.Entity);
                if (!validationResult.IsValid)
                {
                    string message = string.Join(Environment.NewLine, validationResult.EntityValidationErrors);
                    UiServices.MessageBoxService.ShowMessage(message);
                    return;
                }
            }

            // Deletes are staged for every calendar and committed by a single SaveChanges. A
            // failure anywhere leaves the grid rows untouched.
            try
            {
                currentItems.ForEach(c =>
                    {
                        CalendarManager.DeleteCalendar(c.Id);
                    });

                UnitOfWork.SaveChanges(); 
            }
            catch(Exception ex)
            {
                Logger.Error("Calendar delete failed. {0}", ex.Message);
                // Reverts every selected entity, not just the one that failed, so the manager's
                // tracked state matches the unchanged grid.
                currentItems.ForEach(c => CalendarManager.RevertChanges(c.Entity));
                UiServices.MessageBoxService.ShowMessage(CalendarStrings.CalendarDeleteFailed);
                return;
            }

            // Selection is emptied before the rows go away, so no selected item points at a
            // removed row.
            SelectedItems.Clear();

            // The removals run inside the scope returned by Data.PostponeEvents, and disposing it
            // at the end of the block ends the postponement.
            using (Data.PostponeEvents())
            {
                foreach (var item in currentItems)
                {
                    Data.Remove(item);
                }
            }

            // Reached only after the save succeeded and the rows were removed.
            UiServices.MessageBoxService.ShowMessage(CalendarStrings.CalendarDeleteSuccess);
        }

        #region bindable properties

        private bool allowEditing;
        /// <summary>
        /// Are user allowed to modify?
        /// </summary>
        public bool AllowEditing
        {
            get { return allowEditing; }
            // Set stores the value and raises the change notification through the base class.
            set { Set(() => AllowEditing, ref allowEditing, value); }
        }

        public override ICommand LeftMouseDoubleClickCommand
        {
            get
            {
                // Double-clicking a row reuses the modify command, so it is subject to the same
                // single-selection and permission gate.
                return this.shellCommands.ModifyCalendarCommand;
            }
        }
        #endregion

        /// <summary>
        /// Load calendars from database and create corresponding ViewModels.
        /// </summary>
        private IList<CalendarViewModel> LoadCalendars()
        {
            // Each entity gets a fresh row view model, filled through SetEntity.
            var calendars = CalendarManager.GetAllCalendarWithDetailsForCurrentLockingPlan();
            var result = new List<CalendarViewModel>();

            foreach (var calendar in calendars)
            {
                var c = CreateEmptyViewModel();
                c.SetEntity(calendar);
                result.Add(c);
            }
            return result;
        }

        #region CreateEmptyViewModel + LoadData + GetEntity

        /// <inheritdoc />
        protected override CalendarViewModel CreateEmptyViewModel()
        {
            // The last constructor argument is always null for view models built here.
            return new CalendarViewModel(CalendarManager, ComponentsManager, JobsManager, UnitOfWork, UiServices, CurrentUserManager, this.dataQuery, null);
        }

        /// <inheritdoc />
        protected override IList<CalendarViewModel> LoadData()
        {
            // Loading is delegated to LoadCalendars.
            return LoadCalendars();
        }

        /// <inheritdoc />
        protected override void OnDataLoadFailed(Exception e, int? idToFocus)
        {
            // On failure an error info bar is sent instead of an exception. Its retry view model
            // carries the grid key and the id to focus again, so a retry can restore that row.
            this.MessengerInstance.Send(OpenInfoBarMessage.CreateError("InfoBarMessageWithButton", new RetryRefreshViewModel("CalendarGrid", idToFocus, Logger)
            {
                Caption = CalendarStrings.CalendarGridLoadFailedInfoBarCaption,
                Message = CalendarStrings.CalendarGridLoadFailedInfoBarMessage,
                ActionText = CalendarStrings.CalendarGridLoadFailedInfoBarButtonText,
            }));
        }

        #endregion

        /// <summary>
        /// Cleanup.
        /// </summary>
        public override void Cleanup()
        {
            base.Cleanup();

            // Mirrors the five registrations in the constructor; none of them is left pointing at
            // this instance after cleanup.
            this.shellCommands.NewCalendarCommand.UnregisterCommand();
            this.shellCommands.DeleteCalendarCommand.UnregisterCommand();
            this.shellCommands.ModifyCalendarCommand.UnregisterCommand();
            this.shellCommands.AssignElectronicComponentToCalendarCommand.UnregisterCommand();
            this.shellCommands.GridPrintPreviewCommand.UnregisterCommand();
        }

        /// <summary>
        /// Handle CLOSED message from CalendarDetail VM.
        /// </summary>
        /// <param name="closedMessage">Message content.</param>
        private void CalendarDetailClosed(ModalDialogClosedMessage<CalendarViewModel> closedMessage)
        {
            // The closed message goes to the base RefreshRow as it is.
            RefreshRow(closedMessage);
        }

        /// <summary>
        /// Handle CLOSED message from CalendarAssignElectronicComponentDetail VM.
        /// </summary>
        /// <param name="closedMessage">Message content.</param>
        private void ComponentsAssignDetailClosed(ModalDialogClosedMessage<CalendarAssignElectronicComponentViewModel> closedMessage)
        {
            RefreshRow(closedMessage);
        }

        /// <inheritdoc />
        protected override Data.Model.Calendars.Calendar GetEntity(int id)
        {
            // Loads one calendar with its details and locking plan, for use when a single row is
            // fetched by id.
            return CalendarManager.GetCalendarWithDetailsAndLockingPlan(id);
        }

        /// <summary>
        /// Open detail dialog for a new calendar.
        /// </summary>
        private void OpenNewCalendarDetail()
        {
            // A fresh, empty view model is handed to the CalendarDetail dialog, and the grid's
            // Data is not changed here.
            MessengerInstance.Send(new OpenModalDialogMessage<CalendarViewModel>("CalendarDetail", CreateEmptyViewModel()));
        }

        /// <summary>
        /// Can a new calendar be created?
        /// </summary>
        private bool CanCreateCalendar()
        {
            // Creating needs no selection, only the base CanExecute check plus permission code
            // 6012.
            return CanExecute() && CurrentUserManager.CanExecute(6012);
        }

        /// <summary>
        /// Open detail dialog for the selected calendar.
        /// </summary>
        private void OpenModifyCalendarDetail()
        {
            // Single() throws unless exactly one row is selected. This is only safe because the
            // command is gated by CanExecuteForSingleSelectedItem.
            MessengerInstance.Send(new OpenModalDialogMessage<CalendarViewModel>("CalendarDetail", SelectedItems.Single()));
        }

        /// <summary>
        /// Can the command be executed for all selected calendars?
        /// </summary>
        private bool CanExecuteForSelectedCalendars()
        {
            // Gates the delete command: the base check over all selected items plus permission
            // code 6015.
            return CanExecuteForAllSelectedItems() && CurrentUserManager.CanExecute(6015);
        }

        /// <summary>
        /// Open dialog assigning electronic components to the selected calendar.
        /// </summary>
        private void OpenAssignElectronicComponentDetail()
        {
            // The dialog key picks the assignment dialog, and the single selected calendar row is
            // passed as its content, under the same single-selection gate as modify.
            MessengerInstance.Send(new OpenModalDialogMessage<CalendarViewModel>("CalendarAssignElectronicComponentDetail", SelectedItems.Single()));
        }

        /// <summary>
        /// Can the command be executed for the single selected calendar?
        /// </summary>
        private bool CanExecuteForSelectedCalendar()
        {
            // Assignment requires exactly one selected row and permission code 6016.
            return CanExecuteForSingleSelectedItem() && CurrentUserManager.CanExecute(6016);
        }

        /// <summary>
        /// Open print preview of the grid.
        /// </summary>
        private void OpenGridPrintPreview()
        {
            // The grid itself does not build the preview; it only sends the message.
            MessengerInstance.Send(new GridPrintPreviewMessage());
        }

        /// <summary>
        /// Can the print preview be opened?
        /// </summary>
        private bool CanOpenGridPrintPreview()
        {
            // Print preview needs no selection, only the base CanExecute check plus permission
            // code 6006.
            return CanExecute() && CurrentUserManager.CanExecute(6006);
        }
    }
}
