/*
 * Caches the peripheral description fetched from the controller through a communication workflow,
 * and an async lock lets only one caller check or fill the cache at a time. Event subscriptions
 * keep the cache current: a NoMedium state event forces a fresh fetch, and an unavailable
 * peripheral update clears the cache. CheckForUpdate fills the cache if needed before querying
 * update packages, while HasStamp only reads the cache. Dispose removes both subscriptions and
 * releases the lock.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Prism.Events;
using ObroRio.OssAccess.Core.Events;
using ObroRio.OssAccess.Core.Utility.Async;
using ObroRio.OssAccess.Domain.Communication;
using ObroRio.OssAccess.Domain.Devices;
using ObroRio.OssAccess.Domain.Devices.Models;
using ObroRio.OssAccess.Peripherals.Domain.Devices.Models;

namespace ObroRio.OssAccess.Peripherals.Services;

/// <summary>
/// The standard implementation of the <see cref="IPeripheralService"/>.
/// </summary>
public sealed class PeripheralService : IPeripheralService, IDisposable
{
    /// <summary>
    /// Held for the whole check-then-fetch in GetPeripheral, so concurrent callers wait and the
    /// later ones can reuse the freshly cached value.
    /// </summary>
    private readonly AsyncLock dataLock = new();
    private readonly IPeripheralController peripheralController;
    private readonly CommunicationWorkFlow communicationWork;
    private readonly IUpdateService updateService;
    private readonly IEventAggregator eventAggregator;
    private readonly SubscriptionToken peripheralStateEventToken;
    private readonly SubscriptionToken updateEventToken;
    /// <summary>
    /// Null until a fetch succeeds, and again after an unavailable peripheral update event.
    /// </summary>
    private Peripheral? peripheral;

    /// <summary>
    /// Initializes a new instance of the <see cref="PeripheralService"/> class.
    /// </summary>
    /// <param name="peripheralController">Access for peripheral commands.</param>
    /// <param name="updateService">Access to the available update packages.</param>
    /// <param name="eventAggregator">Access to the global event system.</param>
    public PeripheralService(IPeripheralController peripheralController, IUpdateService updateService,
        IEventAggregator eventAggregator)
    {
        this.peripheralController = peripheralController;
        this.updateService = updateService;
        this.eventAggregator = eventAggregator;
        this.communicationWork = new CommunicationWorkFlow();
        this.peripheralStateEventToken =
            eventAggregator.GetEvent<PeripheralStateEvent>().Subscribe(async a =>
            {
                if (a.CurrentState == PeripheralState.NoMedium)
                {
                    // Passing false skips the cache, so the peripheral is read again, and the
                    // returned value is ignored because only the cache refresh matters.
                    _ = await GetPeripheral(false);
                }
            });
        this.updateEventToken = eventAggregator.GetEvent<DeviceUpdateEvent>().Subscribe(a =>
        {
            if (a is { Available: false, UpdateType: UpdateTypes.PeripheralUpdate })
            {
                // Clearing the cache makes the next cached call fetch again.
                this.peripheral = null;
            }
        });
    }

    /// <inheritdoc />
    public async Task<Peripheral?> GetPeripheral(bool cached = true)
    {
        using (IAsyncLockResult lockAsync = await this.dataLock.LockAsync())
        {
            if (cached && this.peripheral != null)
            {
                return this.peripheral;
            }

            var request = new GetPeripheral();
            WorkflowResponse<Peripheral> response =
                await this.communicationWork.StartAsync(request, this.peripheralController);
            // The cache is replaced only when both the workflow and the response succeed. A failed
            // fetch returns null but leaves any earlier cached value in place.
            if (response.ReturnCode == WorkflowCommandsReturnCode.Success &&
                (response.ResponseObject?.HasSucceeded() ?? false))
            {
                this.peripheral = response.ResponseObject;
                return this.peripheral;
            }

            return null;
        }
    }

    /// <inheritdoc />
    public async Task<bool> CheckForUpdate()
    {
        // Fills the cache if it is empty; the field is read afterwards because a failed fetch
        // leaves it null.
        _ = await this.GetPeripheral();
        if (this.peripheral == null)
        {
            return false;
        }
        var foundItem = this.updateService
            .GetLegicOSList(this.peripheral.FirmwareVersion, this.peripheral.LegicVersion, this.peripheral.LegicOsProductId.ToString()).FirstOrDefault();
        var firmwareAvailable = this.updateService.GetFirmwareList(this.peripheral.FirmwareVersion).FirstOrDefault();
        // True when at least one LegicOS package or one firmware package matches the current
        // versions.
        return firmwareAvailable != null || foundItem != null;
    }

    /// <inheritdoc />
    public bool HasStamp(string? stamp)
    {
        // Never fetches, so this returns false until GetPeripheral has succeeded at least once.
        if (this.peripheral == null)
        {
            return false;
        }
        // A null stamp never matches, and other stamps must equal a launch data entry exactly.
        return stamp != null && this.peripheral.LegicLaunchData.Any(a => a.Stamp == stamp);
    }

    /// <inheritdoc />
    public void Dispose()
    {
        // Unsubscribing first stops handlers from running against the lock after it is disposed.
        this.eventAggregator.GetEvent<PeripheralStateEvent>().Unsubscribe(this.peripheralStateEventToken);
        this.eventAggregator.GetEvent<DeviceUpdateEvent>().Unsubscribe(this.updateEventToken);
        this.peripheralStateEventToken?.Dispose();
        this.updateEventToken?.Dispose();
        this.dataLock.Dispose();
    }
}
