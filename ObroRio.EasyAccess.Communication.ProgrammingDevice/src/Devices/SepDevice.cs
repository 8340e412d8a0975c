/*
 * Drives a programming device over a connection that a connector has already opened, exchanging
 * XML packets one request and one response at a time. ConnectAsync adopts the connector's client,
 * stream and address, loads the XSD schemas and confirms the link with a device-info request.
 * SendAsync writes a packet, reads back one schema-validated XML element, checks its name against
 * the request and hands it to a processor from the locator. Failures inside SendAsync clear the
 * connected flag, call the error handler and yield null, and the synchronization methods treat
 * null as a signal to stop. Dispose closes the stream and the client.
 */
using Autofac;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Communication.Job.CommandResponses.Medium;
using ObroRio.EasyAccess.Communication.Job.CommandResponses.Sep;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.Packets;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.ProcessResponse;
using ObroRio.EasyAccess.Data.DataLayer.Extensions;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Data.Formatters;
using ObroRio.EasyAccess.Data.Model.Devices;
using ObroRio.EasyAccess.Data.Model.Jobs;
using ObroRio.EasyAccess.Data.Model.Media;
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using Utility.Logging;

namespace ObroRio.EasyAccess.Communication.ProgrammingDevice.Devices
{
    public class SepDevice : ISeaDevice, IDisposable
    {
        private readonly ConcurrentQueue<PacketBaseTx> sendQueue;
        private readonly ICurrentUserManager userManager;
        private readonly ISchemaLoader schemaLoader;
        private readonly ILogger logger;
        private readonly IProcessResponseLocator locator;
        private readonly IFormattersManager formattersManager;
        private readonly ILifetimeScope scope;

        private IPAddress deviceAddress;
        private TcpClient deviceConnection;
        private Stream connectionStream;
        private XmlSchemaSet validationSchemas;
        private bool isConnected;

        /// <summary>
        /// Never null: the constructor and SetErrorHandler install a no-op lambda, so SendAsync can
        /// call it without a check.
        /// </summary>
        private Action<ISeaDevice, Exception> errorHandler;

        public virtual bool IsConnected => isConnected;

        public Device Device { get; private set; }

        /// <summary>
        /// Used in every log line of SendAsync, so deviceAddress must already be set by
        /// ConnectAsync or the DeviceAddress setter.
        /// </summary>
        public string DeviceNetworkId => deviceAddress.ToString();

        public IPAddress DeviceAddress
        {
            get => deviceAddress;
            set => deviceAddress = value;
        }

        /// <summary>
        /// Held around the write and read pair in SendAsync so that each response read belongs to
        /// the request just written.
        /// </summary>
        private readonly object sendLock = new object();

        public SepDevice(ILogger logger, IFormattersManager formattersManager, ICurrentUserManager userManager, ISchemaLoader schemaLoader, IProcessResponseLocator locator, ILifetimeScope scope)
        {
            if (locator == null)
                throw new ArgumentNullException(nameof(locator));

            this.locator = locator;
            this.formattersManager = formattersManager;
            this.logger = logger;
            this.userManager = userManager;
            this.schemaLoader = schemaLoader;
            this.scope = scope;

            this.sendQueue = new ConcurrentQueue<PacketBaseTx>();

            this.errorHandler = (_, __) => { };
        }

        public void SetErrorHandler(Action<ISeaDevice, Exception> handler)
        {
            // A null handler is replaced by a no-op rather than stored, which keeps the never-null
            // rule of errorHandler.
            if (handler == null)
            {
                errorHandler = (_, __) => { };
                return;
            }

            errorHandler = handler;
        }

        public void SetUpDeviceInfo(Device device)
        {
            Device = device;
        }


