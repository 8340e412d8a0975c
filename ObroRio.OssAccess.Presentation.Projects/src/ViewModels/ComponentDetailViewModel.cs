using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Blazored.Modal.Services;
using ImpromptuInterface;
using Microsoft.AspNetCore.Components;
using Prism.Commands;
using Prism.Events;
using ObroRio.OssAccess.Core.Events;
using ObroRio.OssAccess.Domain.Communication;
using ObroRio.OssAccess.Domain.Core;
using ObroRio.OssAccess.Domain.Core.Entities.Components;
using ObroRio.OssAccess.Domain.Core.Entities.Projects;
using ObroRio.OssAccess.Domain.Core.Entities.Sites;
using ObroRio.OssAccess.Domain.Devices.Models;
using ObroRio.OssAccess.Presentation.Common.ViewModels;
using ObroRio.OssAccess.Presentation.Projects.Commands;
using ObroRio.OssAccess.UI.Duotones.Atoms.Breadcrumbs;
using ObroRio.OssAccess.UI.Duotones.Atoms.ImageHeaderInfos;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Commands;
using GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Responses;
using ObroRio.OssAccess.Core.Extensions;
using ObroRio.OssAccess.Domain.Devices;
using ObroRio.OssAccess.Infrastructure.Adapters;
using ObroRio.OssAccess.Infrastructure.Navigation;
using ObroRio.OssAccess.Infrastructure.Services;
using ObroRio.OssAccess.Localization.Strings;
using ObroRio.OssAccess.UI.Duotones;
using ObroRio.OssAccess.UI.Duotones.Molecules.TabBar;
using Autofac.Features.AttributeFilters;
using Microsoft.Extensions.Primitives;

namespace ObroRio.OssAccess.Presentation.Projects.ViewModels;

/// <summary>
/// Viewmodel for the component detail in the view
/// </summary>
public partial class ComponentDetailViewModel : DetailViewModel<Domain.Core.Entities.Components.Component>
{
    /// <summary>
    /// Static, so the flag is shared by every instance of this viewmodel. While it is true,
    /// CheckForUpdate returns early on every screen. CheckForUpdate clears it when its check and
    /// any update it starts are done; the finally block in UpdateAction clears it too.
    /// </summary>
    private static bool notificationForAvailableUpdate;
    private readonly IPeripheralController peripheralController;
    private readonly IComponentService componentService;
    private readonly IRemoteComponentService remoteComponentService;
    private readonly IUpdater componentUpdater;
    private readonly ISiteService siteService;
    private readonly IProjectService projectService;
    private readonly IStringLocalizer<CommonStrings> localizer;
    private readonly IModalService modalService;
    private readonly IUpdateService updateService;
    private readonly IEventAggregator eventAggregator;
    private readonly ILogger<ComponentDetailViewModel> logger;
    private readonly IEditFormApplicationCommands componentApplicationCommands;
    private readonly IEditFormApplicationCommands descriptionFormApplicationCommands;
    private readonly INavigationManager navigationManager;
    private readonly INotificationMessageService notificationMessageService;
    private readonly IDisposable registrationLocationChanging;
    private bool syncTabActive;
    private bool eventsTabActive;
    private bool blacklistTabActive;
    private Project currentProject;
    private Domain.Core.Entities.Components.Component currentComponent;
    private RemoteComponent currentRemoteComponent;
    private bool connected;
    private string batteryState;
    private string setupState;
    private readonly SemaphoreSlim semaphoreSlim = new SemaphoreSlim(1, 1);

    /// <summary>
    /// The button command to edit the description
    /// </summary>
    public DelegateCommand<bool?> EditDescriptionCommand { get; }

    /// <summary>
    /// The button command to edit the description
    /// </summary>
    public DelegateCommand<bool?> DescriptionCommand { get; }

    /// <summary>
    /// The ProjectId
    /// </summary>
    [Parameter] public int? ProjectId { get; set; }

