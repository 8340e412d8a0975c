/*
 * Reads and writes the configuration of the connected remote component by running telegram
 * commands through a CommunicationWorkFlow against the peripheral controller, and keeps the
 * component, its launch stamps and its blacklist in memory. The three read methods and ClearCache
 * share one AsyncLock, so cached reads, exchanges and clearing happen one at a time, and a cache
 * field is replaced only after a successful response. The cache is cleared when a
 * PeripheralStateEvent reports CurrentComponentReseted, and callers can bypass it by passing
 * cached as false. Failed reads return null and, unless the caller suppresses it, report the
 * workflow status through the notification service.
 */
using Prism.Events;
using ObroRio.OssAccess.Components.Domain.Devices.Models;
using ObroRio.OssAccess.Core.Events;
using ObroRio.OssAccess.Core.Utility.Async;
using ObroRio.OssAccess.Domain.Communication;
using ObroRio.OssAccess.Domain.Devices;
using ObroRio.OssAccess.Domain.Devices.Models;
using ObroRio.OssAccess.Infrastructure.Services;
using ObroRio.OssAccess.Localization.Strings;
using GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
namespace ObroRio.OssAccess.Components.Services
{
  public sealed class RemoteComponentService : IRemoteComponentService, IDisposable
  {
    private readonly IPeripheralController peripheralController;
    private readonly INotificationMessageService notificationMessageService;
    private readonly IUpdateService updateService;
    private readonly IEventAggregator eventAggregator;
    private readonly CommunicationWorkFlow communicationWork;
    private readonly SubscriptionToken peripheralStateEventToken;
    private readonly AsyncLock dataLock = new();
    /// <summary>
    /// Cached results; null means not yet loaded or cleared, which makes the next read query the
    /// component.
    /// </summary>
    private RemoteComponent component;
    private IEnumerable<LegicLaunchData> launchStamps;
    private IReadOnlyList<BlackListEntry> blackList;

    public RemoteComponentService(IPeripheralController peripheralController,
      INotificationMessageService notificationMessageService,
      IUpdateService updateService,
      IEventAggregator eventAggregator)
    {
      this.peripheralController = peripheralController;
      this.notificationMessageService = notificationMessageService;
      this.updateService = updateService;
      this.eventAggregator = eventAggregator;
      this.communicationWork = new CommunicationWorkFlow();
      // The token is kept so Dispose can unsubscribe; the handler empties all caches once the
      // peripheral reports that the current component was reset.
      this.peripheralStateEventToken = eventAggregator.GetEvent<PeripheralStateEvent>()
        .Subscribe(async a =>
        {
          if (a.CurrentState == PeripheralState.CurrentComponentReseted)
          {
            await ClearCache();
          }
        });
    }

    public async Task<RemoteComponent> GetComponent(bool cached = true, bool notifyError = true, bool loadCounters = false, bool loadEvents = false,
      bool withData = true, bool hasSiteId = true, bool hasGroups = true, bool hasTime = true,
      bool readComponentState = true, bool readTransactions = false, bool readStandardEvents = false, bool readReaderVersion = true)
    {
      // Reading standard events forces loading counters, and reading transactions forces loading
      // events; for example, readStandardEvents true with loadCounters false sends GetComponent
      // with loadCounters true.
      loadCounters |= readStandardEvents;
      loadEvents |= readTransactions;
      // The lock is held across the whole exchange, so concurrent callers wait and, with cached
      // true, receive the component the first caller loaded.
      using (await this.dataLock.LockAsync())
      {
        // A cached component is returned as it is, whatever the load flags request.
        if (cached && this.component != null)
        {
          return this.component;
        }

        var result = await communicationWork
          .StartAsync<RemoteComponent>(new GetComponent(loadCounters, loadEvents, false), peripheralController);
        // The cache is replaced only when there is both a response object and a Success code; on
        // failure any earlier cached component stays in place.
        if (result.ResponseObject != null && result.ReturnCode == WorkflowCommandsReturnCode.Success)
        {
          this.component = result.ResponseObject;
          return this.component;
        }

        if (notifyError)
        {
          await notificationMessageService.ErrorAsync(result.Status, false);
        }

        return null;
      }
    }

