/*
 * Shares one reference-counted SeamsClient link to a device between many short-lived connection
 * objects, and answers the commands that the device pushes. CreateConnectionAsync creates and
 * connects the client on first use, or after the previous client broke or was released. Every
 * other caller waits on the same connect outcome. Each returned Connection counts once against the
 * client it was created for, and disposing the last one disconnects and disposes that client.
 * Incoming job-done, validation-date and events commands are raised as events and acknowledged
 * with Ok, or with StorageError if a subscriber throws.
 */
namespace ObroRio.EasyAccess.Communication.ProgrammingDevice.Elm
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using System.Threading.Tasks;

    using GalleTec.Protocols.Seams.Client;
    using GalleTec.Protocols.Seams.Core;
    using GalleTec.Protocols.Seams.Core.Command;
    using GalleTec.Protocols.Seams.Core.Data;
    using GalleTec.Protocols.Seams.Core.Response;
    using GalleTec.Utility.Async;
    using GalleTec.Utility.Core;

    using Utility.Logging;

    public sealed class ElmConnectionHandler : IDisposable
    {
        private readonly ILoggerFactory loggerFactory;
        private readonly ILogger logger;
        private SeamsClient client;
        /// <summary>
        /// Completed once the connect attempt for the current client succeeds or faults. Callers
        /// that did not start the connect await it to learn the outcome.
        /// </summary>
        private TaskCompletionSource<Object> connectionAwaiter;
        /// <summary>
        /// Number of undisposed Connection objects created for the current client; reset to zero
        /// whenever a new client is created.
        /// </summary>
        private Int32 connectionCount;
        /// <summary>
        /// Set after the first successful connect and never cleared, so every later connect attempt
        /// waits five seconds first.
        /// </summary>
        private Boolean wasConnected;
        private Boolean isDisposed;

        public ElmConnectionHandler(IPAddress address, ILoggerFactory loggerFactory)
        {
            this.Address = address;
            this.loggerFactory = loggerFactory;
            this.logger = loggerFactory.GetCurrentInstanceLogger();
        }

        public event EventHandler<DataEventArgs<JobDoneCommand>> JobDone;

        public event EventHandler<DataEventArgs<ValidationDateCommand>> ValidationUpdated;

        public event EventHandler<DataEventArgs<EventsCommand>> EventsReceived;

        public IPAddress Address { get; }

        /// <summary>
        /// Last sync id reported by the device. Null means unknown; the next successful status
        /// command then fills it in, and any failed command clears it again.
        /// </summary>
        public UInt16? CurrentSyncIdOnElm { get; private set; }

        /// <summary>
        /// Returns a new Connection after making sure the shared client is connected, and throws if
        /// the handler is disposed or the connect fails. Every call increments the count, so each
        /// result must be disposed before the client can be released.
        /// </summary>
        public async Task<IElmDeviceConnection> CreateConnectionAsync()
        {
            if (this.isDisposed)
            {
                throw new ObjectDisposedException(nameof(ElmConnectionHandler));
            }

            var connect = false;
            SeamsClient currentClient = null;
            SeamsClient countedClient;

            // The lock on the handler guards client, connectionAwaiter and connectionCount, which
            // OnConnectionDisposed also changes.
            lock (this)
            {
                // A null client yields null rather than false, so only an existing client that is
                // not ready counts as broken. The completed-awaiter check keeps a client that is
                // still connecting from being discarded.
                if (this.client?.IsReady == false && this.connectionAwaiter.Task.IsCompleted)
                {
                    // The connection was broken
                    currentClient = this.client;
                    this.client = null;
                }

                if (this.client == null)
                {
                    // First time we connect, or the previous client was released
                    this.connectionAwaiter = new TaskCompletionSource<Object>();
                    this.client = new SeamsClient(this.loggerFactory.GetLogger(typeof(SeamsClient)));
                    this.client.RegisterCommandHandler<JobDoneCommand>(this.HandleJobDoneCommand);
                    this.client.RegisterCommandHandler<ValidationDateCommand>(this.HandleValidationDateCommand);
                    this.client.RegisterCommandHandler<EventsCommand>(this.HandleEventsCommand);
                    connect = true;
                    this.connectionCount = 0;
                    // The sync id belonged to the previous link, so it is unknown until the new
                    // one reports it.
                    this.CurrentSyncIdOnElm = null;
                }

                this.connectionCount++;
                // The client is captured under the lock so that the Connection later decrements
                // the count of the client it was counted against, even if a new client has
                // replaced it by then.
                countedClient = this.client;
            }

            // The broken client is unhooked and disposed outside the lock.
            if (currentClient != null)
            {
                this.DisposeClient(currentClient);
            }

            if (connect)
            {
                try
                {
                    // Only reconnects are delayed; the first connect runs at once. Callers
                    // arriving during the delay are not delayed themselves, but they wait on
                    // connectionAwaiter and so share the wait.
                    if (this.wasConnected)
                    {
                        this.logger.Info("Waiting 5 seconds before reconnecting");
                        await Task.Delay(TimeSpan.FromSeconds(5));
                    }

                    await this.client.ConnectAsync(this.Address);
                    this.wasConnected = true;
                    this.connectionAwaiter.TrySetResult(null);
                }
                catch (Exception exception)
                {
                    // Clearing the client lets the next call start a fresh attempt. Faulting the
                    // awaiter makes callers already waiting on it throw the same exception.
                    this.client = null;
                    this.connectionAwaiter.TrySetException(exception);
                    throw;
                }
            }
            else
            {
                // Another caller is connecting or has already connected. If that connect failed,
                // awaiting here rethrows its exception.
                await this.connectionAwaiter.Task;
            }

            return new Connection(this) { CountedClient = countedClient };
        }

        /// <summary>
        /// Disposes the current client without calling Disconnect; later CreateConnectionAsync
        /// calls throw ObjectDisposedException.
        /// </summary>
        public void Dispose()
        {
            if (this.isDisposed)
            {
                return;
            }

            this.isDisposed = true;
            this.DisposeClient(this.client);
        }

        /// <summary>
        /// Called once per Connection with the client it was counted against. When the count for
        /// the current client drops to zero, the client is detached under the lock, then
        /// disconnected and disposed outside it. For example, with two connections on one client,
        /// the client is released only when the second is disposed.
        /// </summary>
        private void OnConnectionDisposed(SeamsClient connectionClient)
        {
            SeamsClient clientToBeDisposed;

            lock (this)
            {
                // A connection counted for an earlier client does not touch the current count.
                if (connectionClient != this.client)
                {
                    return;
                }

                this.connectionCount--;

                if (this.connectionCount > 0)
                {
                    return;
                }

                clientToBeDisposed = this.client;
                this.client = null;
            }

            // Reached with null when no client exists and the connection was counted against none,
            // so there is nothing to release.
            if (clientToBeDisposed == null)
            {
                return;
            }

            clientToBeDisposed.Disconnect();
            this.DisposeClient(clientToBeDisposed);
        }

        /// <summary>
        /// Removes the three handlers registered in CreateConnectionAsync, then disposes the
        /// client; a null client is ignored.
        /// </summary>
        private void DisposeClient(SeamsClient seamsClient)
        {
            if (seamsClient == null)
            {
                return;
            }

            seamsClient.UnregisterCommandHandler<JobDoneCommand>(this.HandleJobDoneCommand);
            seamsClient.UnregisterCommandHandler<ValidationDateCommand>(this.HandleValidationDateCommand);
            seamsClient.UnregisterCommandHandler<EventsCommand>(this.HandleEventsCommand);
            seamsClient.Dispose();
        }

        /// <summary>
        /// Runs as async void, so every exception is caught here. The client is read once so that
        /// both replies use the same link, and no reply is sent after the client has been released.
        /// A throwing subscriber turns the reply into StorageError. If the Ok reply fails to send,
        /// a StorageError reply is tried, and a failure of that is only logged.
        /// </summary>
        private async void HandleJobDoneCommand(JobDoneCommand command)
        {
            var currentClient = this.client;

            if (currentClient == null)
            {
                return;
            }

            // The sync id from the device's own job report is adopted before subscribers run, and
            // is kept even if they fail.
            this.CurrentSyncIdOnElm = command.ElmSyncId;
            // The reply copies the job identifier and the sync id from the command.
            var response = new JobDoneResponse
                           {
                               JobIdentifier =
                           {
                               MediumCode = command.JobIdentifier.MediumCode,
                               JobNumber = command.JobIdentifier.JobNumber
                           },
                               ElmSyncId = command.ElmSyncId,
                           };

            try
            {
                this.JobDone?.Invoke(this, new DataEventArgs<JobDoneCommand>(command));
                response.StatusCode = StatusCode.Ok;
                await currentClient.SendTelegramAsync(response);
            }
            catch (Exception exception)
            {
                response.StatusCode = StatusCode.StorageError;

                try
                {
                    await currentClient.SendTelegramAsync(response);
                    this.logger.Warn(exception, "Couldn't handle JobDoneCommand, responding with StorageError");
                }
                catch (Exception exceptionToIgnore)
                {
                    this.logger.Warn(exceptionToIgnore, "Couldn't send negative JobDoneResponse");
                }
            }
        }

        /// <summary>
        /// Follows the same reply pattern as HandleJobDoneCommand, but the response carries only a
        /// status and the sync id is left unchanged.
        /// </summary>
        private async void HandleValidationDateCommand(ValidationDateCommand command)
        {
            var currentClient = this.client;

            if (currentClient == null)
            {
                return;
            }

            var response = new ValidationDateResponse();

            try
            {
                this.ValidationUpdated?.Invoke(this, new DataEventArgs<ValidationDateCommand>(command));
                response.StatusCode = StatusCode.Ok;
                await currentClient.SendTelegramAsync(response);
            }
            catch (Exception exception)
            {
                response.StatusCode = StatusCode.StorageError;

                try
                {
                    await currentClient.SendTelegramAsync(response);
                    this.logger.Warn(
                        exception,
                        "Couldn't handle ValidationDateCommand, responding with StorageError");
                }
                catch (Exception exceptionToIgnore)
                {
                    this.logger.Warn(exceptionToIgnore, "Couldn't send negative ValidationDateResponse");
                }
            }
        }

        /// <summary>
        /// Follows the same reply pattern. EventsReceived subscribers run synchronously before the
        /// reply is sent, so a slow subscriber delays the acknowledgement.
        /// </summary>
        private async void HandleEventsCommand(EventsCommand command)
        {
            var currentClient = this.client;

            if (currentClient == null)
            {
                return;
            }

            var response = new EventsResponse();

            try
            {
                this.EventsReceived?.Invoke(this, new DataEventArgs<EventsCommand>(command));
                response.StatusCode = StatusCode.Ok;
                await currentClient.SendTelegramAsync(response);
            }
            catch (Exception exception)
            {
                response.StatusCode = StatusCode.StorageError;

                try
                {
                    await currentClient.SendTelegramAsync(response);
                    this.logger.Warn(exception, "Couldn't handle EventsCommand, responding with StorageError");
                }
                catch (Exception exceptionToIgnore)
                {
                    this.logger.Warn(exceptionToIgnore, "Couldn't send negative EventsResponse");
                }
            }
        }

        /// <summary>
        /// The handle given to callers. It counts once against the owner's client and sends
        /// commands through whichever client the owner currently holds.
        /// </summary>
        private class Connection : IElmDeviceConnection
        {
            private readonly ElmConnectionHandler owner;
            /// <summary>
            /// Serializes the writing commands of this Connection only; other Connections on the
            /// same client are not blocked by it.
            /// </summary>
            private readonly AsyncLock writeLock = new AsyncLock();
            private Boolean isDisposed;

            public Connection(ElmConnectionHandler owner)
            {
                this.owner = owner;
            }

            /// <summary>
            /// The client this Connection was counted against. CreateConnectionAsync sets it, and
            /// it is passed back to the owner on dispose.
            /// </summary>
            public SeamsClient CountedClient { get; set; }

            /// <summary>
            /// Releases the count if a caller forgets to dispose. It runs on the finalizer thread
            /// and takes the owner's lock.
            /// </summary>
            ~Connection()
            {
                this.Dispose(false);
            }

            public void Dispose()
            {
                this.Dispose(true);
            }

            public IPAddress Address => this.owner.Address;

            public void Disconnect()
            {
                this.Dispose();
            }

            /// <summary>
            /// Explicit casts narrow the facility code to 16 bits and the system code to 8 bits. A
            /// successful status sets the sync id only when none is known, so it never overwrites
            /// one learned from a job, delete, reset or kill reply.
            /// </summary>
            public async Task<StatusResponse> SendStatusCommandAsync(Int32 facilityCode, Int32 systemCode = 0)
            {
                var response = await this.SendCommandAsync<StatusResponse>(
                                   new StatusCommand
                                   {
                                       FacilityCode = (UInt16)facilityCode,
                                       SystemCode = (Byte)systemCode,
                                       Timestamp = DateTime.Now
                                   });

                if (!this.owner.CurrentSyncIdOnElm.HasValue && response.StatusCode == StatusCode.Ok)
                {
                    this.owner.CurrentSyncIdOnElm = response.ElmSyncId;
                }

                return response;
            }

            public Task SendAnnounceAsync()
            {
                return this.SendCommandAsync<AnnounceResponse>(new AnnounceCommand());
            }

            public async Task<JobTransferResponse> SendJobAsync(JobTransferCommand command)
            {
                // Job transfers get 30 seconds instead of the default 5.
                var response = await this.SendWritingCommandAsync<JobTransferResponse>(
                                   command,
                                   timeout: TimeSpan.FromSeconds(30));

                // An Ok reply carries the device's new sync id.
                if (response.StatusCode == StatusCode.Ok)
                {
                    this.owner.CurrentSyncIdOnElm = response.ElmSyncId;
                }

                return response;
            }

            public async Task<DeleteJobResponse> SendJobDeleteAsync(JobIdentifier identifier)
            {
                var command = new DeleteJobCommand
                              {
                                  JobIdentifier =
                              {
                                  MediumCode = identifier.MediumCode,
                                  JobNumber = identifier.JobNumber
                              }
                              };
                var response = await this.SendWritingCommandAsync<DeleteJobResponse>(command);

                if (response.StatusCode == StatusCode.Ok)
                {
                    this.owner.CurrentSyncIdOnElm = response.ElmSyncId;
                }

                return response;
            }

            /// <summary>
            /// Neutralize leaves the sync id unchanged, even on success.
            /// </summary>
            public Task<NeutralizeResponse> SendNeutralizeAsync()
            {
                return this.SendWritingCommandAsync<NeutralizeResponse>(new NeutralizeCommand());
            }

            public async Task<ResetResponse> SendResetAsync()
            {
                var response = await this.SendWritingCommandAsync<ResetResponse>(new ResetCommand());

                if (response.StatusCode == StatusCode.Ok)
                {
                    this.owner.CurrentSyncIdOnElm = response.ElmSyncId;
                }

                return response;
            }

            public async Task<KillMediaResponse> SendKillMediaListAsync(IEnumerable<Int32> mediumCodes)
            {
                var command = new KillMediaCommand();
                // Each medium code is cast to UInt32 before it is added to the command.
                command.AddMediumCodes(mediumCodes.Select(mc => (UInt32)mc));
                var response = await this.SendWritingCommandAsync<KillMediaResponse>(command);

                if (response.StatusCode == StatusCode.Ok)
                {
                    this.owner.CurrentSyncIdOnElm = response.ElmSyncId;
                }

                return response;
            }

            /// <summary>
            /// Holds writeLock across the whole send and wait. A second writing command from this
            /// Connection starts only after the first has a response or has failed.
            /// </summary>
            private async Task<T> SendWritingCommandAsync<T>(CommandBase command, TimeSpan timeout = default(TimeSpan))
                where T : ResponseBase, new()
            {
                using (await this.writeLock.LockAsync())
                {
                    return await this.SendCommandAsync<T>(command, timeout);
                }
            }

            private async Task<T> SendCommandAsync<T>(CommandBase command, TimeSpan timeout = default(TimeSpan))
                where T : ResponseBase, new()
            {
                // A zero timeout, including the default argument, means 5 seconds.
                if (timeout == default(TimeSpan))
                {
                    timeout = TimeSpan.FromSeconds(5);
                }

                this.owner.logger.Debug(
                    "Sending {0} with {1} sec timeout",
                    command,
                    timeout.TotalSeconds);

                try
                {
                    // Uses the owner's current client, not CountedClient, so after a reconnect an
                    // older Connection sends over the new link.
                    var response =
                        await this.owner.client.SendCommandAndAwaitResponseAsync<T>(command).WithTimeoutAsync(timeout);
                    return response;
                }
                catch
                {
                    // Any failure, including a timeout, makes the device's sync id unknown, so the
                    // next successful status command reads it again.
                    this.owner.CurrentSyncIdOnElm = null;
                    throw;
                }
            }

            /// <summary>
            /// The lock makes the release happen once, even if Dispose and the finalizer race.
            /// </summary>
            private void Dispose(Boolean disposing)
            {
                lock (this)
                {
                    if (this.isDisposed)
                    {
                        return;
                    }

                    this.isDisposed = true;
                }

                this.owner.OnConnectionDisposed(this.CountedClient);
            }
        }
    }
}