    /// <summary>
    /// The SiteId
    /// </summary>
    [Parameter] public int? SiteId { get; set; }
    
    /// <summary>
    /// The button command to edit the value
    /// </summary>
    public DelegateCommand<bool?> EditComponentCommand { get; }
    
    /// <summary>
    /// Initialized flag for the component
    /// </summary>
    public bool Initialized
    {
        get => GetValue<bool>(nameof(Initialized));
        private set => SetValue(value, nameof(Initialized));
    }

    /// <summary>
    /// Icon string of the current component type
    /// </summary>
    public string StatusIcon
    {
        get => GetValue<string>(nameof(StatusIcon));
        private set => SetValue(value, nameof(StatusIcon));
    }

    /// <summary>
    /// Flag to indicate if the description is in edit mode
    /// </summary>
    public bool EditDescription
    {
        get => GetValue<bool>(nameof(EditDescription));
        private set => SetValue(value, nameof(EditDescription));
    }

    /// <summary>
    /// Flag to indicate that the component is adding
    /// </summary>
    public bool ComponentAdding
    {
        get => GetValue<bool>(nameof(ComponentAdding));
        protected set => SetValue(value, nameof(ComponentAdding));
    }

    /// <summary>
    /// Flag to indicate that an update is available for the component
    /// </summary>
    public bool UpdateAvailable
    {
        get => GetValue<bool>(nameof(UpdateAvailable));
        protected set => SetValue(value, nameof(UpdateAvailable));
    }
    
    /// <summary>
    /// The breadcrumb items
    /// </summary>
    public IEnumerable<IBreadcrumb> BreadcrumbItems
    {
        get => GetValue<IEnumerable<IBreadcrumb>>(nameof(BreadcrumbItems));
        private set => SetValue(value, nameof(BreadcrumbItems));
    }

    /// <summary>
    /// The tab bar items
    /// </summary>
    public IEnumerable<ITabBarItem> TabBarItems
    {
        get => GetValue<IEnumerable<ITabBarItem>>(nameof(TabBarItems));
        private set => SetValue(value, nameof(TabBarItems));
    }

    /// <summary>
    /// Service Functions
    /// </summary>
    public ServiceFunctionViewModel ServiceFunctionData
    {
        get => GetValue<ServiceFunctionViewModel>(nameof(ServiceFunctionData));
        private set => SetValue(value, nameof(ServiceFunctionData));
    }

