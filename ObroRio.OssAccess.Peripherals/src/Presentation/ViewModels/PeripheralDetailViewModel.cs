/*
 * Shows the status of a connected peripheral: five status rows, firmware version, the list of
 * launched stamps, and the serial number and BLE MAC. The constructor subscribes to three
 * aggregator events on the UI thread. Each handler, like OnInitializedAsync, rebuilds the whole
 * view through UpdateInfo, which branches on whether the controller is in Command state. In
 * Command state it asks the service for the update flag and the peripheral, then sends two read
 * commands for device data. Otherwise it resets the rows to a disconnected, disabled look. Dispose
 * removes the subscriptions and disposes the updater.
 */
using System.Collections.ObjectModel;

using Autofac.Features.AttributeFilters;

using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;

using Prism.Events;

using GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Commands;
using GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Responses;
using ObroRio.OssAccess.Core.Events;
using ObroRio.OssAccess.Core.Extensions;
using ObroRio.OssAccess.Core.Mvvm;
using ObroRio.OssAccess.Domain.Communication;
using ObroRio.OssAccess.Domain.Devices.Models;
using ObroRio.OssAccess.Domain.Models;
using ObroRio.OssAccess.Infrastructure.Services;
using ObroRio.OssAccess.Localization.Strings;
using ObroRio.OssAccess.Presentation.Common;
using ObroRio.OssAccess.Presentation.Common.ViewModels;
using ObroRio.OssAccess.UI.Duotones;

namespace ObroRio.OssAccess.Peripherals.Presentation.ViewModels;

public class PeripheralDetailViewModel : ViewModel, IViewDispose
{
    private readonly IPeripheralController peripheralController;

    private readonly IPeripheralService peripheralService;

    private readonly IStringLocalizer<CommonStrings> localizer;

    private readonly ILogger<PeripheralDetailViewModel> logger;

    private readonly IEventAggregator eventAggregator;

    /// <summary>
    /// Resolved through the "peripheral" key filter and disposed together with this view model.
    /// </summary>
    private readonly IUpdater peripheralUpdater;
    /// <summary>
    /// The five rows are created once and kept in InfoList. UpdateInfo changes their Text and
    /// Disabled in place instead of replacing them.
    /// </summary>
    private readonly PeripheralDetailItem connection;
    private readonly PeripheralDetailItem stamps;
    private readonly PeripheralDetailItem battery;
    private readonly PeripheralDetailItem card;
    private readonly PeripheralDetailItem component;

    /// <summary>
    /// Both are cleared and read again on each LoadDeviceDataAsync call. Null means the read failed
    /// or the peripheral was not in Command state, and gives an empty list.
    /// </summary>
    private string bleMacAddress;
    private string serialNumber;

    public PeripheralDetailViewModel(
        IPeripheralController peripheralController,
        IPeripheralService peripheralService,
        IEventAggregator eventAggregator,
        [KeyFilter("peripheral")] IUpdater peripheralUpdater,
        IStringLocalizer<CommonStrings> localizer,
        ILogger<PeripheralDetailViewModel> logger
    )
    {
        this.peripheralController = peripheralController;
        this.peripheralService = peripheralService;
        this.localizer = localizer;
        this.logger = logger;
        this.eventAggregator = eventAggregator;
        this.peripheralUpdater = peripheralUpdater;

        // Handlers run on the UI thread, so they can set bound properties. PeripheralStateEvent
        // binds the DeviceUpdateChanged overload that takes PeripheralStateEventArgs.
        this.eventAggregator.GetEvent<LegicLaunchEvent>().Subscribe(this.LegicLaunchChanged, ThreadOption.UIThread);
        this.eventAggregator.GetEvent<DeviceUpdateEvent>().Subscribe(this.DeviceUpdateChanged, ThreadOption.UIThread);
        this.eventAggregator.GetEvent<PeripheralStateEvent>().Subscribe(this.DeviceUpdateChanged, ThreadOption.UIThread);

        // Starts with the error look until UpdateInfo runs. The icon name is "jarvis-" followed by
        // the MiniStatus name.
        this.JarvisMiniIconStatus = $"jarvis-{MiniStatus.Error}";
        // Has no text at first. UpdateInfo only sets its Text and Visible.
        this.UpdateInfoModel = new PeripheralDetailItem(null, Icons.MiniInfo);

        this.connection = new PeripheralDetailItem(this.localizer["CableConnection"], Icons.CableConnection, true);
        this.stamps = new PeripheralDetailItem(this.localizer["JarvisLaunched"], Icons.Stamp, true);
        this.card = new PeripheralDetailItem(this.localizer["MediumReadIn"], Icons.ServiceCard, true);
        this.component = new PeripheralDetailItem(this.localizer["ComponentConnected"], Icons.ComponentConnected, true);
        this.battery = new PeripheralDetailItem(this.localizer["BatteryStatus"], Icons.PowerCharge, true);

        // The order of this initializer is the display order of the status rows.
        this.InfoList = new ObservableCollection<PeripheralDetailItem>
        {
            this.connection,
            this.stamps,
            this.card,
            this.component,
            this.battery
        };
    }

