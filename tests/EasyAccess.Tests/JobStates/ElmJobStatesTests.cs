/*
 * Drives the ELM job-transfer flow through the real container, but calls the private steps
 * directly instead of going through the polling loop. The test resolves the device manager,
 * reaches its private sync manager and nested SyncHandler type by reflection, and makes one
 * handler per ELM. The in-memory context starts with two jobs for one medium: one already on ELM B
 * and one current job with no device. A transfer through handler A adds a third job, on ELM A. A
 * job-done command for that job then finishes all three, and a reset of ELM B marks its
 * overwritten job removed. The steps must run in this order, because each assertion reads what the
 * previous step wrote into the shared context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading.Tasks;
using Autofac;
using EasyAccess.Tests.DataAccess;
using EasyAccess.Tests.Services;
using GalaSoft.MvvmLight.Messaging;
using GalleTec.Protocols.Seams.Core;
using GalleTec.Protocols.Seams.Core.Command;
using GalleTec.Protocols.Seams.Core.Data;
using GalleTec.Protocols.Seams.Core.Response;
using Moq;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Services.Utils;
using ObroRio.EasyAccess.Communication.ProgrammingDevice;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.Elm;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Jobs;
using ObroRio.EasyAccess.Data.Formatters;
using ObroRio.EasyAccess.Data.Model.Devices;
using ObroRio.EasyAccess.Data.Model.Jobs;
using ObroRio.EasyAccess.Data.Model.Media;
using Utility.Logging;
using Xunit;

namespace EasyAccess.Tests.JobStates
{
    public class ElmJobStatesTests
    {
        /// <summary>
        /// Fixed timestamp carried by the job-done command; every finished job is expected to hold
        /// exactly this value as its FinishedTime.
        /// </summary>
        private static readonly DateTime DoneTime = new DateTime(2024, 5, 2, 10, 0, 0);

        /// <summary>The repository of the program whose inserts land in the in-memory set, as a save would.</summary>
        private sealed class InMemoryJobTransfers : JobTransferRepository
        {
            public InMemoryJobTransfers(IUnitOfWork unitOfWork, ILogger logger) : base(unitOfWork, logger) { }

            /// <summary>
            /// The insert goes straight into the in-memory set with no save step, so a job the
            /// handler creates is visible to the very next query on context.JobTransfers.
            /// </summary>
            public override void InsertOrUpdate(JobTransfer entity) => Context.JobTransfers.Add(entity);
        }

        /// <summary>Runs a private step of the ELM sync manager or of its per-device handler.</summary>
        private static object Call(object target, string method, params object[] args) =>
            target.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, args);

        /// <summary>
        /// Every send on this connection succeeds with StatusCode.OK, so no step under test takes
        /// an error branch because of the device.
        /// </summary>
        private static Mock<IElmDeviceConnection> Connection()
        {
            var connection = new Mock<IElmDeviceConnection>();
            connection.Setup(c => c.SendJobAsync(It.IsAny<JobTransferCommand>())).Returns<JobTransferCommand>(cmd =>
            {
                var response = new JobTransferResponse { StatusCode = StatusCode.OK };
                // The reply echoes the identifier of the command it answers. For example, a
                // command for 4711/6 is acknowledged as 4711/6, the job the test later expects on
                // ELM A.
                response.JobIdentifier.MediumCode = cmd.JobIdentifier.MediumCode;
                response.JobIdentifier.JobNumber = cmd.JobIdentifier.JobNumber;
                return Task.FromResult(response);
            });
            connection.Setup(c => c.SendResetAsync()).Returns(Task.FromResult(new ResetResponse { StatusCode = StatusCode.OK }));
            // Reset and kill-media replies also succeed, so ResetElmAsync can run to its end.
            connection.Setup(c => c.SendKillMediaListAsync(It.IsAny<IEnumerable<int>>()))
                .Returns(Task.FromResult(new KillMediaResponse { StatusCode = StatusCode.OK }));
            return connection;
        }

        [Fact]
        public async Task ElmJob_IsTransferredWhenTheElmTakesItAndFinishedWithTheJobsItOverwritesWhenTheMediumTakesIt()
        {
            var medium = new FocusPlusElectronicMedium { Id = 9, MediumCode = 4711, LockingplanId = ServicesContainer.LockingPlanId };
            // ELM A alone carries the loopback address, which HandleJobDone is later given as the
            // sender; ELM B has no address.
            var elmA = new ElmDevice { Id = 1, Ip = IPAddress.Loopback.ToString(), LockingplanId = ServicesContainer.LockingPlanId };
            var elmB = new ElmDevice { Id = 2, LockingplanId = ServicesContainer.LockingPlanId };
            // Every seeded job is a Transferred medium job for the same medium; a null elm gives a
            // job tied to no device.
            JobTransfer Job(int id, int number, ElmDevice elm) => new JobTransfer
            {
                Id = id, JobNumber = number, MediumId = medium.Id, Medium = medium, JobTypeId = JobType.Medium, LockingplanId = ServicesContainer.LockingPlanId,
                JobTransferStatusId = JobTransferStatus.Transferred, ElmDeviceId = elm?.Id, ElmDevice = elm, Changes = new List<EntityChange>()
            };
            // Job 5 sits on ELM B and job 6 is the current one; the formatter below also issues
            // number 6, so the job ELM A takes shares the current job's number.
            var onElmB = Job(10, 5, elmB);
            var current = Job(11, 6, null);
            var context = ServicesContainer.Context();
            // Each set the steps touch is replaced with an in-memory set seeded with the test's
            // own objects, so assertions inspect the very instances the code updates.
            context.JobTransfers = new InMemoryDbSet<JobTransfer>(onElmB, current);
            context.EntityChanges = new InMemoryDbSet<EntityChange>();
            context.ElmDevices = new InMemoryDbSet<ElmDevice>(elmA, elmB);
            context.Media = new InMemoryDbSet<Medium>(medium);

            var formatter = new Mock<IFormatter>();
            // The mock is cast to the ELM formatter interface. Because Returns takes a factory,
            // each call yields a fresh transfer command for medium 4711, job 6.
            formatter.As<IElmFormatter>().Setup(f => f.GenerateJobTransferCommand(medium)).Returns(() =>
                new JobTransferCommand { JobIdentifier = { MediumCode = (uint)medium.MediumCode, JobNumber = 6 } });
            var loggers = new Mock<ILoggerFactory>();
            loggers.Setup(f => f.GetLogger(It.IsAny<string>())).Returns(new NullLogger());
            using (var container = ServicesContainer.Build(context, Philosophy.FocusPro, b =>
            {
                // Alongside the programming-device module, the callback swaps in the test's job
                // repository, formatter source, logging, messenger and dispatcher.
                b.RegisterModule<ProgrammingDeviceModule>();
                b.RegisterType<InMemoryJobTransfers>().As<IJobTransferRepository>().InstancePerLifetimeScope();
                b.RegisterInstance(Mock.Of<IFormattersManager>(m => m.GetFormatter() == formatter.Object)).As<IFormattersManager>();
                b.RegisterInstance(loggers.Object).As<ILoggerFactory>();
                b.RegisterInstance(new Messenger()).As<IMessenger>();
                // The manager starts the ELM status polling of a FocusPro plan; as if the program were exiting, it polls no device.
                b.RegisterInstance(Mock.Of<IPreventExitService>(p => p.IsExiting && p.StartBlocking() == Mock.Of<IDisposable>())).As<IPreventExitService>();
                b.RegisterInstance(new Mock<IDispatcherService>().Object).As<IDispatcherService>();
            }))
            {
                // Made off the test's synchronization context, which would wait for the endless polling loop.
                var elms = await Task.Run(() => container.Resolve<IElmDeviceManager>());
                // The sync manager and its SyncHandler type are private, so both are reached by
                // reflection on their names; renaming either breaks this test.
                var syncManager = elms.GetType().GetField("syncManager", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(elms);
                var handlerType = syncManager.GetType().GetNestedType("SyncHandler", BindingFlags.NonPublic);
                // Each handler is built from its device, a zero and the sync manager, and is
                // disposed in the finally block.
                var handlerA = (IDisposable)Activator.CreateInstance(handlerType, elmA, 0, syncManager);
                var handlerB = (IDisposable)Activator.CreateInstance(handlerType, elmB, 0, syncManager);
                try
                {
                    // The ELM takes the current job: a transfer of its own, on the device.
                    await (Task)Call(handlerA, "TransferAndUpdateJobAsync", medium.Id, false, elmA, Connection().Object);
                    // Single also proves that exactly one job was added for ELM A.
                    var onElmA = context.JobTransfers.Single(t => t.ElmDeviceId == elmA.Id);
                    Assert.Equal((6, JobTransferStatus.Transferred), (onElmA.JobNumber, onElmA.JobTransferStatusId));

                    // The medium takes it at ELM A: that job and the older one still on ELM B are finished.
                    var done = new JobDoneCommand { JobState = JobState.Completed, Timestamp = DoneTime };
                    done.JobIdentifier.MediumCode = 4711;
                    done.JobIdentifier.JobNumber = 6;
                    // Sent as if from the loopback address, so it is the report of ELM A about
                    // medium 4711, job 6.
                    Call(syncManager, "HandleJobDone", IPAddress.Loopback, done);

                    // All three jobs of the medium end Finished with the command's timestamp,
                    // including job 5 still held by ELM B and the current job with no device.
                    Assert.All(new[] { onElmB, current, onElmA }, t => Assert.Equal((JobTransferStatus.Finished, (DateTime?)DoneTime), (t.JobTransferStatusId, t.FinishedTime)));
                    // Only the job of the reporting ELM counts as removed from its device; job 5
                    // stays marked as on ELM B until that device is reset.
                    Assert.Equal(new[] { false, false, true }, new[] { onElmB, current, onElmA }.Select(t => t.RemovedFromElm));

                    // A reset of ELM B finds the overwritten job it held and marks it gone.
                    await (Task)Call(handlerB, "ResetElmAsync", elmB, Connection().Object);

                    Assert.True(onElmB.RemovedFromElm);
                    // The handler of ELM B keeps the overwritten job in its ignoreDelete set;
                    // identifiers are formatted as medium/job so they can be compared as text.
                    var ignored = (HashSet<JobIdentifier>)handlerType.GetField("ignoreDelete", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(handlerB);
                    Assert.Equal(new[] { "4711/5" }, ignored.Select(i => $"{i.MediumCode}/{i.JobNumber}"));
                }
                finally
                {
                    // Disposed even when an assertion fails, so no handler outlives the container.
                    handlerA.Dispose();
                    handlerB.Dispose();
                }
            }
        }
    }
}
