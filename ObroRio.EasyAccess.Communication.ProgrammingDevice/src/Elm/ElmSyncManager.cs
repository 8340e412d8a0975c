/*
 * Keeps ELM devices in step with the database by giving each device its own background queue of
 * work, fed by the public methods and drained one job at a time over a fresh connection. Callbacks
 * from the devices (job done, validation date, events) update media, job transfers and
 * transactions directly inside their own transaction scopes. Every change asks for a view refresh
 * through a per-view delayer that merges bursts of requests into one message sent on the UI
 * thread. A locking plan change or disposal tears down all per-device queues, and later calls
 * rebuild them for the new plan.
 */
using Autofac;
using GalaSoft.MvvmLight.Messaging;
using GalleTec.Protocols.Seams.Core.Command;
using GalleTec.Protocols.Seams.Core.Data;
using GalleTec.Protocols.Seams.Core.Response;
using GalleTec.Utility.Async;
using GalleTec.Utility.Core.Collections;
using ObroRio.EasyAccess.Common.Core.Extensions;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.Helpers;
using ObroRio.EasyAccess.Data.DataLayer.Extensions;
using ObroRio.EasyAccess.Data.Formatters;
using ObroRio.EasyAccess.Data.Model.Devices;
using ObroRio.EasyAccess.Data.Model.Jobs;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.ReadStore.Jobs;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using Utility.Logging;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Timers;

namespace ObroRio.EasyAccess.Communication.ProgrammingDevice.Elm
{
    internal partial class ElmSyncManager : IDisposable
    {
        #region Fields

        private readonly IElmManager elmManager;
        private readonly ElmDeviceManager elmDeviceManager;
        private readonly ICurrentUserManager currentUserManager;
        private readonly IJobTransactionScope jobTransactionScope;
        private readonly IPreventExitService preventExitService;
        private readonly IMessenger messenger;
        private readonly IDispatcherService dispatcherService;
        private readonly ILogger logger;
        private readonly ILifetimeScope scope;

        /// <summary>
        /// Per-device work queues keyed by ELM device id; every read or change of the dictionary
        /// takes a lock on it, since callers and the device callbacks can arrive from different
        /// threads.
        /// </summary>
        private readonly Dictionary<int, SyncHandler> handlers = new Dictionary<int, SyncHandler>();
        /// <summary>
        /// One delayer per view name, created on first use by the factory set up in the
        /// constructor.
        /// </summary>
        private readonly LazyCache<string, RefreshDelayer> refreshDelayers;

        #endregion

        #region Constructor

        public ElmSyncManager(
            ElmDeviceManager elmDeviceManager,
            IElmManager elmManager,
            ICurrentUserManager currentUserManager,
            IJobTransactionScope jobTransactionScope,
            IPreventExitService preventExitService,
            IMessenger messenger,
            IDispatcherService dispatcherService,
            ILogger logger,
            ILifetimeScope scope)
        {
            this.elmManager = elmManager;
            this.elmDeviceManager = elmDeviceManager;
            this.currentUserManager = currentUserManager;
            this.jobTransactionScope = jobTransactionScope;
            this.preventExitService = preventExitService;
            this.messenger = messenger;
            this.dispatcherService = dispatcherService;
            this.logger = logger;
            this.scope = scope;

            this.refreshDelayers = new LazyCache<string, RefreshDelayer>(name => new RefreshDelayer(name, this));

            // A locking plan change resets every handler so the next request builds new ones with
            // the new plan's company code.
            this.messenger.Register<LockingplanChangedMessage>(this, HandleLockingplanChangedMessage);
        }

        #endregion

        #region Public Methods

        public bool IsSynchronizing
        {
            get
            {
                lock (handlers)
                {
                    // True while any device's queue is busy with a job or retrying one.
                    return handlers.Values.Any(h => h.IsSynchronizing);
                }
            }
        }

        public bool IsElmSynchronizing(int id)
        {
            lock (handlers)
            {
                return handlers.TryGetValue(id, out var handler) && handler.IsSynchronizing;
            }
        }