        /// <summary>
        /// Requires an established connector and no current connection, otherwise it throws. It
        /// returns true only when the device-info reply is processed into a GetDeviceInfoResponse.
        /// A null reply gives false, and SendAsync has already cleared isConnected by then.
        /// </summary>
        public async Task<bool> ConnectAsync(IDeviceConnector connector)
        {
            if (connector == null)
            {
                throw new ArgumentNullException(nameof(connector));
            }

            if (!connector.IsConnectionEstablished)
            {
                throw new InvalidOperationException("Connection is not established.");
            }

            if (isConnected)
            {
                throw new InvalidOperationException("Connection is already established.");
            }

            try
            {
                // Set before the remaining steps; the catch below resets it if schema loading or
                // the user manager throws.
                isConnected = true;
                deviceAddress = connector.Address;
                deviceConnection = connector.Client;
                connectionStream = connector.ConnectionStream;

                // Must come before the first SendAsync, because ReadData validates every response
                // against these schemas.
                LoadXmlSchema();

                var deviceResponse = await SendAsync(new GetDeviceInfo(userManager.GetCurrentLockingPlanCompanyCode()));
                return deviceResponse is GetDeviceInfoResponse;
            }
            catch (Exception)
            {
                isConnected = false;
                throw;
            }
        }

        /// <summary>
        /// True whenever the date-time request yields any processed packet. It is false when
        /// sending, reading or processing fails, or when no processor is resolved.
        /// </summary>
        public async Task<bool> KeepAliveBeatAsync()
        {
            var result = await SendAsync(new GetDeviceDateTime());
            return result != null;
        }

        protected void LoadXmlSchema()
        {
            validationSchemas = schemaLoader.GetXsdSchemas();
        }

        public virtual async Task<PacketBaseRx> SendAsync(PacketBaseTx deviceCall)
        {
            // Runs on the thread pool. The lock covers only the network exchange, so processing
            // one response can overlap with the next caller's send.
            return await Task.Run(() =>
            {
                XElement resultXml;
                lock (sendLock)
                {
                    try
                    {
                        logger.Debug("{0}: Sending call: {1}", DeviceNetworkId, deviceCall);
                        // The request XML is written straight to the stream and flushed, so the
                        // device has the whole request before the blocking read starts.
                        deviceCall.XData.Save(connectionStream);
                        connectionStream.Flush();
                        resultXml = ReadData(connectionStream);
                        logger.Debug("{0}: Receieved data: {1}", DeviceNetworkId, resultXml);
                    }
                    catch (Exception ex)
                    {
                        // Any I/O or validation error marks the device disconnected, notifies the
                        // handler and returns null instead of throwing to the caller.
                        isConnected = false;
                        logger.Warn(ex, "{0}: Couldn't send/receive packet", DeviceNetworkId);
                        errorHandler(this, ex);
                        return null;
                    }
                }

                try
                {
                    logger.Debug("{0}: Start processing of received data ...", DeviceNetworkId);
                    var result = ProcessData(resultXml, deviceCall);
                    logger.Debug("{0}: Processing has finished.", DeviceNetworkId);
                    return result;
                }
                catch (Exception ex)
                {
                    // Errors raised by ProcessData take the same path: disconnected, handler
                    // called, null returned.
                    isConnected = false;
                    logger.Warn(ex, "{0}: Couldn't process data", DeviceNetworkId);
                    errorHandler(this, ex);
                    return null;
                }
            });
        }

        protected XElement ReadData(Stream stream)
        {
            // Fragment conformance lets the reader accept the element sequence of the stream.
            // Schema validation makes a nonconforming response throw.
            var settings = new XmlReaderSettings
            {
                CloseInput = false, //protocol will read more than one read below
                ConformanceLevel = ConformanceLevel.Fragment,
                ValidationType = ValidationType.Schema,
                Schemas = validationSchemas
            };

            XElement result;

            try
            {
                using (var rd = XmlReader.Create(stream, settings))
                {
                    //skip root that is actually sequence
                    rd.MoveToContent();

                    // ReadSubtree limits loading to the current element, so the reader stops after
                    // one response and leaves the rest of the stream for later calls.
                    using (var xrd = rd.ReadSubtree())
                    {
                        result = XElement.Load(xrd);
                    }
                }
            }
            catch (XmlSchemaValidationException ex)
            {
                logger.Error(ex, "{0}: response xml validation error", DeviceNetworkId);
                // Rethrown after logging so that SendAsync's catch marks the device disconnected.
                throw;
            }
            return result;
        }

