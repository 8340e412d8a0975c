/*
 * Edits one calendar and its list of dates for a grid row that can expand to show details. Setting
 * or resetting the entity builds Details from the entity's dates, and each date is paired with a
 * separate copy of its values. Expanding runs LoadData off the UI thread to fetch the components
 * assigned to the calendar under the current user's locking plan, along with a fresh set of dates,
 * and swaps both collections in when it finishes. IsBusy guards these loads, so expand and
 * collapse are refused while one is running. When editing ends, OnEndEdit reconciles the grid's
 * dates with the entity, saves each change and hands the collected job modifications to the job
 * manager.
 */
using System.Linq;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows;
using DevExpress.Xpf.Grid;
using ObroRio.EasyAccess.Data.Model.Calendars;
using ObroRio.EasyAccess.Data.ReadStore.Calendars;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Presentation.Common.Collection;
using ObroRio.EasyAccess.Presentation.Common.Helpers;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using ObroRio.EasyAccess.Common.Localization.Presentation.Media;
using System;
using ObroRio.EasyAccess.Data.Model;
using ObroRio.EasyAccess.Data.Model.Components;

namespace ObroRio.EasyAccess.Presentation.Calendar.ViewModels {
    [PhilosophySpecific(
        Philosophy.Standard,
        Philosophy.Focus,
        Philosophy.FocusPro,
        Philosophy.Foreign)]
    public class CalendarViewModel : CreateEntityViewModel<Data.Model.Calendars.Calendar>, IEntityViewModelWithDetails<Data.Model.Calendars.Calendar>, IJobTriggeringViewModel, IResetEntity {
        #region Members

        private readonly ICalendarManager calendarManager;
        private readonly IComponentsManager componentsManager;

        private readonly IJobManager jobsManager;
        /// <summary>
        /// Collects one job modification for each date that OnEndEdit finds added, changed or
        /// removed. JobModifications exposes this list, and ClearJobModifications and OnCleanup
        /// empty it.
        /// </summary>
        private readonly JobTriggeringHandler jobTriggeringHandler = new JobTriggeringHandler();
        private readonly ICurrentUserManager userManager;
        private readonly ICalendarGridQuery dataQuery;

        /// <summary>
        /// Null while the row is collapsed. LoadDetailsAsync fills it and CollapseDetails sets it
        /// back to null.
        /// </summary>
        private ObservableCollection<ElectronicComponentGridRowViewModel> assignedComponents;

        /// <summary>
        /// Backing field for Details. SetCalendarDetails may set it to null, and the getter then
        /// supplies a new empty collection.
        /// </summary>
        private BindingObservableCollection<CalendarDateViewModel> details;

        #endregion

        #region Constructor

    /// <summary>
    /// Only the three managers are checked for null. The unit of work and UI services go to the
    /// base class together with the calendar manager's manipulator.
    /// </summary>
    public CalendarViewModel(ICalendarManager calendarManager, IComponentsManager componentsManager, IJobManager jobsManager, IUnitOfWorkService unitOfWork, IUiServicesFacade uiServices, ICurrentUserManager currentUserManager, ICalendarGridQuery dataQuery, ViewModelParameters viewModelParameters = null)
            : base(calendarManager.CalendarManipulator, unitOfWork, uiServices, viewModelParameters) {
            if (calendarManager == null) {
                throw new System.ArgumentNullException("calendarManager");
            }
            if (componentsManager == null) {
                throw new System.ArgumentNullException("componentsManager");
            }
            if (jobsManager == null) {
                throw new System.ArgumentNullException("jobsManager");
            }
            this.calendarManager = calendarManager;
            this.componentsManager = componentsManager;
            this.jobsManager = jobsManager;
            userManager = currentUserManager;
            this.dataQuery = dataQuery;
        }

        #endregion

        #region Public Properties

        public bool IsExpanded { get; private set; }

        public bool HasAssignedComponent { get; private set; }

        public string Name {
            get { return Entity.Name; }
            // An unchanged value returns early, so validation and the change notification run only
            // for a real edit. A new value goes straight onto the entity and is validated before
            // listeners are told.
            set {
                if (Entity.Name == value) {
                    return;
                }
                Entity.Name = value;
                Validate(() => Name, p => p.Name);

                RaisePropertyChanged(() => Name);
            }
        }

        public string Description {
            get { return Entity.Description; }
            set {
                if (Entity.Description == value) {
                    return;
                }
                Entity.Description = value;
                Validate(() => Description, p => p.Description);

                RaisePropertyChanged(() => Description);
            }
        }

        /// <summary>
        /// Never returns null, because a missing collection is replaced lazily by an empty one.
        /// OnEndEdit and OnCleanup rely on this and use it without checks.
        /// </summary>
        public BindingObservableCollection<CalendarDateViewModel> Details {
            get { return details ?? (details = new BindingObservableCollection<CalendarDateViewModel>(new List<CalendarDateViewModel>())); }
            private set {
                details = value;
                RaisePropertyChanged(() => Details);
            }
        }

