/*
 * Drives a Blazor view that compares a stored door component with the lock currently attached
 * through the peripheral, and lets the user edit the stored record or copy values in either
 * direction. LoadEditFormData fills the database side (Data) from the project, site and component
 * services, and LoadDeviceDataAsync fills the lock side (Device). UpdateSyncViewState then marks,
 * field by field, which side is source and which is target, and FilterDoorList splits the door
 * groups into common and different sets. OnSynchronize reads those markers through
 * GetSyncValueOrDefault to persist the component and write the lock. Subscriptions made in the
 * constructor reload both sides on component or peripheral events, and Dispose removes them.
 */
using Blazored.Modal.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.StaticFiles;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using Prism.Commands;
using Prism.Events;
using ImpromptuInterface;
using GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Data;
using ObroRio.OssAccess.Core.Events;
using ObroRio.OssAccess.Core.Extensions;
using ObroRio.OssAccess.Core.Mvvm;
using ObroRio.OssAccess.Domain.Communication;
using ObroRio.OssAccess.Domain.Core;
using ObroRio.OssAccess.Domain.Core.Entities.Components;
using ObroRio.OssAccess.Domain.Core.Entities.Projects;
using ObroRio.OssAccess.Domain.Core.Entities.Settings;
using ObroRio.OssAccess.Domain.Core.Entities.Sites;
using ObroRio.OssAccess.Domain.Core.ValueObjects;
using ObroRio.OssAccess.Domain.Devices.Models;
using ObroRio.OssAccess.Localization.Strings;
using ObroRio.OssAccess.Presentation.Common.ViewModels;
using ObroRio.OssAccess.Presentation.Projects.Commands;
using ObroRio.OssAccess.Presentation.Projects.Types;
using ObroRio.OssAccess.UI.Components;
using ObroRio.OssAccess.UI.Duotones;
using ObroRio.OssAccess.UI.Duotones.Molecules.InputTypeahead;
using ObroRio.OssAccess.Infrastructure.Navigation;
using ObroRio.OssAccess.Infrastructure.Services;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading.Tasks;
using RemoteDeviceContext = ObroRio.OssAccess.Domain.Communication.IPeripheralController;

namespace ObroRio.OssAccess.Presentation.Projects.ViewModels
{
    /// <summary>
    /// Form view model whose Data is the database-side ComponentProperties, while Device holds a
    /// lock-side object of the same type, so each DiffTableDataValueType property can be paired
    /// across both by reflection.
    /// </summary>
    public class ComponentSyncViewModel : FormViewModel<ComponentProperties>, IViewDispose, INotifiableEditContextModel
    {
        private readonly RemoteDeviceContext peripheralController;
        private readonly IRemoteComponentService remoteComponentService;
        private readonly IProjectService projectService;
        private readonly ISiteService siteService;
        private readonly IComponentService componentService;
        private readonly IStringLocalizer<CommonStrings> localizer;
        private readonly ILogger<ComponentSyncViewModel> logger;
        private readonly IEditFormApplicationCommands editFormApplicationCommands;
        private readonly INotificationMessageService notificationMessageService;
        private readonly INavigationManager navigationManager;
        private readonly IEventAggregator eventAggregator;
        private readonly IModalService modalService;
        private readonly IConfiguration configuration;
        private readonly ISettingsService settingsService;
        /// <summary>
        /// Lowest LEGIC OS version that OnSynchronize accepts from the lock in Desfire mode; a
        /// version that is missing or fails to parse is treated as lower.
        /// </summary>
        private readonly Version minLegicOsVersionDesfire = new(4, 7, 0, 0);

        /// <summary>
        /// Last lock reading from LoadDeviceDataAsync; OnSynchronize copies its firmware,
        /// bootloader, LEGIC version and battery state into the component.
        /// </summary>
        private RemoteComponent remoteComponent;
        /// <summary>
        /// Stored component; null means the view is adding a new one (IsComponentAddMode), and
        /// OnValidSubmit creates and assigns it.
        /// </summary>
        private Component component;
        private Project project;
        private Site site;

        /// <summary>
        /// Setup state the lock reported at the last read. It is cleared before each read and stays
        /// null when the lock is unreadable or Uninitialized. It is passed to SetComponent and
        /// counts toward IsInitialized unless it is Ignored.
        /// </summary>
        private SetupState? setupState = null;
        /// <summary>
        /// Set by PeripheralStateChanged when the attached lock reports Uninitialized or Unknown;
        /// it hides the device column through ShowComponentData until the next peripheral event
        /// clears it.
        /// </summary>
        private bool hideComponentData = false;

        /// <summary>
        /// All door groups of the site, sorted by Id, as typeahead items; used for filtering, for
        /// naming lock groups and for the missing-group check in OnSynchronize.
        /// </summary>
        private List<IDoorGroupTypeaheadItem> siteDoorGroups = [];

        public event Action OnEditContextChangedEvent;

        /// <summary>
        /// Time of the last lock read; LoadDeviceDataAsync stamps it together with Data.DateTime.
        /// </summary>
        public DateTime DeviceRefTime { get; private set; } = DateTime.Now;

