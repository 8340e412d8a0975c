/*
 * A Blazor modal view model that shows the state of the connected remote component and offers
 * update, service and open-project actions. The constructor subscribes to peripheral state events
 * and builds three status items that later steps change in place. OnParametersSetAsync loads the
 * component only while the peripheral is authenticated, then fills the status texts, the update
 * hint, the command button and the description list, and hands the component to
 * ServiceFunctionData. NavigateToProject resolves the project for the startup medium and navigates
 * to it. OnViewDispose must run to unsubscribe from the event and dispose the updater and the
 * service functions.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Autofac.Features.AttributeFilters;
using Blazored.Modal.Services;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using Prism.Commands;
using Prism.Events;
using ObroRio.OssAccess.Core.Events;
using ObroRio.OssAccess.Core.Extensions;
using ObroRio.OssAccess.Core.Mvvm;
using ObroRio.OssAccess.Domain.Communication;
using ObroRio.OssAccess.Domain.Core.Entities.Projects;
using ObroRio.OssAccess.Domain.Devices.Models;
using ObroRio.OssAccess.Infrastructure.Navigation;
using ObroRio.OssAccess.Infrastructure.Services;
using ObroRio.OssAccess.Localization.Strings;
using ObroRio.OssAccess.Presentation.Common.ViewModels;
using ObroRio.OssAccess.UI.Duotones;
using GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Data;

namespace ObroRio.OssAccess.Components.Presentation.ViewModels;

public class ComponentDetailViewModel : ViewModel, IViewDispose
{
    private readonly IProjectService projectService;
    private readonly IPeripheralController peripheralController;
    private readonly IRemoteComponentService remoteComponentService;
    private readonly IUpdater componentUpdater;
    private readonly IModalService modalService;
    private readonly IStringLocalizer<CommonStrings> localizer;
    private readonly ILogger<ComponentSearchViewModel> logger;
    private readonly IEventAggregator eventAggregator;
    private readonly INavigationManager navigationManager;

    /// <summary>
    /// These three items are the same instances held in StatusItemList, so setting their Text or
    /// Visible changes the displayed rows without rebuilding the collection.
    /// </summary>
    private readonly StatusDetailItem connection;
    private readonly StatusDetailItem battery;
    private readonly StatusDetailItem setup;

    /// <summary>
    /// Reset on every parameter set; it stays null when the peripheral is not authenticated or
    /// loading fails, and is read by BuildDescriptionListAsync and passed to ServiceFunctionData.
    /// </summary>
    private RemoteComponent? currentRemoteComponent;

    public ComponentDetailViewModel(
        IProjectService projectService,
        IPeripheralController peripheralController,
        IRemoteComponentService remoteComponentService,
        [KeyFilter("component")] IUpdater componentUpdater,
        IModalService modalService,
        IEventAggregator eventAggregator,
        INavigationManager navigationManager,
        IStringLocalizer<CommonStrings> localizer,
        ILogger<ComponentSearchViewModel> logger,
        INotificationMessageService notificationMessageService)
    {
        this.projectService = projectService;
        this.peripheralController = peripheralController;
        this.remoteComponentService = remoteComponentService;
        this.componentUpdater = componentUpdater;
        this.modalService = modalService;
        this.eventAggregator = eventAggregator;
        this.navigationManager = navigationManager;
        this.localizer = localizer;
        this.logger = logger;

        // Delivered on the UI thread so the handler can change bound state; the matching
        // Unsubscribe is in Dispose.
        eventAggregator.GetEvent<PeripheralStateEvent>().Subscribe(PeripheralStateChanged, ThreadOption.UIThread);
        GoForInitializationCommand = new DelegateCommand(NavigateToProject);
        UpdateInfoModel = new StatusDetailItem(visible: false, icon: Icons.MiniInfo);
        Title = localizer["ConnectedComponent"];
        connection = new(localizer["NotConnected"], Icons.Wifi);
        battery = new(localizer["BatteryStateCable"], Icons.PowerCharge);
        setup = new(localizer["SetupState"], Icons.Component);
        // Display order is connection, battery, setup.
        StatusItemList = [connection, battery, setup];
        ServiceFunctionData = new(localizer, peripheralController, notificationMessageService, eventAggregator);
    }

    /// <summary>
    /// Command was triggered when a component stamp with an available project is read
    /// </summary>
    public DelegateCommand GoForInitializationCommand { get; }

    /// <summary>
    /// On modal close set to the modal close action
    /// </summary>
    public Func<Task>? CloseModal { get; set; }

    /// <summary>
    /// Enables the modal to easily expose a items model with a status icon and text
    /// </summary>
    public ObservableCollection<StatusDetailItem> StatusItemList { get; init; }

    /// <summary>
    /// Used to set the modal title
    /// </summary>
    public string Title { get => GetValue<string>()!; private init => SetValue(value); }

    /// <summary>
    /// The version of the component device software
    /// </summary>
    public string? Version => GetValue<string?>();

    /// <summary>
    /// The update info status item
    /// </summary>
    public StatusDetailItem UpdateInfoModel { get => GetValue<StatusDetailItem>()!; private init => SetValue(value); }

    /// <summary>
    /// Holds the displayable component data
    /// </summary>
    public IEnumerable<DescriptionListItem>? InfoItemList { get => GetValue<IEnumerable<DescriptionListItem>?>(); private set => SetValue(value); }

    /// <summary>
    /// Determine the visibility of the available command button
    /// </summary>
    public bool ShowCommand { get => GetValue<bool>()!; private set => SetValue(value); }

    /// <summary>
    /// Determine the name of the available command button
    /// </summary>
    public string? CommandText { get => GetValue<string?>(); private set => SetValue(value); }

    /// <summary>
    /// Service functions for setting a device into a service mode
    /// </summary>
    public ServiceFunctionViewModel ServiceFunctionData { get => GetValue<ServiceFunctionViewModel>()!; private init => SetValue(value); }

    /// <summary>
    /// Get the update function, and start the update process
    /// </summary>
    public async Task UpdateAction()
    {
        try
        {
            // Failures are logged and not rethrown, so the caller never sees an exception from
            // this method.
            await componentUpdater.RunUpdateCommandAsync();
        }
        catch (Exception exc)
        {
            logger.LogError(exc, "Error on component start update");
        }
    }

    /// <inheritdoc />
    public override async Task OnParametersSetAsync()
    {
        // Cleared first so a failed load cannot leave the previous component in place.
        currentRemoteComponent = null;
        if (peripheralController.IsInState(PeripheralState.Authenticated))
        {
            try
            {
                // On failure the method returns at once, which skips SetComponent, the connection
                // text and the base call.
                currentRemoteComponent = await remoteComponentService.GetComponent(withData: true);
            }
            catch (Exception exc)
            {
                logger.LogError(exc, "Failed to load the component device data");
                return;
            }

            if (await remoteComponentService.CheckForUpdate())
            {
                UpdateInfoModel.Text = $"{localizer["SoftwareUpdateAvailable"]}";
                UpdateInfoModel.Visible = true;
            }
            else
            {
                UpdateInfoModel.Visible = false;
            }
            // A missing battery state falls back to the cable key; ToLocalizerKey may yield null,
            // and then the battery text keeps its previous value.
            var batteryKey = currentRemoteComponent?.BatteryState is { } batteryState ? batteryState.ToLocalizerKey() : "BatteryStateCable";
            if (batteryKey != null)
            {
                battery.Text = localizer[batteryKey];
            }
            // The battery row is hidden for a component in Normal or Decommissioned setup.
            if (currentRemoteComponent?.SetupState is SetupState.Normal or SetupState.Decommissioned)
            {
                battery.Visible = false;
            }
            setup.Text = localizer[currentRemoteComponent?.SetupState.ToLocalizerKey() ?? string.Empty];
            // The open-project button appears only for a SwitchOff component whose startup medium
            // is not neutral; a SwitchOff component read from a neutral medium shows no button.
            ShowCommand = currentRemoteComponent?.SetupState == SetupState.SwitchOff && !peripheralController.StartupMedium.IsNeutral();
            CommandText = localizer["OpenProject"];
            // Marks the connection as connected and triggers a re-render through
            // SetConnectionText.
            SetConnectionText(true);

            // ToList runs the iterator once, so the list holds items built from the component
            // loaded just above.
            InfoItemList = BuildDescriptionListAsync().ToList();
        }
        else
        {
            SetConnectionText(false);
        }
        // Runs in both branches, so ServiceFunctionData receives null when the peripheral is not
        // authenticated.
        ServiceFunctionData.SetComponent(currentRemoteComponent);
        await base.OnParametersSetAsync();
    }

    /// <summary>
    /// Navigate to accepted and found component stamp project
    /// </summary>
    public async void NavigateToProject()
    {
        // Bound to GoForInitializationCommand as an async void handler, so every exception must be
        // caught here; they are logged and not rethrown.
        try
        {
            // Without an identifier on the startup medium there is nothing to look up.
            if (peripheralController.StartupMedium?.GetIdentifier() == null)
            {
                return;
            }

            // The stamp data may be null; the project search then uses a stamp length of 0.
            var componentStampData = await remoteComponentService.GetLegicLaunchDataOfStamp(peripheralController.StartupMedium.GetIdentifier()!.Identity!);
            // Only the first project matching the identifier and stamp length is used.
            var project = projectService.Find(new ProjectActiveSpec(peripheralController.StartupMedium.GetIdentifier()!, componentStampData?.StampLength ?? 0), eagerLoading: true).FirstOrDefault();
            if (project != null)
            {

                // close the modal
                if (CloseModal != null)
                {
                    // The modal is closed before navigating, when a close action was set.
                    await CloseModal.Invoke();
                }

                // go forth to the project
                await navigationManager.NavigateToAsync($"/project-detail/{project.Id}");
            }
            else
            {
                // project could not be found show no project found error.
                await modalService.ShowMessage(localizer["ProjectNotFoundTitle"], localizer["ProjectStampNotFoundDescription", peripheralController.StartupMedium.GetIdentifier()!.Identity!]);
            }
        }
        catch (Exception exc)
        {
            logger.LogError(exc, "Error on navigating to the component project");
        }
    }

    /// <summary>
    /// Managed cleanup happens only when disposing is true: the event handler is removed and the
    /// keyed updater is disposed.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            eventAggregator.GetEvent<PeripheralStateEvent>().Unsubscribe(PeripheralStateChanged);
            componentUpdater.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Called when the view is disposed
    /// </summary>
    public void OnViewDispose()
    {
        // ServiceFunctionData is disposed here and not in Dispose(bool), so disposing the view
        // model alone leaves it alive.
        Dispose();
        ServiceFunctionData.Dispose();
    }

    /// <summary>
    /// A lazy iterator that yields nothing when no component is loaded, otherwise eight label and
    /// value pairs; the Is... flags go through ToMayBeString and the currents are formatted with
    /// string interpolation.
    /// </summary>
    private IEnumerable<DescriptionListItem> BuildDescriptionListAsync()
    {
        if (currentRemoteComponent != null)
        {
            yield return new("VIN", [new DescriptionListItemValue(currentRemoteComponent.Vin)]);
            yield return new("NTLWshunt", [new DescriptionListItemValue(currentRemoteComponent.IsNtlSetupShunt.ToMayBeString())]);
            yield return new("OpenCircuitValue", [new DescriptionListItemValue($"{currentRemoteComponent.OpenCurrent}")]);
            yield return new("ShortCircuitValue", [new DescriptionListItemValue($"{currentRemoteComponent.ShortCurrent}")]);
            yield return new("IALAW", [new DescriptionListItemValue(currentRemoteComponent.IsIalawPossible.ToMayBeString())]);
            yield return new("DALC", [new DescriptionListItemValue(currentRemoteComponent.IsDalcPossible.ToMayBeString())]);
            yield return new("PyroTest", [new DescriptionListItemValue(currentRemoteComponent.IsPyroMismatch.ToMayBeString())]);
            yield return new("ConnectorShunt", [new DescriptionListItemValue(currentRemoteComponent.IsConnectingShuntInserted.ToMayBeString())]);
        }
    }

    /// <summary>
    /// Handles every peripheral state change, whatever the event arguments: the connection text
    /// follows authentication, and losing authentication hides the command button.
    /// </summary>
    private void PeripheralStateChanged(PeripheralStateEventArgs args)
    {
        SetConnectionText(peripheralController.IsInState(PeripheralState.Authenticated));
        // This line can only keep or clear ShowCommand; only OnParametersSetAsync can turn the
        // button back on.
        ShowCommand = peripheralController.IsInState(PeripheralState.Authenticated) ? ShowCommand : false;
    }

    private void SetConnectionText(bool connected)
    {
        // StateHasChanged is needed because the status item is changed in place.
        connection.Text = connected ? localizer["Connected"] : localizer["NotConnected"];
        StateHasChanged();
    }
}