        /// <summary>
        /// Only the handler lookup is locked; the queue count is then read without holding the
        /// dictionary lock.
        /// </summary>
        public bool HasOutstandingTransfers(ElmDevice device)
        {
            SyncHandler handler;
            lock (handlers)
            {
                if (!handlers.TryGetValue(device.Id, out handler))
                {
                    return false;
                }
            }

            // The job being run has already left the queue, so a device busy with its last job
            // reports no outstanding transfers.
            return handler.HasOutstandingTransfers;
        }

        /// <summary>
        /// Creates the device's handler if needed and queues one transfer per distinct medium id;
        /// the call returns before anything is sent.
        /// </summary>
        public void GenerateJobs(ElmDevice device, IEnumerable<int> mediumIds)
        {
            var handler = GetHandler(device);
            handler.TransferJobs(mediumIds);
        }

        public void DeleteJobs(ElmDevice device, IEnumerable<GalleTec.Protocols.Seams.Core.Data.JobIdentifier> jobIds)
        {
            var handler = GetHandler(device);
            handler.DeleteJobs(jobIds);
        }

        public void UpdateKillMediaList(ElmDevice device)
        {
            var handler = GetHandler(device);
            handler.UpdateKillMediaList();
        }

        /// <summary>
        /// Only completed jobs are recorded; any other job state is ignored without touching the
        /// database.
        /// </summary>
        public void HandleJobDone(IPAddress address, JobDoneCommand command)
        {
            if (command.JobState != GalleTec.Protocols.Seams.Core.Data.JobState.Completed)
            {
                return;
            }

            int mediumId;

            using (var scope = this.jobTransactionScope.BeginLifetime(TransactionScopeKind.Media))
            {
                // Candidates are the active transfers in the current locking plan whose medium
                // code matches the reported job, so the job number below picks among that medium's
                // jobs.
                var jobs = scope.JobManager.GetActiveMediumJobTransfersInCurrentLockingPlan()
                    .Where(t => t.Medium != null && t.Medium.MediumCode == command.JobIdentifier.MediumCode)
                    .ToList();

                var job = jobs.FirstOrDefault(t => t.JobNumber == command.JobIdentifier.JobNumber);
                // A completion for a job that is not among the active transfers is dropped, and no
                // views are refreshed.
                if (job == null)
                {
                    return;
                }

                mediumId = job.Medium.Id;
                // A completed job clears both flags on the medium.
                job.Medium.IgnoreMutationNumber = false;
                job.Medium.CorruptedData = false;

                var elms = this.elmManager.GetElmsForCurrentLockingPlan().CastToList<ElmDevice>();
                var ipAddress = address.ToString();
                // The reporting device is found by IP address first and by the sync id in the
                // command as a fallback; if neither matches, no transfer is marked as removed from
                // an ELM.
                var elmDevice = elms.FirstOrDefault(e => e.Ip == ipAddress) ?? elms.FirstOrDefault(e => e.ElmSyncId == command.ElmSyncId);

                // The completed job and the older jobs for the same medium it overwrites are
                // finished and get its timestamp as their finish time.
                foreach (var olderJob in jobs.GetOlderJobs(job))
                {
                    scope.JobManager.UpdateJobTransferStatus(olderJob, JobTransferStatus.Finished);

                    // Only jobs that were on the reporting device are marked as removed from it;
                    // jobs placed on other ELMs keep their flag.
                    if (elmDevice != null && olderJob.ElmDeviceId == elmDevice.Id)
                    {
                        olderJob.RemovedFromElm = true;
                    }

                    olderJob.FinishedTime = command.Timestamp;
                }

                scope.UnitOfWork.SaveChanges();
            }

            // The media grid is refreshed for the one medium; the other grids get a refresh with
            // no ids.
            SendRefreshViewMessage("MediaGrid", mediumId);
            SendRefreshViewMessage("ElmGrid");
            SendRefreshViewMessage("JobTransfersGrid");
            SendRefreshViewMessage("JobTransfersArchivedGrid");
        }