        /// <summary>
        /// The response root's local name must match the request's ResponseElement exactly and
        /// case-sensitively, or an InvalidOperationException is thrown. A missing processor makes
        /// the result null, which callers treat like a failed exchange.
        /// </summary>
        protected PacketBaseRx ProcessData(XElement responseData, PacketBaseTx requestCall)
        {
            if (!requestCall.ResponseElement.Equals(responseData.Name.LocalName, StringComparison.InvariantCulture))
            {
                throw new InvalidOperationException("invalid response");
            }

            var processor = locator.ResolveProcessor(requestCall);
            return processor?.Process(requestCall, responseData);
        }

        /// <summary>
        /// Synchronize common structures
        /// </summary>
        /// <returns></returns>
        public async Task<bool> SynchronizeAsync()
        {
            // Ten requests run in a fixed order: four reads, then six deletes. Each runs only if
            // the one before returned non-null. If the third read returns null, the last seven are
            // skipped and the method returns false. Data is therefore deleted only after all four
            // reads succeed. The read responses are checked here only for being non-null.
            int currentLockingPlanCompanyCode = userManager.GetCurrentLockingPlanCompanyCode();

            //load remote state
            var mediaEventsResponse = await SendAsync(new GetMediaEvents(currentLockingPlanCompanyCode));
            var componentTransResponse = mediaEventsResponse == null ? null : await SendAsync(new GetComponentsTransactions(currentLockingPlanCompanyCode));
            var mledJobResults = (componentTransResponse== null) ? null : await SendAsync(new GetMediaJobsResults(currentLockingPlanCompanyCode));
            var cmpJobResults = (mledJobResults== null) ? null : await SendAsync(new GetComponentsJobsResults(currentLockingPlanCompanyCode));
            var cmpJobTrans = (cmpJobResults== null) ? null :  await SendAsync(new DeleteData(DeleteAction.ComponentsJobs, currentLockingPlanCompanyCode));
            var mediaTrans = (cmpJobTrans == null) ? null : await SendAsync(new DeleteData(DeleteAction.MediaJobs, currentLockingPlanCompanyCode));
            var cmpJobResultsTrans = (mediaTrans== null) ? null : await SendAsync(new DeleteData(DeleteAction.ComponentsJobsResults, currentLockingPlanCompanyCode));
            var mediaJobResultsTrans = (cmpJobResultsTrans== null) ? null : await SendAsync(new DeleteData(DeleteAction.MediaJobsResults, currentLockingPlanCompanyCode));
            var cmpTransactionsTrans = (mediaJobResultsTrans == null) ? null : await SendAsync(new DeleteData(DeleteAction.ComponentsTransctions, currentLockingPlanCompanyCode));
            var mediaEventsTrans = (cmpTransactionsTrans == null) ? null : await SendAsync(new DeleteData(DeleteAction.MediaEvents, currentLockingPlanCompanyCode));

            return mediaEventsTrans != null;
        }

