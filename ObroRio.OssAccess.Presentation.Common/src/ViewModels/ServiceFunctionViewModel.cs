/*
 * Offers four device service commands and three flags that decide which of them a view shows. Each
 * command goes through ExecuteCommandWithErrorNotification, which sends it through the peripheral
 * controller and turns any failure into a warning. SetComponent sets the flags from a component's
 * setup state and type. A peripheral state event clears them when the device leaves the
 * WithComponent state. The event subscription made in the constructor lasts until OnViewDispose is
 * called, so the view must call it to stop this instance from receiving events.
 */
using Microsoft.Extensions.Localization;

using Prism.Events;

using ObroRio.OssAccess.Core.Events;
using ObroRio.OssAccess.Domain.Communication;
using GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Commands;
using GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Data;
using GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Responses;
using ObroRio.OssAccess.Core.Extensions;
using ObroRio.OssAccess.Core.Mvvm;
using ObroRio.OssAccess.Domain.Devices.Models;
using ObroRio.OssAccess.Infrastructure.Services;
using ObroRio.OssAccess.Localization.Strings;
using ObroRio.OssAccess.UI.Duotones.Organism;

namespace ObroRio.OssAccess.Presentation.Common.ViewModels;

/// <summary>
/// Exposes the service commands and flags that decide which of them are offered.
/// </summary>
public class ServiceFunctionViewModel : ViewModel, IViewDispose, IServiceFunctions
{
    private readonly IStringLocalizer<CommonStrings> localizer;
    private readonly IPeripheralController peripheralController;
    private readonly INotificationMessageService notificationMessageService;
    private readonly IEventAggregator eventAggregator;

    public ServiceFunctionViewModel(IStringLocalizer<CommonStrings> localizer, IPeripheralController peripheralController, INotificationMessageService notificationMessageService, IEventAggregator eventAggregator) : base()
    {
        this.localizer = localizer;
        this.peripheralController = peripheralController;
        this.notificationMessageService = notificationMessageService;
        this.eventAggregator = eventAggregator;

        // Removed again in Dispose, which OnViewDispose triggers.
        eventAggregator
            .GetEvent<PeripheralStateEvent>()
            .Subscribe(PeripheralStateChanged);

        // Everything stays hidden until SetComponent is called.
        ShowEmergencyOpenAction = false;
        ShowEmergencyCloseAction = false;
        ShowOdkActions = false;
    }

    public bool ShowEmergencyOpenAction
    {
        get => GetValue<bool>(nameof(ShowEmergencyOpenAction));
        private set => SetValue(value, nameof(ShowEmergencyOpenAction));
    }
    public bool ShowEmergencyCloseAction
    {
        get => GetValue<bool>(nameof(ShowEmergencyCloseAction));
        private set => SetValue(value, nameof(ShowEmergencyCloseAction));
    }
    public bool ShowOdkActions
    {
        get => GetValue<bool>(nameof(ShowOdkActions));
        private set => SetValue(value, nameof(ShowOdkActions));
    }

    public async Task EmergencyOpen()
    {
        // Emergency commands carry no fields; the command type alone selects the action.
        await ExecuteCommandWithErrorNotification(new EmergencyOpenCommand());
    }
    public async Task EmergencyClose()
    {
        await ExecuteCommandWithErrorNotification(new EmergencyCloseCommand());
    }
    public async Task Demount()
    {
        // Demount and BatteryChange send the same command type and differ only in which flag is
        // set.
        await ExecuteCommandWithErrorNotification(new ServiceFunctionCommand()
        {
            Demount = true
        });
    }
    public async Task BatteryChange()
    {
        await ExecuteCommandWithErrorNotification(new ServiceFunctionCommand()
        {
            BatteryChange = true
        });
    }
    /// <summary>
    /// A null component hides all actions. Emergency open requires Closed; emergency close requires
    /// Undefined or Restart. ODK actions require the Odk010001 type and are hidden during
    /// OpenProcess.
    /// </summary>
    public void SetComponent(RemoteComponent? component)
    {
        ShowEmergencyOpenAction = component?.SetupState == SetupState.Closed;
        // Example: a component in Restart shows emergency close and hides emergency open, while
        // one in Closed shows only emergency open.
        ShowEmergencyCloseAction = component?.SetupState == SetupState.Undefined || component?.SetupState == SetupState.Restart;

        // For a null component both comparisons yield false through the null-conditional chain,
        // even though the OpenProcess check alone would be true for null.
        ShowOdkActions = component?.FirmwareVersion?.ToComponentType() == Domain.Core.Entities.Components.ComponentType.Odk010001 &&
                          component?.SetupState != SetupState.OpenProcess;
    }

    public void OnViewDispose()
    {
        // Reaches the Dispose(bool) override below, which unsubscribes from the event when
        // disposing is true.
        Dispose();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            // The same method group as in the constructor is passed, so the subscription made
            // there is removed.
            eventAggregator
                .GetEvent<PeripheralStateEvent>()
                .Unsubscribe(PeripheralStateChanged);
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Only hides actions; reconnecting does not restore them until SetComponent runs again.
    /// </summary>
    private void PeripheralStateChanged(PeripheralStateEventArgs args)
    {
        // Any state other than WithComponent clears all three flags at once, so no stale action
        // stays offered after a disconnect.
        if (!args.IsInState(PeripheralState.WithComponent))
        {
            ShowEmergencyOpenAction = false;
            ShowEmergencyCloseAction = false;
            ShowOdkActions = false;
        }
    }

    /// <summary>
    /// The response is not inspected. Any exception becomes a localized warning instead of reaching
    /// the caller.
    /// </summary>
    private async Task ExecuteCommandWithErrorNotification(DeviceCommand command)
    {
        try
        {
            // The typed response is discarded; only an exception counts as failure.
            await peripheralController.SendReceiveAsync<DeviceResponse>(command);
        }
        catch
        {
            // The warning is awaited, so the command task finishes only after the warning call has
            // finished.
            await notificationMessageService.WarningAsync(localizer["ActionExecutionError"]);
        }
    }
}