        public void HandleValidationUpdated(ValidationDateCommand command)
        {
            int mediumId;

            using (var scope = this.jobTransactionScope.BeginLifetime(TransactionScopeKind.Media))
            {
                // The medium code from the device is used as the lookup key; media that are not
                // FocusPlusElectronicMedium are ignored.
                var medium = scope.MediaManager.FindMedium((int)command.MediumCode) as FocusPlusElectronicMedium;
                if (medium == null)
                {
                    return;
                }

                mediumId = medium.Id;
                medium.ValidationExpiry = command.ValidationDate;

                scope.UnitOfWork.SaveChanges();
            }

            SendRefreshViewMessage("MediaGrid", mediumId);
        }

        public void HandleEventsReceived(EventsCommand events)
        {
            using (var scope = this.jobTransactionScope.BeginLifetime(TransactionScopeKind.Transactions))
            {
                // The raw bytes of every event are passed to the import in a single list.
                scope.TransactionManager.ImportEvents(events.Events.Select(e => Tuple.Create(0, e.RawData)).ToList());
            }

            SendRefreshViewMessage("TransactionGrid");
        }

        /// <summary>
        /// Removing a device that has no handler does nothing.
        /// </summary>
        public void RemoveFromSynchronization(int elmDeviceId)
        {
            SyncHandler handler;
            lock (handlers)
            {
                if (!handlers.TryGetValue(elmDeviceId, out handler))
                {
                    return;
                }

                handlers.Remove(elmDeviceId);
            }

            // Disposal happens outside the lock so a handler's cleanup never runs while the
            // dictionary is held.
            handler.Dispose();
        }

        #endregion

        #region Private Methods

        #region IDisposable Members

        public void Dispose()
        {
            // Unregistering first keeps a late locking plan message from resetting during or after
            // disposal.
            this.messenger.Unregister<LockingplanChangedMessage>(this);
            Reset();
        }

        #endregion

        /// <summary>
        /// Disposes and drops every device handler, then clears the cached delayers; handlers are
        /// recreated on demand by GetHandler.
        /// </summary>
        private void Reset()
        {
            lock (handlers)
            {
                foreach (var h in this.handlers.Values)
                {
                    h.Dispose();
                }

                handlers.Clear();
            }

            refreshDelayers.Clear(true);
        }

        private void HandleLockingplanChangedMessage(LockingplanChangedMessage obj)
        {
            Reset();
        }

        /// <summary>
        /// Handlers are created lazily under the lock, so two concurrent calls for one device share
        /// a single handler. The company code is read once at creation and kept for the handler's
        /// lifetime.
        /// </summary>
        private SyncHandler GetHandler(ElmDevice device)
        {
            SyncHandler handler;
            lock (handlers)
            {
                if (!handlers.TryGetValue(device.Id, out handler))
                {
                    var companyCode = currentUserManager.GetCurrentLockingPlanCompanyCode();
                    handler = new SyncHandler(device, companyCode, this);
                    handlers.Add(device.Id, handler);
                }
            }

            return handler;
        }

        /// <summary>
        /// Passing no ids asks for a refresh of the view without specific entities.
        /// </summary>
        private void SendRefreshViewMessage(string viewName, params int[] entityIds)
        {
            refreshDelayers[viewName].Enqueue(entityIds);
        }

        /// <summary>
        /// Messages for the views are sent on the UI thread.
        /// </summary>
        private void SendGuiMessage<TMessage>(TMessage message)
        {
            this.dispatcherService.BeginInvoke(() => this.messenger.Send(message));
        }

        #endregion

        /// <summary>
        /// Debounces refresh requests for one view: each request restarts a 1.5 second one-shot
        /// timer, and when it fires the collected ids go out in one RefreshViewMessage.
        /// </summary>
        private class RefreshDelayer : IDisposable
        {
            #region Fields

