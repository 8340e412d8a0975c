/*
 * Keeps a status bar of six icons in step with the reader's state, using events from a Prism event
 * aggregator. The constructor builds the icons and collects them into IconList. It then subscribes
 * six handlers on the UI thread, and each one updates icons through the Set helpers and then calls
 * StateHasChanged. OnInitializedAsync sets the icons from the controller's current state and
 * startup medium instead of waiting for the next event. Dispose, reached through OnViewDispose,
 * unsubscribes every handler and disposes all six tokens.
 */
using System.Collections.ObjectModel;

using Microsoft.Extensions.DependencyInjection;

using Prism.Events;

using ObroRio.OssAccess.Core.Events;
using ObroRio.OssAccess.Core.Mvvm;
using ObroRio.OssAccess.Domain.Communication;
using ObroRio.OssAccess.Presentation.Common.ViewModels;
using ObroRio.OssAccess.UI.Duotones;

namespace ObroRio.OssAccess.Presentation.StatusBar.ViewModels;

/// <summary>
/// Implementing IViewDispose lets the view end the subscriptions through OnViewDispose; without
/// that call the aggregator keeps invoking the handlers.
/// </summary>
public class StatusBarViewModel : ViewModel, IViewDispose
{
    private readonly IPeripheralController peripheralController;
    private readonly IPeripheralService peripheralService;
    private readonly IEventAggregator eventAggregator;

    /// <summary>
    /// These fields hold the same instances that IconList holds, so changing a field changes the
    /// entry that IconList exposes.
    /// </summary>
    private readonly StatusIconViewModel jarvisIcon;
    private readonly StatusIconViewModel connectionIcon;
    private readonly StatusIconViewModel stampIcon;
    private readonly StatusIconViewModel cardIcon;
    private readonly StatusIconViewModel componentIcon;
    private readonly StatusIconViewModel powerIcon;

    /// <summary>
    /// Each token is kept so that Dispose can remove exactly its own handler from the matching
    /// event.
    /// </summary>
    private readonly SubscriptionToken peripheralStateEventSubToken;
    private readonly SubscriptionToken legicLaunchEventSubToken;
    private readonly SubscriptionToken serialDeviceRemovedEventSubToken;
    private readonly SubscriptionToken serialDeviceDetectedEventSubToken;
    private readonly SubscriptionToken serialDeviceConnectionFailedEventSubToken;
    private readonly SubscriptionToken deviceUpdateEventSubToken;

    public StatusBarViewModel(IPeripheralController peripheralController, IPeripheralService peripheralService,
        IEventAggregator eventAggregator)
    {
        this.peripheralController = peripheralController;
        this.peripheralService = peripheralService;
        this.eventAggregator = eventAggregator;

        // Initialize the icons
        jarvisIcon = new StatusIconViewModel("jarvis");
        // The connection icon starts with a warning mini-icon and Error status. It keeps them
        // until OnInitializedAsync or a state event calls SetConnectedState.
        connectionIcon = new StatusIconViewModel(
            Icons.CableConnection,
            Icons.MiniWarning,
            MiniStatus.Error);
        stampIcon = new StatusIconViewModel(
            Icons.Stamp);
        cardIcon = new StatusIconViewModel(
            Icons.ServiceCard);
        componentIcon = new StatusIconViewModel(
            Icons.ComponentConnected);
        powerIcon = new StatusIconViewModel(
            Icons.PowerCharge);

        // The disconnected branch of SetConnectedState resets every icon in this list, so an icon
        // added here is cleared along with the others.
        IconList = new ObservableCollection<StatusIconViewModel>
        {
            jarvisIcon,
            connectionIcon,
            stampIcon,
            cardIcon,
            componentIcon,
            powerIcon
        };

        // State Event subscription
        peripheralStateEventSubToken = eventAggregator
            .GetEvent<PeripheralStateEvent>()
            .Subscribe(async (state) =>
            {
                // Subscribe takes an Action, so this async lambda returns to the publisher at the
                // first await. StateHasChanged runs only after HandlePeripheralState, including
                // its peripheral service call, has finished.
                await HandlePeripheralState(state.CurrentState);
                StateHasChanged();
            }, ThreadOption.UIThread);

        // Legic Sam launch event subscription
        legicLaunchEventSubToken = eventAggregator
            .GetEvent<LegicLaunchEvent>()
            .Subscribe((launch) =>
            {
                // The stamp icon is enabled when the launch event carries at least one stamp, and
                // disabled for an empty array.
                SetStampState(launch.Stamps.Length != 0);

                StateHasChanged();
            }, ThreadOption.UIThread);

        // Serial device removal event subscription
        serialDeviceRemovedEventSubToken = eventAggregator
            .GetEvent<SerialDeviceRemovedEvent>()
            .Subscribe((device) =>
            {
                // Removing the device affects only the connection icon, which becomes disabled and
                // stops animating. Other icons keep their state until a peripheral state event
                // arrives.
                SetConnectingState(false);

                StateHasChanged();
            }, ThreadOption.UIThread);

        // Serial device detection event subscription
        serialDeviceDetectedEventSubToken = eventAggregator.GetEvent<SerialDeviceDetectedEvent>()
            .Subscribe(_ =>
            {
                // Detecting a device starts the connecting animation with no mini-icon, until a
                // state event or a connection failure replaces it.
                SetConnectingState(true);

                StateHasChanged();
            }, ThreadOption.UIThread);

        // Serial device connection failed event subscription
        serialDeviceConnectionFailedEventSubToken = eventAggregator.GetEvent<SerialDeviceConnectionFailedEvent>()
            .Subscribe(() =>
            {
                SetConnectionFailed();

                StateHasChanged();
            }, ThreadOption.UIThread);

        // Device Update triggered event subscription
        deviceUpdateEventSubToken = eventAggregator
            .GetEvent<DeviceUpdateEvent>()
            .Subscribe((args) =>
            {
                // Other update types are ignored completely, including the StateHasChanged call,
                // so only device updates change the jarvis mini-icon.
                if (args.UpdateType == UpdateTypes.Device)
                {
                    SetPeripheralUpdate(args.Available);
                    StateHasChanged();
                }
            }, ThreadOption.UIThread);
    }

