/*
 * Polls the ELM devices of the current FocusPro locking plan in rounds of at least 30 seconds.
 * Several application instances share the work through two database fields on each device:
 * StatusRequestedBy says which instance holds it, and LastStatusRequest is refreshed while that
 * instance keeps polling. In each round the loop claims free devices, runs a DDCP network search
 * and checks the held devices' status in parallel over cached connections. It then saves status
 * and network changes, asks the ELM grid to refresh, and hands connected devices to ElmSyncManager
 * for job and kill list synchronization. Per-device state in the instance fields lasts across
 * rounds until the locking plan changes or the object is disposed.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Autofac;
using GalleTec.Protocols.Seams.Core.Data;
using GalleTec.Protocols.Seams.Core.Response;
using GalleTec.Utility.Core.Collections;
using ObroRio.DdcpService.Common;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.DataLayer.Extensions;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Data.Model.Devices;
using ObroRio.EasyAccess.Data.Model.Jobs;
using GalaSoft.MvvmLight.Messaging;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using Utility.Logging;

namespace ObroRio.EasyAccess.Communication.ProgrammingDevice.Elm
{
    /// <summary>
    /// Owns a single polling loop at a time; Restart replaces it whenever the locking plan changes.
    /// </summary>
    internal class ElmStatusUpdateCron : IDisposable
    {
        // As the status message is taken directly from the ELM's master processor, we can't predict, how often it'll be updated.
        private static readonly TimeSpan RefreshInterval = TimeSpan.FromSeconds(30);

        // If ELMs are actively checking (LastStatusRequest < RefreshTimeout) their status with another application instance, this instance
        // postpones its own checks until either the foreign requester has stopped its checks or the requests are too old (timed out).
        private static readonly TimeSpan RefreshTimeout = TimeSpan.FromSeconds(70);

        // While our own statu check, we also update LastStatusRequest regularly to notify possible foreign requesters about still running
        // checks.
        private static readonly TimeSpan RefreshRecheckInterval = TimeSpan.FromSeconds(5);

        /// <summary>
        /// Machine name and process id joined by a hyphen, so two processes on the same machine
        /// still get different ids in StatusRequestedBy.
        /// </summary>
        private static readonly string RequesterId = string.Format("{0}-{1}", Environment.MachineName, Process.GetCurrentProcess().Id);

        private readonly IElmDeviceManager elmDeviceManager;
        private readonly ElmSyncManager elmSyncManager;
        private readonly ICurrentUserManager currentUserManager;
        private readonly IMessenger messenger;
        private readonly ILogger logger;
        private readonly IPreventExitService preventExitService;
        private readonly ILifetimeScope lifetimeScope;
        /// <summary>
        /// Cached connection per device id, reused between rounds. It is concurrent because the
        /// CheckStatusAsync calls for all devices run at the same time under Task.WhenAll.
        /// </summary>
        private readonly ConcurrentDictionary<int, IElmDeviceConnection> entityConnections = new ConcurrentDictionary<int, IElmDeviceConnection>();
        /// <summary>
        /// Devices whose last status check failed once; a second failure in a row is needed before
        /// Disconnected is stored.
        /// </summary>
        private readonly HashSet<int> previouslyDisconnected = new HashSet<int>();
        /// <summary>
        /// Last known sorted killed medium codes per connected device, compared in order with the
        /// current list to decide whether the device needs an update.
        /// </summary>
        private readonly Dictionary<int, IReadOnlyList<int>> killMediaLists = new Dictionary<int, IReadOnlyList<int>>();
        /// <summary>
        /// Devices that have had at least one synchronization pass, so the one-time GenerateJobs
        /// call with -1 happens once per device.
        /// </summary>
        private readonly HashSet<int> initialCheckDone = new HashSet<int>();

        /// <summary>
        /// Belongs to the running loop and is replaced by every Restart that starts a new loop.
        /// </summary>
        private CancellationTokenSource cancelStatusUpdate;

        public ElmStatusUpdateCron(IElmDeviceManager elmDeviceManager, ElmSyncManager elmSyncManager, ICurrentUserManager currentUserManager, IMessenger messenger, ILogger logger, IPreventExitService preventExitService, ILifetimeScope lifetimeScope)
        {
            this.elmDeviceManager = elmDeviceManager;
            this.elmSyncManager = elmSyncManager;
            this.currentUserManager = currentUserManager;
            this.messenger = messenger;
            this.logger = logger;
            this.preventExitService = preventExitService;
            this.lifetimeScope = lifetimeScope;

            // Any locking plan change restarts polling, which drops all cached connections.
            this.messenger.Register<LockingplanChangedMessage>(this, HandleLockingplanChangedMessage);

            // Restart is async void, so the constructor returns at the loop's first await, the 2
            // second start delay.
            Restart();
        }

        /// <summary>
        /// Only the cached connection is removed; if the device is still held by this instance, the
        /// next round opens a new one.
        /// </summary>
        public void RemoveFromSynchronization(int elmDeviceId)
        {
            IElmDeviceConnection entityConnection;
            if (entityConnections.TryRemove(elmDeviceId, out entityConnection))
            {
                entityConnection.Dispose();
            }
        }

        public void Dispose()
        {
            messenger.Unregister<LockingplanChangedMessage>(this);
            // The loop then ends with an OperationCanceledException, which RunStatusUpdatesAsync
            // logs.
            cancelStatusUpdate?.Cancel();

            DisposeConnections();
        }

        /// <summary>
        /// A DDCP result is looked up by serial number only for devices with a non-empty subnet
        /// mask; null means the stored IP address is used.
        /// </summary>
        private static GetInformationResponse FindMatch(GetInformationResponse[] ddcpInfo, ElmDevice elm)
        {
            return !string.IsNullOrEmpty(elm.SubnetMask) ? ddcpInfo.FirstOrDefault(d => d.SerialNumber == elm.SerialNumber) : null;
        }

        /// <summary>
        /// Cancels the running loop and closes all connections before starting again. The loop only
        /// runs for FocusPro locking plans, so other plans leave polling stopped.
        /// </summary>
        private async void Restart()
        {
            if (cancelStatusUpdate != null)
            {
                // The old loop is only signalled here; it stops at its next cancellation check.
                cancelStatusUpdate.Cancel();
            }
            DisposeConnections();

            if (currentUserManager.GetCurrentLockingPlanPhilosophy() == Philosophy.FocusPro)
            {
                cancelStatusUpdate = new CancellationTokenSource();
                await RunStatusUpdatesAsync(cancelStatusUpdate.Token);
            }
        }

        private void HandleLockingplanChangedMessage(LockingplanChangedMessage obj)
        {
            Restart();
        }

        /// <summary>
        /// After this, CheckStatusAsync finds no cached connection and creates a new one for each
        /// device.
        /// </summary>
        private void DisposeConnections()
        {
            foreach (IElmDeviceConnection connection in entityConnections.Values)
            {
                connection.Dispose();
            }
            entityConnections.Clear();
        }

        /// <summary>
        /// Waits for the remaining part of a time budget. Example: budget 30 s, 12 s used, so it
        /// waits 18 s. If nothing is left, for instance after 35 s, it does not wait but still
        /// throws when cancellation was requested, so the loop can stop.
        /// </summary>
        private async Task DelayAsync(TimeSpan duration, CancellationToken token)
        {
            if (duration > TimeSpan.Zero)
            {
                await Task.Delay(duration, token);
            }
            else
            {
                token.ThrowIfCancellationRequested();
            }
        }

        private async Task RunStatusUpdatesAsync(CancellationToken token)
        {
            try
            {
                // Cancellation during this first wait ends the loop before any round runs.
                await Task.Delay(TimeSpan.FromSeconds(2), token).ConfigureAwait(false);

                while (!token.IsCancellationRequested)
                {
                    await UpdateStatusOnceAsync(token).ConfigureAwait(false);
                }
            }
            catch (OperationCanceledException ex)
            {
                logger.Warn(ex, "We might get this on Dispose()", Array.Empty<object>());
            }
        }

        /// <summary>
        /// One polling round: claim devices, search DDCP, pad to 5 s, stamp LastStatusRequest,
        /// check statuses, then synchronize. Every early return still runs the finally block, so a
        /// round always lasts at least RefreshInterval.
        /// </summary>
        private async Task UpdateStatusOnceAsync(CancellationToken token)
        {
            DateTime startDate = DateTime.UtcNow;
            // Holds off application exit while the round talks to devices and the database.
            IDisposable blocker = preventExitService.StartBlocking();
            try
            {
                // While the application is exiting, the work is skipped but the padding delay
                // still runs.
                if (!preventExitService.IsExiting)
                {
                    try
                    {
                        // False only when no ELM exists at all; the round then ends without any
                        // device access.
                        if (!UpdateStatusRequestedBy())
                        {
                            return;
                        }
                    }
                    catch (Exception ex)
                    {
                        logger.Warn(ex, "Couldn't update StatusRequestedBy", Array.Empty<object>());
                        return;
                    }

                    GetInformationResponse[] ddcpInfo;
                    try
                    {
                        ddcpInfo = await elmDeviceManager.SearchElmsAsync(TimeSpan.FromSeconds(2));
                    }
                    catch (Exception ex)
                    {
                        logger.Warn(ex, "Couldn't get DDCP information");
                        // A failed search counts as no results, so every device is reached at its
                        // stored IP address.
                        ddcpInfo = new GetInformationResponse[0];
                    }

                    // Pads the time since the round started to 5 s. Example: the search took 2 s,
                    // so it waits 3 s. A device whose StatusRequestedBy another instance overwrote
                    // during this time is not picked up by UpdateLastStatusRequest.
                    await DelayAsync(RefreshRecheckInterval - (DateTime.UtcNow - startDate), token);

                    IList<ElmDevice> updates;
                    try
                    {
                        updates = UpdateLastStatusRequest();
                    }
                    catch (Exception ex)
                    {
                        logger.Warn(ex, "Couldn't update LastStatusRequest");
                        return;
                    }

                    IEnumerable<ElmDevice> connectedDevices;
                    try
                    {
                        connectedDevices = await CheckAndUpdateAllStatusesAsync(updates, ddcpInfo).ConfigureAwait(false);
                    }
                    catch (Exception ex)
                    {
                        logger.Warn(ex, "Couldn't update statuses");
                        return;
                    }

                    try
                    {
                        // Only devices that answered a status check are synchronized.
                        SynchronizeDevices(connectedDevices);
                    }
                    catch (Exception ex)
                    {
                        logger.Warn(ex, "Couldn't synchronize devices");
                    }
                }
            }
            finally
            {
                // Released before the padding wait, so exit is blocked only while the round is
                // working.
                blocker.Dispose();
                // Example: a round that used 8 s waits 22 s more.
                await DelayAsync(RefreshInterval - (DateTime.UtcNow - startDate), token);
            }
        }

        /// <summary>
        /// Writes this instance's id into every non-deleting device whose LastStatusRequest is
        /// missing or older than RefreshTimeout. Devices that another instance refreshed within the
        /// last 70 s keep their requester. Returns true even when nothing was claimed.
        /// </summary>
        private bool UpdateStatusRequestedBy()
        {
            DateTime now = DateTime.Now;
            using (ILifetimeScope scope = BeginWorkingScope())
            {
                IElmManager elmManager = scope.Resolve<IElmManager>();

                if (!elmManager.ExistsAnyElm())
                {
                    return false;
                }

                IUnitOfWork unitOfWork = scope.Resolve<IUnitOfWork>();
                foreach (ElmDevice elm in elmManager.GetElmsForCurrentLockingPlan().Where(e =>
                    (!e.LastStatusRequest.HasValue || e.LastStatusRequest.Value < now - RefreshTimeout) && e.ElmStatusId != ElmStatus.Deleting))
                {
                    elm.StatusRequestedBy = RequesterId;
                }
                unitOfWork.SaveChanges(currentUserManager.GetCurrentLockingplanId());
            }

            return true;
        }

        private ILifetimeScope BeginWorkingScope()
        {
            return lifetimeScope.BeginLifetimeScopeWithTracking();
        }

        /// <summary>
        /// Stamps the current local time on every non-deleting device held by this instance and
        /// returns them. This stamp keeps other instances from claiming the devices for the next 70
        /// s. The returned entities are only read for id, IP address, serial number and subnet
        /// mask; later steps load them again in a new scope.
        /// </summary>
        private IList<ElmDevice> UpdateLastStatusRequest()
        {
            DateTime now = DateTime.Now;
            var ret = new List<ElmDevice>();

            using (ILifetimeScope scope = BeginWorkingScope())
            {
                IUnitOfWork unitOfWork = scope.Resolve<IUnitOfWork>();

                foreach (ElmDevice elm in scope.Resolve<IElmManager>().GetElmsForCurrentLockingPlan().Where(e => e.StatusRequestedBy == RequesterId && e.ElmStatusId != ElmStatus.Deleting))
                {
                    elm.LastStatusRequest = now;
                    ret.Add(elm);
                }
                unitOfWork.SaveChanges(currentUserManager.GetCurrentLockingplanId());
            }

            return ret;
        }

        /// <summary>
        /// Checks all devices at once; Task.WhenAll keeps result order, so stauses[i] belongs to
        /// elms[i].
        /// </summary>
        private async Task<IEnumerable<ElmDevice>> CheckAndUpdateAllStatusesAsync(IList<ElmDevice> elms, GetInformationResponse[] ddcpInfo)
        {
            var connectedDevices = new List<ElmDevice>();

            if (elms.Count == 0)
            {
                return connectedDevices;
            }

            StatusResponse[] stauses = await Task.WhenAll(elms.Select(e => CheckStatusAsync(e.Id, e.Ip, e.SerialNumber, FindMatch(ddcpInfo, e)))).ConfigureAwait(false);
            var ids = new List<int>();
            using (ILifetimeScope scope = BeginWorkingScope())
            {
                IUnitOfWork unitOfWork = scope.Resolve<IUnitOfWork>();
                
                IElmManager elmManager = scope.Resolve<IElmManager>();
                // Devices are reloaded by id in a new scope; an id missing from the plan makes the
                // lookup throw, and the caller logs it and ends the round.
                Dictionary<int, ElmDevice> transientElms = elmManager.GetElmsForCurrentLockingPlan().ToDictionary(e => e.Id);
                for (int i = 0; i < stauses.Length; i++)
                {
                    ElmDevice elm = transientElms[elms[i].Id];
                    // A device set to Deleting after it was claimed is left unchanged.
                    if (elm.ElmStatusId != ElmStatus.Deleting)
                    {
                        bool connected;
                        if (UpdateElmFromStatus(elm, stauses[i], FindMatch(ddcpInfo, elm), out connected))
                        {
                            ids.Add(elm.Id);
                        }

                        if (connected)
                        {
                            connectedDevices.Add(elm);

                            // The first time a device is seen connected, its denied medium codes
                            // are stored sorted as the baseline for the kill list comparison in
                            // SynchronizeDevices.
                            if (!killMediaLists.ContainsKey(elm.Id))
                            {
                                List<int> initialKillMediaList = elmManager.GetElmWithDetails(elm.Id).DeniedMedia.Select(m => m.MediumCode).ToList();
                                initialKillMediaList.Sort();
                                killMediaLists.Add(elm.Id, initialKillMediaList);
                            }
                        }
                    }
                }
                unitOfWork.SaveChanges(currentUserManager.GetCurrentLockingplanId());
            }

            if (ids.Count > 0)
            {
                // One refresh message names all devices whose stored data changed in this round.
                messenger.Send(new RefreshViewMessage("ElmGrid", ids));
            }

            return connectedDevices;
        }

        private async Task<StatusResponse> CheckStatusAsync(int entityId, string ipAddress, string serialNumber, GetInformationResponse ddcpInfo)
        {
            try
            {
                // The address from the DDCP search wins over the stored one; an address that
                // cannot be parsed throws and counts as a failed check.
                IPAddress address = IPAddress.Parse(ddcpInfo?.IpAddress ?? ipAddress);

                IElmDeviceConnection connection;
                // A cached connection to a different address is disposed and replaced, for
                // instance after the device got a new DHCP address.
                if (entityConnections.TryGetValue(entityId, out connection) && !connection.Address.Equals(address))
                {
                    if (entityConnections.TryRemove(entityId, out connection))
                    {
                        connection.Dispose();
                        connection = null;
                    }
                }
                if (connection == null)
                {
                    connection = await elmDeviceManager.CreateConnectionAsync(address);
                    entityConnections[entityId] = connection;
                }

                int companyCode = currentUserManager.GetCurrentLockingPlanCompanyCode();
                StatusResponse ret = await connection.SendStatusCommandAsync(companyCode, 0);
                if (ret.AntennaStatus == AntennaStatus.NotConnected)
                {
                    // There are a few ELM versions of EA 2.5, which seems to have a problem. Maybe this workaround (sending the status a second time) will benefit nobody, but it
                    // hurts nobody either. So it doesn't need an on/off switch.
                    await Task.Delay(TimeSpan.FromSeconds(3));
                    ret = await connection.SendStatusCommandAsync(companyCode, 0);
                }
                return ret;
            }
            catch (Exception ex)
            {
                logger.Warn(ex, "Couldn't check status with ELM '{0}' ({1})", serialNumber, entityId);
                // Null is handled by UpdateElmFromStatus as no answer and drops the cached
                // connection.
                return null;
            }
        }

        /// <summary>
        /// Skips devices with outstanding transfers, then runs three passes: delete finished jobs,
        /// generate jobs for pending media, and push the kill list when it changed.
        /// </summary>
        private void SynchronizeDevices(IEnumerable<ElmDevice> connectedDevices)
        {
            Dictionary<int, ElmDevice> devices = connectedDevices
                .Where(d => !elmSyncManager.HasOutstandingTransfers(d))
                .ToDictionary(d => d.Id);

            if (devices.Count == 0)
            {
                return;
            }

            using (ILifetimeScope scope = BeginWorkingScope())
            {
                IJobManager jobManager = scope.Resolve<IJobManager>();

                // This is some kind of a "catch up" run. It's used when a connection to a device is available at startup and a failure occurred during the last usage.
                // We wanted to avoid some special code to handle the start-up case.
                foreach (var jobsByElm in jobManager.GetJobTransfers(new [] { JobTransferStatus.Finished }, currentUserManager.GetCurrentLockingplanId()).Where(t => t.ElmDevice != null && t.ElmDevice.ElmStatusId == ElmStatus.Connected && !t.RemovedFromElm).GroupBy(t => t.ElmDevice.Id))
                {
                    // For each medium only the newest finished transfer, the one with the highest
                    // id, is deleted from the device. Marking the device done here also skips the
                    // -1 generation below for it.
                    if (devices.TryGetValue(jobsByElm.Key, out ElmDevice elm))
                    {
                        elmSyncManager.DeleteJobs(elm, jobsByElm.GroupBy(t => t.Medium.MediumCode).Select(g => g.OrderByDescending(t => t.Id).First()).Select(t => new JobIdentifier { MediumCode = (uint)t.Medium.MediumCode, JobNumber = (ushort)t.JobNumber }));
                        initialCheckDone.Add(elm.Id);
                    }
                }

                var activeJobsTransfer = jobManager.GetUnfinishedMediumJobTransfersInCurrentLockingPlan().CastToList();
                foreach (ElmDevice elm in devices.Values)
                {
                    var transferredToElm = activeJobsTransfer.Where(jt => jt.ElmDeviceId == elm.Id).ToLookup(jt => jt.MediumId);
                    // Selects media whose unfinished transfers include one with a higher id and a
                    // different job number than every transfer of that medium already made to this
                    // device. A medium with no transfer to this device passes, because All over an
                    // empty set is true. Transfers without a medium are dropped.
                    var mediaFilter = activeJobsTransfer.Where(jt => transferredToElm[jt.MediumId]
                        .All(alreadyTransferred => alreadyTransferred.JobNumber != jt.JobNumber && alreadyTransferred.Id < jt.Id))
                    .GroupBy(jt => jt.MediumId)
                    .Where(g => g.Key.HasValue)
                    .Select(g => g.Key.Value)
                    .ToList();
                    if (mediaFilter.Count > 0)
                    {
                        elmSyncManager.GenerateJobs(elm, mediaFilter);
                    }
                    else if (!initialCheckDone.Contains(elm.Id))
                    {
                        // When nothing is pending, GenerateJobs is called once per device with the
                        // single value -1.
                        elmSyncManager.GenerateJobs(elm, new[] { -1 });
                    }
                    initialCheckDone.Add(elm.Id);
                }

                IMediaManager mediaManager = scope.Resolve<IMediaManager>();
                IReadOnlyList<int> killMediaList = mediaManager.GetKilledMediumCodesForCurrentLockingPlan().CastToList();
                // Every device here was connected this round, so CheckAndUpdateAllStatusesAsync
                // has already stored a baseline for it.
                foreach (ElmDevice elm in devices.Values.Where(e => !killMediaLists[e.Id].SequenceEqual(killMediaList)))
                {
                    elmSyncManager.UpdateKillMediaList(elm);
                    killMediaLists[elm.Id] = killMediaList;
                }
            }
        }

        /// <summary>
        /// Maps a status answer to a stored status and returns whether any field that drives the
        /// grid refresh changed. isConnected is true for both Connected and NoAntenna, because the
        /// device answered in both cases.
        /// </summary>
        private bool UpdateElmFromStatus(ElmDevice elm, StatusResponse status, GetInformationResponse ddcpInfo, out bool isConnected)
        {
            int elmStatusId;
            if (status == null)
            {
                elmStatusId = ElmStatus.Disconnected;
                isConnected = false;
            }
            else if (!string.IsNullOrEmpty(elm.SerialNumber) && status.SerialNumber != elm.SerialNumber)
            {
                logger.Warn("Got wrong serial number from {0}, expected {1} but got {2}", elm.Ip, elm.SerialNumber, status.SerialNumber);
                // An answer with an unexpected serial number is discarded and handled as no
                // answer.
                status = null;
                elmStatusId = ElmStatus.Disconnected;
                isConnected = false;
            }
            else if (status.StatusCode != StatusCode.Success)
            {
                elmStatusId = ElmStatus.DeviceError;
                isConnected = false;
            }
            else if (status.AntennaStatus == AntennaStatus.Connected)
            {
                elmStatusId = ElmStatus.Connected;
                isConnected = true;
            }
            else
            {
                elmStatusId = ElmStatus.NoAntenna;
                isConnected = true;
            }

            // A single failed check keeps the old status. Example: a Connected device misses once
            // and stays Connected; if it misses again, Disconnected is stored; any later answer
            // clears the mark. Deleting is never overwritten.
            if (elmStatusId == ElmStatus.Disconnected)
            {
                if (elm.ElmStatusId == ElmStatus.Deleting)
                {
                    elmStatusId = elm.ElmStatusId;
                }
                else if (!previouslyDisconnected.Contains(elm.Id))
                {
                    previouslyDisconnected.Add(elm.Id);
                    elmStatusId = elm.ElmStatusId;
                }
            }
            else
            {
                previouslyDisconnected.Remove(elm.Id);
            }

            bool changed = false;
            if (elm.ElmStatusId != elmStatusId)
            {
                elm.ElmStatusId = elmStatusId;
                changed = true;
            }

            // Without an answer, only the status can change; the cached connection is dropped so
            // the next round reconnects.
            if (status == null)
            {
                if (entityConnections.TryRemove(elm.Id, out IElmDeviceConnection entityConnection))
                {
                    entityConnection.Dispose();
                }

                return changed;
            }

            // The answer time is saved with the unit of work but does not count as a change, so it
            // alone triggers no grid refresh.
            elm.LastStatusResponse = DateTime.Now;

            // The device's own serial number is adopted; the check above only lets it differ when
            // none was stored.
            if (elm.SerialNumber != status.SerialNumber)
            {
                elm.SerialNumber = status.SerialNumber;
                changed = true;
            }
            if (elm.SoftwareVersion != status.SoftwareVersion)
            {
                elm.SoftwareVersion = status.SoftwareVersion;
                changed = true;
            }

            if (ddcpInfo != null)
            {
                // All four network settings are copied together as soon as any one of them differs
                // from the DDCP result.
                if (elm.DhcpEnabled != ddcpInfo.DhcpEnabled || elm.Ip != ddcpInfo.IpAddress || elm.SubnetMask != ddcpInfo.NetworkMask || elm.DefaultGateway != ddcpInfo.Gateway)
                {
                    elm.DhcpEnabled = ddcpInfo.DhcpEnabled;
                    elm.Ip = ddcpInfo.IpAddress;
                    elm.SubnetMask = ddcpInfo.NetworkMask;
                    elm.DefaultGateway = ddcpInfo.Gateway;
                    changed = true;
                }
            }

            return changed;
        }
    }
}