        public ComponentSyncViewModel(
            IPeripheralController peripheralController,
            IRemoteComponentService remoteComponentService,
            IProjectService projectService,
            ISiteService siteService,
            IComponentService componentService,
            IStringLocalizer<CommonStrings> localizer,
            INavigationManager navigationManager,
            ILogger<ComponentSyncViewModel> logger,
            IComponentEditFormApplicationCommands editFormApplicationCommands,
            INotificationMessageService notificationMessageService,
            IEventAggregator eventAggregator,
            IModalService modalService,
            IConfiguration configuration,
            ISettingsService settingsService)
            : base(eventAggregator, navigationManager, notificationMessageService, logger)
        {
            this.peripheralController = peripheralController;
            this.remoteComponentService = remoteComponentService;
            this.projectService = projectService;
            this.siteService = siteService;
            this.componentService = componentService;
            this.localizer = localizer;
            this.logger = logger;
            this.editFormApplicationCommands = editFormApplicationCommands;
            this.notificationMessageService = notificationMessageService;
            this.navigationManager = navigationManager;
            this.eventAggregator = eventAggregator;
            this.modalService = modalService;
            this.configuration = configuration;
            this.settingsService = settingsService;
            // assigning commands 
            EditCommand =
                new DelegateCommand<bool?>(SetComponentEditMode);

            // CanSynchronize is computed rather than stored, so the command re-reads it only when
            // Syncing changes or PeripheralStateChanged raises CanExecuteChanged.
            SynchronizeCommand =
                new DelegateCommand(OnSynchronize)
                    .ObservesCanExecute(() => CanSynchronize);

            // listenning for component add-edit init state change
            eventAggregator
                .GetEvent<DataChangedEvent>()
                .Subscribe(ComponentInitializedStateChangedAsync, ThreadOption.UIThread);

            // for listening peripiral plugging state change
            eventAggregator
                .GetEvent<PeripheralStateEvent>()
                .Subscribe(PeripheralStateChanged, ThreadOption.UIThread);

            // Joins the shared edit command, so executing it with true (add mode) or false (after
            // save or reset) toggles EditActive here through SetComponentEditMode; Dispose
            // unregisters it.
            editFormApplicationCommands.EditCommand.RegisterCommand(EditCommand);
            // the emptyComponent is for the initial display
            Device = new ComponentProperties();
        }

        #region Properties

        /// <summary>
        /// Route parameters. LoadEditFormData reads the project and site with them, and a
        /// ComponentId without a value selects add mode.
        /// </summary>
        [Parameter] public int? ProjectId { get; set; }
        [Parameter] public int? SiteId { get; set; }
        [Parameter] public int? ComponentId { get; set; }

        public object EditContext => Data;

        public DelegateCommand<bool?> EditCommand { get; set; }

        public DelegateCommand SynchronizeCommand { get; set; }

        /// <summary>
        /// Filtered typeahead suggestions set by DoorGroupIdInputChanged; the full list stays in
        /// siteDoorGroups.
        /// </summary>
        public IEnumerable<IDoorGroupTypeaheadItem> SiteDoorGroups
        {
            get => GetValue<IEnumerable<IDoorGroupTypeaheadItem>>(nameof(SiteDoorGroups));
            private set => SetValue(value, nameof(SiteDoorGroups));
        }

        /// <summary>
        /// Lock-side values. Starts as an empty ComponentProperties and is replaced by each
        /// successful lock read, or reset to empty when a neutralize event arrives.
        /// </summary>
        public ComponentProperties Device
        {
            get => GetValue<ComponentProperties>(nameof(Device));
            private set => SetValue(value, nameof(Device));
        }

        public bool EditActive
        {
            get => GetValue<bool>(nameof(EditActive));
            private set => SetValue(value, nameof(EditActive));
        }

        public bool CanSynchronize
        {
            get
            {
                // Example: a lock attached (Component state), no startup medium or a non-neutral
                // one, and no sync running gives true. A null StartupMedium counts as not neutral,
                // because null != true.
                if (peripheralController.IsInState(PeripheralState.Component) &&
                    peripheralController.StartupMedium?.IsNeutral() != true &&
                    !Syncing)
                {
                    return true;
                }

                return false;
            }
        }

