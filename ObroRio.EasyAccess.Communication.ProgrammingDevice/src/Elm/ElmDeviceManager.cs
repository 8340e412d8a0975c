/*
 * Finds, configures and routes traffic for ELM devices over a DDCP service client, and owns the
 * sync manager and status-update cron that react to device events. One DdcpServiceClient is
 * created lazily and reused for broadcast search, announce and set-configuration calls.
 * Per-address connection handlers come from a cache that builds missing entries with
 * CreateConnectionHandler, which forwards each handler's job-done, validation and events
 * notifications to the sync manager. Dispose stops the cron and sync manager first, then unhooks
 * and clears the handlers, then disposes the client.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Autofac;
using GalleTec.Protocols.Seams.Core.Command;
using GalleTec.Utility.Core;
using GalleTec.Utility.Core.Collections;
using ObroRio.DdcpService.Client;
using ObroRio.DdcpService.Common;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.Helpers;
using GalaSoft.MvvmLight.Messaging;
using Utility.Logging;

namespace ObroRio.EasyAccess.Communication.ProgrammingDevice.Elm
{
    public sealed class ElmDeviceManager : IElmDeviceManager, IDisposable
    {
        /// <summary>
        /// Two discovery replies count as equal when their serial numbers match, so Distinct drops
        /// repeated replies from the same device; null serials never reach it because the search
        /// handler filters them out.
        /// </summary>
        private class GetInformationResponseComparer :
            IEqualityComparer<GetInformationResponse>
        {
            public bool Equals(GetInformationResponse x, GetInformationResponse y) =>
                x.SerialNumber.Equals(y.SerialNumber);

            public int GetHashCode(GetInformationResponse obj) => 
                obj.SerialNumber.GetHashCode();
        }

        private readonly ILogger logger;
        private readonly ILoggerFactory loggerFactory;
        private readonly ElmStatusUpdateCron cron;
        private readonly ElmSyncManager syncManager;

        private readonly LazyCache<IPAddress, ElmConnectionHandler> connectionHandlers;

        private DdcpServiceClient ddcpClient;

        public ElmDeviceManager(IElmManager elmManager, ICurrentUserManager currentUserManager,
            IPreventExitService preventExitService,
            IDispatcherService dispatcherService, ILogger logger, ILoggerFactory loggerFactory,
            IJobTransactionScope jobTransactionScope, ILifetimeScope scope,
            IMessenger messenger)
        {
            this.logger = logger;
            this.loggerFactory = loggerFactory;

            this.syncManager = new ElmSyncManager(this, elmManager, currentUserManager, jobTransactionScope,
                preventExitService,
                messenger, dispatcherService,
                logger, scope);
            this.cron = new ElmStatusUpdateCron(this, this.syncManager, currentUserManager, messenger, logger, preventExitService, scope);

            // Each handler built through this cache is subscribed to this manager's event methods,
            // which Dispose relies on when it unsubscribes.
            this.connectionHandlers = new LazyCache<IPAddress, ElmConnectionHandler>(CreateConnectionHandler);
        }

        public bool IsSynchronizing => this.syncManager.IsSynchronizing;

        /// <summary>
        /// Collects replies for the full timeout and returns them deduplicated by serial number;
        /// any exception is logged and returns null rather than an empty array.
        /// </summary>
        public async Task<GetInformationResponse[]> SearchElmsAsync(TimeSpan timeout)
        {
            try
            {
                var list = new List<GetInformationResponse>();
                EventHandler<DataEventArgs<GetInformationResponse>> handler = (s, e) =>
                {
                    // Replies with no serial number, or one that does not begin with "66", are
                    // ignored; for example "660123" is kept and "120045" is dropped.
                    if (e.Data.SerialNumber == null || !e.Data.SerialNumber.StartsWith("66"))
                    {
                        return;
                    }

                    // The list is locked because replies may arrive on threads other than the one
                    // awaiting the timeout.
                    lock (list)
                    {
                        list.Add(e.Data);
                    }
                };

                // GetClient returns null if construction fails, so the subscription then throws
                // and the outer catch returns null.
                var client = GetClient();
                client.GetInformationReceived += handler;
                try
                {
                    // Replies arrive only through the event, so after broadcasting on the thread
                    // pool the method simply waits out the timeout.
                    await Task.Run(() =>
                    {
                        var channel = client.CreateChannel();

                        channel.BroadcastGetInformation();
                     }).ConfigureAwait(false);
                    await Task.Delay(timeout);
                }
                finally
                {
                    // Unsubscribing in finally keeps later replies out of the list and stops
                    // handlers piling up on the shared client, even when the broadcast fails.
                    client.GetInformationReceived -= handler;
                }

                // Distinct keeps the first reply per serial number, in arrival order.
                return list.Distinct(new GetInformationResponseComparer()).ToArray();
            }
            catch (Exception ex)
            {
                logger.Error($"{this}: GeLanguageIdsAndNames failed. {ex}");
                return null;
            }
        }

        public void SendAnnounce(string ddcpAddress)
        {
            GetClient().CreateChannel().SendAnnounce(ddcpAddress);
        }

        public void SendSetConfiguration(string ddcpAddress, SetConfigurationRequest request)
        {
            // The caller's request object is modified, and its Address is overwritten with the
            // given address before sending.
            request.Address = ddcpAddress;

            GetClient().CreateChannel().SendSetConfiguration(request);
        }

        public async Task<IElmDeviceConnection> CreateConnectionAsync(IPAddress address)
        {
            // Repeated calls for the same IP address reuse one cached handler.
            return await GetConnectionHandler(address).CreateConnectionAsync();
        }

        public bool IsElmSynchronizing(int id) => this.syncManager.IsElmSynchronizing(id);
       
        public void RemoveFromSynchronization(int id)
        {
            // The ELM is removed from the cron before the sync manager.
            this.cron.RemoveFromSynchronization(id);
            this.syncManager.RemoveFromSynchronization(id);
            
        }

        #region IDisposable

        /// <summary>
        /// Client disposal failures are only logged, so Dispose itself does not throw for them.
        /// </summary>
        public void Dispose()
        {
            this.cron.Dispose();
            this.syncManager.Dispose();

            foreach (var connectionHandler in this.connectionHandlers)
            {
                connectionHandler.Value.JobDone -= HandlerOnJobDone;
                connectionHandler.Value.ValidationUpdated -= HandleValidationUpdated;
                connectionHandler.Value.EventsReceived -= HandlerOnEventsReceived;
            }

            this.connectionHandlers.Clear(true);

            try
            {
                this.ddcpClient?.Dispose();
            }
            catch (Exception e)
            {
                logger.Warn(e, "Couldn't dispose the DDCP client");
            }}

        #endregion

        #region Private

        internal ElmConnectionHandler GetConnectionHandler(IPAddress address) => this.connectionHandlers[address];

        private ElmConnectionHandler CreateConnectionHandler(IPAddress address)
        {
            var connectionHandler = new ElmConnectionHandler(address, this.loggerFactory);
            connectionHandler.JobDone += HandlerOnJobDone;
            connectionHandler.ValidationUpdated += HandleValidationUpdated;
            connectionHandler.EventsReceived += HandlerOnEventsReceived;

            return connectionHandler;
        }

        private DdcpServiceClient GetClient()
        {
            try
            {
                // The field stays null if construction throws, so the next call tries again.
                return this.ddcpClient ?? (this.ddcpClient = new DdcpServiceClient());
            }
            catch (Exception e)
            {
                logger.Warn(e, "Couldn't create the DDCP client");
                return null;
            }
        }

        /// <summary>
        /// The cast holds because this method is attached only in CreateConnectionHandler; the
        /// handler's address tells the sync manager which device finished the job.
        /// </summary>
        private void HandlerOnJobDone(object sender, DataEventArgs<JobDoneCommand> e) =>
            this.syncManager.HandleJobDone(((ElmConnectionHandler)sender).Address, e.Data);

        /// <summary>
        /// Validation and event notifications pass only the payload, without the device address.
        /// </summary>
        private void HandleValidationUpdated(object sender, DataEventArgs<ValidationDateCommand> e) =>
            this.syncManager.HandleValidationUpdated(e.Data);


        private void HandlerOnEventsReceived(object sender, DataEventArgs<EventsCommand> e) =>
            this.syncManager.HandleEventsReceived(e.Data);

        #endregion
    }
}
