/*
 * Manages one UIU device through the SeaNet messenger: it logs in, reads network and
 * identification data, answers on-demand reads, and runs the three synchronization steps of the
 * base device manager. Each UIU command is wrapped in a UiuContainerCommand and sent through the
 * base VNT SendCommand, and the reply is parsed with ParseUiuResponse into a CommandResult
 * subtype. Authorize sets SoftwareVersion, DefaultGateway, SubnetMask and Model, which later
 * logging and callers read. Job synchronization loads pending JobTransfers inside a Uiu
 * transaction scope, sends the commands generated for them, then records a Finished transfer and
 * saves. Transaction synchronization pages stored records out per cylinder code, imports them, and
 * then deletes them from the device.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GalleTec.Utility.Core.Collections;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Localization.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Common.Services.SeaNet;
using ObroRio.EasyAccess.Communication.Job.CommandResponses;
using ObroRio.EasyAccess.Communication.Job.CommandResponses.Uiu;
using ObroRio.EasyAccess.Communication.Job.CommandResponses.Vnt;
using ObroRio.EasyAccess.Communication.Job.UiuCommands;
using ObroRio.EasyAccess.Communication.Job.VntCommands;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.Devices;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.Helpers;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.Logging;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.SeaNet.Messaging;
using ObroRio.EasyAccess.Data.DataLayer;
using ObroRio.EasyAccess.Data.Formatters;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Extensions;
using ObroRio.EasyAccess.Data.Model.Jobs;
using ObroRio.EasyAccess.Data.Model.GarbeRia;
using Utility.Logging;

namespace ObroRio.EasyAccess.Communication.ProgrammingDevice.SeaNet
{
    public class UiuDeviceManager : SeaNetDeviceManager<UiuDevice>, IUiuDeviceManager
    {
        /// <summary>
        /// Fixed login string that Authorize passes to LoginVnt before any other command.
        /// </summary>
        private const string UiuPassword = "UIU";

        /// <summary>
        /// Supplies the locking plan company code that Authorize places in the EnableCommands sent
        /// after login.
        /// </summary>
        private readonly ICurrentUserManager currentUserManager;

        /// <summary>
        /// Used as the prefix of every SyncLogger message in this class, so log lines can be
        /// matched to one device.
        /// </summary>
        public override string Name
        {
            get { return "UIU " + Code; }
        }

        /// <summary>
        /// Set only by ReadIdentification; unlike SoftwareVersion, Authorize does not clear it, so
        /// it keeps its last read value after a failed login.
        /// </summary>
        public string Model { get; private set; }

        public UiuDeviceManager(ISeaNetMessenger seaNetMessenger,
                                UiuDevice uiuDevice,
                                IJobTransactionScope scopeResolver,
                                ICurrentUserManager currentUserManager,
                                IUiuSynchronizationManager uiuSynchronizationManager,
                                ISynchronizationLogger syncLogger,
                                ILogger logger)
            : base(seaNetMessenger, uiuDevice.Id, uiuDevice.IpAddress, scopeResolver, uiuSynchronizationManager, syncLogger, logger)
        {
            this.currentUserManager = currentUserManager;
            // Applies the device data passed in at construction; Reload calls this again with
            // fresh data from the database.
            this.SetDeviceInfo(uiuDevice);
        }

        public async Task<InterfaceStatus[]> ReadInterfaceStatuses()
        {
            ReadInterfaceStatusCommand command = new ReadInterfaceStatusCommand();
            UiuContainerCommandResponse response = null;

            try
            {
                // The private SendCommand returns null when the device is offline, and any
                // exception is caught below, so both cases reach the null check and give an empty
                // array.
                response = await this.SendCommand(command);
            }
            catch (Exception ex)
            {
                SyncLogger.Debug("{0}: ReadInterfaceStatuses excetion: {1}", this.Name, ex.Message);
                Logger.Warn(ex, "ReadInterfaceStatuses exception");
            }

            if (response == null)
            {
                return new InterfaceStatus[0];
            }

            // Returns the statuses only when the parsed reply is a ReadInterfaceStatusResponse; an
            // ErrorResponse and any other type also give an empty array, so callers cannot tell a
            // failure from a device with no interfaces.
            CommandResult cr = response.ParseUiuResponse();

            ReadInterfaceStatusResponse result = cr as ReadInterfaceStatusResponse;

            if (result != null)
            {
                return result.Statuses;
            }

            if (cr is ErrorResponse)
            {
                return new InterfaceStatus[0];
            }

            this.SyncLogger.Debug(string.Format("{0}: Unexpected response: {1}", this.Name, cr));
            return new InterfaceStatus[0];
        }

        public async Task<UiuComponent[]> ReadLockInterfaceConfiguration()
        {
            ReadLockInterfaceConfigurationCommand command = new ReadLockInterfaceConfigurationCommand();
            UiuContainerCommandResponse response = null;
            
            try
            {
                response = await this.SendCommand(command);
            }
            catch (Exception ex)
            {
                SyncLogger.Debug("{0}: ReadLockInterfaceConfiguration excetion: {1}", this.Name, ex.Message);
                Logger.Warn(ex, "ReadLockInterfaceConfiguration exception");
            }

            if (response == null)
            {
                return new UiuComponent[0];
            }

            // Handled like ReadInterfaceStatuses: an error, an unexpected type, or no reply all
            // give an empty array.
            CommandResult cr = response.ParseUiuResponse();

            ReadLockInterfaceConfigurationResponse result = cr as ReadLockInterfaceConfigurationResponse;

            if (result != null)
            {
                return result.UiuComponents;
            }

            if (cr is ErrorResponse)
            {
                return new UiuComponent[0];
            }

            this.SyncLogger.Debug("UIU {0}: Unexpected response: {1}", this.Name, cr.ToString());
            return new UiuComponent[0];
        }

        public async Task<ReadLockDataResponse> ReadLockData(int cylinderCode)
        {
            ReadLockDataCommand command = new ReadLockDataCommand(cylinderCode);
            UiuContainerCommandResponse response = null;

            try
            {
                response = await this.SendCommand(command);
            }
            catch (Exception ex)
            {
                SyncLogger.Debug("{0}: ReadLockData excetion: {1}", this.Name, ex.Message);
                Logger.Warn(ex, "ReadLockData exception");
            }

            if (response == null)
            {
                return null;
            }

            CommandResult cr = response.ParseUiuResponse();

            return cr as ReadLockDataResponse;
        }

        public override void Reload()
        {
            // The scope is disposed when the using block ends, so the UiuDevice is read and
            // applied within one short-lived lifetime.
            using (IJobTransactionScope scope = this.ScopeResolver.BeginLifetime(TransactionScopeKind.Uiu))
            {
                UiuDevice uiu = scope.UiuManager.GetUiuWithDetails(this.Id);
                this.SetDeviceInfo(uiu);
            }
        }

        /// <summary>
        /// Only logs the outcome and never throws, so a non-success code does not change the
        /// control flow of the caller.
        /// </summary>
        protected override void EvaluateResponseErrorCode(VntCommandResponse response)
        {
            if (response.ErrorCode == VntErrorCode.Success)
            {
                this.SyncLogger.Debug(string.Format("{0}: Response message from device: {1}.", this.Name, response.DataString));
            }
            else
            {
                this.SyncLogger.Debug(string.Format("{0}: Error response [{1} {2}] message from device: {3}.", this.Name, (int)response.ErrorCode, response.ErrorCode, response.DataString));
            }
        }

        protected override bool Authorize()
        {
            int companyCode = this.currentUserManager.GetCurrentLockingPlanCompanyCode();
            try
            {
                // Cleared before connecting so that a failed authorization leaves no values from
                // an earlier session.
                this.SoftwareVersion = null;
                this.DefaultGateway = null;
                this.SubnetMask = null;

                this.ConnectAuth();

                //Login 
                LoginVnt loginCommand = new LoginVnt(UiuPassword);
                VntCommandResponse responseData;
                // Only a failed login returns false here; if the network parameter request or the
                // enable command fails, the method still reads identification and returns true.
                if (this.SendCommand(loginCommand, out responseData) == VntErrorCode.Success)
                {
                    RequestVntNetworkParameters networkConfigurationCommand = new RequestVntNetworkParameters();
                    if (this.SendCommand(networkConfigurationCommand, out responseData) == VntErrorCode.Success)
                    {
                        // Assumes a successful reply to RequestVntNetworkParameters is a
                        // NetworkParametersResponse; any other type throws InvalidCastException,
                        // which the general catch turns into false.
                        NetworkParametersResponse networkResponseData = (NetworkParametersResponse)responseData;
                        this.DefaultGateway = networkResponseData.Gateway.ToString();
                        this.SubnetMask = networkResponseData.SubnetMask.ToString();

                        UiuContainerCommand enableCommand = new UiuContainerCommand(new EnableCommands(companyCode, 0));
                        if (this.SendCommand(enableCommand, out responseData) == VntErrorCode.Success)
                        { }
                    }
                }
                else
                {
                    return false;
                }

                // ReadIdentification only logs its failures, so Authorize still returns true when
                // identification cannot be read.
                this.ReadIdentification();
            }
            catch (DeviceConnectorException)
            {
                this.SyncLogger.Debug(string.Format("{0}: authorize exception", this.Name));
                return false;
            }
            catch (Exception ex)
            {
                this.SyncLogger.Debug(string.Format("{0}: authorize exception: {1}", this.Name, ex));
                return false;
            }

            return true;
        }

        protected override void Disconnect()
        {
            this.DisconnectAuth();
        }

        private async Task<UiuContainerCommandResponse> SendCommand(UiuCommand command)
        {
            // Offline sends are not attempted; null is returned instead of throwing, and every
            // public read treats that as no reply.
            if (!this.IsOnline)
            {
                this.SyncLogger.Debug(string.Format("{0}: Send command 0x{1:X} cancelled. Reason: Device not Online", 
                                                    this.Name, (int)command.CommandCode));
                return null;
            }

            // SendUiuCommand blocks, so it runs on the thread pool to keep the async callers from
            // blocking.
            return await Task.Run(() => this.SendUiuCommand(command));
        }

        private void ReadIdentification()
        {
            ReadIdentificationCommand command = new ReadIdentificationCommand();

            // Calls SendUiuCommand directly, so the IsOnline check in the async SendCommand does
            // not apply; this is the path Authorize uses.
            UiuContainerCommandResponse response = this.SendUiuCommand(command);

            if (this.CheckAndLogNullResponse(response, command.CommandCode))
            {
                return;
            }

            CommandResult cr = response.ParseUiuResponse();

            if (this.CheckAndLogErrorResponse(cr))
            {
                return;
            }

            if (!this.CheckValidResponse<ReadIdentificationResponse>(cr, command.CommandCode))
            {
                return;
            }

            ReadIdentificationResponse result = cr as ReadIdentificationResponse;

            if (result == null)
            {
                return;
            }

            // Both values change only after the null, error and type checks above all pass; on any
            // failure the earlier values stay in place.
            this.SoftwareVersion = result.Firmware;
            this.Model = result.Model;
        }

        private  UiuContainerCommandResponse SendUiuCommand(UiuCommand command)
        {
            // Every UIU command travels inside a container command, and the device reply comes
            // back as a UiuContainerCommandResponse.
            UiuContainerCommand container = new UiuContainerCommand(command);

            this.SyncLogger.Debug(string.Format("{0}: Sending command 0x{1:X}.", this.Name, (int)command.CommandCode));

            VntCommandResponse responseData;
            if (this.SendCommand(container, out responseData) == VntErrorCode.Success)
            {
                this.SyncLogger.Debug(string.Format("{0}: Response received code {1}.", this.Name, responseData.ErrorCode));
                // A success whose reply is not a UiuContainerCommandResponse also gives null
                // because of the as cast, so callers see it as no reply.
                return responseData as UiuContainerCommandResponse;
            }

            this.SyncLogger.Debug(string.Format("{0}: Error during command 0x{1:X} execution. No data received.", this.Name, (int)command.CommandCode));
            return null;
        }

        protected override bool SynchronizeDeviceJobs()
        {
            using (IJobTransactionScope scope = this.ScopeResolver.BeginLifetime(TransactionScopeKind.Uiu))
            {
                // get jobs for device (plan & lpu)            
                List<JobTransfer> jobTransfers = scope.JobManager.GetJobTransfersForUiu(this.Id).ToList();

                // Retrieve plan
                if (jobTransfers.Any())
                {
                    JobTransfer jobTransfer = jobTransfers.First();
                    ICollection<EntityChange> jobChanges = jobTransfer.Changes;

                    // prepare data
                    ISeaNetFormatter formatter = scope.FormattersManager.GetFormatter() as ISeaNetFormatter;
                    UiuDevice uiu = scope.UiuManager.GetUiuWithDetails(this.Id);

                    // generate commands
                    if (formatter != null)
                    {
                        foreach (UiuCommand command in formatter.GenerateSeaNetUiuCommands(uiu, jobChanges))
                        {
                            UiuContainerCommandResponse containerResponse = this.SendUiuCommand(command);
                            if (containerResponse == null)
                            {
                                // Stops at the first missing or error reply without creating a
                                // transfer or saving, so the pending transfer stays as it was,
                                // even if earlier commands already reached the device.
                                return false;
                            }

                            ErrorResponse errorResponse = containerResponse.ParseUiuResponse() as ErrorResponse;
                            if (errorResponse != null)
                            {
                                return false;
                            }
                        }

                        // Create new transfer
                        JobTransfer jobPlanTransfer = scope.JobManager.CreateNewJobTransfer(jobTransfer, uiu);
                        scope.JobManager.UpdateJobTransferStatus(jobPlanTransfer, JobTransferStatus.Finished);

                        // Save to database.
                        scope.UnitOfWork.SaveChanges();

                        return true;
                    }
                }

                // Also reached when there are no transfers for this UIU, which counts as success.
                return true;
            }
        }

        protected override bool SynchronizeTransactions()
        {
            // Starts true and is combined with &= below, so one failed cylinder makes the whole
            // result false while the loop still processes the rest.
            bool isTransactionImportSuccessfull = true;

            using (IJobTransactionScope scope = this.ScopeResolver.BeginLifetime(TransactionScopeKind.Uiu))
            {
                // Read changes
                UiuComponent[] interfaces = scope.UiuManager.GetUiuWithDetails(this.Id).GetUiuComponents();
                for (int i = 0; i < interfaces.Length; i++)
                {
                    UiuComponent uiu = interfaces[i];
                    
                    // Components without a cylinder code have nothing to read and are skipped.
                    if (uiu.CylinderCode == null)
                    {
                        continue;
                    }

                    Tuple<bool,IEnumerable<byte[]>> readTransactionResults = this.ReadTransactions(uiu.CylinderCode.Value);
                    isTransactionImportSuccessfull &= readTransactionResults.Item1;

                    // Records are imported only after every page was read, and deletion comes only
                    // after import, so no records are removed from the device before they are
                    // handed to the TransactionManager.
                    if (readTransactionResults.Item1)
                    {
                        // Tags each raw record with its cylinder code; for cylinder 42 with three
                        // records this gives (42, r1), (42, r2) and (42, r3).
                        List<Tuple<int, byte[]>> transactionsWithCode = readTransactionResults.Item2.Select(x => new Tuple<int,byte[]>(uiu.CylinderCode.Value, x))
                                                                                             .ToList();
                        scope.TransactionManager.ImportTransactions(transactionsWithCode);
                        isTransactionImportSuccessfull &= this.DeleteTransactions(uiu.CylinderCode.Value);
                    }
                }
            }

            return isTransactionImportSuccessfull;
        }

        protected override IEnumerable<int> SynchronizeChildEntityJobs()
        {
            // Collects the ids of components that had pending jobs; an id is added before its
            // commands are sent, so it is returned even if processing fails.
            HashSet<int> result = new HashSet<int>();
            using (IJobTransactionScope scope = this.ScopeResolver.BeginLifetime(TransactionScopeKind.Uiu))
            {
                // Get all jobs by uiu
                UiuDevice uiu = scope.UiuManager.GetUiuWithDetails(this.Id);
                Dictionary<int, List<JobTransfer>> electronicComponentToJobs = new Dictionary<int, List<JobTransfer>>();
                foreach (UiuComponent uiuComponent in uiu.GetUiuComponents())
                {
                    if (uiuComponent.ElectronicComponentId != null)
                    {
                        JobTransfer[] jobTransfers = scope.JobManager.GetJobTransfersForComponent(new[] { 1 },
                                                                                                  uiuComponent.ElectronicComponentId.Value)
                                                           .ToArray();                        
                        // Dictionary.Add throws ArgumentException if two UIU components share the
                        // same ElectronicComponentId.
                        electronicComponentToJobs.Add(uiuComponent.ElectronicComponentId.Value, new List<JobTransfer>(jobTransfers));
                    }
                }

                // Process jobs if needed
                foreach (var electronicComponentIdToJobTransfers in electronicComponentToJobs)
                {
                    if (electronicComponentIdToJobTransfers.Value.Count > 0)
                    {
                        result.Add(electronicComponentIdToJobTransfers.Key);

                        // prepare data
                        ISeaNetFormatter formatter = (ISeaNetFormatter)scope.FormattersManager.GetFormatter();
                        // As in SynchronizeDeviceJobs, only the first transfer of each component
                        // is processed in this call.
                        JobTransfer jobComponentTransfer = electronicComponentIdToJobTransfers.Value.First();
                        ICollection<EntityChange> jobChanges = jobComponentTransfer.Changes;
                        ElectronicComponent component = scope.ComponentsManager.GetElectronicComponentForMutation(jobComponentTransfer.ElectronicComponentId.Value,
                                                                                                                   Philosophy.Standard);

                        bool processed = true;
                        List<UiuCommand> uiuCommands = formatter.GenerateSeaNetComponentCommands(component, jobChanges)
                                                                .CastToList<UiuCommand>();
                        // A lock data read is added after the generated commands so the
                        // component's software version is read back at the end.
                        uiuCommands.Add(new ReadLockDataCommand(component.CylinderCode));
                        foreach (UiuCommand command in uiuCommands)
                        {
                            UiuContainerCommandResponse containerResponse = this.SendUiuCommand(command);
                            if (containerResponse == null)
                            {
                                processed = false;
                                // Stops at the first missing or error reply for this component;
                                // the loop continues with the next component.
                                break;
                            }

                            CommandResult responseCommResult = containerResponse.ParseUiuResponse();
                            if (this.CheckAndLogErrorResponse(responseCommResult))
                            {
                                processed = false;
                                break;
                            }

                            ReadLockDataResponse readResponse = responseCommResult as ReadLockDataResponse;
                            if (readResponse != null)
                            {
                                // set software version only if its length is 6
                                string softwareVersion = readResponse.SoftwareVersion.TrimEnd(Convert.ToChar(0));
                                // Merges only when both strings have exactly six characters: the
                                // first three come from the stored value and the last three from
                                // the device. Stored "ABC123" with device "XYZ456\0\0" gives
                                // "ABC456". A null stored version gives null from ?. and is left
                                // unchanged.
                                if (component.SwVersion?.Length == 6 &&
                                    softwareVersion.Length == 6)
                                {
                                    component.SwVersion = component.SwVersion.Substring(0, 3) + softwareVersion.Substring(3);
                                }
                            }
                        }                       

                        // On failure no transfer is created and nothing is saved for this
                        // component.
                        if (processed)
                        {   
                            // Create new transfer
                            JobTransfer jobComponentTransfer2 = scope.JobManager.CreateNewJobTransfer(jobComponentTransfer, uiu);
                            scope.JobManager.UpdateJobTransferStatus(jobComponentTransfer2, JobTransferStatus.Finished);

                            // Save to database.
                            scope.UnitOfWork.SaveChanges();
                        }
                    }
                }
            }
            return result;
        }

        private Tuple<bool,IEnumerable<byte[]>> ReadTransactions(int cylinderCode)
        {
            List<byte[]> transactions = new List<byte[]>();
            // False for the first request, which uses ReadTransactionsCommand; every later request
            // uses the continue command.
            bool sendNext = false;
            do
            {
                UiuCommand command;
                if (!sendNext)
                {
                    command = new ReadTransactionsCommand(cylinderCode, false, VntAuthPort);
                }
                else
                {
                    command = new ReadTransactionsContinueCommand(cylinderCode);
                }

                UiuContainerCommandResponse response = this.SendUiuCommand(command);

                if (response == null)
                {
                    this.SyncLogger.Debug(string.Format("{0}: No response for command 0x{1:X}.", this.Name, command.CommandCode));
                    // On failure the records read so far are returned with false, and
                    // SynchronizeTransactions ignores them, so nothing is imported or deleted for
                    // this cylinder.
                    return new Tuple<bool,IEnumerable<byte[]>>(false, transactions.ToArray());
                }

                CommandResult cr = response.ParseUiuResponse();

                if (cr is ErrorResponse)
                {
                    this.SyncLogger.Debug(string.Format("{0}: Received error response for command 0x{1:X}. Error Code 0x{2:X}", 
                                                        this.Name, (int)cr.ResponseCode, ((ErrorResponse)cr).ErrorCode));
                    return new Tuple<bool, IEnumerable<byte[]>>(false, transactions.ToArray());
                }
                                
                ReadTransactionsResponseBase result = cr as ReadTransactionsResponseBase;
                if (result == null)
                {
                    this.SyncLogger.Debug(string.Format("{0}: Received unexpected response for command 0x{1:X}. Response Code 0x{2:X}", 
                                                        this.Name, command.CommandCode, (int)cr.ResponseCode));
                    return new Tuple<bool, IEnumerable<byte[]>>(false, transactions.ToArray());
                }

                transactions.AddRange(result.Transactions);
                // A full page of 125 records means more may follow. With 300 records the device
                // sends 125, 125, then 50, which ends the loop after three requests. With exactly
                // 250, a third request returns zero records and ends the loop.
                sendNext = result.Transactions.Count() == 125;
            } 
            while (sendNext);

            return new Tuple<bool, IEnumerable<byte[]>>(true, transactions.ToArray());
        }

        private bool DeleteTransactions(int cylinderCode)
        {
            // Called only after this cylinder's records were imported, so the device store is
            // emptied only after a full read.
            DeleteTransactionsCommand command = new DeleteTransactionsCommand(cylinderCode);

            UiuContainerCommandResponse response = this.SendUiuCommand(command);

            // These helpers return true when they find a problem, so true here means stop with
            // failure.
            if (this.CheckAndLogNullResponse(response, command.CommandCode))
            {
                return false;
            }

            // response complete
            CommandResult cr = response.ParseUiuResponse();

            if (this.CheckAndLogErrorResponse(cr))
            {
                return false;
            }

            // Succeeds only when the reply is a DeleteTransactionsResponse; any other non-error
            // type is logged and gives false.
            return this.CheckValidResponse<DeleteTransactionsResponse>(cr, command.CommandCode);
        }

        private bool CheckAndLogNullResponse(UiuContainerCommandResponse response, UiuCommandCodes commandCode)
        {
            // Returns false when a response is present, so callers continue only on a false
            // result.
            if (response != null)
            {
                return false;
            }

            this.SyncLogger.Debug(string.Format("{0}: No response for command 0x{1:X}.", this.Name, commandCode));
            return true;
        }

        private bool CheckAndLogErrorResponse(CommandResult response)
        {
            // Any result that is not an ErrorResponse passes; an unexpected type is caught by
            // CheckValidResponse.
            ErrorResponse errorResponse = response as ErrorResponse;
            if (errorResponse == null)
            {
                return false;
            }

            this.SyncLogger.Debug(string.Format("{0}: Received error response for command 0x{1:X}. Error Code 0x{2:X}", 
                                                this.Name, (int)errorResponse.ResponseCode, errorResponse.ErrorCode));
            return true;
        }

        /// <summary>
        /// Returns true when the result is of the expected response type; any other result is
        /// logged as unexpected.
        /// </summary>
        private bool CheckValidResponse<TResponse>(CommandResult response, UiuCommandCodes commandCode)
            where TResponse : CommandResult
        {
            if (response is TResponse)
            {
                return true;
            }

            // Logs the command code that was sent together with the response code that came back,
            // to show which reply did not match.
            this.SyncLogger.Debug(string.Format("{0}: Received unexpected response for command 0x{1:X}. Response Code 0x{2:X}",
                                                this.Name, commandCode, (int)response.ResponseCode));
            return false;
        }
    }
}