            private readonly ElmSyncManager owner;
            private readonly string viewName;
            /// <summary>
            /// AutoReset is off, so each Start gives one Elapsed event.
            /// </summary>
            private readonly Timer timer = new Timer(1500) { AutoReset = false };
            private readonly List<int> allEntityIds = new List<int>();
            /// <summary>
            /// Counts requests since the last flush; after seven restarts the timer is left running
            /// so a steady stream of requests still gets flushed.
            /// </summary>
            private int restartCounter;
            /// <summary>
            /// Set by any request without ids; it makes the flush send no id list.
            /// </summary>
            private bool refreshAll;

            #endregion

            #region Constructor

            public RefreshDelayer(string viewName, ElmSyncManager owner)
            {
                this.viewName = viewName;
                this.owner = owner;

                this.timer.Elapsed += TimerOnElapsed;
            }

            #endregion

            #region Public Methods

            /// <summary>
            /// For example, with eight calls in quick succession, calls one to seven each restart
            /// the timer and the eighth only adds its ids, so the message goes out 1.5 seconds
            /// after the seventh call and carries all eight calls' ids.
            /// </summary>
            public void Enqueue(IReadOnlyCollection<int> entityIds)
            {
                lock (this.allEntityIds)
                {
                    if (entityIds.Count != 0)
                    {
                        this.allEntityIds.AddRange(entityIds);
                    }
                    else
                    {
                        this.refreshAll = true;
                    }

                    if (++this.restartCounter > 7)
                    {
                        return;
                    }
                }

                // Stop then Start restarts the countdown from the full interval; this runs outside
                // the lock.
                this.timer.Stop();
                this.timer.Start();
            }

            #endregion

            #region Private Methods

            public void Dispose()
            {
                this.timer.Dispose();
            }

            /// <summary>
            /// Takes the ids and resets the state under the lock, then sends the message outside
            /// it. If any request asked for the whole view, or no ids were gathered, null is sent
            /// in place of the ids.
            /// </summary>
            private void TimerOnElapsed(object sender, ElapsedEventArgs e)
            {
                int[] ids = null;
                lock (this.allEntityIds)
                {
                    if (this.allEntityIds.Count > 0 && !this.refreshAll)
                    {
                        ids = this.allEntityIds.ToArray();
                    }

                    this.allEntityIds.Clear();
                    this.restartCounter = 0;
                    this.refreshAll = false;
                }

                this.owner.SendGuiMessage(new RefreshViewMessage(viewName, ids));
            }

            #endregion
        }

        /// <summary>
        /// Runs the queued work for one ELM device in a background loop. Each queued item receives
        /// the freshly loaded device and an open connection, and items run strictly one after
        /// another in queue order.
        /// </summary>
        private class SyncHandler : IDisposable
        {
            #region Fields

            /// <summary>
            /// Company code of the locking plan at creation, sent to the device in the status
            /// command.
            /// </summary>
            private readonly int companyCode;
            private readonly ElmSyncManager owner;
            private readonly int elmId;
            private bool isDisposed;
            /// <summary>
            /// Exit-prevention token held while work is running; its presence is what
            /// IsSynchronizing reports.
            /// </summary>
            private IDisposable blocker;

            /// <summary>
            /// Work items waiting for the device; a failing item is retried until it succeeds, so
            /// later items wait behind it.
            /// </summary>
            private readonly ConcurrentQueue<Func<ElmDevice, IElmDeviceConnection, Task>> jobQueue =
                new ConcurrentQueue<Func<ElmDevice, IElmDeviceConnection, Task>>();

            /// <summary>
            /// Identifiers of jobs that a device reset already removed; a queued delete for one of
            /// them skips the device once and drops the entry.
            /// </summary>
            private readonly HashSet<GalleTec.Protocols.Seams.Core.Data.JobIdentifier> ignoreDelete =
                new HashSet<GalleTec.Protocols.Seams.Core.Data.JobIdentifier>();

            #endregion

            #region Constructor

            public SyncHandler(ElmDevice elm, int companyCode, ElmSyncManager owner)
            {
                this.companyCode = companyCode;
                this.owner = owner;
                this.elmId = elm.Id;

                // The loop starts as soon as the handler exists and runs until Dispose sets the
                // flag.
                this.Start();
            }

