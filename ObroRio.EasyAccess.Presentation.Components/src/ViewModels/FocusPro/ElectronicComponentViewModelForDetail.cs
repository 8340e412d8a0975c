/*
 * Holds the detail-screen state of an electronic component for the FocusPro philosophy. On top of
 * the base detail view model it adds a validation mode choice, a denied-media list and door group
 * assignment. LoadDataAsync runs LoadData in the background through the dispatcher service. Its
 * continuation fills the lookup collections and splits media and door groups into assigned and
 * available lists by matching ids against Entity. Four commands move the selected rows between
 * each pair of lists, change Entity's own collection and report every change to
 * JobTriggeringHandler. The selection lists exist from construction, but the assigned and
 * available lists stay null until the load continuation assigns them.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Autofac;
using ObroRio.EasyAccess.Common.Core.Firmware;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Localization.Model.ElectronicComponent.ValidationMode;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Common.Services.Utils;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;
using ObroRio.EasyAccess.Data.WriteStore;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Utils;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Components.ViewModels.FocusPro
{
    /// <summary>
    /// The attribute ties this class to Philosophy.FocusPro; everything not defined here comes from
    /// ElectronicComponentViewModelForDetailBase.
    /// </summary>
    [PhilosophySpecific(Philosophy.FocusPro)]
    public class ElectronicComponentViewModelForDetail : ElectronicComponentViewModelForDetailBase
    {
        /// <summary>
        /// The command fields are built once in the constructor, each with a can-execute test over
        /// its own selection list and HasEditPermission.
        /// </summary>
        private readonly SafeRelayCommand assignMediaToBlackListCommand;
        private readonly SafeRelayCommand unassignMediaFromBlackListCommand;
        private readonly SafeRelayCommand assignDoorGroupsCommand;
        private readonly SafeRelayCommand unassignDoorGroupsCommand;
        /// <summary>
        /// Kept only for HasValidationMode; the same instance is also passed to the base
        /// constructor.
        /// </summary>
        private readonly IComponentsFirmware componentsFirmware;

        /// <summary>
        /// Written only through the ValidationModes setter, so every replacement raises a change
        /// notification.
        /// </summary>
        private ObservableCollection<ValidationModeItem> validationModeItems;

        /// <summary>
        /// These setters are private and raise nothing, so LoadDataAsync raises the change
        /// notifications itself after replacing the lists.
        /// </summary>
        public BindingList<MediumItemViewModel> DeniedMedia { get; private set; }
        /// <summary>
        /// The four Selected lists are created once in the constructor and are only cleared
        /// afterwards, never replaced.
        /// </summary>
        public BindingList<MediumItemViewModel> SelectedDeniedMedia { get; private set; }
        public BindingList<MediumItemViewModel> AvailableMediaForDeny { get; private set; }
        public BindingList<MediumItemViewModel> SelectedAvailableMediaForDeny { get; private set; }
        public BindingList<DoorGroupItem> AssignedDoorGroups { get; private set; }
        public BindingList<DoorGroupItem> AvailableDoorGroups { get; private set; }
        public BindingList<DoorGroupItem> SelectedAssignedDoorGroups { get; private set; }
        public BindingList<DoorGroupItem> SelectedAvailableDoorGroups { get; private set; }

        public ICommand AssignMediaToBlackListCommand { get { return assignMediaToBlackListCommand; } }
        public ICommand UnassignMediaFromBlackListCommand { get { return unassignMediaFromBlackListCommand; } }
        public ICommand AssignDoorGroupsCommand { get { return assignDoorGroupsCommand; } }
        public ICommand UnassignDoorGroupsCommand { get { return unassignDoorGroupsCommand; } }

        public bool HasValidationMode
        {
            // Evaluated on every read, so the answer follows Entity.TypeId as it stands at that
            // moment.
            get { return componentsFirmware.SupportsValidationMode(Entity.TypeId); }
        }

        public int ValidationModeId
        {
            // A null ValidationModeId reads as 1. Entity stays null until the setter runs, so
            // showing mode 1 alone does not change the entity.
            get { return Entity.ValidationModeId ?? 1; }
            set
            {
                // The modification is reported while Entity still holds the old value; the
                // assignment comes right after.
                JobTriggeringHandler.SetJobValueModification(Entity, ec => ec.ValidationModeId, value);
                Entity.ValidationModeId = value;
                RaisePropertyChanged(() => ValidationModeId);
            }
        }

        public ObservableCollection<ValidationModeItem> ValidationModes
        {
            get { return validationModeItems; }
            private set
            {
                validationModeItems = value;
                RaisePropertyChanged(() => ValidationModes);
            }
        }

        /// <summary>
        /// The row handle fields mirror the focused row of each selection and are reset to -1 after
        /// the matching move command.
        /// </summary>
        private int selectedAssignedDoorGroupsFocusedRowHandle;
        private int selectedAvailableDoorGroupsFocusedRowHandle;
        private int selectedDeniedMediaFocusedRowHandle;
        private int selectedAvailableMediaForDenyFocusedRowHandle;

        public int SelectedAssignedDoorGroupsFocusedRowHandle
        {
            get { return selectedAssignedDoorGroupsFocusedRowHandle; }
            set
            {
                selectedAssignedDoorGroupsFocusedRowHandle = value;
                RaisePropertyChanged(() => SelectedAssignedDoorGroupsFocusedRowHandle);
            }
        }

        public int SelectedAvailableDoorGroupsFocusedRowHandle
        {
            get { return selectedAvailableDoorGroupsFocusedRowHandle; }
            set
            {
                selectedAvailableDoorGroupsFocusedRowHandle = value;
                RaisePropertyChanged(() => SelectedAvailableDoorGroupsFocusedRowHandle);
            }
        }

        public int SelectedDeniedMediaFocusedRowHandle
        {
            get { return selectedDeniedMediaFocusedRowHandle; }
            set
            {
                selectedDeniedMediaFocusedRowHandle = value;
                RaisePropertyChanged(() => SelectedDeniedMediaFocusedRowHandle);
            }
        }

        public int SelectedAvailableMediaForDenyFocusedRowHandle
        {
            get { return selectedAvailableMediaForDenyFocusedRowHandle; }
            set
            {
                selectedAvailableMediaForDenyFocusedRowHandle = value;
                RaisePropertyChanged(() => SelectedAvailableMediaForDenyFocusedRowHandle);
            }
        }

        public ElectronicComponentViewModelForDetail(
            IComponentsManager componentsManager,
            IEntryPointsManager entryPointsManager,
            IJobManager jobManager,
            IMediaManager mediaManager,
            ICurrentUserManager currentUserManager,
            IUnitOfWorkService unitOfWork,
            IUiServicesFacade uiServices,
            IDatesValidator datesValidator,
            IComponentsFirmware componentsFirmware,
            ILogger logger,
            ICommandBus commandBus,
            ViewModelParameters viewModelParameters = null)
            : base(
            componentsManager,
            entryPointsManager,
            jobManager,
            mediaManager,
            currentUserManager,
            unitOfWork,
            uiServices,
            datesValidator,
            componentsFirmware,
            logger,
            commandBus,
            viewModelParameters)
        {
            SelectedDeniedMedia = new BindingList<MediumItemViewModel>();
            SelectedAvailableMediaForDeny = new BindingList<MediumItemViewModel>();
            SelectedAssignedDoorGroups = new BindingList<DoorGroupItem>();
            SelectedAvailableDoorGroups = new BindingList<DoorGroupItem>();

            // Each command is executable only when its source selection has at least one row and
            // the user has edit permission. With an empty selection it is disabled.
            assignMediaToBlackListCommand = new SafeRelayCommand(AssignMediaToBlackListCommandExecute, () => SelectedAvailableMediaForDeny.Count > 0 && HasEditPermission);
            unassignMediaFromBlackListCommand = new SafeRelayCommand(UnassignMediaFromBlackListCommandExecute, () => SelectedDeniedMedia.Count > 0 && HasEditPermission);
            assignDoorGroupsCommand = new SafeRelayCommand(AssignDoorGroupsCommandExecute, () => SelectedAvailableDoorGroups.Count > 0 && HasEditPermission);
            unassignDoorGroupsCommand = new SafeRelayCommand(UnassignDoorGroupsCommandExecute, () => SelectedAssignedDoorGroups.Count > 0 && HasEditPermission);
            // Stored after the commands are built; nothing in the constructor reads it.
            this.componentsFirmware = componentsFirmware;
        }

        private void AssignMediaToBlackListCommandExecute()
        {
            // The selection is copied first. The loop then runs over a fixed set even if moving
            // rows changes the selection list, and the same items feed the id list afterwards.
            var bindingItems = SelectedAvailableMediaForDeny.ToList();
            var bindingLists = new List<BindingList<MediumItemViewModel>> {DeniedMedia, AvailableMediaForDeny};
            // Both lists touched by the move are handed to the postponer for the whole using
            // block, which wraps every add and remove in the loop.
            using (var bindingListEventsPostponer = new BindingListEventsPostponer<MediumItemViewModel>(bindingLists))
            {
                foreach (var item in bindingItems)
                {
                    // The cast requires each selected medium to be an ElectronicMediumBase; any
                    // other type throws InvalidCastException partway through the loop.
                    Entity.DeniedMedia.Add((ElectronicMediumBase)item.Medium);
                    DeniedMedia.Add(item);
                    AvailableMediaForDeny.Remove(item);
                }
                // Unlike the door group commands, denied media are reported in one batch call with
                // all moved ids after the loop.
                var mediaIdsToAdd = bindingItems.Select(m => m.Id).ToList();
                JobTriggeringHandler.AddJobReferenceModifications(Entity, ec => ec.DeniedMedia, mediaIdsToAdd);
            }
            // The selection is cleared and the row handle reset only after the postponer is
            // disposed, so the cleared state follows the finished move.
            SelectedAvailableMediaForDeny.Clear();
            SelectedAvailableMediaForDenyFocusedRowHandle = -1;
        }

        private void UnassignMediaFromBlackListCommandExecute()
        {
            var bindingItems = SelectedDeniedMedia.ToList();
            var bindingLists = new List<BindingList<MediumItemViewModel>> { DeniedMedia, AvailableMediaForDeny };
            using (var bindingListEventsPostponer = new BindingListEventsPostponer<MediumItemViewModel>(bindingLists))
            {
                foreach (var item in bindingItems)
                {
                    // This mirrors the assign command: the medium leaves Entity and DeniedMedia
                    // and returns to AvailableMediaForDeny.
                    Entity.DeniedMedia.Remove((ElectronicMediumBase)item.Medium);
                    DeniedMedia.Remove(item);
                    AvailableMediaForDeny.Add(item);
                }
                // The ids are taken from the copied selection, so they match exactly the rows
                // moved in the loop.
                var mediaIdsToRemove = bindingItems.Select(m => m.Id).ToList();
                JobTriggeringHandler.RemoveJobReferenceModifications(Entity, ec => ec.DeniedMedia, mediaIdsToRemove);
            }
            SelectedDeniedMedia.Clear();
            SelectedDeniedMediaFocusedRowHandle = -1;
        }

        private void AssignDoorGroupsCommandExecute()
        {
            var bindingItems = SelectedAvailableDoorGroups.ToList();
            var bindingLists = new List<BindingList<DoorGroupItem>> { AvailableDoorGroups, AssignedDoorGroups };
            using (var bindingListEventsPostponer = new BindingListEventsPostponer<DoorGroupItem>(bindingLists))
            {
                foreach (var item in bindingItems)
                {
                    Entity.DoorGroups.Add(item.DoorGroup);
                    // Door groups are reported one id at a time inside the loop, each right after
                    // the entity change it describes.
                    JobTriggeringHandler.AddJobReferenceModification(Entity, ec => ec.DoorGroups, item.Id);
                    AvailableDoorGroups.Remove(item);
                    AssignedDoorGroups.Add(item);
                }
            }
            SelectedAvailableDoorGroups.Clear();
            SelectedAvailableDoorGroupsFocusedRowHandle = -1;
        }

        private void UnassignDoorGroupsCommandExecute()
        {
            var bindingItems = SelectedAssignedDoorGroups.ToList();
            var bindingLists = new List<BindingList<DoorGroupItem>> { AvailableDoorGroups, AssignedDoorGroups };
            using (var bindingListEventsPostponer = new BindingListEventsPostponer<DoorGroupItem>(bindingLists))
            {
                foreach (var item in bindingItems)
                {
                    Entity.DoorGroups.Remove(item.DoorGroup);
                    // Here too, each removal is reported per item, in step with Entity.DoorGroups.
                    JobTriggeringHandler.RemoveJobReferenceModification(Entity, ec => ec.DoorGroups, item.Id);
                    AssignedDoorGroups.Remove(item);
                    AvailableDoorGroups.Add(item);
                }
            }
            SelectedAssignedDoorGroups.Clear();
            SelectedAssignedDoorGroupsFocusedRowHandle = -1;
        }

        /// <summary>
        /// IsBusy stays true from here until the continuation ends. If LoadData fails, the error
        /// callback only clears IsBusy and leaves every list as it was, which is null on a first
        /// load.
        /// </summary>
        public override void LoadDataAsync()
        {
            IsBusy = true;
            UiServices.DispatcherService.RunAsyncAndContinue(
                LoadData,
                data =>
                {
                    Calendars = data.Calendars;
                    ComponentTimeProfiles = data.TimeProfiles;
                    FreepassModes = data.FreepassModes;
                    ComponentStatuses = data.ComponentStatuses;
                    BatteryOffStatuses = data.BatteryOffStatusItems;
                    ValidationModes = data.ValidationModeItems;
                    EntryPoints = data.EntryPoints;
                    // The first entry point whose ElectronicComponentId equals this component's Id
                    // is taken; when none matches, AssignedEntryPointId becomes null.
                    var assignedEntryPoint = data.EntryPoints.FirstOrDefault(e => e.EntryPoint.ElectronicComponentId == Id && e.EntryPoint.ElectronicComponentId != null);
                    AssignedEntryPointId = assignedEntryPoint?.Id;

                    // Denied rows are built from Entity's own media, while available rows are
                    // filtered from the loaded set by id. For example, with loaded ids 1, 2 and 3
                    // and entity denied id 2, the available list is 1 and 3.
                    var deniedMedia = Entity.DeniedMedia.Select(m => new MediumItemViewModel(m, MediaManager)).ToList();
                    var availableMediaForDeny = data.AvailableMedia.Where(m => Entity.DeniedMedia.All(dm => dm.Id != m.Id)).ToList();
                    DeniedMedia = new BindingList<MediumItemViewModel>(deniedMedia);
                    AvailableMediaForDeny = new BindingList<MediumItemViewModel>(availableMediaForDeny);
                    RaisePropertyChanged(() => DeniedMedia);
                    RaisePropertyChanged(() => AvailableMediaForDeny);

                    // The loaded door groups are split by id into two disjoint lists; a door group
                    // on the entity that is not in the loaded set appears in neither.
                    var assignedDoorGroups = data.AvailableDoorGroups.Where(dg => Entity.DoorGroups.Any(ecdg => ecdg.Id == dg.Id)).ToList();
                    var availableDoorGroups = data.AvailableDoorGroups.Where(dg => Entity.DoorGroups.All(ecdg => ecdg.Id != dg.Id)).ToList();
                    AssignedDoorGroups = new BindingList<DoorGroupItem>(assignedDoorGroups);
                    AvailableDoorGroups = new BindingList<DoorGroupItem>(availableDoorGroups);
                    RaisePropertyChanged(() => AssignedDoorGroups);
                    RaisePropertyChanged(() => AvailableDoorGroups);

                    // IsBusy is cleared only after every list has been assigned and announced.
                    IsBusy = false;
                },
                _ => IsBusy = false);
        }

        /// <summary>
        /// Runs off the UI thread, so it only queries the managers and builds items; assigning
        /// view-model properties is left to the continuation.
        /// </summary>
        private ComponentData LoadData()
        {
            // Each medium is wrapped in a MediumItemViewModel inside LoadData, so the continuation
            // filters an in-memory list instead of querying again.
            var electronicMedia = MediaManager.GetAllElectronicMediaWithDetailsForComponentDetail();
            return new ComponentData
            {
                EntryPoints = LoadEntryPoints(),
                Calendars = LoadCalendars(),
                TimeProfiles = LoadComponentTimeProfiles(),
                FreepassModes = LoadFreepassModes(),
                ComponentStatuses = LoadComponentStatuses(),
                BatteryOffStatusItems = LoadBatteryStatuses(),
                ValidationModeItems = LoadValidationModes(),
                AvailableMedia = electronicMedia.Select(m => new MediumItemViewModel(m, MediaManager)).ToList(),
                AvailableDoorGroups = LoadDoorGroups()
            };
        }

        private DoorGroupItem[] LoadDoorGroups()
        {
            // The door groups come from the current locking plan; the result is materialized as an
            // array before it leaves the background call.
            return ComponentsManager.GetDoorGroupsInCurrentLockingPlan(false).Select(d => new DoorGroupItem(d, ComponentsManager)).ToArray();
        }

        private ObservableCollection<ValidationModeItem> LoadValidationModes()
        {
            // Each id and name pair from the manager becomes one item, with its name localized
            // through EnumNames.ResourceManager.
            return new ObservableCollection<ValidationModeItem>(
                ComponentsManager.GetValidationModeIdsAndNames().Select(mode => new ValidationModeItem
                {
                    Id = mode.Key,
                    Name = EnumNames.ResourceManager.LocalizeKeyCode(mode.Value)
                }));
        }

        /// <summary>
        /// Carries all loaded data from the background LoadData call to the UI continuation in one
        /// object.
        /// </summary>
        private class ComponentData
        {
            public ObservableCollection<EntryPointWithMechanicalComponentViewModelItem> EntryPoints { get; set; }
            public ObservableCollection<CalendarItemViewModel> Calendars { get; set; }
            public ObservableCollection<ComponentTimeProfile> TimeProfiles { get; set; }
            public ObservableCollection<FreepassModeItem> FreepassModes { get; set; }
            public ObservableCollection<BatteryOffStatusItem> BatteryOffStatusItems { get; set; }
            public ObservableCollection<ValidationModeItem> ValidationModeItems { get; set; }
            public ObservableCollection<string> ComponentStatuses { get; set; }
            /// <summary>
            /// Although typed as IEnumerable, LoadData fills it with a List, so the continuation's
            /// filtering does not re-run the wrapping.
            /// </summary>
            public IEnumerable<MediumItemViewModel> AvailableMedia { get; set; }
            public DoorGroupItem[] AvailableDoorGroups { get; set; }
        }
    }
}