    public ObservableCollection<PeripheralDetailItem> InfoList { get; init; }

    public string Version
    {
        get => this.GetValue<string>();
        private set => this.SetValue(value);
    }

    public string JarvisMiniIconStatus
    {
        get => this.GetValue<string>();
        private set => this.SetValue(value);
    }

    public PeripheralDetailItem UpdateInfoModel
    {
        get => this.GetValue<PeripheralDetailItem>();
        init => this.SetValue(value);
    }

    public IEnumerable<DescriptionListStampItem> StampProjectList
    {
        get => this.GetValue<IEnumerable<DescriptionListStampItem>>();
        private set => this.SetValue(value);
    }

    public IEnumerable<DescriptionListItem> DescriptionListForSerialNumber
    {
        get => this.GetValue<IEnumerable<DescriptionListItem>>();
        private set => this.SetValue(value);
    }

    public IEnumerable<DescriptionListItem> DescriptionListForBleMac
    {
        get => this.GetValue<IEnumerable<DescriptionListItem>>();
        private set => this.SetValue(value);
    }

    public override async Task OnInitializedAsync()
    {
        // The view is filled before the base initialization runs.
        await this.UpdateInfo();

        await base.OnInitializedAsync();
    }

    public async Task UpdateAction()
    {
        try
        {
            // Failures are logged and not rethrown, so the caller never sees an exception from
            // this action.
            await this.peripheralUpdater.RunUpdateCommandAsync();
        }
        catch(Exception e)
        {
            this.logger.LogError(e, "Error on peripheral start update");
        }
    }

    public void OnViewDispose()
    {
        this.Dispose();
    }

    protected override void Dispose(bool disposing)
    {
        if(disposing)
        {
            // Unsubscribes the same delegates added in the constructor. The PeripheralStateEvent
            // line picks its overload by argument type.
            this.eventAggregator.GetEvent<LegicLaunchEvent>().Unsubscribe(this.LegicLaunchChanged);
            this.eventAggregator.GetEvent<DeviceUpdateEvent>().Unsubscribe(this.DeviceUpdateChanged);
            this.eventAggregator.GetEvent<PeripheralStateEvent>().Unsubscribe(this.DeviceUpdateChanged);
            this.peripheralUpdater.Dispose();
        }

        base.Dispose(disposing);
    }

    private async Task UpdateInfo()
    {
        // All data is read only in Command state. Any other state gets the disconnected layout in
        // the else branch.
        if(this.peripheralController.IsInState(PeripheralState.Command))
        {
            // Hides the banner when no update is reported, so an earlier notice does not stay on
            // screen.
            if(await this.peripheralService.CheckForUpdate())
            {
                this.UpdateInfoModel.Text = $"{this.localizer["SoftwareUpdateAvailable"]}";
                this.UpdateInfoModel.Visible = true;
            }
            else
            {
                this.UpdateInfoModel.Visible = false;
            }

            // The peripheral may be null. The null-conditional access then leaves blanks in the
            // version text instead of throwing.
            var peripheral = await this.peripheralService.GetPeripheral(true);
            this.Version = $"Version {peripheral?.FirmwareVersion} / Legic OS {peripheral?.LegicVersion}";

            this.JarvisMiniIconStatus = $"jarvis-{MiniStatus.Success}";
            this.connection.Text = this.localizer["CableConnection"];

            this.stamps.Disabled = false;
            this.battery.Disabled = false;

            // Card and component rows follow separate controller states, so they can stay disabled
            // while the cable row shows connected.
            this.card.Disabled = !this.peripheralController.IsInState(PeripheralState.Legic);
            this.component.Disabled = !this.peripheralController.IsInState(PeripheralState.Component);

            // Shows the number of launch data entries over a fixed 16. For example, 3 entries give
            // "… 3/16".
            this.stamps.Text = $"{this.localizer["JarvisLaunched"]} {peripheral?.LegicLaunchData.Length}/16";

            this.StampProjectList = this.BuildDescriptionList(peripheral);

            // Must finish before the two lists are built, because the builders read the fields it
            // sets. ToList runs the lazy iterators once so later enumeration does not rerun them.
            await this.LoadDeviceDataAsync();
            this.DescriptionListForSerialNumber = this.BuildDescriptionListForSerialNumber().ToList();
            this.DescriptionListForBleMac = this.BuildDescriptionListForBleMac().ToList();

            this.StateHasChanged();
        }
        else
        {
            // Clears the stamp list and disables every row except the connection row, which only
            // changes its text.
            this.StampProjectList = Array.Empty<DescriptionListStampItem>();
            this.JarvisMiniIconStatus = $"jarvis-{MiniStatus.Error}";
            this.connection.Text = this.localizer["NotConnected"];

            this.stamps.Text = this.localizer["JarvisLaunched"];

            this.stamps.Disabled = true;
            this.card.Disabled = true;
            this.component.Disabled = true;
            this.battery.Disabled = true;

            this.StateHasChanged();
        }
    }