            #endregion

            #region Public Methods

            public bool IsSynchronizing => blocker != null;

            public bool HasOutstandingTransfers => jobQueue.Count > 0;

            /// <summary>
            /// Disposal only sets the flag and releases the exit blocker; the loop notices the flag
            /// at its next check, after the current delay or connection attempt.
            /// </summary>
            public void Dispose()
            {
                if (this.isDisposed)
                {
                    return;
                }

                this.isDisposed = true;

                this.blocker?.Dispose();
            }

            /// <summary>
            /// Duplicate ids are removed first. A last item queued after the transfers refreshes
            /// the media, ELM and job transfer grids, so the views update once the whole batch has
            /// run.
            /// </summary>
            public void TransferJobs(IEnumerable<int> mediumIds)
            {
                var ids = mediumIds.Distinct().ToArray();
                foreach (var id in ids)
                {
                    // Each lambda captures its own medium id from the loop.
                    jobQueue.Enqueue((e, c) => TransferJobAsync(id, e, c));
                }
                jobQueue.Enqueue((e, c) =>
                {
                    this.owner.SendRefreshViewMessage("MediaGrid", ids);
                    this.NotifyElmGridChanged();
                    this.owner.SendRefreshViewMessage("JobTransfersGrid");
                    return Task.FromResult(0);
                });
            }

            public void DeleteJobs(IEnumerable<GalleTec.Protocols.Seams.Core.Data.JobIdentifier> jobIds)
            {
                foreach (var id in jobIds)
                {
                    // Each identifier becomes its own queue item, so one failed delete is retried
                    // without resending the others.
                    jobQueue.Enqueue((e, c) => DeleteJobAsync(id, c));
                }
            }

            public void UpdateKillMediaList()
            {
                jobQueue.Enqueue((e, c) => TransferKillMediaListAsync(c));
            }

            #endregion

            #region Private Methods

            /// <summary>
            /// Fire-and-forget entry point for the loop; the constructor cannot await it.
            /// </summary>
            private async void Start()
            {
                await RunAsync().ConfigureAwait(false);
            }

            /// <summary>
            /// Polls the queue every two seconds while idle. A dequeued item is retried until it
            /// succeeds or the handler is disposed.
            /// </summary>
            private async Task RunAsync()
            {
                while (!this.isDisposed)
                {
                    if (!this.jobQueue.TryDequeue(out var job))
                    {
                        this.SetIsSynchronizing(false);
                        await Task.Delay(TimeSpan.FromSeconds(2));
                        continue;
                    }

                    // Marked busy before the first attempt, so exit stays blocked while the item
                    // runs and between retries.
                    this.SetIsSynchronizing(true);

                    while (!this.isDisposed)
                    {
                        try
                        {
                            ElmDevice elm;

                            using (var scope = this.owner.scope.BeginLifetimeScope())
                            {
                                // The device is reloaded on every attempt so the IP address and
                                // stored sync id are current.
                                elm = scope.Resolve<IElmManager>().GetElmWithDetails(this.elmId);
                            }

                            var handler = this.owner.elmDeviceManager.GetConnectionHandler(IPAddress.Parse(elm.Ip));
                            using (var connection = await handler.CreateConnectionAsync())
                            {
                                // The sync id check runs before every item and may reset and fully
                                // reload the device before the item itself runs.
                                await EnsureElmSyncIdOkAsync(elm, handler, connection);

                                await job(elm, connection);
                            }

                            // The sync id the connection handler now holds is written back to the
                            // database only after the item succeeded.
                            this.SaveElmSyncId(handler.CurrentSyncIdOnElm);
                        }
                        catch (Exception ex)
                        {
                            this.owner.logger.Warn(ex, "Couldn't execute task for ELM {0}", this.elmId);
                            // During the 30 second pause before the same item is retried, the
                            // device is shown as not synchronizing and the exit block is released.
                            this.SetIsSynchronizing(false);
                            await Task.Delay(TimeSpan.FromSeconds(30));
                            this.SetIsSynchronizing(true);
                            continue;
                        }

                        // Leaves the retry loop after success so the outer loop dequeues the next
                        // item.
                        break;
                    }
                }

                this.SetIsSynchronizing(false);
            }