        public int CurrentYear { get; set; }

        public ObservableCollection<ElectronicComponentGridRowViewModel> AssignedComponents {
            get { return assignedComponents; }
            set {
                assignedComponents = value;
                RaisePropertyChanged(() => AssignedComponents);
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Supplies the object for a row the grid adds: a new detail paired with a second empty
        /// detail and flagged true, where loaded rows pass false. OnEndEdit later finds this detail
        /// absent from the entity and stores it.
        /// </summary>
        private void AddNewRow(object sender, AddingNewEventArgs e) {
            var newHoliday = new CalendarDateViewModel(new CalendarDetail(), new CalendarDetail(), true);
            e.NewObject = newHoliday;
        }

        /// <summary>
        /// Runs LoadCalendarDetails in the background. IsBusy is cleared on both success and
        /// failure, so expand and collapse are not left blocked, and on success Details is rebuilt
        /// from the entity.
        /// </summary>
        private void LoadCalendarDetailsAsync() {
            IsBusy = true;
            UiServices.DispatcherService.RunAsyncAndContinue(LoadCalendarDetails, 
                () => {
                    SetCalendarDetails();
                    IsBusy = false;
                },
                e => {
                    IsBusy = false;
                });
        }

        private void LoadCalendarDetails() {

            // Runs on the background thread and looks up, by the entity's Id, whether any
            // electronic component uses this calendar.
            HasAssignedComponent = calendarManager.GetAllElectronicComponentForCalendar(Entity.Id).Any();
            var calendarWithDetails = calendarManager.GetCalendarWithDetailsAndLockingPlan(Entity.Id);
        }
        

        private void SetCalendarDetails() {
            if (Entity.Details == null) {
                Details = null;
            } else {
                // Each row keeps the entity's own detail object plus a separate CalendarDetail
                // holding the same date, holiday type, yearly flag and calendar id. Later edits to
                // the row therefore leave the copy as it was loaded.
                var tmp = Entity.Details
                    .Select(c => new CalendarDateViewModel(c, 
                                                           new CalendarDetail{
                                                                                Date = c.Date, 
                                                                                HolidayTypeId = c.HolidayTypeId, 
                                                                                RepeatYearly = c.RepeatYearly,
                                                                                CalendarId  = c.CalendarId}, false));
                Details = new BindingObservableCollection<CalendarDateViewModel>(tmp);
                // Collections built here and after an expand load get the AddingNew hook.
                Details.AddingNew += AddNewRow;
            }

            RaisePropertyChanged(() => Details);
        }
        #endregion

        #region Detail Methods

        /// <summary>
        /// Only an expanded row reloads. A collapsed row is refused through ExpandHelper, which
        /// still receives the callback.
        /// </summary>
        public void RefreshExpandedDetails(System.Action doneCallback = null) {
            if (!IsExpanded) {
                ExpandHelper.RefuseExpandAction(null, doneCallback);
                return;
            }

            LoadDetailsAsync(doneCallback);
        }

        /// <summary>
        /// A collapse is refused while a load is running. Otherwise the component list is released
        /// and the grid is told the collapse is allowed and handled.
        /// </summary>
        public void CollapseDetails(RowAllowEventArgs args) {
            if (IsBusy) {
                ExpandHelper.RefuseExpandAction(args, null);
                return;
            }
            AssignedComponents = null;
            IsExpanded = false;
            args.Allow = true;
            args.Handled = true;
        }

        /// <summary>
        /// args is optional, so expansion can also be started from code. The grid is allowed to
        /// expand at once, before the data arrives, and doneCallback is passed on to the load.
        /// </summary>
        public void ExpandDetails(RowAllowEventArgs args = null, System.Action doneCallback = null) {
            if (IsBusy) {
                ExpandHelper.RefuseExpandAction(args, doneCallback);
                return;
            }

            if (args != null) {
                args.Allow = true;
                args.Handled = true;
            }
            LoadDetailsAsync(doneCallback);
        }

        /// <summary>
        /// The continuation turns the component items into row view models that use
        /// componentsManager and replaces Details with the newly loaded dates. It hooks AddingNew
        /// on the new collection so added rows come from AddNewRow. IsExpanded becomes true only
        /// here or on failure.
        /// </summary>
        private void LoadDetailsAsync(System.Action doneCallback = null) {
            IsBusy = true;
            UiServices.DispatcherService.RunAsyncAndContinue(
                LoadData,
                (data) => {
                    AssignedComponents = new ObservableCollection<ElectronicComponentGridRowViewModel>(data.Item1.Select(it => new ElectronicComponentGridRowViewModel(it, componentsManager)));

                    Details = new BindingObservableCollection<CalendarDateViewModel>(data.Item2);
                    Details.AddingNew += AddNewRow;
                    IsBusy = false;
                    IsExpanded = true;
                },
                OnLoadDetailFailed,
                doneCallback);
        }

        /// <summary>
        /// A failed load clears IsBusy and still marks the row as expanded. The previous
        /// collections stay in place, and the failure is reported in the info bar.
        /// </summary>
        private void OnLoadDetailFailed(System.Exception e) {
            IsBusy = false;
            IsExpanded = true;
            MessengerInstance.Send(OpenInfoBarMessage.CreateError(MediaStrings.MediumDetailsLoadFailedInfoBarMessage));
            
        }

        /// <summary>
        /// Returns the assigned components for the current locking plan together with the
        /// calendar's dates as new row view models. A calendar without details yields an empty list
        /// instead of null, and ToList builds the rows here on the background thread.
        /// </summary>
        private Tuple<IEnumerable<ElectronicComponentGridRowItem>, IEnumerable<CalendarDateViewModel>> LoadData() {
            var id = Id;
            var components = dataQuery.GetComponentsForCalendar(userManager.GetCurrentLockingplanId(), Id);
            var calendarWithDetails = calendarManager.GetCalendarWithDetailsAndLockingPlan(id);
            var details = calendarWithDetails.Details == null
                    ? new List<CalendarDateViewModel>()
                    : calendarWithDetails
                    .Details.Select(d => new CalendarDateViewModel(d, 
                                                                   new CalendarDetail{
                                                                                        Date = d.Date, 
                                                                                        HolidayTypeId = d.HolidayTypeId, 
                                                                                        RepeatYearly = d.RepeatYearly,
                                                                                        CalendarId  = d.CalendarId}, false)).ToList();
            
            return new Tuple<IEnumerable<ElectronicComponentGridRowItem>, IEnumerable<CalendarDateViewModel>>(components, details);
        }

        #endregion

        #region Overrides of EntityViewModelWithDetails

        /// <summary>
        /// Writes the edited dates back to the calendar before it is saved: dates no longer listed
        /// are removed and deleted, new ones are stored and added, and each added, changed or
        /// removed date becomes a job change for the calendar's components.
        /// </summary>
        protected override void OnEndEdit() {
            base.OnEndEdit();

            // The entities of the rows now in the grid. Stored dates missing from this list are
            // the ones the user deleted.
            var listed = Details.Select(d => d.Entity).ToList();
            // ToList copies the removed dates first because the loop removes them from
            // Entity.Details. Each removal is recorded with its old text and null as the new
            // value, dropped from the entity, and deleted from storage only if the manager allows
            // it.
            foreach (var removed in Entity.Details.Where(d => !listed.Contains(d)).ToList()) {
                jobTriggeringHandler.ModifyJobCalendarReferenceModification(Entity, c => c.Details, removed.ToString(), null);
                Entity.Details.Remove(removed);
                if (calendarManager.CanDeleteCalendarDetail(removed)) {
                    calendarManager.DeleteCalendarDetail(removed);
                }
            }

            foreach (var date in Details) {
                // A row whose entity is not yet in Entity.Details has no original text, so it is
                // compared against null and saved as an addition. A stored row counts only when
                // its current ToString differs from its clone's. For example, three stored rows
                // with one edited, plus one new row, give two modifications and two
                // InsertOrUpdateCalendarDetail calls.
                var isStored = Entity.Details.Contains(date.Entity);
                var original = isStored ? date.EntityClone.ToString() : null;
                if (original != date.Entity.ToString()) {
                    jobTriggeringHandler.ModifyJobCalendarReferenceModification(Entity, c => c.Details, original, date.Entity.ToString());
                    calendarManager.InsertOrUpdateCalendarDetail(date.Entity);
                }

                // A new entity is saved before it joins the calendar's list, so the list grows
                // only with rows already passed to InsertOrUpdateCalendarDetail.
                if (!isStored) {
                    Entity.Details.Add(date.Entity);
                }
            }

            // Everything the handler has collected goes out in one call. The list is not cleared
            // here, only by ClearJobModifications.
            jobsManager.GenerateChanges(JobModifications);
        }

        /// <summary>
        /// Unhooks the row factory from the current Details collection and drops pending job
        /// modifications.
        /// </summary>
        protected override void OnCleanup() {
            Details.AddingNew -= AddNewRow;
            ClearJobModifications();
        }

        /// <summary>
        /// After the base class takes the new entity, Details is rebuilt from its dates, so the
        /// grid shows the new calendar's rows.
        /// </summary>
        protected override void OnSetEntity(Data.Model.Calendars.Calendar newEntity) {
            base.OnSetEntity(newEntity);
            SetCalendarDetails();
        }

        #endregion

        #region IJobTriggeringViewModel

        public ICollection<IJobModification> JobModifications {
            get { return jobTriggeringHandler.JobModifications; }
        }

        public void ClearJobModifications() {
            jobTriggeringHandler.Clear();
        }

        #endregion

        #region IEnityModelProvider

        /// <summary>
        /// Reloads the calendar with its details by id and installs it, then looks up
        /// HasAssignedComponent in the background.
        /// </summary>
        public void ResetEntity(int id) {
            var entity = calendarManager.GetCalendarWithDetailsAndLockingPlan(id);
            SetEntity(entity);
            LoadCalendarDetailsAsync();
        }

        #endregion
    }
}