    public ObservableCollection<StatusIconViewModel> IconList { get; init; }

    public override async Task OnInitializedAsync()
    {
        // Initialize the button state based on events
        // The peripheral is connected in NoMedium and in each of its substates (Ready among them).
        await SetConnectedState(peripheralController.IsInState(PeripheralState.NoMedium));
        SetComponentState(peripheralController.IsInState(PeripheralState.Unlocked));
        // The card icon is enabled only when the controller already has a startup medium.
        SetMediumState(peripheralController.StartupMedium != null);

        await base.OnInitializedAsync();
    }

    public void OnViewDispose()
    {
        Dispose();
    }

    protected override void Dispose(bool disposing)
    {
        // The subscriptions are removed only on explicit disposal (disposing true); the base
        // cleanup below runs in both cases.
        if (disposing)
        {
            // Unsubscribe to the peripheral event
            eventAggregator.GetEvent<PeripheralStateEvent>().Unsubscribe(peripheralStateEventSubToken);

            // Unsubscribe to the legic launch event
            eventAggregator.GetEvent<LegicLaunchEvent>().Unsubscribe(legicLaunchEventSubToken);

            // Unsubscribe to the serial device events
            eventAggregator.GetEvent<SerialDeviceRemovedEvent>().Unsubscribe(serialDeviceRemovedEventSubToken);
            eventAggregator.GetEvent<SerialDeviceDetectedEvent>().Unsubscribe(serialDeviceDetectedEventSubToken);
            eventAggregator.GetEvent<SerialDeviceConnectionFailedEvent>().Unsubscribe(serialDeviceConnectionFailedEventSubToken);

            // Unsubscribe to the update event
            eventAggregator.GetEvent<DeviceUpdateEvent>().Unsubscribe(deviceUpdateEventSubToken);

            // Dispose subscription tokens
            peripheralStateEventSubToken.Dispose();
            legicLaunchEventSubToken.Dispose();
            serialDeviceRemovedEventSubToken.Dispose();
            serialDeviceDetectedEventSubToken.Dispose();
            serialDeviceConnectionFailedEventSubToken.Dispose();
            deviceUpdateEventSubToken.Dispose();
        }

        base.Dispose(disposing);
    }