    /// <summary>
    /// Create a new instance of the <see cref="ComponentDetailViewModel"/> class
    /// </summary>
    /// <param name="peripheralController">A <see cref="IPeripheralController"/> to get the state of the extension</param> 
    /// <param name="componentService">A <see cref="IComponentService"/> for editing the component entity</param>
    /// <param name="remoteComponentService">A <see cref="IRemoteComponentService"/> to get the access to the device</param>
    /// <param name="componentUpdater">A <see cref="IUpdater"/> used to perform an update on the component</param>
    /// <param name="siteService">A <see cref="ISiteService"/> for processing the associated site</param>
    /// <param name="projectService">A <see cref="IProjectService"/> for processing the associated project</param>
    /// <param name="localizer">A <see cref="IStringLocalizer{CommonStrings}" /> for resolving localized resources</param>
    /// <param name="modalService">A <see cref="IModalService"/> for showing modals</param>
    /// <param name="updateService">A <see cref="IUpdateService"/> for getting Updates</param>
    /// <param name="eventAggregator">A <see cref="IEventAggregator"/> for publishing event</param>
    /// <param name="logger">A <see cref="ILogger{ComponentDetailViewModel}"/> for logging purposes</param>
    /// <param name="componentApplicationCommands">A <see cref="IEditFormApplicationCommands"/> for registering the detail edit command in the toolbar</param>
    /// <param name="descriptionFormApplicationCommands">A <see cref="IEditFormApplicationCommands"/> for registering the description edit command in the toolbar</param>
    /// <param name="navigationManager">A <see cref="INavigationManager"/> for navigation purposes</param> 
    /// <param name="notificationMessageService">A <see cref="INotificationMessageService"/> for interacting with the view</param>
    /// <param name="filePicker">A <see cref="IFilePickerAdapter"/> for picking files</param>
    public ComponentDetailViewModel(IPeripheralController peripheralController,
        IComponentService componentService, IRemoteComponentService remoteComponentService,
        [KeyFilter("component")] IUpdater componentUpdater, ISiteService siteService, IProjectService projectService,
        IStringLocalizer<CommonStrings> localizer, IModalService modalService, IUpdateService updateService,
        IEventAggregator eventAggregator, ILogger<ComponentDetailViewModel> logger,
        IComponentEditFormApplicationCommands componentApplicationCommands,
        IComponentDescriptionEditFormApplicationCommands descriptionFormApplicationCommands,
        INavigationManager navigationManager, INotificationMessageService notificationMessageService,
        IFilePickerAdapter filePicker)
        : base(peripheralController, componentService, logger, localizer, navigationManager, notificationMessageService,
            filePicker)
    {
        this.peripheralController = peripheralController;
        this.componentService = componentService;
        this.remoteComponentService = remoteComponentService;
        this.componentUpdater = componentUpdater;
        this.siteService = siteService;
        this.projectService = projectService;
        this.localizer = localizer;
        this.modalService = modalService;
        this.updateService = updateService;
        this.eventAggregator = eventAggregator;
        this.logger = logger;
        this.componentApplicationCommands = componentApplicationCommands;
        this.descriptionFormApplicationCommands = descriptionFormApplicationCommands;
        this.navigationManager = navigationManager;
        this.notificationMessageService = notificationMessageService;

        // Every subscription and registration made here is undone in Dispose. Keep both lists in
        // step, or handlers stay attached to a disposed instance.
        navigationManager.LocationChanged += LocationChanged;
        registrationLocationChanging =
            navigationManager.RegisterLocationChangingHandler(OnLocationChanging);

        // Handlers run on the UI thread because they change bound properties and call
        // StateHasChanged.
        eventAggregator.GetEvent<PeripheralStateEvent>().Subscribe(PeripheralStateChangedAsync, ThreadOption.UIThread);
        eventAggregator.GetEvent<DataChangedEvent>().Subscribe(ComponentStateChangedAsync, ThreadOption.UIThread);
        EditComponentCommand = new DelegateCommand<bool?>(SetComponentEditMode);
        componentApplicationCommands.EditCommand.RegisterCommand(EditComponentCommand);
        EditDescriptionCommand = new DelegateCommand<bool?>(SetDescriptionEditMode);
        // One command serves both reset and submit. Each passes a bool that sets the description
        // edit mode and reloads the data.
        DescriptionCommand = new DelegateCommand<bool?>(SetDescriptionEditMode);
        descriptionFormApplicationCommands.EditCommand.RegisterCommand(EditDescriptionCommand);
        descriptionFormApplicationCommands.ResetCommand.RegisterCommand(DescriptionCommand);
        descriptionFormApplicationCommands.SubmitCommand.RegisterCommand(DescriptionCommand);

        ServiceFunctionData = new ServiceFunctionViewModel(localizer, peripheralController,
            notificationMessageService, eventAggregator);
    }

    /// <inheritdoc />
    public override void OnAfterRender(bool firstRender)
    {
        // On the first render the sync tab is opened, so the detail page always starts on it.
        if (firstRender)
        {
            NavigateToSync();
        }

        base.OnAfterRender(firstRender);
    }

