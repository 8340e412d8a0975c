/*
 * Wizard page that lists the calendars of the current locking plan, lets the user pick one, and
 * hands the pick on to later steps as "SelectedCalendarId" in the wizard context store. The list
 * loads on the first arrival. If the page is reached as the "AssignCalendar" step while the store
 * holds "CreatedCalendarId" (written by the create-calendar page on save), the list reloads and
 * that calendar is preselected. The key is then removed, so the preselection happens once. Grid
 * row expand and collapse are passed to each row's CalendarViewModel, and concurrency failures
 * from grid rows become a retry info bar.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Windows.Input;
using Autofac;
using DevExpress.Xpf.Grid;
using GalaSoft.MvvmLight.Command;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Localization.Presentation.Common;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.Model.Calendars;
using ObroRio.EasyAccess.Data.ReadStore.Calendars;
using Utility.Logging;
using ObroRio.EasyAccess.Presentation.Calendar.ViewModels;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using ObroRio.EasyAccess.Presentation.Common.Wizard;

namespace ObroRio.EasyAccess.Presentation.FreepassWizard.ViewModels
{
    [PhilosophySpecific(Philosophy.FocusPro)]
    public class AssignCalendarViewModel : CalendarDetailViewModel, INavigationPage
    {
        #region private fields
        private readonly ICalendarManager calendarManager;
        private readonly IComponentsManager componentsManager;
        private readonly IJobManager jobManager;
        private readonly IUnitOfWorkService unitOfWork;
        private readonly ICurrentUserManager currentUserManager;
        private readonly ICalendarGridQuery dataQuery;
        private readonly ICommand collapseCalendarRowCommand;
        private readonly ICommand expandCalendarRowCommand;
        private readonly ICommand invalidCalendarRowExceptionCommand;
        private readonly SafeRelayCommand launchCreateCalendarView;
        /// <summary>
        /// Becomes true on the first NavigatingTo, so the initial LoadCalendars runs only once per
        /// instance.
        /// </summary>
        private bool isInitialize;
        private CalendarViewModel selectedCalendar;
        private bool isCalendarAssigned;
        private IWizardHost wizardHost;
        #endregion

        #region properties
        public ICommand LaunchCreateCalendarView => this.launchCreateCalendarView;

        public BindingList<CalendarViewModel> AvailableCalendars { get; private set; }

        public ICommand CollapseCalendarRowCommand => this.collapseCalendarRowCommand;

        public ICommand ExpandCalendarRowCommand => this.expandCalendarRowCommand;

        public ICommand InvalidCalendarRowExceptionCommand => this.invalidCalendarRowExceptionCommand;

        /// <summary>
        /// A non-null value also sets IsCalendarAssigned to true; assigning null leaves that flag
        /// unchanged.
        /// </summary>
        public CalendarViewModel SelectedCalendar
        {
            get => this.selectedCalendar;
            set
            {
                this.selectedCalendar = value;

                if (value != null)
                {
                    this.IsCalendarAssigned = true;
                }

                this.RaisePropertyChanged(() => this.SelectedCalendar);
            }
        }

        /// <summary>
        /// Setting false also clears SelectedCalendar. Setting true selects nothing by itself.
        /// </summary>
        public bool IsCalendarAssigned
        {
            get => this.isCalendarAssigned;
            set
            {
                // The field is written before SelectedCalendar is cleared. Setting
                // SelectedCalendar to null does not write this flag back, so the two setters do
                // not loop: false sets this field, then nulls the selection and raises
                // SelectedCalendar, then raises IsCalendarAssigned.
                this.isCalendarAssigned = value;
                if (!value)
                {
                    this.SelectedCalendar = null;
                }

                this.RaisePropertyChanged(() => this.IsCalendarAssigned);
            }
        }
        #endregion

        #region constructors

        public AssignCalendarViewModel(
            IComponentsManager componentsManager,
            ICalendarManager calendarManager,
            ILogger logger, IInfoBarService infobarService,
            ICurrentUserManager currentUserManager,
            IUiServicesFacade uiServices,
            IJobManager jobManager,
            IUnitOfWorkService unitOfWork,
            ICalendarGridQuery dataQuery)
            : base(calendarManager, logger, infobarService, currentUserManager, uiServices)
        {
            this.componentsManager = componentsManager;
            this.calendarManager = calendarManager;
            this.jobManager = jobManager;
            this.unitOfWork = unitOfWork;
            this.currentUserManager = currentUserManager;
            this.dataQuery = dataQuery;

            // Both row commands take the grid's RowAllowEventArgs and act only when the row is a
            // CalendarViewModel.
            this.expandCalendarRowCommand = new SafeRelayCommand<RowAllowEventArgs>(this.OnExpandCalendarRow, this.Logger);
            this.collapseCalendarRowCommand = new SafeRelayCommand<RowAllowEventArgs>(this.OnCollapseCalendarRow, this.Logger);
            this.invalidCalendarRowExceptionCommand = new SafeRelayCommand<InvalidRowExceptionEventArgs>(this.OnInvalidCalendarRowException, this.Logger);
            // Asks the wizard, through the messenger, to move to the "Create" step instead of
            // navigating directly.
            this.launchCreateCalendarView = new SafeRelayCommand(() => this.MessengerInstance.Send(new NavigateWizardCommandMessage("Create")), this.Logger);
        }
        #endregion

        #region public methods

        /// <summary>
        /// Called by the WizardNavigator when the user attempts to navigate away from this page.   This becomes the last event raised as the user leaves this page.
        /// </summary>
        /// <param name="context">An instance of the WizardContext object.</param>
        /// <returns>boolean flag indicating success.</returns>
        public bool NavigatingFrom(WizardContext context)
        {
            // With no selection the key is removed, so an Id left from an earlier visit does not
            // reach later steps. Navigation away is never blocked, because the method returns true
            // on both paths.
            if (this.SelectedCalendar != null)
            {
                context.Store["SelectedCalendarId"] = this.SelectedCalendar.Id;
            }
            else
            {
                context.Store.Remove("SelectedCalendarId");
            }

            return true;
        }

        /// <summary>
        /// Called by the WizardNavigator after navigating to this page during the forward journey. This becomes the last event raised as the user arrives at this page.
        /// </summary>
        /// <param name="context">An instance of the WizardContext object.</param>
        /// <param name="host"> An instance of IWizardHost object.</param>
        public void NavigatingTo(WizardContext context, IWizardHost host)
        {
            this.wizardHost = host;

            if (!this.isInitialize)
            {
                this.isInitialize = true;
                this.LoadCalendars();
            }

            // The created-calendar check runs only when this page is the current "AssignCalendar"
            // step.
            if (string.Equals(context.CurrentStep.ServiceName, "AssignCalendar"))
            {
                if (context.Store.Keys.Contains("CreatedCalendarId"))
                {
                    // Reloads the list so that a calendar saved on the create page is among the
                    // rows before it is searched for.
                    this.LoadCalendars();

                    var calendarId = (int)context.Store["CreatedCalendarId"];

                    var calendar = this.AvailableCalendars
                        .FirstOrDefault(c => c.Id == calendarId);

                    // If the Id is not in the reloaded list, the previous selection stays as it
                    // was.
                    if (calendar != null)
                    {
                        this.SelectedCalendar = calendar;
                    }

                    // Removing the key stops a later return to this page from selecting the same
                    // calendar again.
                    context.Store.Remove("CreatedCalendarId");
                }
            }

            // Clears the busy indicator whether or not anything was loaded or selected.
            this.MessengerInstance.Send(new UpdateBusyIndicatorState(state: false));
        }
        #endregion

        #region private methods

        /// <summary>
        /// Builds one CalendarViewModel per calendar from the calendar manager, then replaces the
        /// whole BindingList rather than changing the existing one.
        /// </summary>
        private void LoadCalendars()
        {
            var availableCalendars = this.calendarManager.GetAllCalendarWithDetailsForCurrentLockingPlan();
            var availableCalendarsVms = new List<CalendarViewModel>();

            foreach (Data.Model.Calendars.Calendar calendar in availableCalendars)
            {
                var calendarVm = this.CreateEmptyViewModel();
                calendarVm.SetEntity(calendar);
                availableCalendarsVms.Add(calendarVm);
            }

            this.AvailableCalendars = new BindingList<CalendarViewModel>(availableCalendarsVms);
            // The property has a private setter with no notification, so this raise makes bindings
            // pick up the new list instance.
            this.RaisePropertyChanged(() => this.AvailableCalendars);
        }

        /// <summary>
        /// The rows start with null viewModelParameters, and LoadCalendars gives each one its
        /// entity afterwards through SetEntity.
        /// </summary>
        private CalendarViewModel CreateEmptyViewModel()
        {
            return new CalendarViewModel(
                this.calendarManager,
                this.componentsManager,
                this.jobManager,
                this.unitOfWork,
                this.UiServices,
                this.currentUserManager,
                this.dataQuery,
                viewModelParameters: null);
        }

        private void OnExpandCalendarRow(RowAllowEventArgs args)
        {
            if (args.Row is CalendarViewModel calendarRow)
            {
                // IsBusy stays true until ExpandDetails calls the supplied callback, which clears
                // it.
                this.IsBusy = true;
                calendarRow.ExpandDetails(args, () => { this.IsBusy = false; });
            }
        }

        private void OnCollapseCalendarRow(RowAllowEventArgs args)
        {
            if (args.Row is CalendarViewModel calendarRow)
            {
                calendarRow.CollapseDetails(args);
            }
        }

        private void OnInvalidCalendarRowException(InvalidRowExceptionEventArgs args)
        {
            // Only DbUpdateConcurrencyException is handled here. Other row exceptions are left to
            // the grid's own handling.
            if (args?.Exception != null && args.Exception is DbUpdateConcurrencyException)
            {
                // NoAction together with Handled keeps the grid from showing its own error for
                // this row.
                args.ExceptionMode = ExceptionMode.NoAction;
                args.Handled = true;

                // The info bar's retry action is tied to the currently selected calendar's Id.
                var errorInfoBarViewModel = new RetryRefreshViewModel(viewName: null, idToRefresh: this.SelectedCalendar.Id, logger: this.Logger)
                {
                    Caption = CommonStrings.ErrorConcurencySaveEntityCaption,
                    Message = CommonStrings.ErrorConcurencySaveEntity,
                    ActionText = CommonStrings.ErrorConcurencySaveEntityButtonText
                };

                // Sends the info bar as an error that uses the "InfoBarMessageWithButton" view, so
                // the retry button is shown.
                this.MessengerInstance.Send(
                    OpenInfoBarMessage.CreateError(
                        "InfoBarMessageWithButton",
                        viewModel: errorInfoBarViewModel));
            }
        }
        #endregion
    }
}
