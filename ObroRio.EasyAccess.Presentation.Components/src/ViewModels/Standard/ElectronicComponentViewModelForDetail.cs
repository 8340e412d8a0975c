/*
 * Standard-philosophy detail view model that, beyond the base detail data, lets a user move
 * electronic media between an available list and a component's whitelist. LoadDataAsync runs
 * LoadData through the dispatcher service, then its continuation fills the bound properties and
 * builds both media lists from the component-owned access profile. The two commands move selected
 * rows between those lists, update that profile's AssignedMedia and report the changed medium ids
 * to JobTriggeringHandler. Both commands need exactly one component-owned profile on Entity and
 * the lists created by LoadDataAsync.
 */
using ObroRio.EasyAccess.Common.Core.Firmware;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.WriteStore;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using System.Windows.Input;
using ObroRio.EasyAccess.Presentation.Common.Utils;
using Utility.Logging;
using System;
using ObroRio.EasyAccess.Data.Model.AccessProfiles;
using System.Linq.Expressions;

namespace ObroRio.EasyAccess.Presentation.Components.ViewModels.Standard
{
    [PhilosophySpecific(Philosophy.Standard)]
    public class ElectronicComponentViewModelForDetail : ElectronicComponentViewModelForDetailBase
    {
        readonly SafeRelayCommand assignMediaToWhiteListCommand;
        readonly SafeRelayCommand unassignMediaFromWhiteListCommand;

        /// <summary>
        /// Rows currently on the whitelist. This list and AvailableMediaForWhiteList stay null
        /// until the LoadDataAsync continuation replaces them, and because their setters notify
        /// nothing, that continuation raises the change itself.
        /// </summary>
        public BindingList<MediumItemViewModel> WhiteListedMedia { get; set; }
        public BindingList<MediumItemViewModel> AvailableMediaForWhiteList { get; set; }

        /// <summary>
        /// Rows the user has selected in each grid. They are created in the constructor and only
        /// ever cleared afterwards, and their Count drives each command's CanExecute.
        /// </summary>
        public BindingList<MediumItemViewModel> SelectedWhiteListedMedia { get; set; }
        public BindingList<MediumItemViewModel> SelectedAvailableMedia { get; set; }
        public ICommand AssignMediaToWhiteListCommand => assignMediaToWhiteListCommand;
        public ICommand UnassignMediaFromWhiteListCommand => unassignMediaFromWhiteListCommand;

        /// <summary>
        /// Focused-row handles for the two grids; each command sets its grid's handle to -1 once it
        /// has moved the selection.
        /// </summary>
        int selectedAvailableMediaFocusedRowHandle;
        int selectedWhiteListedMediaFocusedRowHandle;

        public int SelectedAvailableMediaFocusedRowHandle
        {
            get { return selectedAvailableMediaFocusedRowHandle; }
            set
            {
                selectedAvailableMediaFocusedRowHandle = value;
                RaisePropertyChanged(() => SelectedAvailableMediaFocusedRowHandle);
            }
        }

