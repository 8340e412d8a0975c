/*
 * Edits one door group: its name, code and description, plus which electronic components, each
 * shown with its entry point, belong to it. Property setters write straight into Entity, validate
 * it and raise change notifications. Code changes on stored groups and every component move are
 * recorded in jobTriggeringHandler. OnEndEdit sends those records with the unit of work as one
 * DoorGroupDetailMutationRequest on the command bus. Grid row expansion loads the assigned
 * components on a background call. InitializeElectronicComponentList fills both lists and makes
 * sure Entity.ElectronicComponents exists before the assign and unassign commands change it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using GalaSoft.MvvmLight.CommandWpf;
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Localization.Presentation.Components;
using ObroRio.EasyAccess.Common.Localization.Presentation.Components.DoorGroup;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.Model;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.WriteStore;
using ObroRio.EasyAccess.Data.WriteStore.DoorGroups;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Helpers;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.Utils;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Components.ViewModels.FocusPro
{
    [PhilosophySpecific(Philosophy.FocusPro)]
    public class DoorGroupViewModel : CreateEntityViewModel<DoorGroup>, IEntityViewModelWithDetails<DoorGroup>, IJobTriggeringViewModel, IResetEntity
    {
        private readonly IComponentsManager componentsManager;
        private readonly ICurrentUserManager currentUserManager;
        private readonly JobTriggeringHandler jobTriggeringHandler;
        private readonly IHierarchyLogic hierarchyLogic;
        private readonly ICommandBus commandBus;
        private readonly ILogger logger;
        /// <summary>
        /// Computed once in the constructor and never refreshed, so a permission change during this
        /// view model's lifetime does not affect the two commands that check it.
        /// </summary>
        private readonly bool hasAssignmentPermission;
        /// <summary>
        /// Stays null until LoadAvailableDoorGroupCodes runs; after that it is replaced as a whole,
        /// never changed in place.
        /// </summary>
        private ObservableCollection<int> availableDoorGroupCodes;
        private BindingList<EntryPointItem> assignedElectronicComponentList;
        private BindingList<EntryPointItem> unassignedElectronicComponentList;
        /// <summary>
        /// The two selected lists hold the rows picked in each grid; the commands move exactly
        /// these items and then empty them.
        /// </summary>
        private BindingList<EntryPointItem> selectedAssignedElectronicComponentList;
        private BindingList<EntryPointItem> selectedUnassignedElectronicComponentList;

        /// <summary>
        /// Set to -1 after a move so that neither grid keeps focus on a row that has just moved to
        /// the other list.
        /// </summary>
        private int selectedAssignedElectronicComponentListFocusedRowHandle;
        private int selectedUnassignedElectronicComponentListFocusedRowHandle;

        private SafeRelayCommand unassignElectronicComponentCommand;
        private SafeRelayCommand assignElectronicComponentCommand;

        public DoorGroupViewModel(IComponentsManager componentsManager,
            ICurrentUserManager currentUserManager,
            IUnitOfWorkService unitOfWork,
            IUiServicesFacade uiServices,
            IHierarchyLogic hierarchyLogic,
            ICommandBus commandBus,
            ILogger logger,
            ViewModelParameters viewModelParameters = null)
            : base(componentsManager?.DoorGroupsManipulator, unitOfWork, uiServices, viewModelParameters)
        {
            if (componentsManager == null)
            {
                throw new ArgumentNullException(nameof(componentsManager));
            }

            this.logger = logger;
            this.commandBus = commandBus;
            this.componentsManager = componentsManager;

            this.currentUserManager = currentUserManager;
            // The permission result is read here only once, so currentUserManager must be non-null
            // when the object is built.
            this.hasAssignmentPermission = this.currentUserManager.CanExecute(5012);

            jobTriggeringHandler = new JobTriggeringHandler();

            this.hierarchyLogic = hierarchyLogic;

            // The lists start empty rather than null, so the commands' Count checks and the Clear
            // calls in InitializeElectronicComponentList have a list to work on before any load.
            selectedAssignedElectronicComponentList = new BindingList<EntryPointItem>();
            selectedUnassignedElectronicComponentList = new BindingList<EntryPointItem>();
            assignedElectronicComponentList = new BindingList<EntryPointItem>();
            unassignedElectronicComponentList = new BindingList<EntryPointItem>();
        }

        #region Bindable properties

        /// <summary>
        /// Has no change notification; LoadDetailsAsync and CollapseDetails set it, and
        /// RefreshExpandedDetails reads it to decide whether a reload is allowed.
        /// </summary>
        public bool IsExpanded { get; private set; }

        public string Name
        {
            get => Entity.Name;
            set
            {
                // Returning early on an unchanged value avoids a needless validation pass and a
                // change notification.
                if (Entity.Name == value)
                {
                    return;
                }

                Entity.Name = value;
                Validate(() => Name, d => d.Name);
                RaisePropertyChanged(() => Name);
            }
        }

        public int DoorGroupCode
        {
            get => Entity.DoorGroupCode;
            set
            {
                if (Entity.DoorGroupCode == value)
                {
                    return;
                }

                // For a stored group, the change is recorded before Entity is overwritten, so the
                // handler receives the entity while it still holds the old code. Nothing is
                // recorded for a new group.
                if (!IsNew)
                {
                    jobTriggeringHandler.SetJobValueModification<DoorGroup, int>(
                        Entity,
                        dg => dg.DoorGroupCode,
                        value);
                }

                Entity.DoorGroupCode = value;
                Validate(() => DoorGroupCode, d => d.DoorGroupCode);
                RaisePropertyChanged(() => DoorGroupCode);
            }
        }

        public string Description
        {
            get => Entity.Description;
            set
            {
                if (Entity.Description == value)
                    return;
                Entity.Description = value;
                Validate(() => Description, d => d.Description);
                RaisePropertyChanged(() => Description);
            }
        }

        public ObservableCollection<int> AvailableDoorGroupCodes
        {
            get => availableDoorGroupCodes;
            private set
            {
                availableDoorGroupCodes = value;
                RaisePropertyChanged(() => AvailableDoorGroupCodes);
            }
        }

        public BindingList<EntryPointItem> AssignedElectronicComponentList
        {
            get { return assignedElectronicComponentList; }

            set { Set(() => AssignedElectronicComponentList, ref assignedElectronicComponentList, value); }
        }

        public BindingList<EntryPointItem> UnassignedElectronicComponentList
        {
            get { return unassignedElectronicComponentList; }

            set { Set(() => UnassignedElectronicComponentList, ref unassignedElectronicComponentList, value); }
        }

        public BindingList<EntryPointItem> SelectedAssignedElectronicComponentList
        {
            get { return selectedAssignedElectronicComponentList; }

            set { Set(() => SelectedAssignedElectronicComponentList, ref selectedAssignedElectronicComponentList, value); }
        }

        public BindingList<EntryPointItem> SelectedUnassignedElectronicComponentList
        {
            get { return selectedUnassignedElectronicComponentList; }

            set { Set(()=>SelectedUnassignedElectronicComponentList, ref selectedUnassignedElectronicComponentList, value); }
        }
        #endregion

        public ICollection<IJobModification> JobModifications => jobTriggeringHandler.JobModifications;

        public bool DoorGroupCreated { get; private set; }

        public int SelectedAssignedElectronicComponentListFocusedRowHandle
        {
            get { return selectedAssignedElectronicComponentListFocusedRowHandle; }
            set
            {
                selectedAssignedElectronicComponentListFocusedRowHandle = value;
                RaisePropertyChanged(() => SelectedAssignedElectronicComponentListFocusedRowHandle);
            }
        }

        public int SelectedUnassignedElectronicComponentListFocusedRowHandle
        {
            get { return selectedUnassignedElectronicComponentListFocusedRowHandle; }
            set
            {
                selectedUnassignedElectronicComponentListFocusedRowHandle = value;
                RaisePropertyChanged(() => SelectedUnassignedElectronicComponentListFocusedRowHandle);
            }
        }

        public ICommand UnassignElectronicComponentCommand
        {
            get
            {
                // Created on first access and then reused. The command can run only while at least
                // one assigned row is selected and the user has the permission; with the selection
                // cleared after each move, it switches back to disabled.
                return unassignElectronicComponentCommand ??
                       (unassignElectronicComponentCommand = new SafeRelayCommand(UnassignElectronicComponent,
                                                          () => this.SelectedAssignedElectronicComponentList.Count > 0 && this.hasAssignmentPermission));
            }
        }

        public ICommand AssignElectronicComponentCommand
        {
            get
            {
                // Mirrors the unassign command: the command can run only while at least one
                // unassigned row is selected and the permission flag is set.
                return assignElectronicComponentCommand ??
                       (assignElectronicComponentCommand = new SafeRelayCommand(AssignElectronicComponent,
                                                            () => this.SelectedUnassignedElectronicComponentList.Count > 0 && this.hasAssignmentPermission));
            }
        }

        /// <summary>
        /// LoadData runs through the dispatcher service. On success, the assigned list is replaced
        /// by a fresh BindingList built from the result. On failure, OnLoadDetailFailed runs.
        /// doneCallback is passed on to the dispatcher service in both cases.
        /// </summary>
        private void LoadDetailsAsync(Action doneCallback = null)
        {
            IsBusy = true;
            UiServices.DispatcherService.RunAsyncAndContinue(LoadData,
                (ICollection<EntryPointItem> data) =>
                {
                    AssignedElectronicComponentList = new BindingList<EntryPointItem>(data.ToList());
                    IsExpanded = true;
                    IsBusy = false;
                },
                OnLoadDetailFailed,
                doneCallback);
        }

        private void OnLoadDetailFailed(Exception e)
        {
            // IsExpanded is set even when loading fails, so a later RefreshExpandedDetails call is
            // still accepted and can retry.
            IsBusy = false;
            IsExpanded = true;
            MessengerInstance.Send(
                OpenInfoBarMessage.CreateError(ComponentsStrings.ComponentDetailsLoadFailedInfoBarMessage));
        }

        private ICollection<EntryPointItem> LoadData()
        {
            // Reads the current Id once, so every item in this load belongs to the same door
            // group.
            int doorGroupId = Id;

            ICollection<EntryPointItem> result = new System.Collections.ObjectModel.Collection<EntryPointItem>();

            foreach (var doorGroupWithEntryPoints in this.componentsManager.GetElectronicComponentsWithDetailsInCurrentLockingPlanForDoorGroup(doorGroupId, true))
            {
                // Each returned pair is wrapped as an EntryPointItem, with the component from
                // Item1 and the entry point data from Item2.
                result.Add(new EntryPointItem(this.componentsManager, this.hierarchyLogic, doorGroupWithEntryPoints.Item1, doorGroupWithEntryPoints.Item2));
            }

            return result;
        }

        private void UnassignElectronicComponent()
        {
            // All changes to both lists happen inside this postponer's scope, which closes before
            // the selection is cleared.
            using (new BindingListEventsPostponer<EntryPointItem>(this.assignedElectronicComponentList, this.unassignedElectronicComponentList))
            {
                // Loops over a copy of the selection, so the loop still works if the selected list
                // changes while rows move between the grids.
                foreach (EntryPointItem ep in SelectedAssignedElectronicComponentList.ToList())
                {
                    this.assignedElectronicComponentList.Remove(ep);
                    this.Entity.ElectronicComponents.Remove(ep.ElectronicComponent);
                    this.unassignedElectronicComponentList.Add(ep);

                    // For each moved component, removes Entity.Id from that component's DoorGroups
                    // reference in the recorded job changes, alongside the change to
                    // Entity.ElectronicComponents.
                    this.jobTriggeringHandler.RemoveJobReferenceModification<ElectronicComponent, ICollection<DoorGroup>>(
                        ep.ElectronicComponent,
                        ec => ec.DoorGroups,
                        Entity.Id);
                }
            }

            SelectedAssignedElectronicComponentList.Clear();
            this.SelectedAssignedElectronicComponentListFocusedRowHandle = -1;
        }

        private void AssignElectronicComponent()
        {
            // A new group is saved first, after the user agrees. Answering No, failing validation
            // or failing to save all leave the lists unchanged.
            if (this.IsNew)
            {
                if (this.UiServices.MessageBoxService.ShowMessage(DoorGroupsStrings.NewDoorGroupSaveNotice, DoorGroupsStrings.NewDoorGroupSaveHeader,
                        MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    if (!this.Validate())
                    {
                        return;
                    }

                    // Stays true unless EndEdit returns normally, so both catch branches lead to
                    // the failure message below.
                    var endEditFail = true;

                    try
                    {
                        this.EndEdit();
                        endEditFail = false;
                        this.DoorGroupCreated = true;
                    }
                    catch (DbUpdateConcurrencyException concurencyEx)
                    {
                        this.logger.Error(concurencyEx, "Concurency error while saving entity {0} / {1} failed",
                        this.Entity.GetType(), this.Id);

                        // Editing is switched off after a failed save. The code then returns
                        // before the line that switches it back on.
                        this.IsInEditMode = false;
                    }
                    catch (Exception ex)
                    {
                        this.logger.Error(ex, "Saving entity {0} / {1} failed", Entity.GetType(), Id);

                        this.IsInEditMode = false;
                    }

                    if (endEditFail)
                    {
                        this.UiServices.MessageBoxService.ShowMessage(DoorGroupsStrings.NewDoorGroupSaveFailMessage);
                        return;
                    }

                    // After a successful save, edit mode is turned back on so the user can go on
                    // editing the group that now exists.
                    this.IsInEditMode = true;
                }
                else
                {
                    return;
                }
            }

            // Runs only after any save above has finished, so the Entity.Id recorded for each
            // component is read after EndEdit.
            using (new BindingListEventsPostponer<EntryPointItem>(this.assignedElectronicComponentList, this.unassignedElectronicComponentList))
            {
                foreach (EntryPointItem ep in SelectedUnassignedElectronicComponentList.ToList())
                {
                    unassignedElectronicComponentList.Remove(ep);
                    assignedElectronicComponentList.Add(ep);

                    // The entity collection and the recorded job change are updated together,
                    // keeping both in step with the assigned grid.
                    this.Entity.ElectronicComponents.Add(ep.ElectronicComponent);
                    this.jobTriggeringHandler.AddJobReferenceModification<ElectronicComponent, ICollection<DoorGroup>>(
                        ep.ElectronicComponent,
                        ec => ec.DoorGroups,
                        Entity.Id);
                }
            }

            SelectedUnassignedElectronicComponentList.Clear();
            this.SelectedUnassignedElectronicComponentListFocusedRowHandle = -1;
        }

        protected override void OnEndEdit()
        {
            // Bundles the current locking plan, the user's login, the shared unit of work and
            // every recorded job change into a single request.
            DoorGroupDetailMutationRequest request = new DoorGroupDetailMutationRequest(
                this.currentUserManager.GetCurrentLockingplanId(),
                this.currentUserManager.GetCurrentUserLogin(),
                this.UnitOfWork.UnitOfWork,
                this.jobTriggeringHandler.JobModifications);
            Task<IResponse> commandTask = this.commandBus.Send(request);
            // Blocks until the command bus answers. A CommandFailResponse is turned into a plain
            // Exception carrying only the inner message, which the general catch in
            // AssignElectronicComponent handles.
            commandTask.Wait();
            if (commandTask.Result is CommandFailResponse)
            {
                throw new Exception(((CommandFailResponse)commandTask.Result).Exception.Message);
            }
        }

        protected override void OnCleanup()
        {
            // Drops the recorded modifications, so they are not sent by a later save.
            jobTriggeringHandler.Clear();
        }

        /// <summary>
        /// Clears the job modifications.
        /// </summary>
        public void ClearJobModifications() { jobTriggeringHandler.Clear(); }

        public void ExpandDetails(RowAllowEventArgs args = null, Action doneCallback = null)
        {
            // A load already in progress blocks a second expand, and the grid's request is refused
            // through ExpandHelper.
            if (IsBusy)
            {
                ExpandHelper.RefuseExpandAction(args, doneCallback);
                return;
            }

            // args is null when the method is called from code rather than from a grid event. In
            // that case only the load starts.
            if (args != null)
            {
                args.Allow = true;
                args.Handled = true;
            }

            LoadDetailsAsync(doneCallback);
        }

        public void RefreshExpandedDetails(Action doneCallback = null)
        {
            if (!IsExpanded)
            {
                ExpandHelper.RefuseExpandAction(doneCallback: doneCallback);
                return;
            }

            // Marks the view model busy before the reload. Expand and collapse requests made
            // during the reload are then refused.
            IsBusy = true;

            LoadDetailsAsync(doneCallback);
        }

        public void CollapseDetails(RowAllowEventArgs args)
        {
            if (IsBusy)
            {
                ExpandHelper.RefuseExpandAction(args);
                return;
            }

            // Releases the loaded rows. The next expand builds a new list through
            // LoadDetailsAsync.
            AssignedElectronicComponentList = null;
            IsExpanded = false;

            // args is used without a null check here, unlike in ExpandDetails, so callers must
            // always pass the grid's event arguments.
            args.Allow = true;
            args.Handled = true;
        }

        public void LoadAvailableDoorGroupCodes()
        {
            // Passes the entity's own code in the exclusion array only when there is an entity
            // with a non-zero code; otherwise the array is empty.
            int[] excludeDoorGroupCodes = Entity == null || Entity.DoorGroupCode == 0
                ? new int[] { }
                : new int[] { this.Entity.DoorGroupCode };

            List<int> availableCodes = this.componentsManager.AvailableDoorGroupCodes(excludeDoorGroupCodes).ToList();

            // If the returned codes lack the entity's current code, the first returned code takes
            // its place, or 0 when none are returned. For example, with current code 7, {3,7,9}
            // keeps 7, while {9,3} gives 9, because the pick uses the unsorted order. This write
            // goes straight to Entity, so the setter's validation, notification and job recording
            // do not run.
            if (Entity != null && !availableCodes.Contains(Entity.DoorGroupCode))
            {
                Entity.DoorGroupCode = availableCodes.FirstOrDefault();
            }

            // Only the displayed list is sorted ascending.
            AvailableDoorGroupCodes = new ObservableCollection<int>(availableCodes.OrderBy(a => a));
        }

        public void InitializeElectronicComponentList()
        {
            // The existing lists are cleared and filled in place, not replaced, so bindings to
            // them stay attached.
            this.AssignedElectronicComponentList.Clear();
            this.UnassignedElectronicComponentList.Clear();

            var allEcEps = componentsManager.GetAllElectronicComponentsWithEntryPoints();

            if (!IsNew)
            {
                // The same query as LoadData, but with false as its flag. The result is
                // materialized once because it is used both to fill the assigned list and in the
                // Except below.
                var assignedEcEps = componentsManager.GetElectronicComponentsWithDetailsInCurrentLockingPlanForDoorGroup(this.Id, false).ToList();

                foreach (var ecEp in assignedEcEps)
                {
                    this.AssignedElectronicComponentList.Add(new EntryPointItem(componentsManager, hierarchyLogic, ecEp.Item1, ecEp.Item2));
                }

                // Except drops from the full set every pair that compares equal to an assigned
                // pair, leaving the remainder for the unassigned list. For a new group, every pair
                // counts as unassigned.
                allEcEps = allEcEps.Except(assignedEcEps);
            }

            foreach (var ecEp in allEcEps)
            {
                this.UnassignedElectronicComponentList.Add(new EntryPointItem(componentsManager, hierarchyLogic, ecEp.Item1, ecEp.Item2));
            }

            // Makes sure the collection exists, because the assign and unassign commands add to it
            // and remove from it without checking for null.
            if (Entity.ElectronicComponents == null)
            {
                Entity.ElectronicComponents = new Collection<ElectronicComponent>();
            }
        }

        public void ResetEntity(int id)
        {
            // Reloads the group with full details. If no group comes back for the id, the current
            // entity is kept unchanged.
            DoorGroup entity = this.componentsManager.GetDoorGroupFullDetails(id);

            if (entity != null)
            {
                SetEntity(entity);
            }
        }
    }
}