    /// <summary>
    /// Performing an update action.
    /// </summary>
    public async Task UpdateAction()
    {
        try
        {
            // A false result leaves UpdateAvailable true.
            if (await componentUpdater.RunUpdateCommandAsync())
            {
                UpdateAvailable = false;
            }
        }
        catch (Exception ex)
        {
            logger.LogError(ex, "Error on component start update");         
        }
        finally
        {
            // Cleared on success, on failure and on exception, so a later check can run again.
            notificationForAvailableUpdate = false;
        }
    }

    /// <inheritdoc />
    public override async Task NavigateBack()
    {
        NavigateToParent();
        await base.NavigateBack();
    }

    /// <inheritdoc />
    protected override async Task OnParametersSetAsync(bool firstParametersSet)
    {
        if (firstParametersSet)
        {
            // Device data is loaded first because the header list built in LoadComponentData reads
            // connected, batteryState and setupState. The update check runs last, once the
            // connection state is known.
            await LoadDeviceDataAsync();
            LoadComponentData();
            await CheckForUpdate();
        }

        await base.OnParametersSetAsync(firstParametersSet);
    }

    /// <inheritdoc />
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            navigationManager.LocationChanged -= LocationChanged;
            registrationLocationChanging.Dispose();
            eventAggregator.GetEvent<PeripheralStateEvent>().Unsubscribe(PeripheralStateChangedAsync);
            eventAggregator.GetEvent<DataChangedEvent>().Unsubscribe(ComponentStateChangedAsync);
            componentApplicationCommands.EditCommand.UnregisterCommand(EditComponentCommand);
            descriptionFormApplicationCommands.EditCommand.UnregisterCommand(EditDescriptionCommand);
            descriptionFormApplicationCommands.ResetCommand.UnregisterCommand(DescriptionCommand);
            descriptionFormApplicationCommands.SubmitCommand.UnregisterCommand(DescriptionCommand);
            // The injected updater is disposed here, so this viewmodel treats it as its own.
            componentUpdater.Dispose();
            ServiceFunctionData.Dispose();
            // Disposed last among these, after the handlers that call CheckForUpdate have been
            // unsubscribed.
            semaphoreSlim.Dispose();
        }

        base.Dispose(disposing);
    }

    /// <inheritdoc />
    protected override async void EntityDelete()
    {
        // Deletion needs the description to be out of edit mode, a loaded component and a
        // confirmed dialog. A null dialog result does not match the pattern, so nothing is
        // deleted.
        if (!EditDescription && currentComponent != null && await modalService
                .ShowComponentDeleteAsync(currentComponent.DoorId.ToString()) is { Cancelled: false })
        {
            try
            {
                // The door id is read before deletion so the success message can still show it.
                var door = componentService.Get(Id, true).DoorId;
                componentService.Delete(Id);
                await notificationMessageService.SuccessAsync(
                    localizer["ComponentDeleteSuccess", door]);
                await NavigateBack();
            }
            catch (ServiceException ex)
            {
                // A ServiceException shows its own message; any other exception shows a generic
                // localized text.
                logger.LogError(ex, localizer["DeleteComponentException"]);
                await notificationMessageService.ErrorAsync(ex.Message, false);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, localizer["DeleteComponentException"]);
                await notificationMessageService.ErrorAsync(localizer["DeleteComponentException"], false);
            }
        }
    }

    /// <inheritdoc />
    protected override void EntityEdit()
    {
        componentApplicationCommands.EditCommand.Execute(true);
    }

    /// <inheritdoc />
    protected override void LocationChanged(object? sender, LocationChangedEventArgs e)
    {
        // The active tab is taken from substrings of the new URL. A URL containing none of them
        // leaves all tabs inactive.
        syncTabActive = e.Location.Contains("component-sync");
        eventsTabActive = e.Location.Contains("/events/");
        blacklistTabActive = e.Location.Contains("/black-list/");
        TabBarItems = BuildTabBarItemList();
    }

    /// <summary>
    /// Build the image header info list based on the current project state
    /// </summary>
    /// <returns>A <see cref="IEnumerable{T}"/> of <see cref="IImageHeaderInfoItem"/></returns>
    private IEnumerable<IImageHeaderInfoItem> BuildImageHeaderInfoList()
    {
        // While adding, the header shows nothing because there is no device state to report.
        if (ComponentAdding)
        {
            yield break;
        }

        yield return new
        {
            Label = connected ? localizer["Connected"] : localizer["NotConnected"],
            Icon = Icons.Wifi
        }.ActLike<IImageHeaderInfoItem>();

        // Battery and setup entries appear only when a connected device reported them.
        if (batteryState != null)
        {
            yield return new
            {
                Label = localizer[batteryState],
                Icon = Icons.PowerCharge
            }.ActLike<IImageHeaderInfoItem>();
        }

        if (setupState != null)
        {
            yield return new
            {
                Label = localizer[setupState],
                Icon = Icons.Component
            }.ActLike<IImageHeaderInfoItem>();
        }
    }

    /// <summary>
    /// Build the breadcrumb item list based on the current project state
    /// </summary>
    /// <param name="project">The associated project</param>
    /// <param name="site">The associated site</param>
    /// <returns>A <see cref="IEnumerable{T}"/> of <see cref="IBreadcrumb"/></returns>
    private IEnumerable<IBreadcrumb> BuildBreadcrumbItemList(Project project, Site site)
    {
        yield return new
        {
            Title = project.Name,
            OnClick = new EventHandler((_, _) =>
            {
                // The project breadcrumb navigates directly by id. The site breadcrumb reuses
                // NavigateToParent.
                navigationManager.NavigateToAsync($"/project-detail/{project.Id}"); 
            })
        }.ActLike<IBreadcrumb>();
        
        yield return new
        {
            Title = site.Name,
            OnClick = new EventHandler((_, _) =>
            {
                NavigateToParent();
            })
        }.ActLike<IBreadcrumb>();
    }

    /// <summary>
    /// Build the tab bar item list based on the current project state
    /// </summary>
    /// <returns></returns>
    private IEnumerable<ITabBarItem> BuildTabBarItemList()
    {
        if (ComponentAdding)
        {
            yield break;
        }

        yield return new
        {
            Title = localizer["Components"],
            Active = syncTabActive,
            OnClick = EventCallback.Factory.Create(this, NavigateToSync)
        }.ActLike<ITabBarItem>();

        yield return new
        {
            Title = localizer["Events"],
            Active = eventsTabActive,
            OnClick = EventCallback.Factory.Create(this, NavigateToEvents)
        }.ActLike<ITabBarItem>();

        yield return new
        {
            Title = localizer["Blacklist"],
            Active = blacklistTabActive,
            OnClick = EventCallback.Factory.Create(this, NavigateToBlackList)
        }.ActLike<ITabBarItem>();
    }

    /// <summary>
    /// Handle the neutralize component action
    /// </summary>
    private async Task ComponentNeutralize()
    {
        if (currentComponent == null)
        {
            return;
        }
        
        // Only an explicit cancel stops here. A null dialog result does not match the pattern and
        // continues.
        if (await modalService.ShowComponentNeutralizeAsync(currentComponent.DoorId.ToString()) is { Cancelled: true })
        {
            return;
        }
        
        try
        {
            // When the peripheral is not ready, nothing is erased and no message is shown.
            if (peripheralController.IsInState(PeripheralState.Ready))
            {
                await peripheralController.SendReceiveAsync<DeviceResponse>(new EraseInitPatternCommand());
                currentComponent.SetInitialized(false);
                componentService.Update(currentComponent);
                // The erase went past the remote component service, whose cached component is
                // read anew for the reload below.
                await remoteComponentService.GetComponent(false);
                // This viewmodel also subscribes to DataChangedEvent, so publishing here reloads
                // its own data.
                eventAggregator.GetEvent<DataChangedEvent>().Publish(
                    new DataChangedEventArgs(DataChangedType.ComponentNeutralized, currentComponent.Id));
            }
        }
        catch (Exception ex)
        {
            logger.LogError(ex, localizer["NeutralizeComponentException"]);
            await notificationMessageService.ErrorAsync(localizer[ex.Message]);
        }
    }

    /// <summary>
    /// Navigate to the door sync page
    /// </summary>
    private async void NavigateToSync()
    {
        // ProjectId, SiteId and Id are interpolated as they are, so a null value leaves that URL
        // segment empty.
        await navigationManager.NavigateToAsync($"/component-sync/{ProjectId}/{SiteId}/{Id}");
    }
    
    /// <summary>
    /// Navigate to the door event page
    /// </summary>
    private async void NavigateToEvents()
    {
        await navigationManager.NavigateToAsync($"/events/");
    }

    /// <summary>
    /// Navigate to the black-list event page
    /// </summary>
    private async void NavigateToBlackList()
    {
        await navigationManager.NavigateToAsync($"/black-list/");
    }

    /// <summary>
    /// Navigate to the parent site detail page
    /// </summary>
    private async void NavigateToParent()
    {
        await navigationManager.NavigateToAsync($"/site-detail/{ProjectId}/{SiteId}");
    }
    
    /// <summary>
    /// Handles the peripheral state events for the extension.  
    /// </summary>
    /// <param name="args">A <see cref="PeripheralStateEventArgs"/> with required information.</param>
    private async void PeripheralStateChangedAsync(PeripheralStateEventArgs args)
    {
        await LoadDeviceDataAsync();

        // && binds tighter than ||. Reloading is skipped when the connected device has a
        // different, non-zero door id than the shown component, or when the startup medium is
        // neutral. A remote door id of 0 never counts as a mismatch.
        if (currentRemoteComponent != null && currentRemoteComponent.DoorId != currentComponent?.DoorId &&
            currentRemoteComponent.DoorId != 0 ||
            peripheralController.StartupMedium?.IsNeutral() == true)
        {
            return;
        }

        LoadComponentData();
        StateHasChanged();       
        try
        {
            await CheckForUpdate();
        }
        catch (Exception ex)
        {
            logger.LogError(ex, "Error on update check after peripheral state change");
        }
    }

    /// <summary>
    /// Checks if a new component update is available
    /// </summary>
    /// <returns></returns>
    private async ValueTask CheckForUpdate()
    {       
        // Wait for other calls to finish before call populate to avoid parallel calls
        if (!await semaphoreSlim.WaitAsync(0))
        {
            // A call that finds the semaphore taken returns at once and is dropped, not queued.
            // Overlapping peripheral events therefore run only one update check at a time.
            return;
        }

        try
        {
            var state = peripheralController.IsInState(PeripheralState.Ready);

            if (!state || notificationForAvailableUpdate)
            {
                return;
            }

            // Set before the awaited check, so any later call returns early even while this check
            // is still running.
            notificationForAvailableUpdate = true;
            try
            {
                UpdateAvailable = await remoteComponentService.CheckForUpdate();

                if (UpdateAvailable)
                {
                    // An available update is installed without asking the user.
                    await UpdateAction();
                }
            }
            finally
            {
                // Cleared when no update is found, when the check fails and after the update, so
                // a later check can run again.
                notificationForAvailableUpdate = false;
            }

        }
        finally
        {
            semaphoreSlim.Release();
        }
    }

    /// <summary>
    /// Handles the component state events for the component.  
    /// </summary>
    /// <param name="args">A <see cref="DataChangedEventArgs"/> with required information.</param>
    private async void ComponentStateChangedAsync(DataChangedEventArgs args)
    {
        // The shown component switches to whatever component id the event carries, even if the
        // event concerns another component. Project and site changes carry no component id.
        if (args.ChangedType is DataChangedType.ProjectChanged or DataChangedType.SiteChanged)
        {
            return;
        }

        Id = args.Id;
        await LoadDeviceDataAsync();
        LoadComponentData();
        StateHasChanged();
    }

    /// <summary>
    /// Update the view with the current edit mode state.
    /// </summary>
    /// <param name="edit">Flag if the entity is in edit mode</param>
    private void SetComponentEditMode(bool? edit)
    {
        // A null argument leaves edit mode.
        EditActive = edit ?? false;
        KebabMenu = BuildKebabMenu();
        DescriptionList = BuildDescriptionList().ToList();
    }

    /// <summary>
    /// Update the view with the current edit mode state.
    /// </summary>
    /// <param name="edit">Flag if the description is in edit mode</param>
    private void SetDescriptionEditMode(bool? edit)
    {
        // A null argument leaves description edit mode, and the data is reloaded to match.
        EditDescription = edit ?? false;
        LoadComponentData();
    }

    /// <summary>
    /// Load all component data
    /// </summary>
    private void LoadComponentData()
    {
        // No Id means a component is being added. The header info and tab bar lists are then
        // empty.
        ComponentAdding = !Id.HasValue;

        try
        {
            if (Id.HasValue)
            {
                currentComponent = componentService.Get(Id, true);
                Title = currentComponent.Name;
                Image = currentComponent.Image;
                StatusIcon = currentComponent.ComponentType.ToIconString();
                Initialized = new ComponentInitializedSpec().IsSatisfiedBy(currentComponent);
            }

            // Site and project are loaded even without an Id, because the breadcrumbs need them.
            var site = siteService.Get(SiteId);
            currentProject = projectService.Get(ProjectId);

            ImageHeaderInfo = BuildImageHeaderInfoList().ToList();
            DescriptionList = BuildDescriptionList().ToList();
            TabBarItems = BuildTabBarItemList().ToList();
            KebabMenu = BuildKebabMenu();          
            // Not materialised with ToList, so every enumeration creates new breadcrumb proxies
            // from the captured project and site.
            BreadcrumbItems = BuildBreadcrumbItemList(currentProject, site);
        }
        catch (Exception ex)
        {
            // Any failure here is only logged. Properties set before the failure keep their new
            // values, and the rest keep their old ones.
            logger.LogError(ex, "Failed to load the component detail data");
        }
    }

    /// <summary>
    /// Loads the device data for connection state
    /// </summary>
    private async Task LoadDeviceDataAsync()
    {
        // Cleared first, so a disconnected device or a failed read never shows stale values from
        // an earlier load.
        setupState = null;
        batteryState = null;
        currentRemoteComponent = null;
        connected = peripheralController.IsInState(PeripheralState.Ready);

        if (!connected)
        {
            // When not connected, the service functions receive null and lose any previous
            // component.
            ServiceFunctionData.SetComponent(currentRemoteComponent);
            return;
        }
        
        try
        {
            currentRemoteComponent = await remoteComponentService.GetComponent();
            setupState = currentRemoteComponent?.SetupState.ToLocalizerKey();
            // A missing battery state, or a null remote component, shows the cable label.
            batteryState = currentRemoteComponent?.BatteryState?.ToLocalizerKey() ?? "BatteryStateCable";
        }
        catch (Exception ex)
        {
            logger.LogError(ex, "Failed to load the component device data");
        }

        ServiceFunctionData.SetComponent(currentRemoteComponent);
    }

    /// <summary>
    /// Central location changing handler for this detail viewmodel.
    /// </summary>
    /// <param name="context">A <see cref="Microsoft.AspNetCore.Components.Routing.LocationChangingContext"/> with required information.</param>
    private ValueTask OnLocationChanging(LocationChangingContext context)
    {
        // block the same page navigation
        if (context.TargetLocation.Contains($"/component-detail/{ProjectId}/{SiteId}/{Id}"))
        {
            // Any target URL containing this page's own path is blocked, so the current detail
            // page is not opened again over itself.
            context.PreventNavigation();
        }

        return ValueTask.CompletedTask;
    }
}