    /// <summary>
    /// States not listed here leave every icon unchanged. For example, Ready runs
    /// SetConnectedState(true) and SetMediumState(true), so the reader, power and connection icons
    /// and the card icon become enabled, and the stamp icon follows the peripheral's launch data.
    /// </summary>
    private async Task HandlePeripheralState(PeripheralState state)
    {
        // Handle new peripheral state
        switch (state)
        {
            // Offline (no connection, with its substates) and Error mark the reader as
            // disconnected. Connected, the states without a medium and Prepared mark it as
            // connected. Ready (a medium is registered) and Outdated also enable the card icon.
            case PeripheralState.Offline:
            case PeripheralState.NoPeripheral:
            case PeripheralState.WaitForDisconnect:
                await SetConnectedState(false);
                SetMediumState(false);
                break;
            case PeripheralState.Error:
                await SetConnectedState(false);
                SetMediumState(false);
                break;
            case PeripheralState.Connected:
            case PeripheralState.NoMedium:
            case PeripheralState.MediumRegistered:
                await SetConnectedState(true);
                SetMediumState(false);
                break;
            case PeripheralState.Prepared:
                await SetConnectedState(true);
                SetMediumState(false);
                break;
            case PeripheralState.Ready:
            case PeripheralState.Outdated:
                await SetConnectedState(true);
                SetMediumState(true);
                break;
            // Locked and Unlocked change only the component icon, so the connection and card icons
            // keep what earlier states set.
            case PeripheralState.Locked:
                SetComponentState(false);
                break;
            case PeripheralState.Unlocked:
                SetComponentState(true);
                break;
        }
    }

    private async Task SetConnectedState(bool status)
    {
        if (status == true)
        {
            // The connected branch enables the jarvis and power icons but leaves the card and
            // component icons to the callers.
            jarvisIcon.Disabled = false;
            powerIcon.Disabled = false;

            connectionIcon.MiniStatusIcon = Icons.MiniCheck;
            connectionIcon.MiniStatusType = MiniStatus.Success;
            connectionIcon.Disabled = false;
            connectionIcon.Animate = false;

            // The stamp icon is enabled only if the service returns a peripheral whose
            // LegicLaunchData is non-empty. For example, a null peripheral or an empty array
            // disables it.
            var peripheral = await peripheralService.GetPeripheral(true);
            SetStampState(peripheral != null && peripheral.LegicLaunchData.Length != 0);
        }
        else
        {
            // Every icon is reset here, including the stamp, card and component icons and the
            // jarvis update mini-icon set by SetPeripheralUpdate.
            foreach (var stateIcon in IconList)
            {
                stateIcon.Disabled = true;
                stateIcon.MiniStatusIcon = null;
                stateIcon.MiniStatusType = null;
                stateIcon.Animate = false;
            }

            // After the loop the connection icon gets MiniStatusType Success with no mini-icon,
            // while every other icon ends with both values null.
            connectionIcon.MiniStatusIcon = null;
            connectionIcon.MiniStatusType = MiniStatus.Success;
            connectionIcon.Disabled = true;
            connectionIcon.Animate = false;
        }
    }

    private void SetConnectingState(bool state)
    {
        if (state)
        {
            // While connecting, the icon is enabled and animated with its mini-icon cleared, so
            // any earlier check or decline mark disappears.
            connectionIcon.MiniStatusIcon = null;
            connectionIcon.MiniStatusType = null;
            connectionIcon.Disabled = false;
            connectionIcon.Animate = true;
        }
        else
        {
            // When the device is removed, the icon is disabled without a mini-icon, unlike the
            // disconnected branch of SetConnectedState, which leaves the status type at Success.
            connectionIcon.MiniStatusIcon = null;
            connectionIcon.MiniStatusType = null;
            connectionIcon.Disabled = true;
            connectionIcon.Animate = false;
        }
    }

    private void SetConnectionFailed()
    {
        // A failure shows the decline mark with Error status. The icon stays enabled and still, so
        // the failure remains visible until a detection or state event replaces it.
        connectionIcon.MiniStatusIcon = Icons.MiniDecline;
        connectionIcon.MiniStatusType = MiniStatus.Error;
        connectionIcon.Disabled = false;
        connectionIcon.Animate = false;
    }

    private void SetPeripheralUpdate(bool status)
    {
        if (status)
        {
            // When an update is available, the jarvis icon carries an info mini-icon; the false
            // case clears it. Disconnecting also clears it through the loop in SetConnectedState.
            jarvisIcon.MiniStatusIcon = Icons.MiniInfo;
            jarvisIcon.MiniStatusType = MiniStatus.Info;
        }
        else
        {
            jarvisIcon.MiniStatusIcon = null;
            jarvisIcon.MiniStatusType = null;
        }
    }

    private void SetStampState(bool status)
    {
        stampIcon.Disabled = !status; // True if any access launch data is available
    }

    private void SetMediumState(bool status)
    {
        // The flag is inverted: true enables the card icon, false disables it.
        cardIcon.Disabled = !status;
    }

    private void SetComponentState(bool status)
    {
        // The flag is inverted here too: true (Unlocked) enables the component icon, false
        // (Locked) disables it.
        componentIcon.Disabled = !status;
    }

    private void SetPowerState(int value)
    {
        powerIcon.MiniStatusIcon = Icons.PowerCharge;
    }
}