    private IEnumerable<DescriptionListStampItem> BuildDescriptionList(Peripheral peripheral)
    {
        // Cuts each stamp to StampLength * 2 characters and prefers a service stamp found in it.
        // For example, StampLength 3 keeps the first 6 characters. If no service stamp is found,
        // it pads with LegicLaunchDataLength * 2 − 6 zeros; a found service stamp gets no padding.
        // A null peripheral yields an empty sequence.
        return from data in peripheral?.LegicLaunchData ?? Enumerable.Empty<LegicLaunchData>()
               let stamp = data.Stamp.Substring(0, data.StampLength * 2)
               let service = stamp.FindServiceStamp()
               let serviceStamp = service ?? stamp
               let paddingZeros = service == null
                                      ? string.Empty.PadRight(
                                          (ApplicationInformation.LegicLaunchDataLength * 2)
                                        - (data.StampLength * 2),
                                          '0')
                                      : string.Empty
               select new DescriptionListStampItem(
                   serviceStamp,
                   paddingZeros,
                   new[]
                   {
                       new DescriptionListStampItemValue(
                           this.localizer[data.Zone.ToLocalizerKey()],
                           this.localizer[data.RecordType.ToLocalizerKey()],
                           this.localizer["StampLength", new object[]
                           {
                               data.StampLength
                           }])
                   });
    }

    private IEnumerable<DescriptionListItem> BuildDescriptionListForSerialNumber()
    {
        // A missing serial number produces an empty sequence, not an item with a null value.
        if(this.serialNumber == null)
        {
            yield break;
        }

        yield return new DescriptionListItem($"{this.localizer["SerialNumber"]}", [new DescriptionListItemValue(this.serialNumber)]);
    }

    private IEnumerable<DescriptionListItem> BuildDescriptionListForBleMac()
    {
        // As for the serial number, a missing MAC yields nothing.
        if(this.bleMacAddress == null)
        {
            yield break;
        }

        yield return new DescriptionListItem($"{this.localizer["BleMac"]}", [new DescriptionListItemValue(this.bleMacAddress)]);
    }

    private async Task LoadDeviceDataAsync()
    {
        // Reset first so that a failed or skipped read never leaves a value from an earlier
        // refresh.
        this.bleMacAddress = null;
        this.serialNumber = null;

        // Returns with both fields null when the controller is not in Command state.
        if(!this.peripheralController.IsInState(PeripheralState.Command))
        {
            return;
        }

        // Each read has its own try, so a failed BLE MAC read does not stop the serial number
        // read. A failure leaves only that field null.
        try
        {
            var bleMac = await this.peripheralController.SendReceiveAsync<ReadBleMacResponse>(
                new ReadBleMacCommand());

            this.bleMacAddress = bleMac.MacAddress;
        }
        catch { }

        try
        {
            var serialNumber = await this.peripheralController
                                         .SendReceiveAsync<ReadSerialNumberResponse>(new ReadSerialNumberCommand());

            this.serialNumber = serialNumber.SerialNumber;
        }
        catch { }
    }

    /// <summary>
    /// Any LEGIC launch change refreshes the whole view.
    /// </summary>
    private async void LegicLaunchChanged(LegicLaunchEventArgs args)
    {
        await this.UpdateInfo();
    }

    private async void DeviceUpdateChanged(DeviceUpdateEventArgs args)
    {
        await this.UpdateInfo();
    }

    private async void DeviceUpdateChanged(PeripheralStateEventArgs args)
    {
        // Only changes into Command or Disconnected trigger a refresh. Other states are ignored.
        // Errors from the refresh are logged here.
        if(args.IsInState(PeripheralState.Command) || args.IsInState(PeripheralState.Disconnected))
        {
            try
            {
                await this.UpdateInfo();
            }
            catch (Exception e)
            {
                this.logger.LogError(e, "Error on update info after peripheral state change");
            }
        }
    }
}
