/*
 * Drives the programming device through the program's modules against a ScriptedSep, built from a
 * function that answers each XML request, whose Requests the tests read back. Build composes the
 * services container with the formatters and programming-device modules, mocked device and
 * system-log managers, and a 'jobs' logger the tests verify. Connect resolves an ISeaDevice in a
 * scope and connects it through a mocked connector, which first asks for the device info. The
 * tests cover that info, a reply the schema refuses, job results read during synchronization and
 * from a mutation medium's memory, and discovery without a licence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Xml.Linq;
using Autofac;
using EasyAccess.Tests.DataAccess;
using EasyAccess.Tests.Services;
using GalaSoft.MvvmLight.Messaging;
using GalleTec.Protocols.Utility;
using Moq;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Licensing;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Common.Services.Utils;
using ObroRio.EasyAccess.Communication.ProgrammingDevice;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.Devices;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.Packets;
using ObroRio.EasyAccess.Data.DataLayer.Contexts;
using ObroRio.EasyAccess.Data.Formatters;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Devices;
using ObroRio.EasyAccess.Data.Model.Jobs;
using ObroRio.EasyAccess.Data.Model.Licensing;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.ReadStore.Jobs;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using Utility.Logging;
using Xunit;

namespace EasyAccess.Tests.ProgrammingDevice
{
    public class ProgrammingDeviceTests
    {
        /// <summary>
        /// The facility code the mocked current user reports; the connect sends it as
        /// CurrentFacility, and MediumJob writes it into its medium search answer.
        /// </summary>
        private const int CompanyCode = 77;
        /// <summary>
        /// The time stamped on every job result and compared with FinishedTime; it has no seconds
        /// because the medium record packs only minute, hour, day, month and the year minus 2000.
        /// </summary>
        private static readonly DateTime RecordTime = new DateTime(2024, 5, 2, 10, 0, 0);

        /// <summary>
        /// The only device GetAllDevices returns; its serial number matches DeviceInfo's, so the
        /// connect updates this instance and fills its empty detail list.
        /// </summary>
        private readonly Device known = new Device { Id = 5, SerialNumber = "SEP-1", LockingPlanDetails = new List<DeviceDetails>() };
        private readonly Mock<IDeviceManager> devices = new Mock<IDeviceManager>();
        /// <summary>
        /// Handed out for the logger name 'jobs', so the synchronization test can verify the error
        /// it logs for a failed command.
        /// </summary>
        private readonly Mock<ILogger> jobsLog = new Mock<ILogger>();

        public ProgrammingDeviceTests()
        {
            devices.Setup(d => d.GetAllDevices()).Returns(new[] { known });
            // Each call returns a new DeviceDetails rather than one shared instance.
            devices.Setup(d => d.CreateNewDeviceDetails()).Returns(() => new DeviceDetails());
        }

        /// <summary>
        /// The program's modules with the programming device's; the database writes of the device
        /// list and the system log are followed through mocks.
        /// </summary>
        private IContainer Build(SoltaTra context, Action<ContainerBuilder> register = null)
        {
            var loggers = new Mock<ILoggerFactory>();
            loggers.Setup(f => f.GetLogger(It.IsAny<string>())).Returns(new NullLogger());
            // Moq uses the latest matching setup, so 'jobs' gets jobsLog while every other name
            // gets a NullLogger.
            loggers.Setup(f => f.GetLogger("jobs")).Returns(jobsLog.Object);
            var container = ServicesContainer.Build(context, Philosophy.FocusPro, b =>
            {
                b.RegisterModule<FormattersModule>();
                b.RegisterModule<ProgrammingDeviceModule>();
                b.RegisterInstance(loggers.Object).As<ILoggerFactory>();
                b.RegisterInstance(new Messenger()).As<IMessenger>();
                b.RegisterInstance(devices.Object).As<IDeviceManager>();
                b.RegisterInstance(new Mock<ILoggingManager>().Object).As<ILoggingManager>();
                // A test's own registrations run last, so under Autofac's last-registration-wins
                // rule they take precedence over the ones above.
                register?.Invoke(b);
            });
            // Mock.Get requires the resolved ICurrentUserManager to be a Moq mock; setting the
            // company code after building makes every later resolve see 77.
            Mock.Get(container.Resolve<ICurrentUserManager>()).Setup(u => u.GetCurrentLockingPlanCompanyCode()).Returns(CompanyCode);
            return container;
        }

        /// <summary>Connects the device of the scope as the detection does; its first request asks for the device info.</summary>
        private static ISeaDevice Connect(ILifetimeScope scope, ScriptedSep sep)
        {
            var connector = new Mock<IDeviceConnector>();
            // The connector reports an established loopback connection and hands the scripted
            // ScriptedSep to the device as its connection stream.
            connector.Setup(c => c.IsConnectionEstablished).Returns(true);
            connector.Setup(c => c.Address).Returns(IPAddress.Loopback);
            connector.Setup(c => c.ConnectionStream).Returns(sep);
            var device = scope.Resolve<ISeaDevice>();
            // Result blocks until the asynchronous connect has finished; a false result fails the
            // test at this point.
            Assert.True(device.ConnectAsync(connector.Object).Result);
            return device;
        }

        /// <summary>
        /// Every reply carries Version 1 beside its own attributes and elements.
        /// </summary>
        private static XElement Reply(string name, params object[] content) =>
            new XElement(name, new XAttribute("Version", 1), content);

        /// <summary>
        /// Serial SEP-1 matches known; UsedByAllFacilities (1024) and UsedByCurrentFacility (256)
        /// are what the connect test expects in MemoryUsed and in the single locking-plan detail.
        /// </summary>
        private static XElement DeviceInfo() =>
            Reply("GetDeviceInfoResponse", new XAttribute("FirmwareVersion", "2.1"), new XAttribute("SerialNumber", "SEP-1"), new XAttribute("IsSynchronized", false),
                new XElement("MemoryInfo", new XAttribute("InstalledRAM", 64), new XAttribute("InstalledMemory", 4096),
                    new XAttribute("UsedByAllFacilities", 1024), new XAttribute("UsedByCurrentFacility", 256)));

        /// <summary>
        /// A Transferred component job on device 5 in the test locking plan; JobNumber is 20 plus
        /// the id, so id 1 gives 21, and the optional medium id ties it to a mutation medium.
        /// </summary>
        private static JobTransfer ComponentJob(int id, int cylinderCode, int? mutationMediumId = null) =>
            new JobTransfer
            {
                Id = id, JobNumber = 20 + id, LockingplanId = ServicesContainer.LockingPlanId, JobTypeId = JobType.ElectronicComponent,
                JobTransferStatusId = JobTransferStatus.Transferred, DeviceId = 5, MutationMediumId = mutationMediumId,
                ElectronicComponent = new ElectronicComponent { CylinderCode = cylinderCode },
            };

        [Fact]
        public void Connect_DeviceInfoTravelsAsXmlAndAReplyItsSchemaRefusesDisconnects()
        {
            // Any request other than GetDeviceInfo gets this date-time reply, which the test
            // expects the device to refuse against its schema.
            var sep = new ScriptedSep(request => request.Name == "GetDeviceInfo"
                ? DeviceInfo()
                : Reply("GetDeviceDateTimeResponse", new XAttribute("DateTime", DateTime.Now), new XAttribute("Zone", "UTC")));
            var context = ServicesContainer.Context();
            using (var container = Build(context))
            using (var scope = container.BeginLifetimeScope())
            {
                var device = Connect(scope, sep);

                // The connect sent exactly one request, carrying the current user's company code
                // as CurrentFacility.
                Assert.Equal(CompanyCode, (int)Assert.Single(sep.Requests).Attribute("CurrentFacility"));
                Assert.Same(known, device.Device);
                // The device info lands on known: firmware 2.1, MemoryUsed from
                // UsedByAllFacilities, and one detail from UsedByCurrentFacility; the device is
                // then stored through the device manager.
                Assert.Equal("2.1", known.FirmwareVersion);
                Assert.Equal(1024, known.MemoryUsed);
                Assert.Equal(256, Assert.Single(known.LockingPlanDetails).MemoryUsedByLockingPlan);
                devices.Verify(d => d.InsertOrUpdateDevice(known));

                Exception error = null;
                // An error in SendAsync reaches this handler instead of the caller: the send
                // yields null, the handler gets the schema validation exception and the device is
                // disconnected.
                device.SetErrorHandler((_, e) => error = e);
                Assert.Null(device.SendAsync(new GetDeviceDateTime()).Result);
                Assert.IsType<System.Xml.Schema.XmlSchemaValidationException>(error);
                Assert.False(device.IsConnected);
            }
        }

        [Fact]
        public void Synchronize_JobResultsFinishOrFailTheirJobsBeforeTheDeviceIsCleared()
        {
            // Jobs 21 and 22 with cylinder codes 4711 and 4712; only the first is reported
            // successful below.
            var finished = ComponentJob(1, 4711);
            var failed = ComponentJob(2, 4712);
            var context = ServicesContainer.Context();
            // The jobs sit in an in-memory set of the context, so the status changes made by
            // synchronization can be read off these same objects.
            context.JobTransfers = new InMemoryDbSet<JobTransfer>(finished, failed);
            var sep = new ScriptedSep(request =>
            {
                switch (request.Name.LocalName)
                {
                    case "GetDeviceInfo": return DeviceInfo();
                    case "GetComponentsJobsResults":
                        // The failed job's result carries one command result with Response 0xFF
                        // and the two data bytes 0x10 and 0x90.
                        return Reply("GetComponentsJobsResultsResponse",
                            JobResult(finished, true),
                            JobResult(failed, false, new XElement("ComponentCommandResult", new XAttribute("Response", 0xFF), Convert.ToBase64String(new byte[] { 0x10, 0x90 }))));
                    // DeleteData answers Result 0 under the Id DeleteData; every other request
                    // gets an empty reply named after it plus Response.
                    case "DeleteData": return Reply("Response", new XAttribute("Id", "DeleteData"), new XAttribute("Result", 0));
                    default: return Reply(request.Name.LocalName + "Response");
                }
            });

            using (var container = Build(context))
            using (var scope = container.BeginLifetimeScope())
            {
                Assert.True(Connect(scope, sep).SynchronizeAsync().Result);

                // The first five requests read the device: its info, media events, component
                // transactions, then media and component job results.
                Assert.Equal(new[] { "GetDeviceInfo", "GetMediaEvents", "GetComponentsTransactions", "GetMediaJobsResults", "GetComponentsJobsResults" },
                    sep.Requests.Take(5).Select(r => r.Name.LocalName));
                // Every request after those five carries an Action, in this order: component jobs,
                // media jobs, their results, component transactions and media events.
                Assert.Equal(new[] { "ComponentsJobs", "MediaJobs", "ComponentsJobsResults", "MediaJobsResults", "ComponentsTransactions", "MediaEvents" },
                    sep.Requests.Skip(5).Select(r => (string)r.Attribute("Action")));

                Assert.Equal(JobTransferStatus.Finished, finished.JobTransferStatusId);
                // FinishedTime is taken from the result's TimeStamp, not from the moment of
                // synchronization.
                Assert.Equal(RecordTime, finished.FinishedTime);
                Assert.False(finished.FailedExecution);
                // The failed job is flagged and, as every job of this device that no result finished, taken off it.
                Assert.True(failed.FailedExecution);
                Assert.Equal(JobTransferStatus.WaitForRelease, failed.JobTransferStatusId);
                // Exactly one error on the 'jobs' logger mentions 0x90, the second data byte of
                // the failed command.
                jobsLog.Verify(l => l.Error(It.Is<string>(s => s.Contains("0x90")), It.IsAny<object[]>()), Times.Once());
            }
        }

        /// <summary>
        /// One ComponentJobResult from a job's id, number and cylinder code, stamped RecordTime,
        /// with any command results as its children.
        /// </summary>
        private static XElement JobResult(JobTransfer job, bool result, params object[] commandResults) =>
            new XElement("ComponentJobResult", new XAttribute("Id", job.Id), new XAttribute("Number", job.JobNumber), new XAttribute("Source", "Remote"),
                new XAttribute("Component", job.ElectronicComponent.CylinderCode), new XAttribute("TimeStamp", RecordTime), new XAttribute("Result", result), commandResults);

        [Fact]
        public void MutationMedium_JobResultsReadFromItFinishTheirJobOnlyWithTheirChecksum()
        {
            var medium = new MutationMedium { Id = 9, MediumCode = 3001 };
            // The job's MutationMediumId ties it to medium 9; MediumCode 3001 is what the medium
            // search answer reports.
            var job = ComponentJob(3, 4711, medium.Id);
            var context = ServicesContainer.Context();
            context.JobTransfers = new InMemoryDbSet<JobTransfer>(job);

            // The medium holds its job results at 100..109: one 9-byte record with its checksum.
            var memory = new byte[128];
            var record = new CommandWriter();
            // Fields are packed bit by bit: number 21 and component 4711 in 16 bits each, day 2 in
            // 5, month 5 in 4, year 24 in 7, minute 0 in 6, hour 10 in 5, a success bit and two
            // zero bits, 62 bits in all.
            record.Write(job.JobNumber, 16);
            record.Write(4711, 16);
            record.Write(RecordTime.Day, 5);
            record.Write(RecordTime.Month, 4);
            record.Write(RecordTime.Year - 2000, 7);
            record.Write(RecordTime.Minute, 6);
            record.Write(RecordTime.Hour, 5);
            record.Write(true, 1);
            record.Write(0, 2);
            // Moving to bit 64 pads the fields to 8 bytes, so the checksum is the ninth byte,
            // index 108 once the record is copied at 100.
            record.Position = 64;
            record.WriteCheckSum();
            record.GetBinaryData().CopyTo(memory, 100);

            // Every request but GetDeviceInfo is answered from the medium's memory through
            // MediumJob.
            var sep = new ScriptedSep(request => request.Name == "GetDeviceInfo" ? DeviceInfo() : MediumJob(request, medium.MediumCode, memory));
            using (var container = Build(context))
            using (var scope = container.BeginLifetimeScope())
            {
                var device = Connect(scope, sep);

                // Changing the checksum byte makes the record fail its check: the sync throws
                // ArgumentException and the job stays Transferred.
                memory[108]++;
                var refused = Assert.Throws<AggregateException>(() => device.SynchronizeMutationMediumAsync(medium).Wait());
                Assert.IsType<ArgumentException>(refused.InnerException);
                Assert.Equal(JobTransferStatus.Transferred, job.JobTransferStatusId);

                // With the byte restored, the same record finishes the job with the recorded time.
                memory[108]--;
                Assert.True(device.SynchronizeMutationMediumAsync(medium).Result);
                Assert.Equal(JobTransferStatus.Finished, job.JobTransferStatusId);
                Assert.Equal(RecordTime, job.FinishedTime);
                var read = Convert.FromBase64String(sep.Requests.Last().Elements("MediumCommand").Last().Value);
                // The last command of the last request is the block read: 0x01, address 100 as low
                // byte 100 and high byte 0, then a length of 9 bytes.
                Assert.Equal(new byte[] { 0x01, 100, 0, 9 }, read);
            }
        }

        /// <summary>
        /// A FocusPro mutation medium on the device: it answers the medium search, the segment
        /// connection, the segment info (results at 100..109) and block reads from its memory.
        /// </summary>
        private static XElement MediumJob(XElement request, int mediumCode, byte[] memory, int resultEnd = 109)
        {
            // One MediumCommandResult is added per MediumCommand, with the command's opcode echoed
            // as Response.
            var reply = Reply("DoMediumJobResponse", new XAttribute("Result", true));
            foreach (var command in request.Elements("MediumCommand"))
            {
                var opCode = (int)command.Attribute("Command");
                var data = Convert.FromBase64String(command.Value);
                var answer = new CommandWriter();
                // Each answer starts with the command's first data byte; commands matched by none
                // of the cases below get only that byte.
                answer.Write(data[0], 8);
                // Opcode 0xF3 is answered with the company code in 16 bits and the medium code in
                // 24 bits, each field padded by a zero byte.
                if (opCode == 0xF3)
                {
                    answer.Write(0, 8);
                    answer.Write(CompanyCode, 16);
                    answer.Write(0, 8);
                    answer.Write(mediumCode, 24);
                    answer.Write(0, 8);
                }
                else if (data[0] == 0x12)
                {
                    // Data byte 0x12 is answered with three 16-bit values: 100, 100 and resultEnd,
                    // the bounds of the result segment.
                    answer.Write(100, 16);
                    answer.Write(100, 16);
                    answer.Write(resultEnd, 16);
                }
                else if (data[0] == 0x01)
                {
                    // Data byte 0x01 is answered with data[3] bytes of memory from the
                    // little-endian address in data[1] and data[2].
                    answer.Write(memory, data[1] | data[2] << 8, data[3]);
                }

                reply.Add(new XElement("MediumCommandResult", new XAttribute("Response", opCode), Convert.ToBase64String(answer.GetBinaryData())));
            }

            return reply;
        }

        [Fact]
        public void MutationMedium_WithoutJobResults_HandsItsJobsBackToBeSentAgain()
        {
            var medium = new MutationMedium { Id = 9, MediumCode = 3001 };
            var job = ComponentJob(3, 4711, medium.Id);
            // The change holds the job; after the sync the query below must count it as pending.
            var change = new EntityChange { Id = 1, LockingplanId = ServicesContainer.LockingPlanId, JobTransfers = new List<JobTransfer> { job } };
            var context = ServicesContainer.Context();
            context.JobTransfers = new InMemoryDbSet<JobTransfer>(job);

            // The medium's result segment is empty (100..100): it took none of its jobs to a lock.
            var sep = new ScriptedSep(request => request.Name == "GetDeviceInfo" ? DeviceInfo() : MediumJob(request, medium.MediumCode, new byte[128], 100));
            using (var container = Build(context))
            using (var scope = container.BeginLifetimeScope())
            {
                // The sync reports success although the medium held no result.
                Assert.True(Connect(scope, sep).SynchronizeMutationMediumAsync(medium).Result);

                // The job goes back to WaitForRelease, yet it still receives a FinishedTime.
                Assert.Equal(JobTransferStatus.WaitForRelease, job.JobTransferStatusId);
                Assert.NotNull(job.FinishedTime);
                Assert.Single(new[] { change }.AsQueryable().IsPendingChange());
            }
        }

        [Fact]
        public void SyncMutationMedium_WithActiveTransfersAndNoConnectedDevice_Fails()
        {
            var medium = new MutationMedium { Id = 9, MediumCode = 3001 };
            var context = ServicesContainer.Context();
            // The medium has an active job, and nothing here runs Connect, so no device is
            // connected.
            context.JobTransfers = new InMemoryDbSet<JobTransfer>(ComponentJob(3, 4711, medium.Id));
            using (var container = Build(context))
            {
                // SyncMutationMedium answers false rather than throwing for a device that is not
                // connected.
                Assert.False(container.Resolve<IPelriRel>().SyncMutationMedium(known, medium).Result);
            }
        }

        [Fact]
        public void DeviceDetection_LooksForNoDeviceWithoutALicence()
        {
            var context = ServicesContainer.Context();
            // An empty licence set, so there is no licence for detection to find.
            context.Licenses = new InMemoryDbSet<License>();
            var asked = new ManualResetEventSlim();
            var client = new Mock<IClientIdStore>();
            // The callback signals the first client id request, which marks the detection pass
            // asking for the licence.
            client.Setup(c => c.GetClientId()).Returns(Guid.NewGuid()).Callback(() => asked.Set());

            using (var container = Build(context, b =>
            {
                b.RegisterModule<LicensingModule>();
                b.RegisterInstance(client.Object).As<IClientIdStore>();
            }))
            {
                var messages = new List<DeviceMessage>();
                // Collects every DeviceMessage sent on the container's messenger.
                container.Resolve<IMessenger>().Register<DeviceMessage>(this, messages.Add);
                var pelriRel = container.Resolve<IPelriRel>();

                pelriRel.StartDeviceDiscovery();
                // The first detection pass runs ten seconds after the start and asks for the licence.
                Assert.True(asked.Wait(TimeSpan.FromSeconds(30)));
                // Half a second lets the pass finish after the client id is read before its
                // outcome is checked.
                Thread.Sleep(500);

                // No device is connected, and exactly one DeviceMessage went out, reporting no
                // connection.
                Assert.Empty(pelriRel.ConnectedDevices);
                Assert.False(Assert.Single(messages).IsConnected);
            }
        }
    }
}