        public bool Syncing
        {
            get => GetValue<bool>(nameof(Syncing));
            // The setter also re-evaluates SynchronizeCommand, so starting or ending a sync
            // toggles whether the command can run.
            private set
            {
                SetValue(value, nameof(Syncing));
                SynchronizeCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Connection flags for the view, seeded in OnInitialized and updated by
        /// PeripheralStateChanged.
        /// </summary>
        public bool PeripheralConnected
        {
            get => GetValue<bool>(nameof(PeripheralConnected));
            private set
            {
                SetValue(value, nameof(PeripheralConnected));
            }
        }

        public bool MediumRegistered
        {
            get => GetValue<bool>(nameof(MediumRegistered));
            private set
            {
                SetValue(value, nameof(MediumRegistered));
            }
        }

        public bool ComponentConnected
        {
            get => GetValue<bool>(nameof(ComponentConnected));
            private set
            {
                SetValue(value, nameof(ComponentConnected));
            }
        }

        public bool ShowComponentData
        {
            // Device data is shown only for an existing component with a lock attached, and not
            // while PeripheralStateChanged has hidden it for an Uninitialized or Unknown lock.
            get => !hideComponentData && !IsComponentAddMode && peripheralController.IsInState(PeripheralState.Component);
        }

        public bool IsComponentAddMode => component == null;

        /// <summary>
        /// True while editing a component that is neither stored as initialized nor reported by the
        /// lock in a setup state other than Ignored.
        /// </summary>
        public bool EditActiveAndNeutral => EditActive && !IsInitialized;

        /// <summary>
        /// A stored LastInit, or a lock setup state read as anything but Ignored, counts as
        /// initialized; a null setupState (unread or Uninitialized) does not.
        /// </summary>
        private bool IsInitialized => (component?.LastInit is not null) || (setupState is not null && setupState is not SetupState.Ignored);

        /// <summary>
        /// A lock reporting a door id other than zero is treated as already set up; this decides
        /// which fields InitializeSyncState takes from the device.
        /// </summary>
        private bool IsDeviceInitialized => Device.OssDoorId.Value != 0;

        #endregion

        #region Overrides

        public override void OnInitialized()
        {
            // Seeds the three connection flags from the current peripheral state; later changes
            // arrive through PeripheralStateChanged.
            PeripheralConnected = peripheralController.IsInState(PeripheralState.Peripheral);
            MediumRegistered = peripheralController.IsInState(PeripheralState.Medium);
            ComponentConnected = peripheralController.IsInState(PeripheralState.Component);

            // The update check is not awaited. When it completes with true, a remote
            // DeviceUpdateEvent is published from the continuation.
            remoteComponentService.CheckForUpdate().ContinueWith(t =>
            {
                if (t.Result)
                {
                    eventAggregator
                        .GetEvent<DeviceUpdateEvent>()
                        .Publish(new(true, UpdateTypes.Remote));
                }
            });

            base.OnInitialized();
        }

        public override async Task OnAfterRenderAsync(bool firstRender)
        {
            // The lock is read only after the first render and only for an existing component.
            // LoadDeviceDataAsync needs the component and site loaded by the form, and it may open
            // modal dialogs.
            if (firstRender && !IsComponentAddMode)
            {
                await InitializeDeviceDataAsync();
                UpdateSyncViewState();
            }

            await base.OnAfterRenderAsync(firstRender);
        }

        public void OnViewDispose()
        {
            base.Dispose();
        }

        /// <summary>
        /// async void form callback, so exceptions are caught here and shown as notifications
        /// rather than reaching the caller.
        /// </summary>
        public override async void OnValidSubmit()
        {
            // Nothing is saved unless a field edit, door-group change or type change has marked
            // the form as pending.
            if (FormHasPendingEdits)
            {
                try
                {
                    if (component == null)
                    {
                        // Add path: builds the component from the form and stores it under the
                        // site. Assigning component and ComponentId then moves the view out of add
                        // mode before the lock is read.
                        var newComponent = Component.Create(
                            Data.OssDoorId.Value,
                            Data.DoorGroups.Value!.Select(a => a.Id).ToArray(),
                            Data.DoorName.Value!,
                            null,
                            Data.UnlockTime.Value,
                            Data.TimeExtended.Value,
                            Data.Type.Value);

                        var image = GetComponentImageByType(Data.Type.Value);

                        componentService.Add(SiteId!, newComponent);
                        this.component = newComponent;
                        ComponentId = component.Id;
                        await notificationMessageService.SuccessAsync(localizer["ComponentAddSuccess", newComponent.DoorId]);
                        SetFormHasPendingEdits(false);
                        // Other listeners receive ComponentChanged. This view's own
                        // DataChangedEvent handler reacts only to Initialized and Neutralized, so
                        // it ignores this event.
                        eventAggregator.GetEvent<DataChangedEvent>().Publish(new(DataChangedType.ComponentChanged, component.Id));
                        // The lock can be read only now that component is set; LoadDeviceDataAsync
                        // returns null while it is null.
                        await InitializeDeviceDataAsync();
                        UpdateSyncViewState();
                    }
                    else
                    {
                        // Edit path updates the existing entity from the form only; unlike
                        // synchronize, it passes no serial number and no lock firmware or battery
                        // values.
                        component.Update(
                            Data.OssDoorId.Value,
                            Data.DoorGroups.Value!.Select(a => a.Id).ToArray(),
                            Data.DoorName.Value!,
                            null,
                            Data.UnlockTime.Value,
                            Data.TimeExtended.Value,
                            Data.Type.Value);

                        componentService.Update(component);
                        await notificationMessageService.SuccessAsync(localizer["ComponentEditSuccess", component.DoorId]);

                        SetFormHasPendingEdits(false);
                        UpdateSyncViewState();
                        eventAggregator.GetEvent<DataChangedEvent>().Publish(new(DataChangedType.ComponentChanged, component.Id));
                    }

                    // After either path, executing the shared command with false leaves edit mode
                    // by clearing EditActive.
                    editFormApplicationCommands.EditCommand.Execute(false);
                }
                catch (ServiceException exception)
                {
                    // A ServiceException carries a message meant for the user; any other exception
                    // shows the generic localized text instead.
                    logger.LogError(exception, localizer["StoreComponentException"]);
                    await notificationMessageService.ErrorAsync(exception.Message);
                }
                catch (Exception exception)
                {
                    logger.LogError(exception, localizer["StoreComponentException"]);
                    await notificationMessageService.ErrorAsync(localizer["StoreComponentException"]);
                }
            }
        }

        public override async void OnReset()
        {
            // Reset always leaves edit mode. In add mode there is nothing stored to restore, so
            // the view returns to the site page. Otherwise the form is reloaded from the services
            // and the sync markers are recomputed.
            editFormApplicationCommands.EditCommand.Execute(false);

            if (IsComponentAddMode)
            {
                NavigateToParentSite();

                return;
            }

            await InitializeEditFormAsync();
            UpdateSyncViewState();
        }

        /// <summary>
        /// Writes one merged set of values to both the database component and the attached lock.
        /// Each field comes from whichever side InitializeSyncState or SetSyncDirection marked as
        /// source, read through GetSyncValueOrDefault. A chain of checks comes first, and any of
        /// them can stop the sync.
        /// </summary>
        public async void OnSynchronize()
        {
            // A sync needs a stored component plus the project and site loaded with the form, so
            // in add mode it does nothing.
            if (component == null || project == null || site == null)
            {
                return;
            }

            try
            {
                var applicationMode = settingsService.Get().ApplicationMode;
                if (applicationMode == MediumTechnology.Desfire)
                {
                    _ = Version.TryParse(remoteComponent?.LegicVersion, out var remoteVersion);

                    if (remoteVersion is null || remoteVersion < minLegicOsVersionDesfire)
                    {
                        await modalService.ShowConfirmation(
                            "LegicOsVersionTooLowTitle",
                            "LegicOsVersionTooLowError",
                            "Proceed",
                            null,
                            "danger");

                        return;
                    }
                }

                // Set before the prompts so the command is disabled while dialogs are open; every
                // return below still passes through finally, which clears it.
                Syncing = true;

                // first validate if device type is correct
                if (!Data.Type.Equals(Device.Type) && Data.Type.Value != ComponentType.None)
                {
                    if ((await modalService.ShowConfirmation(
                        "DifferentComponentTypeTitle",
                        "DifferentComponentTypeAction",
                        "Proceed",
                        "Cancel",
                        "danger"))?.Cancelled ?? false)
                    {
                        return;
                    }
                }

                // new serial number than checking if valid
                if (!string.IsNullOrEmpty(Data.SerialNumber.Value) && !Data.SerialNumber.Equals(Device.SerialNumber))
                {
                    if ((await modalService.ShowConfirmation(
                        "DifferentSerialNumberTitle",
                        "DifferentSerialNumberAction",
                        "Proceed",
                        "Cancel",
                        "danger"))?.Cancelled ?? false)
                    {
                        return;
                    }
                }

                // Door groups that the component will end up with, taken from whichever side is
                // source.
                var doorGroups = GetSyncValueOrDefault(() => Data.DoorGroups);

                // validate if all door groups are present at the site
                if (doorGroups is not null)
                {
                    // Finds groups that are not in the site list, comparing by Id only. For
                    // example, groups 1, 2 and 9 against site groups 1 and 2 yield group 9, which
                    // has an empty name when LoadDeviceDataAsync did not find it in the site.
                    var missingSiteDoorGroups = doorGroups
                        .Except(siteDoorGroups, new DoorGroupsComparer())
                        .Select(a => new DoorGroup { Id = a.Id, Name = a.Name, Description = a.Description }).ToList();

                    if (missingSiteDoorGroups.Any())
                    {
                        // Here the cancel button is labelled Proceed. Only a non-cancelled result
                        // (Create) adds the missing groups to the site; a cancel or a null result
                        // continues the sync without adding them.
                        if ((await modalService.ShowConfirmation(
                                            "MissingDoorGroupsTitle",
                                            "MissingDoorGroupsAction",
                                            "Create",
                                            "Proceed",
                                            "danger"))?.Cancelled == false)
                        {
                            // append missing groups to the site and update the site
                            site.AddDoorGroup(missingSiteDoorGroups);
                            siteService.Update(site);
                        }
                    }
                }

                // A never-initialized component in a LEGIC project needs a valid launch stamp
                // matching the project stamp. The comparison covers StampLength*2 characters, so
                // StampLength 3 compares the first 6. If no stamps can be read, the sync stops
                // without a message.
                if (component.LastInit is null && project.Mode == MediumTechnology.Legic)
                {
                    var stamps = await remoteComponentService.GetComponentLaunchStamps();

                    if (stamps is not null)
                    {
                        if (!stamps.Where(a => string.Compare(a.Stamp, 0, project.Stamp, 0, a.StampLength * 2) == 0 && a.IsValid).Any())
                        {
                            await notificationMessageService.ErrorAsync(localizer["ComponentNotLaunched", project?.Stamp ?? string.Empty]);

                            return;
                        }
                    }
                    else
                    {
                        return;
                    }
                }

                // The database copy takes the merged field values, the merged serial number, and
                // the lock's firmware, bootloader, LEGIC version and battery state.
                component.Update(
                    GetSyncValueOrDefault(() => Data.OssDoorId),
                    GetSyncValueOrDefault(() => Data.DoorGroups)?.Select(a => a.Id).ToArray(),
                    GetSyncValueOrDefault(() => Data.DoorName),
                    null,
                    GetSyncValueOrDefault(() => Data.UnlockTime),
                    GetSyncValueOrDefault(() => Data.TimeExtended),
                    GetSyncValueOrDefault(() => Data.Type),
                    GetSyncValueOrDefault(() => Data.SerialNumber),
                    remoteComponent?.FirmwareVersion,
                    remoteComponent?.BootloaderVersion,
                    remoteComponent?.LegicVersion,
                    (int?)remoteComponent?.BatteryState);

                // The existing component is persisted with Update. The device
                // write that follows can still fail after this.
                componentService.Update(component);

                // The lock receives the project identifier and stamp length, the merged values
                // read through the Device-side expressions, and the current time. The merged
                // door-group ids are passed next to the lock's present, unmerged ones, and
                // setupState is the state read before the sync.
                var result = await remoteComponentService.SetComponent(
                    project.GetIdentifier(),
                    project.StampLength,
                    GetSyncValueOrDefault(() => Device.OssDoorId),
                    GetSyncValueOrDefault(() => Device.OssSiteId),
                    GetSyncValueOrDefault(() => Device.DoorName),
                    GetSyncValueOrDefault(() => Device.UnlockTime),
                    GetSyncValueOrDefault(() => Device.TimeExtended),
                    DateTime.Now,
                    GetSyncValueOrDefault(() => Device.DoorGroups)?.Select(a => a.Id).ToArray(),
                    Device.DoorGroups.Value.Select(a => a.Id).ToArray(),
                    setupState);

                // A null result skips the initialized marking and the success message, but the
                // view is still reloaded below.
                if (result.HasValue)
                {
                    // Marks the component initialized on its first successful sync, or when a lock
                    // that reported Ignored now reports Initialized; a second Update persists that
                    // flag.
                    if (component.LastInit is null || (setupState == SetupState.Ignored && result == SetupState.Initialized))
                    {
                        component.SetInitialized(true);

                        componentService.Update(component);
                        eventAggregator.GetEvent<DataChangedEvent>().Publish(new(DataChangedType.ComponentInitialized, component.Id));
                    }

                    await notificationMessageService.SuccessAsync(localizer["SyncSuccess"]);
                }

                // some changes could happen during synchronization
                await InitializeEditFormAsync();
                await InitializeDeviceDataAsync();
                UpdateSyncViewState();
            }
            catch (ServiceException exception)
            {
                logger.LogError(exception, localizer["StoreComponentException"]);
                await notificationMessageService.ErrorAsync(exception.Message);
            }
            catch (Exception exception)
            {
                logger.LogError(exception, localizer["StoreComponentException"]);
                await notificationMessageService.ErrorAsync(localizer["StoreComponentException"]);
            }
            finally
            {
                Syncing = false;
            }
        }

        /// <summary>
        /// Lets the user choose the side a field is copied from. The side named by the expression's
        /// root becomes source and the other side target, but only when the values differ and the
        /// chosen side holds a value. The call is ignored when the view is disabled or cannot sync.
        /// </summary>
        public void SetSyncDirection<T>(Expression<Func<DiffTableDataValueType<T>>> expression)
        {
            if (Disabled || !CanSynchronize)
            {
                return;
            }

            // GetRootObject yields the object the member is read from, Data or Device. The same
            // property is then read from both by reflection, so the expression body must be a
            // single property access for the casts to hold.
            var dataObject = expression.GetRootObject();
            if (dataObject is null)
            {
                return;
            }

            var propertyInfo = (PropertyInfo)((MemberExpression)expression.Body).Member;
            if (propertyInfo.GetValue(Data) is DiffTableDataValueType<T> data && propertyInfo.GetValue(Device) is DiffTableDataValueType<T> device && !data.Equals(device))
            {
                if (dataObject == Data && data.Value is not null)
                {
                    data.Source = true;
                    data.Target = false;

                    device.Source = false;
                    device.Target = true;
                }
                else if (dataObject == Device && device.Value != null)
                {
                    device.Source = true;
                    device.Target = false;

                    data.Source = false;
                    data.Target = true;
                }
            }
        }

        /// <summary>
        /// Filters the typeahead list. Null clears it. Numeric input keeps groups whose Id is at
        /// least that number, so "5" keeps 5, 6 and 12. Any other text keeps groups whose name
        /// contains it, ignoring case.
        /// </summary>
        public void DoorGroupIdInputChanged(string? doorGroupInput)
        {
            if (doorGroupInput is null)
            {
                SiteDoorGroups = Enumerable.Empty<IDoorGroupTypeaheadItem>();
            }
            else
            {
                if (int.TryParse(doorGroupInput, out var doorGroupId))
                {
                    SiteDoorGroups = siteDoorGroups.Where(a => a.Id >= doorGroupId);
                }
                else
                {
                    SiteDoorGroups = siteDoorGroups.Where(a => a.Name is not null && a.Name.Contains(doorGroupInput, StringComparison.OrdinalIgnoreCase));
                }
            }
        }

        public void DoorGroupItemSelected(IDoorGroupTypeaheadItem doorGroup)
        {
            // Ignores null and groups already assigned; this Contains check does not use
            // DoorGroupsComparer.
            if (doorGroup == null || Data.DoorGroups.Value.Contains(doorGroup))
            {
                return;
            }

            SetFormHasPendingEdits(true);

            Data.DoorGroups.Value.Add(doorGroup);

            // update hidden door list of the component data
            FilterDoorList(Data, Device);

            // The view is asked to re-render after the in-place change to the group list and the
            // recomputed common and different lists.
            StateHasChanged();
        }

        public void ComponentTypeItemSelected(ComponentType? componentType)
        {
            // A type change marks the form pending and refreshes the door-group splits before
            // re-rendering.
            SetFormHasPendingEdits(true);

            Data.Type = componentType;

            // update hidden door list of the component data
            FilterDoorList(Data, Device);

            StateHasChanged();
        }

        public void DoorGroupItemRemove(IDoorGroupTypeaheadItem doorGroup)
        {
            // Removal uses the list's own equality; the form is marked pending either way.
            SetFormHasPendingEdits(true);

            Data.DoorGroups.Value.Remove(doorGroup);

            // update hidden door list of the component data
            FilterDoorList(Data, Device);

            StateHasChanged();
        }

        /// <summary>
        /// Called for any field edit in the edit context; OnValidSubmit saves only when this flag
        /// is set.
        /// </summary>
        public virtual void OnEditContextFieldChanged()
        {
            SetFormHasPendingEdits(true);
        }

        /// <summary>
        /// Unsubscribes both event handlers and unregisters EditCommand from the shared composite
        /// command, so a disposed view no longer reacts to events or edit-mode changes.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                editFormApplicationCommands.EditCommand.UnregisterCommand(EditCommand);

                eventAggregator
                    .GetEvent<DataChangedEvent>()
                    .Unsubscribe(ComponentInitializedStateChangedAsync);

                eventAggregator
                    .GetEvent<PeripheralStateEvent>()
                    .Unsubscribe(PeripheralStateChanged);
            }

            base.Dispose(disposing);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Loads the project, the site and its door groups. For an existing component it returns
        /// that component's stored values; in add mode it returns a record holding only the site's
        /// OSS site id and switches the shared edit command on.
        /// </summary>
        protected override ComponentProperties LoadEditFormData()
        {
            project = projectService.Get(ProjectId);
            site = siteService.Get(SiteId);

            // ActLike wraps each DoorGroup as an IDoorGroupTypeaheadItem through
            // ImpromptuInterface, ordered by Id.
            siteDoorGroups = site.DoorGroups.OrderBy(a => a.Id).Select(a => new DoorGroup { Id = a.Id, Name = a.Name, Description = a.Description }.ActLike<IDoorGroupTypeaheadItem>())?.ToList()
                ?? new List<IDoorGroupTypeaheadItem>();

            if (ComponentId.HasValue)
            {
                component = componentService.Get(ComponentId, true);

                // Keeps the site's Id order and drops any group ids of the component that the site
                // no longer has. DifferentDoorGroups starts as the full list until FilterDoorList
                // runs.
                var doorGroups = siteDoorGroups.Where(a => component.DoorGroups.Contains(a.Id)).ToList() ?? new List<IDoorGroupTypeaheadItem>();

                return new ComponentProperties
                {
                    DoorName = component.Name,
                    Type = component.ComponentType,
                    DoorGroups = doorGroups,
                    DifferentDoorGroups = doorGroups,
                    OssDoorId = component.DoorId,
                    SerialNumber = component.SerialNumber,
                    TimeExtended = component.ExtendedUnlockTime,
                    UnlockTime = component.DefaultUnlockTime,
                    OssSiteId = site.OssSiteId
                };
            }

            editFormApplicationCommands.EditCommand.Execute(true);

            return new ComponentProperties
            {
                OssSiteId = site.OssSiteId
            };
        }

        protected override async Task InitializeEditFormAsync()
        {
            await base.InitializeEditFormAsync();
            // After the base reload, OnEditContextChangedEvent listeners are notified so they can
            // rebind to EditContext.
            OnEditContextChangedEvent?.Invoke();
        }

        #endregion

        private async Task InitializeDeviceDataAsync()
        {
            var device = await LoadDeviceDataAsync();
            // A null result keeps the previous Device, so a refused or failed read leaves the last
            // lock values on screen.
            Device = device ?? Device;
        }

        private void UpdateSyncViewState()
        {
            // Markers and door-group splits are recomputed only while a lock is attached;
            // otherwise the previous markers stay.
            if (peripheralController.IsInState(PeripheralState.Component))
            {
                InitializeSyncState();
                FilterDoorList(Data, Device);
                StateHasChanged();
            }
        }

        /// <summary>
        /// Sets the source and target markers of one field pair, read by reflection from both Data
        /// and Device. Equal values clear all four markers. With only expression1, its root side
        /// becomes source, and any given dataMaster is stored on the Data value. With expression2
        /// present, the database side wins when it has a value and the lock side otherwise.
        /// </summary>
        private void InitializeSyncState<T>(Expression<Func<DiffTableDataValueType<T>>> expression1, Expression<Func<DiffTableDataValueType<T>>>? expression2 = null, string? dataMaster = null)
        {
            var dataObject = expression1.GetRootObject();
            if (dataObject is not null)
            {
                var propertyInfo = (PropertyInfo)((MemberExpression)expression1.Body).Member;
                if (propertyInfo.GetValue(Data) is DiffTableDataValueType<T> data && propertyInfo.GetValue(Device) is DiffTableDataValueType<T> device)
                {
                    if (!data.Equals(device))
                    {
                        if (expression2 is null)
                        {
                            if (dataMaster is not null)
                            {
                                data.DataMaster = dataMaster;
                            }

                            if (dataObject == Data)
                            {
                                data.Source = true;
                                data.Target = false;

                                device.Source = false;
                                device.Target = true;
                            }
                            else if (dataObject == Device)
                            {
                                device.Source = true;
                                device.Target = false;

                                data.Source = false;
                                data.Target = true;
                            }
                        }
                        else
                        {
                            // Example: DoorName "Entrance" in the database and null on the lock
                            // makes the database source with DataMaster "database". If both are
                            // set but differ, the database is source and DataMaster is left
                            // unchanged.
                            if (data.Value is not null)
                            {
                                data.Source = true;
                                data.Target = false;

                                device.Source = false;
                                device.Target = true;

                                if (device.Value is null)
                                {
                                    data.DataMaster = "database";
                                }

                                return;
                            }

                            // Reached only when the database value is null, so DataMaster always
                            // becomes "component" here.
                            if (device.Value is not null)
                            {
                                device.Source = true;
                                device.Target = false;

                                data.Source = false;
                                data.Target = true;

                                if (data.Value is null)
                                {
                                    data.DataMaster = "component";
                                }

                                return;
                            }
                        }
                    }
                    else
                    {
                        device.Source = false;
                        device.Target = false;

                        data.Source = false;
                        data.Target = false;
                    }
                }
            }
        }

        /// <summary>
        /// Applies the per-field rules; a disabled view gets no new markers. For a lock that
        /// already has a door id, site id and door id come from the lock, and door name goes to
        /// whichever side holds one. For a blank lock, the database supplies site id, name and door
        /// id. When values differ, type and serial come from the lock and date from the database,
        /// and door groups and both unlock times prefer the database.
        /// </summary>
        private void InitializeSyncState()
        {
            if (Disabled)
            {
                return;
            }

            if (IsDeviceInitialized)
            {
                InitializeSyncState(() => Device.OssSiteId, dataMaster: "component");
                InitializeSyncState(() => Device.OssDoorId, dataMaster: "component");
                InitializeSyncState(() => Data.DoorName, () => Device.DoorName);
            }
            else
            {
                InitializeSyncState(() => Data.OssSiteId, dataMaster: "database");
                InitializeSyncState(() => Data.DoorName, dataMaster: "database");
                InitializeSyncState(() => Data.OssDoorId, dataMaster: "database");
            }

            InitializeSyncState(() => Device.Type, dataMaster: "component");
            InitializeSyncState(() => Data.DateTime, dataMaster: "database");
            InitializeSyncState(() => Data.DoorGroups, () => Device.DoorGroups);
            InitializeSyncState(() => Device.SerialNumber, dataMaster: "component");
            InitializeSyncState(() => Data.TimeExtended, () => Device.TimeExtended);
            InitializeSyncState(() => Data.UnlockTime, () => Device.UnlockTime);
        }

        /// <summary>
        /// Splits each side's door groups by Id into those also on the other side and those only on
        /// this side, each sorted by Id. Example: database 1,3 and lock 3,4 give common 3 on both
        /// sides, different 1 for the database and different 4 for the lock.
        /// </summary>
        private void FilterDoorList(ComponentProperties data, ComponentProperties device)
        {
            data.CommonDoorGroups.Value = data.DoorGroups.Value
               .Intersect<IDoorGroupTypeaheadItem>(device.DoorGroups.Value, new DoorGroupsComparer())
                .OrderBy(a => a.Id).ToList();

            device.CommonDoorGroups.Value = device.DoorGroups.Value
                   .Intersect<IDoorGroupTypeaheadItem>(data.DoorGroups.Value, new DoorGroupsComparer())
                .OrderBy(a => a.Id).ToList();

            data.DifferentDoorGroups.Value = data.DoorGroups.Value
                .Except<IDoorGroupTypeaheadItem>(device.DoorGroups.Value, new DoorGroupsComparer())
                .OrderBy(a => a.Id).ToList();

            device.DifferentDoorGroups.Value = device.DoorGroups.Value
                .Except<IDoorGroupTypeaheadItem>(data.DoorGroups.Value, new DoorGroupsComparer())
                .OrderBy(a => a.Id).ToList();
        }

        private void SetComponentEditMode(bool? edit)
        {
            // A null argument from the composite command turns edit mode off.
            EditActive = edit ?? default;
        }

        private async void NavigateToParentSite()
        {
            // The route is built from the current project and site parameters.
            await navigationManager.NavigateToAsync($"/site-detail/{ProjectId}/{SiteId}");
        }

        /// <summary>
        /// Reads the attached lock and maps it into ComponentProperties. Returns null without a
        /// read when the component, site or lock is missing. An unreadable or Uninitialized lock
        /// returns null and disables the form. A lock bound to another site, or showing a door id
        /// that another component of this site uses, is reported and disables the form, but its
        /// values are still returned for display.
        /// </summary>
        private async Task<ComponentProperties?> LoadDeviceDataAsync()
        {
            if (component == null || site == null || !peripheralController.IsInState(PeripheralState.Component))
            {
                return null;
            }

            DeviceRefTime = DateTime.Now;
            Data.DateTime = DateTime.Now;
            // Cleared before the read so that a lock which no longer reports a state does not keep
            // the previous one.
            setupState = null;

            remoteComponent = await remoteComponentService.GetComponent(false);

            if (remoteComponent is not null && remoteComponent.SetupState != SetupState.Uninitialized)
            {
                setupState = remoteComponent.SetupState;

                switch (remoteComponent.SetupState)
                {
                    case SetupState.Initialized:
                    case SetupState.Offline:
                    {
                        if (remoteComponent.SiteId != site.OssSiteId)
                        {
                            await modalService.ShowConfirmation(
                                "WrongSiteIdTitle",
                                "WrongSiteIdAction",
                                "Ok");
                            // Disabled stops InitializeSyncState and SetSyncDirection from setting
                            // any markers.
                            Disabled = true;

                            break;
                        }

                        // A different door id is accepted when no other component of the site owns
                        // it, so the lock can be reassigned to this door.
                        if (remoteComponent.DoorId != component.DoorId &&
                            site.Components.Any(a => a.DoorId == remoteComponent.DoorId))
                        {
                            await modalService.ShowConfirmation(
                                "WrongDoorIdTitle",
                                "WrongDoorIdAction",
                                "Ok");
                            Disabled = true;

                            break;
                        }

                        break;
                    }
                }

                // Lock group ids are mapped to the site's items. An id the site lacks becomes an
                // item with that id and an empty name and description, so it still shows and can
                // be created during a sync.
                var groups = remoteComponent.DoorGroups.Select(a => siteDoorGroups.FirstOrDefault(b => b.Id == a)
                    ?? new { Id = a, Name = string.Empty, Description = string.Empty }.ActLike<IDoorGroupTypeaheadItem>()).ToList();

                return new ComponentProperties
                {
                    OssSiteId = remoteComponent.SiteId,
                    DoorName = remoteComponent.DoorName,
                    Type = remoteComponent.Type,
                    DateTime = remoteComponent.DateTime.HasValue ? remoteComponent.DateTime.Value : null,
                    DoorGroups = groups,
                    OssDoorId = remoteComponent.DoorId,
                    SerialNumber = remoteComponent.SerialNumber,
                    TimeExtended = remoteComponent.ExtendedTime,
                    UnlockTime = remoteComponent.UnlockTime,
                };
            }

            Disabled = true;

            return null;
        }

        /// <summary>
        /// Returns the value to write for one field. If the asked side is target and the other side
        /// is source, it returns the other side's value; otherwise it returns the asked side's own
        /// value. So with a source marked, both roots give the source's value, and with no markers
        /// each root gives its own. A property that is not a DiffTableDataValueType&lt;T&gt; on
        /// both sides gives default.
        /// </summary>
        private T GetSyncValueOrDefault<T>(Expression<Func<DiffTableDataValueType<T>>> expression)
        {
            var dataObject = expression.GetRootObject();

            if (dataObject is null)
            {
                return default;
            }

            var propertyInfo = (PropertyInfo)((MemberExpression)expression.Body).Member;
            if (propertyInfo.GetValue(Data) is DiffTableDataValueType<T> data && propertyInfo.GetValue(Device) is DiffTableDataValueType<T> device)
            {
                if (dataObject == Data)
                {
                    return (data.Target && device.Source) ? device.Value : data.Value;
                }
                else if (dataObject == Device)
                {
                    return (device.Target && data.Source) ? data.Value : device.Value;
                }
            }

            return default;
        }

        #region Event handling

        private async void ComponentInitializedStateChangedAsync(DataChangedEventArgs args)
        {
            // Reloads both sides after a component is initialized or neutralized anywhere,
            // including by this view's own sync; other change types are ignored.
            if (args.ChangedType is DataChangedType.ComponentInitialized or DataChangedType.ComponentNeutralized)
            {
                // A neutral lock gives no data to read, so its side is shown empty, as on a new view.
                if (args.ChangedType == DataChangedType.ComponentNeutralized)
                {
                    Device = new ComponentProperties();
                }

                await InitializeEditFormAsync();
                await InitializeDeviceDataAsync();
                UpdateSyncViewState();
            }
        }

        private async void PeripheralStateChanged(PeripheralStateEventArgs args)
        {
            // CanSynchronize follows the peripheral state: an unplugged peripheral disables the
            // command.
            SynchronizeCommand.RaiseCanExecuteChanged();

            // With a neutral startup medium, the flags and data are left as they are.
            if (peripheralController.StartupMedium?.IsNeutral() == true)
            {
                return;
            }

            var componentState = await remoteComponentService.GetComponent(true);

            // A readable lock showing another door id is ignored unless it reports Ignored. So the
            // view updates only for its own door, an Ignored lock, or no readable lock.
            if (componentState != null
                && componentState.DoorId != component?.DoorId
                && componentState.SetupState != SetupState.Ignored)
            {
                return;
            }

            PeripheralConnected = args.IsInState(PeripheralState.Peripheral);
            MediumRegistered = args.IsInState(PeripheralState.Medium);
            ComponentConnected = args.IsInState(PeripheralState.Component);
            hideComponentData = false;

            // An Uninitialized or Unknown lock hides the device column instead of being read.
            if (componentState is not null &&
                componentState.SetupState is SetupState.Uninitialized or SetupState.Unknown)
            {
                hideComponentData = true;
                StateHasChanged();

                return;
            }

            // Lock data is reloaded only when the new state is exactly Component.
            if (args.CurrentState == PeripheralState.Component)
            {
                await InitializeDeviceDataAsync();
                UpdateSyncViewState();
            }
        }

        /// <summary>
        /// Builds the relative path images/&lt;type&gt;.png from the lower-cased enum name, using
        /// the enum default when the type is null; a type of None gives images/none.png. The
        /// content type is then looked up from the extension under the configured content root. A
        /// failure leaves the unset parts null.
        /// </summary>
        private Image GetComponentImageByType(ComponentType? type)
        {
            string contentType = null;
            string relativeImagePath = null;

            try
            {
                var componentType = type.GetValueOrDefault();

                relativeImagePath = Path.Combine("images", $"{componentType}".ToLower() + ".png");

                _ = new FileExtensionContentTypeProvider().TryGetContentType(Path.Combine(configuration["host.ContentRootPath"] ?? string.Empty, relativeImagePath), out contentType);
            }
            catch { }

            return new(relativeImagePath, contentType);
        }

        #endregion

        #region Subclasses

        /// <summary>
        /// Compares door groups by Id only, so items with the same id count as one even when their
        /// names or wrapper objects differ. Two nulls are equal, and GetHashCode needs a non-null
        /// item.
        /// </summary>
        private class DoorGroupsComparer : IEqualityComparer<IDoorGroupTypeaheadItem>
        {
            public bool Equals(IDoorGroupTypeaheadItem x, IDoorGroupTypeaheadItem y)
            {
                return x?.Id == y?.Id;
            }

            public int GetHashCode(IDoorGroupTypeaheadItem obj)
            {
                return obj.Id.GetHashCode();
            }
        }

        /// <summary>
        /// Relative image path and content type returned by GetComponentImageByType; either may be
        /// null.
        /// </summary>
        private record Image(string ImagePath, string ContentType);

        #endregion
    }
}
