/*
 * Backs an editing screen that assigns electronic components to one calendar by moving them
 * between an assigned list and an unassigned list. InitializeData clears both lists and hands
 * loading to the dispatcher service: it fetches the calendar's components, the unassigned
 * components and the entry points of both. OnDataLoaded then wraps these in items and keeps a
 * snapshot of the original assignment. The two commands only move selected items between the
 * in-memory lists, and nothing is written until OnEndEdit. Saving sets or clears each moved
 * component's calendar, records matching job modifications and sends them through the command bus
 * with the unit of work, then marks CalendarId as modified on every component that differs from
 * the snapshot.
 */
namespace ObroRio.EasyAccess.Presentation.Calendar.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Input;

    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.CommandWpf;

    using ObroRio.EasyAccess.Common.Localization.Presentation.Common;
    using ObroRio.EasyAccess.Common.Localization.Presentation.Time.Calendar;

    using ObroRio.EasyAccess.Common.Core.Services;

    using Data.Model.Components;
    using Data.WriteStore;
    using Data.WriteStore.Calendars;

    using Presentation.Common.Commands;
    using Presentation.Common.Helpers;
    using Presentation.Common.Utils;
    using Presentation.Common.ViewModels;

    using ObroRio.EasyAccess.Common.Services;
    using ObroRio.EasyAccess.Common.Services.Security;

    using Data.Model.Calendars;

    using Utility.Logging;

    /// <summary>
    /// The editing lifecycle comes from EditableEntityViewModel, which calls OnEndEdit on save.
    /// ResetEntity and InitializeData are the entry points required by the two interfaces.
    /// </summary>
    public sealed class CalendarAssignElectronicComponentViewModel : EditableEntityViewModel<Calendar>, IAssignmentViewModel,
        IResetEntity
    {
        #region Services

        private readonly ICalendarManager calendarManager;
        private readonly IComponentsManager componentsManager;
        private readonly IInfoBarService infoBar;
        private readonly ILogger logger;
        /// <summary>
        /// Supplies the locking plan id and user login that go into the save request.
        /// </summary>
        private readonly ICurrentUserManager userManager;
        private readonly ICommandBus commandBus;

        #endregion

        #region Data

        /// <summary>
        /// Snapshot of the calendar's components as loaded, compared with the current lists in
        /// GetAffectedComponents. It stays null until the first successful load.
        /// </summary>
        private ICollection<ElectronicComponent> originallyAssignedComponents;
        private BindingList<ElectronicComponentItem> assignedElectronicComponentList;
        private BindingList<ElectronicComponentItem> unassignedElectronicComponentList;
        /// <summary>
        /// Selected rows of the assigned grid; the unassign command reads them and empties them
        /// afterwards.
        /// </summary>
        private BindingList<ElectronicComponentItem> selectedAssignedElectronicComponentList;
        private BindingList<ElectronicComponentItem> selectedUnassignedElectronicComponentList;
        private int selectedAssignedElectronicComponentListFocusedRowHandle;
        private int selectedUnassignedElectronicComponentListFocusedRowHandle;

        #endregion

        /// <summary>
        /// The base call reads calendarManager.CalendarManipulator, and only the two managers are
        /// checked for null. The other services are stored as given.
        /// </summary>
        public CalendarAssignElectronicComponentViewModel(
            ICalendarManager calendarManager,
            IComponentsManager componentsManager,
            IUnitOfWorkService unitOfWork,
            IUiServicesFacade uiServicesFacade,
            IInfoBarService infoBarService,
            ILogger logger,
            ICurrentUserManager userManager,
            ICommandBus commandBus,
            ViewModelParameters viewModelParameters = null) :
            base(calendarManager.CalendarManipulator, unitOfWork, uiServicesFacade, viewModelParameters)
        {
            if (calendarManager == null) throw new ArgumentNullException("calendarManager");
            if (componentsManager == null) throw new ArgumentNullException("componentsManager");

            this.calendarManager = calendarManager;
            this.componentsManager = componentsManager;
            infoBar = infoBarService;
            this.logger = logger;
            this.userManager = userManager;
            this.commandBus = commandBus;
            assignedElectronicComponentList = new BindingList<ElectronicComponentItem>();
            unassignedElectronicComponentList = new BindingList<ElectronicComponentItem>();
            selectedAssignedElectronicComponentList = new BindingList<ElectronicComponentItem>();
            selectedUnassignedElectronicComponentList = new BindingList<ElectronicComponentItem>();
            // Each command is enabled only while its source selection holds at least one item.
            AssignElectronicComponentCommand = new SafeRelayCommand(
                AssignElectronicComponent,
                AssignElectronicComponentsCanExecute);
            UnassignElectronicComponentCommand = new SafeRelayCommand(
                UnassignElectronicComponent,
                UnassignElectronicComponentsCanExecute);
        }

        public string Description
        {
            // Reads through to Entity, so an entity must be set before the view binds this.
            get { return Entity.Description; }
        }

        public BindingList<ElectronicComponentItem> AssignedElectronicComponentList
        {
            get { return assignedElectronicComponentList; }
            set
            {
                // Replacing the list instance raises a change notification so bound grids switch
                // to the new list. OnDataLoaded relies on this.
                assignedElectronicComponentList = value;
                RaisePropertyChanged(() => AssignedElectronicComponentList);
            }
        }

        public BindingList<ElectronicComponentItem> UnassignedElectronicComponentList
        {
            get { return unassignedElectronicComponentList; }
            set
            {
                unassignedElectronicComponentList = value;
                RaisePropertyChanged(() => UnassignedElectronicComponentList);
            }
        }

        public BindingList<ElectronicComponentItem> SelectedAssignedElectronicComponentList
        {
            get { return selectedAssignedElectronicComponentList; }
            set
            {
                selectedAssignedElectronicComponentList = value;
                RaisePropertyChanged(() => SelectedAssignedElectronicComponentList);
            }
        }

        public BindingList<ElectronicComponentItem> SelectedUnassignedElectronicComponentList
        {
            get { return selectedUnassignedElectronicComponentList; }
            set
            {
                selectedUnassignedElectronicComponentList = value;
                RaisePropertyChanged(() => SelectedUnassignedElectronicComponentList);
            }
        }

        public int SelectedAssignedElectronicComponentListFocusedRowHandle
        {
            get
            {
                return selectedAssignedElectronicComponentListFocusedRowHandle;
            }
            set
            {
                selectedAssignedElectronicComponentListFocusedRowHandle = value;
                RaisePropertyChanged(() => SelectedAssignedElectronicComponentListFocusedRowHandle);
            }
        }

        public int SelectedUnassignedElectronicComponentListFocusedRowHandle
        {
            get
            {
                return selectedUnassignedElectronicComponentListFocusedRowHandle;
            }
            set
            {
                selectedUnassignedElectronicComponentListFocusedRowHandle = value;
                RaisePropertyChanged(() => SelectedUnassignedElectronicComponentListFocusedRowHandle);
            }
        }

        public ICommand AssignElectronicComponentCommand { get; private set; }

        public ICommand UnassignElectronicComponentCommand { get; private set; }

        protected override void OnEndEdit()
        {
            // The base edit handling runs before the component changes are resolved and sent.
            base.OnEndEdit();

            BusyService.SetCustomHeader(CommonStrings.Saving);
            
            // This must run before the request is built, because the request carries
            // jobTriggeringHandler.JobModifications, which this call fills.
            ResolveElectronicComponentAssignment();

            var request = new CalendarAssignElectronicComponentsRequest(
                userManager.GetCurrentLockingplanId(), 
                userManager.GetCurrentUserLogin(), 
                UnitOfWork.UnitOfWork,
                jobTriggeringHandler.JobModifications);

            // Result blocks until the command bus completes the request.
            var response = commandBus.Send(request).Result;

            // On failure, the message is logged and the response's exception is thrown, so the
            // steps below do not run.
            if (response is CommandFailResponse)
            {
                logger.Error((response as CommandFailResponse).Exception.Message);

                throw (response as CommandFailResponse).Exception;
            }

            // With tracking paused, each affected component's CalendarId is flagged as modified in
            // the unit of work, then tracking resumes.
            UnitOfWork.DeactivateChangeTracking();

            GetAffectedComponents()
                .ForEach(comp => UnitOfWork.SetEntityPropertyModified<ElectronicComponent, int?>(comp, c => c.CalendarId));
            
            UnitOfWork.ActivateChangeTracking();
        }

        private void ResolveElectronicComponentAssignment()
        {
            // Holds the components currently in the unassigned list.
            var assignedComponents = UnassignedElectronicComponentList.Select(ec => ec.ElectronicComponent);

            // A component in the assigned list with no calendar was moved there by the user. It
            // gets this calendar and a job modification setting CalendarId to Entity.Id.
            foreach (var newlyAssignedComponent in AssignedElectronicComponentList.Select(ec => ec.ElectronicComponent)
                .Where(ec => ec.Calendar == null))
            {
                newlyAssignedComponent.Calendar = Entity;
                jobTriggeringHandler.SetJobValueModification<ElectronicComponent, int?>(
                    newlyAssignedComponent,
                    cal => cal.CalendarId,
                    Entity.Id);
            }

            // A component in the unassigned list whose CalendarId still equals this calendar's id
            // was moved out of the assigned list. It loses its calendar and gets a job
            // modification setting CalendarId to null.
            foreach (var unassignedComponent in assignedComponents.Where(ec => ec.CalendarId == Entity.Id))
            {
                unassignedComponent.Calendar = null;
                jobTriggeringHandler.SetJobValueModification<ElectronicComponent, int?>(
                    unassignedComponent,
                    cal => cal.CalendarId,
                    null);
            }
        }

        /// <summary>
        /// Needs originallyAssignedComponents from OnDataLoaded, since LINQ Except and Intersect
        /// throw on a null argument. Example: originally {A, B}, and the user moves B out and C in.
        /// Then assigned {A, C} except {A, B} gives C, and unassigned {B} intersect {A, B} gives B,
        /// so the result is [C, B].
        /// </summary>
        private List<ElectronicComponent> GetAffectedComponents()
        {
            var result = new List<ElectronicComponent>();

            AssignedElectronicComponentList.Select(p => p.ElectronicComponent)
            .Except(originallyAssignedComponents)
            .ToList()
            .ForEach(result.Add);

            UnassignedElectronicComponentList.Select(p => p.ElectronicComponent)
                .Intersect(originallyAssignedComponents)
                .ToList()
                .ForEach(result.Add);

            return result;
        }

        private void InitializeAndLoadData()
        {
            AssignedElectronicComponentList.Clear();
            UnassignedElectronicComponentList.Clear();
            // IsBusy is cleared in either OnDataLoaded or OnDataLoadFailed, whichever continuation
            // runs.
            IsBusy = true;
            UiServices.DispatcherService.RunAsyncAndContinue(LoadDataAsync, OnDataLoaded, OnDataLoadFailed);
        }

        private Tuple<IEnumerable<ElectronicComponent>, IEnumerable<ElectronicComponent>, IEnumerable<EntryPoint>> LoadDataAsync()
        {
            var res = calendarManager.GetAllElectronicComponentForCalendar(Id).ToList();
            var nres = calendarManager.GetAllUnAssignedElectronicComponentForCalendar().ToList();

            // One call fetches entry points for the union of both id sets, so a shared id is
            // requested once.
            var entryPoints =
                componentsManager.GetEntryPointsByElectronicComponentIdsWithHierarchy(
                    res.Select(comp => comp.Id)
                    .Union(nres.Select(otherComp => otherComp.Id))).ToList();

            return new Tuple<IEnumerable<ElectronicComponent>, IEnumerable<ElectronicComponent>, IEnumerable<EntryPoint>>(res, nres, entryPoints);
        }

        private void OnDataLoaded(Tuple<IEnumerable<ElectronicComponent>, IEnumerable<ElectronicComponent>, IEnumerable<EntryPoint>> data)
        {
            // Copied into a new list so the snapshot keeps the loaded membership while the bound
            // lists change.
            originallyAssignedComponents = new List<ElectronicComponent>(data.Item1);

            // The group join with DefaultIfEmpty is a left outer join. A component without an
            // entry point yields one item with a null entry point, and a component with three
            // entry points yields three items.
            IEnumerable<ElectronicComponentItem> assignedElectronicComponentItems = from ec in data.Item1
                join ep in data.Item3
                on ec.Id equals ep.ElectronicComponentId into epGroup
                from item in epGroup.DefaultIfEmpty()
                select
                    new ElectronicComponentItem(ec, componentsManager, item, false, false);

            AssignedElectronicComponentList
                = new BindingList<ElectronicComponentItem>(assignedElectronicComponentItems.ToList());

            var uassignedElectronicComponentItems = from ec in data.Item2
                join ep in data.Item3 on ec.Id equals ep.ElectronicComponentId into epGroup
                from item in epGroup.DefaultIfEmpty()
                select
                    new ElectronicComponentItem(ec, componentsManager, item, false, false);

            UnassignedElectronicComponentList
                = new BindingList<ElectronicComponentItem>(uassignedElectronicComponentItems.ToList());

            IsBusy = false;
        }

        private void OnDataLoadFailed(Exception e)
        {
            // Both lists stay as InitializeAndLoadData cleared them, and the snapshot keeps its
            // previous value.
            infoBar.SetError(CalendarStrings.CalendarDetailsLoadFailedInfoBarMessage);            
            logger.Error("OnDataLoadFailed with exception:{0}", e);
            
            IsBusy = false;
        }

        private void AssignElectronicComponent()
        {
            // The selection is copied first, so the loop does not depend on the selection list if
            // it changes while items leave the unassigned list.
            var itemsToAssign = SelectedUnassignedElectronicComponentList.ToList();

            // The postponer covers both lists, so every remove and add in the batch happens inside
            // its scope.
            using (new BindingListEventsPostponer<ElectronicComponentItem>(AssignedElectronicComponentList, UnassignedElectronicComponentList))
            {
                foreach (var electronicComponentItem in itemsToAssign)
                {
                    UnassignedElectronicComponentList.Remove(electronicComponentItem);
                    AssignedElectronicComponentList.Add(electronicComponentItem);
                }
            }

            // The moved items are no longer in the source list, so the selection is emptied and
            // the focused row handle is reset to -1 with it.
            SelectedUnassignedElectronicComponentList.Clear();
            SelectedUnassignedElectronicComponentListFocusedRowHandle = -1;
        }

        private bool AssignElectronicComponentsCanExecute()
        {
            return SelectedUnassignedElectronicComponentList.Count > 0;
        }

        private void UnassignElectronicComponent()
        {
            using (new BindingListEventsPostponer<ElectronicComponentItem>(AssignedElectronicComponentList, UnassignedElectronicComponentList))
            {
                // ToList snapshots the selection before items are moved, for the same reason as in
                // AssignElectronicComponent.
                foreach (var selectedAssignedElectronicComponent in SelectedAssignedElectronicComponentList.ToList())
                {
                    AssignedElectronicComponentList.Remove(selectedAssignedElectronicComponent);
                    UnassignedElectronicComponentList.Add(selectedAssignedElectronicComponent);
                }
            }

            SelectedAssignedElectronicComponentList.Clear();
            SelectedAssignedElectronicComponentListFocusedRowHandle = -1;
        }

        private bool UnassignElectronicComponentsCanExecute()
        {
            return SelectedAssignedElectronicComponentList.Count > 0;
        }

        /// <summary>
        /// Created once per view model. It collects job value modifications in
        /// ResolveElectronicComponentAssignment for the save request.
        /// </summary>
        private readonly JobTriggeringHandler jobTriggeringHandler = new JobTriggeringHandler();

        public void InitializeData()
        {
            // Clears both lists and starts the asynchronous load; the lists fill only when
            // OnDataLoaded runs.
            InitializeAndLoadData();
        }

        public void ResetEntity(int id)
        {
            // Only the entity is reloaded and set here. The component lists are refreshed only
            // through InitializeData.
            var calendar = calendarManager.GetCalendarWithDetailsAndLockingPlan(id);
            SetEntity(calendar);
        }
    }
}