            private void SetIsSynchronizing(bool synchronizing)
            {
                // Only real changes release or take the blocker and send a message, so repeated
                // calls with the same value send nothing.
                if (this.IsSynchronizing == synchronizing)
                {
                    return;
                }

                if (synchronizing)
                {
                    blocker = this.owner.preventExitService.StartBlocking();
                }
                else
                {
                    this.blocker?.Dispose();
                    this.blocker = null;
                }

                // The view is told about each change of the busy state for this ELM.
                this.owner.SendGuiMessage(new ElmSynchronizingMessage(elmId, synchronizing));
            }

            private async Task TransferJobAsync(int mediumId, ElmDevice elm, IElmDeviceConnection connection)
            {
                // Ids of zero or below are skipped without contacting the device.
                if (mediumId <= 0)
                {
                    return;
                }

                await TransferAndUpdateJobAsync(mediumId, false, elm, connection);
            }

            /// <summary>
            /// Sends the newest job of a medium to this ELM and marks its transfer as transferred.
            /// With force false, a transfer already transferred is skipped; with force true it is
            /// sent again.
            /// </summary>
            private async Task TransferAndUpdateJobAsync(int mediumId, bool force, ElmDevice elm, IElmDeviceConnection connection)
            {
                JobTransferCommand command;
                JobTransfer transfer;

                using (var scope = this.owner.jobTransactionScope.BeginLifetime(TransactionScopeKind.Media))
                {
                    var formatter = scope.FormattersManager.GetFormatter() as IElmFormatter;
                    if (formatter == null)
                    {
                        return;
                    }
                    
                    // Transfers are ordered by id, newest first, so jobs.First() is the newest job
                    // of the medium.
                    var jobs = scope.JobManager.GetJobTransfersForMedium(mediumId).OrderByDescending(jt => jt.Id).CastToList<JobTransfer>();
                    if (jobs.Count == 0)
                    {
                        this.owner.logger.Warn("No templates found for job for medium id {0}", mediumId);
                        return;
                    }

                    transfer = jobs.FirstOrDefault(t => t.ElmDeviceId == this.elmId);
                    // A new transfer is created from the newest job when this ELM has none yet or
                    // its transfer has an older job number; for example, with newest job 5 and
                    // this ELM's transfer at job 4, a transfer for job 5 is created.
                    if (transfer == null || transfer.JobNumber != jobs.First().JobNumber)
                    {
                        transfer = scope.JobManager.CreateNewJobTransfer(jobs.First(), elm);
                        scope.UnitOfWork.SaveChanges();
                    }
                    else if (!force && transfer.JobTransferStatusId == JobTransferStatus.Transferred)
                    {
                        return;
                    }

                    var medium = transfer.Medium as FocusPlusElectronicMedium;
                    if (medium == null)
                    {
                        return;
                    }
                    // The command is built inside the scope while the medium is still loaded; the
                    // device is only contacted after the scope is closed.
                    command = formatter.GenerateJobTransferCommand(medium);
                }

                var response = await connection.SendJobAsync(command);
                if (response.StatusCode != StatusCode.OK)
                {
                    throw new ApplicationException($"Got negative job transfer response: {response.StatusCode}");
                }

                // The device must echo the exact job identifier that was sent, otherwise the
                // attempt fails and the queue item is retried.
                if (!response.JobIdentifier.Equals(command.JobIdentifier))
                {
                    throw new ApplicationException(
                        $"Got wrong job identifier: expected {command.JobIdentifier} but got {response.JobIdentifier}");
                }

                // With force on a transfer already on the device, the job is sent but its status
                // is left as it is.
                if (transfer.JobTransferStatusId == JobTransferStatus.Transferred)
                {
                    return;
                }

                // Up to three attempts: a concurrency failure logs with 2, then 1 retries left,
                // and the third failure is rethrown to the queue loop, which retries the whole
                // item.
                for (var retryCount = 2; retryCount >= 0; --retryCount)
                {
                    try
                    {
                        using (var scope = this.owner.jobTransactionScope.BeginLifetime(TransactionScopeKind.Media))
                        {
                            scope.JobManager.UpdateJobTransferStatusByRef(transfer, JobTransferStatus.Transferred);
                            scope.UnitOfWork.SaveChanges();
                        }

                        break;
                    }
                    catch (DbUpdateConcurrencyException ex)
                    {
                        if (retryCount <= 0)
                        {
                            throw;
                        }

                        this.owner.logger.Warn(ex, "Couldn't update job transfer status, retrying {0} times", retryCount);
                    }
                }
            }