    public async Task<IEnumerable<LegicLaunchData>> GetComponentLaunchStamps(bool cached = true, bool notifyErrors = true, bool takeProject = false)
    {
      using (await this.dataLock.LockAsync())
      {
        if (cached && this.launchStamps != null)
        {
          return this.launchStamps;
        }

        var result = await communicationWork
          .StartAsync<GenericResponse<IEnumerable<LegicLaunchData>>>(new GetComponentLaunchStamps(),
            peripheralController);

        // Success means the workflow completed; HasSucceeded also checks the result of the generic
        // response, and a failure of either check leaves the cache unchanged.
        if (result.ReturnCode == WorkflowCommandsReturnCode.Success)
        {
          if (result.ResponseObject?.HasSucceeded() == true)
          {
            this.launchStamps = result.ResponseObject.Value;
            return this.launchStamps;
          }
        }

        if (notifyErrors)
        {
          await notificationMessageService.ErrorAsync(result.Status, false);
        }

        return null;
      }
    }

    public async Task<LegicLaunchData> GetLegicLaunchDataOfStamp(string stamp)
    {
      // Uses cached stamps and suppresses notifications, so an unknown stamp and a failed read
      // both yield null.
      return (await GetComponentLaunchStamps(true, false))?
        .FirstOrDefault(a => a.Stamp == stamp);
    }

    public async Task<IReadOnlyList<BlackListEntry>> GetBlackList(bool cached, bool notifyError)
    {
      using (await this.dataLock.LockAsync())
      {
        if (cached && this.blackList != null)
        {
          return this.blackList;
        }

        var result = await communicationWork
          .StartAsync<GenericResponse<IReadOnlyList<BlackListEntry>>>(new GetBlackList(), peripheralController);

        if (result.ReturnCode == WorkflowCommandsReturnCode.Success)
        {
          if (result.ResponseObject?.HasSucceeded() == true)
          {
            this.blackList = result.ResponseObject.Value;
            return this.blackList;
          }
        }

        if (notifyError)
        {
          await notificationMessageService.ErrorAsync(result.Status, false);
        }

        return null;
      }
    }

    /// <summary>
    /// Neither cached nor locked; each call sends a SetComponent telegram built from the given
    /// values, and the result is the SetupState in the response.
    /// </summary>
    public async Task<SetupState?> SetComponent(Identifier identifier, int stampLength,
      int doorId, int siteId, string doorName,
      int? unlockTime, int? extendedTime,
      DateTime? dateTime, int[] doorGroups, int[] currentDoorGroups, SetupState? setupState,
      bool notifyError = true, bool ignoresOnFieldEncryption = false)
    {
      var result = await communicationWork
        .StartAsync<GenericResponse<SetupState>>(new SetComponent(identifier, stampLength, doorId, siteId,
          doorName, unlockTime, extendedTime, dateTime, doorGroups, currentDoorGroups, setupState),
          peripheralController);

      if (result.ReturnCode == WorkflowCommandsReturnCode.Success)
      {
        // A Success code with no response object also yields null, the same as a failure.
        return result.ResponseObject?.Value;
      }

      if (notifyError)
      {
        await notificationMessageService.ErrorAsync(result.Status, false);
      }

      return null;
    }

    public async Task<bool> CheckForUpdate()
    {
      // Forces a fresh read without notifications; the check below uses the component field, which
      // holds the new value when that read succeeds.
      await GetComponent(false, false, false, false);
      if (component == null)
      {
        return false;
      }

      // An update is reported when either the LegicOS list for the firmware version, LEGIC version
      // and OS product id, or the firmware list for the firmware version, has at least one entry.
      var osFile = updateService.GetLegicOSList(component.FirmwareVersion,
        component.LegicVersion,
        component.LegicOsProductId.ToString()).FirstOrDefault();

      var firmwareFile = updateService.GetFirmwareList(component.FirmwareVersion).FirstOrDefault();

      return firmwareFile != null || osFile != null;
    }

    /// <summary>
    /// The OSS protocol of this program has no telegram for an update mode.
    /// </summary>
    public Task StartUpdateMode(ulong uid) => throw new NotSupportedException("The OSS protocol has no update mode command");

    public async Task ClearCache()
    {
      // Taking the same lock makes a clear wait for a running read, so that read's result is
      // discarded instead of outliving the clear.
      using (await this.dataLock.LockAsync())
      {
        this.component = null;
        this.launchStamps = null;
        this.blackList = null;
      }
    }

    public void Dispose()
    {
      // Unsubscribing first stops reset events from calling ClearCache after the lock has been
      // disposed.
      eventAggregator.GetEvent<PeripheralStateEvent>().Unsubscribe(peripheralStateEventToken);
      peripheralStateEventToken?.Dispose();
      this.dataLock.Dispose();
    }
  }
}
