/*
 * Drives one VNT device over its SeaNet connections. Authorize logs in, corrects the device clock,
 * reads network settings, hands over the server endpoint and opens the data connection. The sync
 * overrides then push device-level and medium-level job transfers as command sequences, match
 * finished medium jobs against the device's list of pending job numbers, and receive events on the
 * data socket. Events arrive through HandleSpecialOperation and fill receivedJobNumbers, which
 * UpdateFinishedJobStatus reads and SynchronizeTransactions clears before each event transfer.
 * Disconnect stops the receive loop through keepReceivingVntData and receivingVntDataFinished.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Autofac;
using GalaSoft.MvvmLight.Messaging;
using GalleTec.Utility.Core.Collections;
using ObroRio.EasyAccess.Common.Core.Extensions;
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Common.Services.SeaNet;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Common.Services.Transactions;
using ObroRio.EasyAccess.Communication.Job.CommandResponses;
using ObroRio.EasyAccess.Communication.Job.CommandResponses.Vnt;
using ObroRio.EasyAccess.Communication.Job.VntCommands;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.Helpers;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.Logging;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.SeaNet.Messaging;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.SeaNet.Pooling;
using ObroRio.EasyAccess.Data.Formatters;
using ObroRio.EasyAccess.Data.Model.Jobs;
using ObroRio.EasyAccess.Data.Model.Jobs.Helpers;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.Model.GarbeRia;
using ObroRio.EasyAccess.Data.ReadStore.Jobs;
using ObroRio.EasyAccess.Data.WriteStore;
using ObroRio.EasyAccess.Data.WriteStore.Jobs;
using ObroRio.EasyAccess.Presentation.Common.Helpers;
using Utility.Logging;

namespace ObroRio.EasyAccess.Communication.ProgrammingDevice.SeaNet
{
    public class VntDeviceManager : SeaNetDeviceManager<VntDevice>, IVntDeviceManager
    {
        /// <summary>
        /// Used as two thresholds: a medium's transfers need more than 100 changes in total to be
        /// sent as a full mutation, and an event's Source must be above 100 for the event to be
        /// imported.
        /// </summary>
        private const int EntityChangesLimit = 100;
        /// <summary>
        /// Starts signaled, so Disconnect does not wait when no receive loop has run.
        /// NonInteractiveReceiveMode resets it on entry and sets it again in its finally block.
        /// </summary>
        private readonly ManualResetEvent receivingVntDataFinished = new ManualResetEvent(true);
        /// <summary>
        /// Maps a medium code to the job number that the latest 2087 event reported for it. A later
        /// event for the same medium overwrites the earlier entry.
        /// </summary>
        private readonly Dictionary<int, int> receivedJobNumbers = new Dictionary<int, int>();

        private readonly ISeaNetDeviceManagerPool devicePool;
        private readonly ICurrentUserManager userManager;
        private readonly IVntDeviceManagerQuery dataQuery;
        private readonly ICommandBus commandBus;
        /// <summary>
        /// Polled by the receive loop on every pass. Disconnect sets it to false to stop the loop
        /// before the idle limit is reached.
        /// </summary>
        private bool keepReceivingVntData;

        public VntDeviceManager(
            IVntDeviceManagerPool devicePool,
            ISeaNetMessenger seaNetMessenger,
            VntDevice device,
            IJobTransactionScope scopeResolver,
            IVntSynchronizationManager vntSynchronizationManager,
            ISynchronizationLogger syncLogger,
            ICurrentUserManager currentUserManager,
            IVntDeviceManagerQuery dataQuery,
            ICommandBus commandBus,
            ILogger logger)
            : base(seaNetMessenger, device.Id, device.IpAddress, scopeResolver, vntSynchronizationManager, syncLogger, logger)
        {
            this.devicePool = devicePool;
            // The passed entity supplies the device details here, and Reload applies them again
            // later.
            SetDeviceInfo(device);
            userManager = currentUserManager;
            this.dataQuery = dataQuery;
            this.commandBus = commandBus;
        }

        /// <summary>
        /// Gates both the TransferEvents request and the import of received events. Disconnect
        /// resets it to false, so it has to be set again before the next session collects events.
        /// </summary>
        public bool AllowEventsCollecting
        {
            get;
            set;
        }

        /// <summary>
        /// Used as the prefix of this manager's log lines.
        /// </summary>
        public override string Name => "Vnt " + Device.Code;

        public override void Reload()
        {
            // Opens a fresh Vnt scope, reads the device again by Id with its details and disposes
            // the scope once the info is applied.
            using (IJobTransactionScope scope = ScopeResolver.BeginLifetime(TransactionScopeKind.Vnt))
            {
                VntDevice device = scope.VntManager.GetVntWithDetails(Id);
                SetDeviceInfo(device);
            }
        }

        protected override void EvaluateResponseErrorCode(VntCommandResponse response)
        {
            // Only logs the response, including the numeric and named error code on failure. It
            // neither throws nor changes any state.
            if (response.ErrorCode == VntErrorCode.Ok)
            {
                SyncLogger.Debug($"{Name}: Response message from device: {response.DataString}.");
            }
            else
            {
                SyncLogger.Debug($"{Name}: Error response [{(int)response.ErrorCode} {response.ErrorCode}] message from device: {response.DataString}.");
            }
        }

        protected override bool Authorize()
        {
            try
            {
                // Cleared first so that a failed authorization does not leave values from an
                // earlier session behind.
                SoftwareVersion  = null;
                DefaultGateway = null;
                SubnetMask = null;
                ConnectAuth();

                VntCommandResponse resBase;
                // If login does not return Ok, control skips every later step and reaches the
                // final return false.
                if (SendCommand(new LoginVnt(), out resBase) == VntErrorCode.Ok)
                {
                    try
                    {
                        if (SendCommand(new GetVntTime(), out resBase) == VntErrorCode.Ok)
                        {
                            // The difference is device time minus local time. For example, a
                            // device at 10:02:30 against a local 10:00:00 gives +2.5 minutes,
                            // which is outside ±1 minute, so SetVntTime is sent. Its result is not
                            // checked.
                            var differnece = (resBase as GetVntTimeResponse).VntTime - DateTime.Now;
                            if (TimeSpan.FromMinutes(-1) > differnece || differnece > TimeSpan.FromMinutes(1))
                            {
                                SendCommand(new SetVntTime(), out resBase);
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                    catch (Exception ex)
                    {
                        SyncLogger.Debug($"{Name}: GetVntTime failed. {ex}");
                        return false;
                    }

                    try
                    {
                        if (SendCommand(new RequestVntNetworkParameters(), out resBase) == VntErrorCode.Ok)
                        {
                            // If the response is not a NetworkParametersResponse, the cast throws,
                            // and the catch below returns false.
                            var res = (NetworkParametersResponse)resBase;
                            DefaultGateway  = res.Gateway.ToString();
                            SubnetMask = res.SubnetMask.ToString();
                        }
                        else
                        {
                            return false;
                        }
                    }
                    catch (Exception ex)
                    {
                        SyncLogger.Debug($"{Name}: RequestVntNetworkParameters failed. {ex}");
                        return false;
                    }

                    try
                    {
                        // The data connection is opened only after the device accepts the server
                        // parameters. A non-Ok answer falls through to return false.
                        var setServerParameters = new SetVntServerParameters(LocalEndPoint, DataPort);
                        if (SendCommand(setServerParameters, out resBase) == VntErrorCode.Ok)
                        {
                            ConnectData();
                            // Authorization still succeeds when the version request fails. In that
                            // case SoftwareVersion stays null.
                            if (SendCommand(new RequestVntSoftwareVersion(), out resBase) == VntErrorCode.Ok)
                            {
                                SoftwareVersion  = ((SoftwareVersionResponse) resBase).GetVersionString();
                            }

                            return true;
                        }
                    }
                    catch (Exception ex)
                    {
                        SyncLogger.Debug($"{Name}: SetVntServerParameters failed. {ex}");
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                SyncLogger.Debug($"{Name}: Authorization/LoginVnt failed. {ex}");
                return false;
            }

            return false;
        }

        /// <summary>
        /// Polls the data socket every 10 ms and parses each complete packet. The loop ends when
        /// keepReceivingVntData is cleared or after 1500 empty polls in a row (about 15 seconds of
        /// silence), because every parsed packet resets the count. Exceptions are logged and not
        /// rethrown. The finally block always signals receivingVntDataFinished.
        /// </summary>
        private void NonInteractiveReceiveMode(Socket socket, ReceiveBuffer rcvBuffer)
        {
            receivingVntDataFinished.Reset();
            keepReceivingVntData = true;
            int noDataAttempts = 0;
            try
            {
                const int ReceiveReadTimeout = 10; // ms

                string responseData;
                do
                {
                    // Checks Available first, so the loop reads only when bytes are waiting and
                    // otherwise sleeps and counts an empty poll.
                    if (socket.Available >= 1)
                    {
                        rcvBuffer.ReceiveData(socket);

                        // Takes every complete packet that this read produced. ShiftBuffer runs
                        // once, after no further packet is found.
                        while ((responseData = rcvBuffer.FindDataPacket()) != null)
                        {
                            noDataAttempts = 0;
                            var response = VntCommandResponse.Parse(responseData);
                            string operationName = response.OperationName;
                            // CLC packets are only logged. They get neither a reply nor special
                            // handling.
                            if (operationName == "CLC")
                            {
                                SyncLogger.Debug($"{Name}: CLC received from device.");
                                continue;
                            }

                            // A non-null result marks a special operation. DummyCommand means no
                            // reply is sent, while any other command is written straight back to
                            // the socket.
                            VntCommand command = HandleSpecialOperation(response);
                            if (command != null)
                            {
                                noDataAttempts = 0;
                                SyncLogger.Debug($"{Name}: Received special message from device: {response.DataString}.");
                                if (command != VntCommand.DummyCommand)
                                {
                                    socket.Send(command.BinaryData);
                                    SyncLogger.Debug($"{Name}: Sending message to device: {command.Data}.");
                                }

                                continue;
                            }

                            SyncLogger.Debug($"{Name}: Received message from device: {response.DataString}.");
                        }

                        rcvBuffer.ShiftBuffer();
                    }
                    else
                    {
                        noDataAttempts++;
                        Thread.Sleep(ReceiveReadTimeout);
                    }
                }
                while (keepReceivingVntData && noDataAttempts < 1500);
            }
            catch (Exception ex)
            {
                SyncLogger.Debug("ERROR during events synchronization. {0}", ex);
            }
            finally
            {
                SyncLogger.Debug($"{Name}: Receiving of events finished.");
                receivingVntDataFinished.Set();
            }
        }

        /// <summary>
        /// Returns null for ordinary responses. While event collecting is off, an event is answered
        /// with DummyCommand. While it is on, every event gets a RequestVntEventMessage carrying
        /// its sequence number, whether or not it was imported. An encryption key response is
        /// answered with a new EncryptionKeyVnt.
        /// </summary>
        protected override VntCommand HandleSpecialOperation(VntCommandResponse commandResponse)
        {
            if (commandResponse is EventMessageResponse)
            {
                if (AllowEventsCollecting)
                {
                    var eventResponse = commandResponse as EventMessageResponse;
                    // Imports event types 2100 through 2121, except 2116, whose Source is above
                    // 100. For example, type 2105 with Source 150 is imported, while type 2116, or
                    // Source 100, is not.
                    if (eventResponse.EventType >= 2100 && eventResponse.EventType <= 2121 && eventResponse.EventType != 2116
                        && eventResponse.Source > EntityChangesLimit)
                    {
                        // Each imported event gets its own Transactions scope, which is opened and
                        // disposed around the single import.
                        using (IJobTransactionScope scope = ScopeResolver.BeginLifetime(TransactionScopeKind.Transactions))
                        {
                            scope.TransactionManager.ImportSeaNetEvent(eventResponse);
                        }
                    }
                    else if (eventResponse.EventType == 2087)
                    {
                        // For event type 2087 the MediumCode becomes the key and the SpecialCode
                        // the job number. UpdateFinishedJobStatus compares these entries with the
                        // newest finished transfer.
                        int mediumCode = eventResponse.MediumCode;
                        int jobNumber = eventResponse.SpecialCode;
                        receivedJobNumbers[mediumCode] = jobNumber;
                    }

                    return new RequestVntEventMessage(eventResponse.SequenceNumber, true);
                }
                else
                {
                    return VntCommand.DummyCommand;
                }
            }

            if (commandResponse is EncryptionKeyVntResponse)
            {
                return new EncryptionKeyVnt();
            }

            return null;
        }

        /// <summary>
        /// Handles only the first pending device-level transfer per call. It returns true when
        /// there is nothing to send or when the formatter is not an ISeaNetFormatter. The copy is
        /// marked Finished only after every command returned Ok.
        /// </summary>
        protected override bool SynchronizeDeviceJobs()
        {
            using (IJobTransactionScope scope = ScopeResolver.BeginLifetime(TransactionScopeKind.Vnt))
            {
                IEnumerable<JobTransfer> transfersForVnt = scope.JobManager.GetJobTransfersForVnt(Id);
                if (transfersForVnt.Any())
                {
                    var transfer = transfersForVnt.First();
                    var changes = transfer.Changes;
                    var formatter = scope.FormattersManager.GetFormatter() as ISeaNetFormatter;
                    if (formatter != null)
                    {
                        var commands = formatter.GenerateSeaNetVntCommands(Device, scope.MediaManager, changes);

                        VntCommandResponse resBase;
                        foreach (VntCommand command in commands)
                        {
                            // The first non-Ok answer stops the sequence. The remaining commands
                            // are not sent, nothing is saved and the transfer stays pending for
                            // the next call.
                            if (SendCommand(command, out resBase) != VntErrorCode.Ok)
                            {
                                return false;
                            }
                        }

                        // The device-specific copy is what gets marked Finished and saved in this
                        // scope.
                        var newTransfer = scope.JobManager.CreateNewJobTransfer(transfer, Device);
                        scope.JobManager.UpdateJobTransferStatus(newTransfer, JobTransferStatus.Finished);
                        scope.UnitOfWork.SaveChanges();
                        return true;
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// Finished statuses are processed before new jobs are sent. Distinct merges medium ids
        /// that both steps report, for example [5, 7] and [7, 9] give 5, 7, 9.
        /// </summary>
        protected override IEnumerable<int> SynchronizeChildEntityJobs()
        {
            IEnumerable<int> result1 = UpdateFinishedJobStatus();
            IEnumerable<int> result2 = TransferNewJobs();

            return result1.Concat(result2).Distinct();
        }

        /// <summary>
        /// For each medium that has transfers assigned to this device in the current locking plan,
        /// asks the device which job numbers are still pending and treats the other transfers as
        /// done. It then sends one UpdateJobTransferStatusRequest to mark older transfers Finished
        /// and to delete the job on other devices. Returns the ids of the media it handled; a
        /// failed device call ends the method with the ids gathered so far.
        /// </summary>
        private IEnumerable<int> UpdateFinishedJobStatus()
        {
            var result = new List<int>();
            var unfinishedJobTransfers = dataQuery
                    .GetAllMediaJobTransfersForLockingplan(userManager.GetCurrentLockingplanId()).ToList();

            var unfinishedMediaIds = unfinishedJobTransfers
                .Where(jt => jt.VntDeviceId == Id)
                .GroupBy(jt => jt.MediumId)
                .Select(kvp => kvp.Key.Value).ToList();
            SyncLogger.Debug("Processing of finished jobs started. Media with transfers: {0}", unfinishedMediaIds.Count);
            foreach (int mediumId in unfinishedMediaIds)
            {
                using (IJobTransactionScope scope = ScopeResolver.BeginLifetime(TransactionScopeKind.Vnt))
                {
                    var mediumCode = dataQuery.GetMediumCode(mediumId);
                    // Media without a code are skipped.
                    if (mediumCode == null) continue;

                    VntCommandResponse resBase;
                    // A failed pending-mutation query ends the whole pass, not just this medium.
                    if (SendCommand(new GetPendingMutations(mediumCode.Value), out resBase) != VntErrorCode.Ok)
                    {
                        return result;
                    }

                    var pendingMutations = (GetPendingMutationsResponse) resBase;
                    var pendingJobNumbers = pendingMutations.JobNumberList.OrderBy(num => num);

                    var mediumJobTransfers = unfinishedJobTransfers
                        .Where(jt => jt.MediumId == mediumId)
                        .ToList();
                    // Keeps this device's transfers whose job number the device no longer reports
                    // as pending. For example, pending [4, 6] with transfers for jobs 3, 4 and 5
                    // keeps jobs 3 and 5.
                    var mediumJobTransfersForThisDevice = mediumJobTransfers
                        .Where(jt => jt.VntDeviceId == Id
                                && !pendingJobNumbers.Contains(jt.JobNumber))
                        .ToList();
                    if (!mediumJobTransfersForThisDevice.Any())
                        continue;

                    var mediumEntity = scope.MediaManager.GetElectronicMedium(mediumId);
                    result.Add(mediumEntity.Id);

                    // The transfer with the highest Id counts as the newest and sets the job
                    // number used below.
                    var newestTransfer = mediumJobTransfersForThisDevice.OrderByDescending(jt => jt.Id).First();
                    var jobModifications = new JobTriggeringHandler();

                    // A single IgnoreJobNumber transfer adds a job-number reset-disable
                    // modification for the medium and skips the job-number comparison further
                    // down.
                    bool ignoreJobNumber = mediumJobTransfersForThisDevice.Any(jt => jt.IgnoreJobNumber);
                    if (ignoreJobNumber)
                    {
                        jobModifications.AddJobNumberResetDisableModification(mediumId);
                    }
                    // Taken from all of the medium's unfinished transfers, on any device. These
                    // are the transfers that the request marks Finished.
                    var jobTransesToDelete = mediumJobTransfers.GetOlderJobs(newestTransfer).CastToList();

                    // Adds a delete modification with the newest job number for each other pooled
                    // device that holds one of these older transfers.
                    foreach (var vntId in devicePool.GetDeviceManagerIds().Where(id => id != Id))
                    {
                        if (jobTransesToDelete.Any(jt => jt.VntDeviceId == vntId))
                        {
                            jobModifications.AddJobDeleteModification(mediumEntity.MediumCode, newestTransfer.JobNumber, vntId);
                        }
                    }

                    // Built before the request is sent, so that the entities loaded in this scope
                    // can be copied by Id afterwards.
                    var jobTransfersForMedium = scope.JobManager.GetJobTransfersForMedium(mediumId)
                        .ToDictionary(t => t.Id);
                    var cmd = new UpdateJobTransferStatusRequest(
                        userManager.GetCurrentLockingplanId(), 
                        userManager.GetCurrentUserLogin(),
                        jobTransesToDelete,
                        JobTransferStatus.Finished,
                        jobModifications.JobModifications);
                    // Blocks on the result, so each medium's request finishes before the next
                    // medium is handled.
                    Task<IResponse> task = commandBus.Send(cmd);
                    IResponse response = task.Result;

                    // Applies only when an event reported a job number for this medium code. For
                    // example, a newest finished job of 12 against a reported 14 creates a new
                    // copy for this device of each selected transfer and saves them.
                    if (!ignoreJobNumber && receivedJobNumbers.TryGetValue(mediumCode.Value, out var jobResult) &&
                        newestTransfer.JobNumber != jobResult)
                    {
                        SyncLogger.Info($"VNT reported job {newestTransfer.JobNumber} as done, but actually the medium had a \"higher\" job number: {jobResult}");
                        foreach (var transfer in mediumJobTransfersForThisDevice)
                        {
                            if (jobTransfersForMedium.TryGetValue(transfer.Id, out var origin))
                            {
                                scope.JobManager.CreateNewJobTransfer(origin, Device);
                            }
                        }
                        scope.UnitOfWork.SaveChanges();
                    }
                }

                SyncLogger.Debug("Processing of finished jobs ended.");
            }

            return result;
        }

        /// <summary>
        /// Sends the unfinished medium transfers of the current locking plan to this device, one
        /// medium per scope. Transfers whose medium and job number match one already Transferred
        /// here are excluded. Each medium is sent either as a full mutation or as a series of
        /// smaller jobs and then saved. A missing formatter or a failed send ends the pass; the
        /// result lists the media that were sent, even when their save gave up after retries.
        /// </summary>
        private IEnumerable<int> TransferNewJobs()
        {
            var mediaWithTransfers = new List<int>();

            JobTransfer[] transferredToThisTerminalDevice;
            List<int> mediumIds;
            using (IJobTransactionScope scope = ScopeResolver.BeginLifetime(TransactionScopeKind.Vnt))
            {
                var unfinishedTransfers =
                    scope.JobManager.GetUnfinishedMediumJobTransfersInCurrentLockingPlan().CastToList();
                // The snapshot is taken in this first scope and reused in the later scopes.
                // Matching is by MediumId and JobNumber.
                transferredToThisTerminalDevice = unfinishedTransfers.Where(jt => jt.JobTransferStatusId == JobTransferStatus.Transferred && jt.VntDeviceId == Id).ToArray();

                // For example, if medium 5 job 3 is already Transferred here and medium 5 has
                // unfinished jobs 3 and 4, medium 5 is still listed because of job 4.
                mediumIds = unfinishedTransfers.Where(jt => !transferredToThisTerminalDevice.Any(alreadyTransferred => alreadyTransferred.MediumId == jt.MediumId && alreadyTransferred.JobNumber == jt.JobNumber)).GroupBy(jt => jt.MediumId).Select(kvp => kvp.Key.Value).ToList();

                SyncLogger.Debug("Processing of new job transfers. # of Media: {0}", mediumIds.Count);
            }

            foreach (int mediumId in mediumIds)
            {
                using (IJobTransactionScope scope = ScopeResolver.BeginLifetime(TransactionScopeKind.Vnt))
                {
                    var formatter = scope.FormattersManager.GetFormatter() as ISeaNetFormatter;
                    if (formatter == null)
                    {
                        return mediaWithTransfers;
                    }

                    // Each medium's transfers are queried again in the medium's own scope, with
                    // the same exclusion, and duplicates are dropped by content.
                    var transfers = scope.JobManager.GetUnfinishedMediumJobTransfersInCurrentLockingPlan(mediumId)
                        .Where(jt => !transferredToThisTerminalDevice.Any(alreadyTransferred => alreadyTransferred.MediumId == jt.MediumId && alreadyTransferred.JobNumber == jt.JobNumber)).DistinctByContent().ToList();
                    bool calculatedFullMutation = CalculatePossibleFullMutation(transfers);
                    var orderedJobs = transfers.OrderByJobNumber().ToList();

                    VntErrorCode result;
                    if (calculatedFullMutation)
                    {
                        result = ForceFullMutation(orderedJobs, scope, formatter);
                    }
                    else
                    {
                        result = DoMutations(orderedJobs, transferredToThisTerminalDevice, scope, formatter);
                    }

                    // A failure returns before this medium's scope is saved. Media handled earlier
                    // were already saved in their own scopes.
                    if (result != VntErrorCode.Ok)
                    {
                        return mediaWithTransfers;
                    }

                    // Tries the save up to 10 times. On a concurrency conflict, each
                    // StandardUseElectronicMedium entry takes the database values but keeps this
                    // client's MutationNumber, and the database values become the original values
                    // so the next save can pass the check. Other entry types are only logged and
                    // retried unchanged.
                    bool retry;
                    int retries = 0;
                    do
                    {
                        retry = false;
                        try
                        {
                            scope.UnitOfWork.SaveChanges();
                        }
                        catch (DbUpdateConcurrencyException e)
                        {
                            retry = true;
                            retries++;
                            foreach (var entry in e.Entries)
                            {
                                if (entry.CurrentValues.ToObject() is StandardUseElectronicMedium)
                                {
                                    var client = (StandardUseElectronicMedium)entry.CurrentValues.ToObject();
                                    var databaseValues = entry.GetDatabaseValues();
                                    var updatedValuesClone = (StandardUseElectronicMedium)databaseValues.Clone().ToObject();

                                    // For example, with database MutationNumber 7 and client value
                                    // 9, the retry writes the database's other values with
                                    // MutationNumber 9.
                                    updatedValuesClone.MutationNumber = client.MutationNumber;

                                    entry.OriginalValues.SetValues(databaseValues);
                                    entry.CurrentValues.SetValues(updatedValuesClone);
                                }
                                else
                                {
                                    SyncLogger.Debug($"JobTransfer save failed - retry: {retries}");
                                }
                            }
                        }
                    } while (retry && (retries < 10));
                    // After ten failed attempts the save is only logged, and the medium is still
                    // added to the result.
                    if (retry)
                    {
                        SyncLogger.Debug($"Save failed after {retries} retries.");
                    }

                    mediaWithTransfers.Add(mediumId);
                }
            }
            SyncLogger.Debug("Processing of new job transfers finished");

            return mediaWithTransfers;
        }

        /// <summary>
        /// Splits each ordered transfer into device-specific jobs: an optional empty
        /// IgnoreJobNumber job, then time-zone batches, then one job for each other change. Every
        /// job's commands are sent, and the job is marked Transferred with the local time. The
        /// first non-Ok code is returned at once; jobs already marked keep that status in the
        /// scope.
        /// </summary>
        private VntErrorCode DoMutations(List<JobTransfer> orderedJobs, JobTransfer[] transferredToThisTerminalDevice, IJobTransactionScope scope,
            ISeaNetFormatter formatter)
        {
            foreach (var referenceTransfer in orderedJobs)
            {
                List<JobTransfer> jobTransfers = new List<JobTransfer>();
                // The empty job is created only when this device holds no already-transferred
                // IgnoreJobNumber transfer for the medium.
                if (referenceTransfer.IgnoreJobNumber
                    && !transferredToThisTerminalDevice.Any(jt => jt.MediumId == referenceTransfer.MediumId && jt.IgnoreJobNumber))
                {
                    JobTransfer ignoringNewJob = scope.JobManager.CreateNewJobTransfer(referenceTransfer, Device);
                    ignoringNewJob.Changes.Clear();

                    jobTransfers.Add(ignoringNewJob);
                }

                // Time zone changes of the medium's time profile, which the formatter answers by
                // rewriting the whole profile, are sent in batches of at most 32. For example, 70
                // changes give three jobs of 32, 32 and 6.
                foreach (IList<EntityChange> batch in referenceTransfer.Changes.Where(x => x.ChangeTypeId == (int)ChangeType.MediumTimeProfile_TimeZones).GenerateBatches(32))
                {
                    // The copy's changes are reduced to those whose Id appears in the batch, so
                    // each job carries only its own batch.
                    var newJob = scope.JobManager.CreateNewJobTransfer(referenceTransfer, Device, true);

                    var loadList = new List<EntityChange>();
                    foreach (EntityChange referenceChange in batch)
                    {
                        loadList.AddRange(
                            newJob.Changes.Where(ch => ch.Id == referenceChange.Id).ToList());
                    }

                    newJob.Changes = loadList;

                    jobTransfers.Add(newJob);
                }

                // Every other change gets a job of its own; for example, three such changes give
                // three jobs.
                foreach (var change in referenceTransfer.Changes.Where(x => x.ChangeTypeId != (int)ChangeType.MediumTimeProfile_TimeZones))
                {
                    var newJob = scope.JobManager.CreateNewJobTransfer(referenceTransfer, Device, true);
                    newJob.Changes.Clear();
                    newJob.Changes.Add(change);

                    jobTransfers.Add(newJob);
                }

                foreach (var transfer in jobTransfers)
                {
                    VntCommandResponse resBase;
                    foreach (var command in formatter.GenerateSeaNetMediumCommands(transfer, IpAddress))
                    {
                        VntErrorCode result = SendCommand(command, out resBase);
                        if (result != VntErrorCode.Ok)
                        {
                            return result;
                        }
                    }

                    scope.JobManager.UpdateJobTransferStatus(transfer, JobTransferStatus.Transferred);
                    transfer.TransferTime = DateTime.Now;
                }
            }

            return VntErrorCode.Ok;
        }

        /// <summary>
        /// Creates one job per transfer that carries all of its changes. The commands are generated
        /// with the third argument set to true, and SendCommands marks the job Transferred only
        /// when every command succeeds.
        /// </summary>
        private VntErrorCode ForceFullMutation(List<JobTransfer> orderedJobs, IJobTransactionScope scope,
            ISeaNetFormatter formatter)
        {
            foreach (var transfer in orderedJobs)
            {
                var newJob = scope.JobManager.CreateNewJobTransfer(transfer, Device, true);
                newJob.Changes = transfer.Changes;
                JobTransfer fullMutation = newJob;

                var commands = formatter.GenerateSeaNetMediumCommands(fullMutation, IpAddress, true);
                VntErrorCode result = SendCommands(newJob, scope, commands);
                if (result != VntErrorCode.Ok)
                {
                    return result;
                }

            }

            return VntErrorCode.Ok;
        }

        /// <summary>
        /// The status changes only after all commands return Ok. The first failure stops sending
        /// and returns its code.
        /// </summary>
        private VntErrorCode SendCommands(JobTransfer transfer, IJobTransactionScope scope, IEnumerable<VntCommand> commands)
        {
            VntCommandResponse resBase;
            foreach (var command in commands)
            {
                VntErrorCode result = SendCommand(command, out resBase);
                if (result != VntErrorCode.Ok)
                {
                    return result;
                }
            }

            scope.JobManager.UpdateJobTransferStatus(transfer, JobTransferStatus.Transferred);
            transfer.TransferTime = DateTime.Now;
            return VntErrorCode.Ok;
        }

        /// <summary>
        /// Adds up the changes of all transfers. For example, 60 plus 41 gives 101, which is above
        /// the limit of 100 and returns true; exactly 100 returns false.
        /// </summary>
        private bool CalculatePossibleFullMutation(IEnumerable<JobTransfer> allConfigurationChangesOfMedium)
        {
            int entityChangeCount = 0;
            foreach (var changes in allConfigurationChangesOfMedium)
            {
                entityChangeCount += changes.Changes.Count;
            }

            return entityChangeCount > EntityChangesLimit;
        }

        /// <summary>
        /// Clearing the map first means that only events from this session feed the job-number
        /// check. The receive loop runs on this thread, so the method returns after the loop ends.
        /// It returns true even when no events were transferred.
        /// </summary>
        protected override bool SynchronizeTransactions()
        {
            receivedJobNumbers.Clear();
            VntCommandResponse resBase;
            if (AllowEventsCollecting && SendCommand(new TransferEvents(IpAddress), out resBase) == VntErrorCode.Ok)
            {
                NonInteractiveReceiveMode(DataSocket, ReceiveBuffer);
            }

            return true;
        }

        /// <summary>
        /// Closes the data connection and waits up to 60 seconds for a running receive loop to
        /// finish on its own. It then clears the loop flag and waits one more second before
        /// disabling event collection and closing the authorization connection.
        /// </summary>
        protected override void Disconnect()
        {
            DisconnectData();
            receivingVntDataFinished.WaitOne(60 * 1000);

            keepReceivingVntData = false;
            receivingVntDataFinished.WaitOne(1000);
            AllowEventsCollecting = false;

            DisconnectAuth();
        }
    }
}