        public int SelectedWhiteListedMediaFocusedRowHandle
        {
            get { return selectedWhiteListedMediaFocusedRowHandle; }
            set
            {
                selectedWhiteListedMediaFocusedRowHandle = value;
                RaisePropertyChanged(() => SelectedWhiteListedMediaFocusedRowHandle);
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
            : base(componentsManager, entryPointsManager, jobManager, mediaManager, currentUserManager, unitOfWork, uiServices, datesValidator,
                  componentsFirmware, logger, commandBus, viewModelParameters)
        {
            SelectedAvailableMedia = new BindingList<MediumItemViewModel>();
            SelectedWhiteListedMedia = new BindingList<MediumItemViewModel>();

            // A command can run only with at least one row selected in its source grid and while
            // HasEditPermission is true.
            assignMediaToWhiteListCommand = new SafeRelayCommand(AssignMediaToWhiteListCommandExecute, () => SelectedAvailableMedia.Count > 0 && HasEditPermission);
            unassignMediaFromWhiteListCommand = new SafeRelayCommand(UnassignMediaFromWhiteListCommandExecute, () => SelectedWhiteListedMedia.Count > 0 && HasEditPermission);
        }

        void AssignMediaToWhiteListCommandExecute()
        {
            // The selection is copied first so that the loop walks a fixed snapshot while the
            // bound lists change underneath it.
            var selectedParts = SelectedAvailableMedia.ToList();
            // Single throws unless Entity has exactly one access profile whose owner type is
            // Component; that profile holds the whitelist in AssignedMedia.
            var electronicComponent = Entity.AllowedAccessProfiles.Single(ap => ap.OwnerTypeId == AccessProfileOwnerType.Component);
            var lists = new List<BindingList<MediumItemViewModel>>() { AvailableMediaForWhiteList, WhiteListedMedia };
            // Both bound lists go to BindingListEventsPostponer, whose scope covers all the row
            // moves and the job modification and ends with the using block.
            using (new BindingListEventsPostponer<MediumItemViewModel>(lists))
            {
                foreach (var part in selectedParts)
                {
                    electronicComponent.AssignedMedia.Add(part.Medium as StandardUseElectronicMedium);
                    AvailableMediaForWhiteList.Remove(part);
                    WhiteListedMedia.Add(part);
                }

                var modifiedMediaIds = selectedParts.Select(m => m.Id).ToList();
                // A single call per batch records the ids of every moved medium as additions to
                // AssignedMedia; for example, moving rows with ids 4 and 9 passes [4, 9].
                JobTriggeringHandler.AddJobReferenceModifications(electronicComponent, ec => ec.AssignedMedia, modifiedMediaIds);
            }
            // Clearing the selection after the moves makes CanExecute false until the user selects
            // rows again.
            SelectedAvailableMedia.Clear();
            SelectedAvailableMediaFocusedRowHandle = -1;
        }

        /// <summary>
        /// Mirror of the assign command: rows go from the whitelist back to the available list, and
        /// their ids are reported as removals.
        /// </summary>
        void UnassignMediaFromWhiteListCommandExecute()
        {
            var selectedParts = SelectedWhiteListedMedia.ToList();
            var electronicComponent = Entity.AllowedAccessProfiles.Single(ap => ap.OwnerTypeId == AccessProfileOwnerType.Component);
            var lists = new List<BindingList<MediumItemViewModel>>() { AvailableMediaForWhiteList, WhiteListedMedia };
            using (new BindingListEventsPostponer<MediumItemViewModel>(lists))
            {
                foreach (var part in selectedParts)
                {
                    electronicComponent.AssignedMedia.Remove(part.Medium as StandardUseElectronicMedium);
                    WhiteListedMedia.Remove(part);
                    AvailableMediaForWhiteList.Add(part);
                }

                var modifiedMediaIds = selectedParts.Select(m => m.Id).ToList();
                JobTriggeringHandler.RemoveJobReferenceModifications(electronicComponent, ec => ec.AssignedMedia, modifiedMediaIds);
            }
            SelectedWhiteListedMedia.Clear();
            SelectedWhiteListedMediaFocusedRowHandle = -1;
        }

        public override void LoadDataAsync()
        {
            // IsBusy is reset in both the continuation and the error callback. The error callback
            // does nothing else with the exception.
            IsBusy = true;
            UiServices.DispatcherService.RunAsyncAndContinue(LoadData, data =>
            {
                Calendars = data.Calendars;
                ComponentTimeProfiles = data.TimeProfiles;
                FreepassModes = data.FreepassModes;

                ComponentStatuses = data.ComponentStatuses;
                BatteryOffStatuses = data.BatteryOffStatusItems;

                EntryPoints = data.EntryPoints;
                // The bound entry point is the first one whose ElectronicComponentId equals Id; if
                // there is none, AssignedEntryPointId becomes null.
                var assignedEntryPoint = data.EntryPoints.FirstOrDefault(e => e.EntryPoint.ElectronicComponentId == Id);
                AssignedEntryPointId = assignedEntryPoint?.Id;

                var componentAccessProfile = Entity.AllowedAccessProfiles.Single(a => a.OwnerTypeId == AccessProfileOwnerType.Component);

                // Whitelist rows come from the profile's own AssignedMedia, not from
                // data.AvailableMedia, so a whitelisted medium still appears even if LoadData did
                // not return it.
                var whitelistedMedia = componentAccessProfile.AssignedMedia
                    .Select(m => new MediumItemViewModel(m, MediaManager)).ToList();

                WhiteListedMedia = new BindingList<MediumItemViewModel>(whitelistedMedia);

                // A medium is offered only if it is a StandardUseElectronicMedium, is not
                // Destroyed, Defect or Lost, and its Id is not already whitelisted; for example, a
                // Lost medium or an already whitelisted id 12 is left out.
                AvailableMediaForWhiteList = new BindingList<MediumItemViewModel>(data.AvailableMedia.Where(m =>
                    (m.Medium as StandardUseElectronicMedium != null) &&
                    (m.Medium.MediumManagementStatusId != MediaManagementStatus.Destroyed) && (m.Medium.MediumManagementStatusId != MediaManagementStatus.Defect) &&
                    (m.Medium.MediumManagementStatusId != MediaManagementStatus.Lost) &&
                    componentAccessProfile.AssignedMedia.All(am => am.Id != m.Id)).ToList());
                RaisePropertyChanged(() => WhiteListedMedia);
                RaisePropertyChanged(() => AvailableMediaForWhiteList);
                IsBusy = false;
            }, exception =>
            {
                IsBusy = false;
            });
        }

        private class ComponentData
        {
            public ObservableCollection<EntryPointWithMechanicalComponentViewModelItem> EntryPoints { get; set; }
            public ObservableCollection<CalendarItemViewModel> Calendars { get; set; }
            public ObservableCollection<Data.Model.TimeProfiles.ComponentTimeProfile> TimeProfiles { get; set; }
            public ObservableCollection<FreepassModeItem> FreepassModes { get; set; }
            public ObservableCollection<BatteryOffStatusItem> BatteryOffStatusItems { get; set; }
            public ObservableCollection<string> ComponentStatuses { get; set; }
            public IEnumerable<MediumItemViewModel> AvailableMedia { get; set; }
        }

        private ComponentData LoadData()
        {
            // ToList materialises the Select here, so each available-media MediumItemViewModel is
            // built inside the work given to RunAsyncAndContinue and not later in the
            // continuation.
            var availableMedia = MediaManager.GetAllElectronicMediaWithDetailsForComponentDetail();
            return new ComponentData
            {
                EntryPoints = LoadEntryPoints(),
                Calendars = LoadCalendars(),
                TimeProfiles = LoadComponentTimeProfiles(),
                FreepassModes = LoadFreepassModes(),
                ComponentStatuses = LoadComponentStatuses(),
                BatteryOffStatusItems = LoadBatteryStatuses(),
                AvailableMedia = availableMedia.Select(m => new MediumItemViewModel(m, MediaManager)).ToList(),
            };
        }
    }
}