            private async Task DeleteJobAsync(GalleTec.Protocols.Seams.Core.Data.JobIdentifier id, IElmDeviceConnection connection)
            {
                // A job already removed by a device reset is skipped once.
                if (ignoreDelete.Remove(id))
                {
                    return;
                }

                var response = await connection.SendJobDeleteAsync(id);
                // A job the device does not have counts as deleted.
                if (response.StatusCode != StatusCode.OK && response.StatusCode != StatusCode.NotAvailableOnDevice)
                {
                    throw new ApplicationException("Couldn't delete existing job from ELM");
                }

                int mediumId;

                using (var scope = this.owner.jobTransactionScope.BeginLifetime(TransactionScopeKind.Media))
                {
                    var medium = scope.MediaManager.FindMedium((int)id.MediumCode);
                    if (medium == null)
                    {
                        return;
                    }

                    mediumId = medium.Id;

                    // Only completed transfers of this medium that sit on this ELM and are not yet
                    // marked removed are updated.
                    foreach (var transfer in scope.JobManager.GetCompletedMediumJobTransfersInCurrentLockingPlan(medium.Id).Where(t => t.ElmDeviceId == this.elmId && !t.RemovedFromElm))
                    {
                        transfer.RemovedFromElm = true;
                    }

                    scope.UnitOfWork.SaveChanges();
                }

                this.owner.SendRefreshViewMessage("MediaGrid", mediumId);
                this.NotifyElmGridChanged();
                this.owner.SendRefreshViewMessage("JobTransfersGrid");
            }

            /// <summary>
            /// Sends the killed medium codes of the current locking plan to the device and, after
            /// the device accepts them, stores the same codes as this ELM's denied media.
            /// </summary>
            private async Task TransferKillMediaListAsync(IElmDeviceConnection connection)
            {
                IList<int> mediumCodes;

                using (var scope = this.owner.scope.BeginLifetimeScope())
                {
                    var mediaManager = scope.Resolve<IMediaManager>();
                    mediumCodes = mediaManager.GetKilledMediumCodesForCurrentLockingPlan().CastToList<int>();
                }

                var response = await connection.SendKillMediaListAsync(mediumCodes);
                if (response.StatusCode != StatusCode.OK)
                {
                    throw new ApplicationException("Couldn't send Kill Media List to ELM");
                }

                // This scope uses tracking so the denied media set here are written by the save.
                using (var scope = this.owner.scope.BeginLifetimeScopeWithTracking())
                {
                    scope.Resolve<IElmManager>().SetDeniedMedia(this.elmId, mediumCodes);
                    scope.Resolve<IUnitOfWorkService>().SaveChanges();
                }

                this.NotifyElmGridChanged();
            }

            /// <summary>
            /// Resets the device whenever the sync id held by the connection handler differs from
            /// the one stored for the ELM.
            /// </summary>
            private async Task EnsureElmSyncIdOkAsync(ElmDevice elm, ElmConnectionHandler handler, IElmDeviceConnection connection)
            {
                // With no sync id known for the connection yet, a status command carrying the
                // company code is sent first; the comparison then uses what the handler holds
                // afterward.
                if (handler.CurrentSyncIdOnElm == null)
                {
                    var response = await connection.SendStatusCommandAsync(this.companyCode, 0);
                    if (response.StatusCode != StatusCode.OK)
                    {
                        throw new ApplicationException($"Got negative status response: {response.StatusCode}");
                    }
                }

                if (elm.ElmSyncId == handler.CurrentSyncIdOnElm)
                {
                    return;
                }

                this.owner.logger.Warn("Resetting ELM because Sync ID is not correct");
                await ResetElmAsync(elm, connection);
            }