        /// <summary>
        /// Synchronize mutation medium
        /// 1. Try to find medium on device by given serialized id
        /// 2. If not found - Prepare medium and jobs
        /// 3. If found - Read jobs
        /// </summary>
        /// <returns></returns>
        public async Task<bool> SynchronizeMutationMediumAsync(MutationMedium medium)
        {
            // The first job uses the formatter's init command set and reports whether the medium
            // holds job results.
            var jobInitRequest = new DoMediumJob(userManager.GetCurrentLockingPlanCompanyCode(), medium.MediumCode);
            jobInitRequest.AddMediumCommands(formattersManager.GetFormatter().ReadJobResponsesFromMediumInit());

            var jobInitResult = await SendAsync(jobInitRequest);
            // Continues only for a DoMediumJobResponse whose job result succeeded; every other
            // reply falls through to the final return false.
            if (jobInitResult is DoMediumJobResponse command &&
                command.JobResult.Result)
            {
                var searchMediumResult = command.JobResult.CommandResults.FirstOrDefault(cmdr => cmdr is SearchMediumResponse) as SearchMediumResponse;
                searchMediumResult.Parse();

                // A medium whose company code or medium code differs from the current plan and the
                // requested medium is rejected with false.
                if (searchMediumResult.CompanyCode != userManager.GetCurrentLockingPlanCompanyCode() ||
                    searchMediumResult.MediumCode != medium.MediumCode)
                {
                    return false;
                }

                var parseSegmentInfoResult = command.JobResult.CommandResults.FirstOrDefault(cr => cr is ReadMutationSegmentInfoResponse) as ReadMutationSegmentInfoResponse;
                if (parseSegmentInfoResult == null)
                {
                    return false;
                }

                //medium not locked
                if (!parseSegmentInfoResult.HasJobResults)
                {
                    using (var scope = this.scope.BeginLifetimeScopeWithTracking()) 
                    {
                        var uow = scope.Resolve<IUnitOfWork>();
                        var jm = scope.Resolve<IJobManager>();

                        foreach (var job in jm.GetActiveComponentJobTransfersInCurrentLockingPlan().Where(job => job.MutationMediumId == medium.Id && job.JobTransferStatusId == JobTransferStatus.Transferred))
                        {
                            jm.UpdateJobTransferStatus(job, JobTransferStatus.WaitForRelease);
                        }

                        try
                        {
                            uow.SaveChanges();
                        }
                        catch (Exception ex)
                        {
                            logger.Error(ex, "Could not mark job as deleted");
                            // A failed save propagates instead of returning false, so the caller
                            // sees an exception rather than a plain unsuccessful sync.
                            throw; // throw to set device not synchoronized
                        }
                    }
                    return true;
                }

                //medium locked - process jobs
                var multiMediaRequest = new DoMediumJob(userManager.GetCurrentLockingPlanCompanyCode(), medium.MediumCode);
                multiMediaRequest.AddMediumCommands(formattersManager.GetFormatter().ReadJobResponsesFromMedium(parseSegmentInfoResult));
                var multiMediaResult = await SendAsync(multiMediaRequest);

                if (multiMediaResult is DoMediumJobResponse doMediumJob && doMediumJob.JobResult.Result)
                {
                    // Here the search response is taken from index 0 of the command results, not
                    // found by type as in the first job.
                    var searchMediumResultMulti = doMediumJob.JobResult.CommandResults[0] as SearchMediumResponse;
                    searchMediumResultMulti.Parse();

                    if (searchMediumResultMulti.CompanyCode != userManager.GetCurrentLockingPlanCompanyCode() ||
                        searchMediumResultMulti.MediumCode != medium.MediumCode)
                    {
                        return false;
                    }

                    //concat response bytes
                    var data = new MemoryStream();
                    foreach (var currentResult in doMediumJob.JobResult.CommandResults)
                    {
                        if (currentResult is ReadBlockResponse readResult)
                        {
                            readResult.Parse();
                            data.Write(readResult.MediumBlockData, 0, readResult.MediumBlockData.Length);
                        }
                    }

                    // The joined bytes are parsed as one result set and passed with the medium's
                    // id to the mutation-medium processor.
                    var jobResults = Communication.Job.CommandResponses.JobResult.ParseResults(data.ToArray());
                    locator.GetMutationMediumJobResultsProcessor().ProcessJobResults(jobResults, medium.Id);
                    return true;
                }
            }

            // Reached when either medium job fails to return a successful DoMediumJobResponse.
            return false;
        }

        /// <summary>
        /// Clears the flag, disposes the stream and closes the client. The argument is not
        /// consulted, so both calls happen the same way on every path.
        /// </summary>
        protected virtual void Dispose(bool managedResources)
        {
            isConnected = false;

            if (connectionStream != null)
            {
                connectionStream.Dispose();
            }

            if (deviceConnection != null)
            {
                deviceConnection.Close();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