            /// <summary>
            /// Resets the device, then rebuilds its content: finished jobs on it are marked
            /// removed, every medium with a transfer for this ELM is sent again with force, and the
            /// kill media list is resent last.
            /// </summary>
            private async Task ResetElmAsync(ElmDevice elm, IElmDeviceConnection connection)
            {
                var response = await connection.SendResetAsync();
                if (response.StatusCode != StatusCode.OK)
                {
                    throw new ApplicationException($"Got negative reset response: {response.StatusCode}");
                }

                int[] updateMediumIds;

                using (var scope = this.owner.jobTransactionScope.BeginLifetime(TransactionScopeKind.Media))
                {
                    var transfers = scope.JobManager.GetJobTransfers(new[] { JobTransferStatus.Finished }, elm.LockingplanId);
                    foreach (var t in transfers.Where(t => t.ElmDeviceId.HasValue && t.ElmDeviceId.Value == elm.Id && !t.RemovedFromElm))
                    {
                        // Remembering these identifiers lets DeleteJobAsync skip deletes already
                        // queued for jobs the reset has removed.
                        ignoreDelete.Add(new GalleTec.Protocols.Seams.Core.Data.JobIdentifier
                        {
                            MediumCode = (uint)t.Medium.MediumCode,
                            JobNumber = (ushort)t.JobNumber
                        });

                        t.RemovedFromElm = true;
                    }

                    // The medium ids are collected once, duplicates dropped, before the scope
                    // closes.
                    updateMediumIds = scope.JobManager.GetTransfersForElmDevice(this.elmId).Where(t => t.MediumId != null).Select(t => t.MediumId.Value).Distinct().ToArray();

                    scope.UnitOfWork.SaveChanges();
                }

                foreach (var mediumId in updateMediumIds)
                {
                    // Force resends media whose transfers are already marked transferred, since
                    // the reset removed them from the device.
                    await TransferAndUpdateJobAsync(mediumId, true, elm, connection);
                }

                this.owner.SendRefreshViewMessage("MediaGrid", updateMediumIds);
                this.NotifyElmGridChanged();
                this.owner.SendRefreshViewMessage("JobTransfersGrid");

                await TransferKillMediaListAsync(connection);
            }

            /// <summary>
            /// A null sync id leaves the stored value unchanged.
            /// </summary>
            private void SaveElmSyncId(ushort? elmSyncId)
            {
                if (elmSyncId == null)
                {
                    return;
                }

                // Up to three attempts on concurrency failures, as in TransferAndUpdateJobAsync; a
                // device no longer in the database ends the loop without saving.
                for (var retryCount = 2; retryCount >= 0; --retryCount)
                {
                    try
                    {
                        using (var scope = this.owner.scope.BeginLifetimeScopeWithTracking())
                        {
                            var elmDevice = scope.Resolve<IElmManager>().GetElmWithDetails(this.elmId);
                            if (elmDevice == null)
                            {
                                break;
                            }

                            elmDevice.ElmSyncId = elmSyncId.Value;
                            scope.Resolve<IUnitOfWorkService>().SaveChanges();
                        }

                        break;
                    }
                    catch (DbUpdateConcurrencyException ex)
                    {
                        if (retryCount > 0)
                        {
                            this.owner.logger.Warn(ex, "Couldn't save sync id, retrying {0} times", retryCount);
                            continue;
                        }

                        throw;
                    }
                }
            }

            /// <summary>
            /// Refreshes only this ELM's row in the ELM grid.
            /// </summary>
            private void NotifyElmGridChanged()
            {
                this.owner.SendRefreshViewMessage("ElmGrid", elmId);
            }

            #endregion
        }
    }
}
