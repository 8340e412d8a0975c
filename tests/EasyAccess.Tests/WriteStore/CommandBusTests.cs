/*
 * Sends requests through the ICommandBus that WriteStoreModule supplies, then checks the responses
 * and what reached the mocked units of work. Build makes a container per test over a context whose
 * EntityChanges set holds the given changes and whose JobTransfers set starts empty. It also
 * registers the mock unit-of-work factory, so the handlers behind the bus work on the mocks the
 * test verifies afterwards. Package wraps one component's modifications for a mass-edit request.
 * Responses come back as CommandSuccessResponse, or as CommandFailResponse holding the exception,
 * and carry the request's id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Autofac;
using EasyAccess.Tests.DataAccess;
using EasyAccess.Tests.Services;
using Moq;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks;
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Components;
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Jobs;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Jobs;
using ObroRio.EasyAccess.Data.Model.Jobs.Helpers;
using ObroRio.EasyAccess.Data.WriteStore;
using ObroRio.EasyAccess.Data.WriteStore.Components.Standard;
using ObroRio.EasyAccess.Data.WriteStore.Jobs;
using ObroRio.EasyAccess.Data.WriteStore.Modifications;
using ObroRio.EasyAccess.Data.WriteStore.Modifications.Components;
using Xunit;
using JobTransferStatusModel = ObroRio.EasyAccess.Common.Localization.Model.Job.JobTransferStatus;

namespace EasyAccess.Tests.WriteStore
{
    /// <summary>
    /// Requests sent through the command bus of the program's WriteStoreModule, next to its data and
    /// service modules; the units of work are mocks over a context with in-memory sets.
    /// </summary>
    public class CommandBusTests
    {
        private static IContainer Build(IUnitOfWorkFactory unitOfWorkFactory, params EntityChange[] changes)
        {
            var context = ServicesContainer.Context();
            context.EntityChanges = new InMemoryDbSet<EntityChange>(changes);
            context.JobTransfers = new InMemoryDbSet<JobTransfer>();
            return ServicesContainer.Build(context, Philosophy.Standard, builder =>
            {
                builder.RegisterModule<WriteStoreModule>();
                // Because this registration comes after the module, Autofac's rule that the last
                // registration of a service wins lets the mock replace any factory the module
                // provides.
                builder.RegisterInstance(unitOfWorkFactory).As<IUnitOfWorkFactory>();
            });
        }

        private static EntityModificationsPackage Package(int componentId, params ElectronicComponentModification[] changes)
        {
            return new EntityModificationsPackage(componentId, new System.Numerics.BigInteger(componentId), changes);
        }

        /// <summary>
        /// Equal edits are gathered per property across locks. The start date both locks share goes
        /// out as one BulkUpdate over ids 7 and 8, and the transaction limit only lock 7 got goes
        /// out over id 7 alone. The new side, 50 rather than 10, is what gets written.
        /// </summary>
        [Fact]
        public async Task StandardMassEdit_BulkUpdatesEachEditedPropertyAndRecordsTheChangesTheJobsAreMadeOf()
        {
            var startDate = new DateTime(2030, 5, 1);
            var inserted = new List<EntityChange>();
            var uow = new Mock<IElectronicComponentsMassEditUnitOfWork>();
            uow.Setup(u => u.Context).Returns(ServicesContainer.Context());
            uow.Setup(u => u.BulkInsert(It.IsAny<IEnumerable<EntityChange>>())).Callback<IEnumerable<EntityChange>>(inserted.AddRange);
            var factory = new Mock<IUnitOfWorkFactory>();
            factory.Setup(f => f.CreateElectronicComponentMassEditUnitOfWork()).Returns(uow.Object);

            using (var container = Build(factory.Object))
            {
                var request = new StandardMassEditRequest(ServicesContainer.LockingPlanId, "anna", new[]
                {
                    Package(7,
                        new ElectronicComponentModification(startDate, null, ElectronicComponentModificationType.StartDate),
                        new ElectronicComponentModification(50, 10, ElectronicComponentModificationType.TransactionLimit),
                        new ElectronicComponentModification(3, 1, ElectronicComponentModificationType.BatteryStatus)),
                    Package(8, new ElectronicComponentModification(startDate, null, ElectronicComponentModificationType.StartDate))
                });

                var response = await container.Resolve<ICommandBus>().Send(request);

                Assert.IsType<CommandSuccessResponse>(response);
                Assert.Equal(request.RequestId, response.RequestId);
            }

            uow.Verify(u => u.BulkUpdate("StartDate.Date", startDate, It.Is<IEnumerable<int>>(ids => ids.SequenceEqual(new[] { 7, 8 }))));
            uow.Verify(u => u.BulkUpdate("TransactionLimit", 50, It.Is<IEnumerable<int>>(ids => ids.SequenceEqual(new[] { 7 }))));
            // The save uses the request's plan id, and every recorded row below carries that plan
            // and the request's user.
            uow.Verify(u => u.SaveChanges(ServicesContainer.LockingPlanId));
            // The battery status is read from the lock, not written to it: it leaves no change.
            Assert.Equal(
                new[] { "7 203 - 05/01/2030 00:00:00", "7 201 10 50", "8 203 - 05/01/2030 00:00:00" },
                inserted.Select(c => $"{c.ElectronicComponentId} {c.ChangeTypeId} {(c.OriginalValue == "" ? "-" : c.OriginalValue)} {c.NewValue}"));
            Assert.Equal((int)ChangeType.Component_StartDate, inserted[0].ChangeTypeId);
            Assert.All(inserted, c => Assert.Equal(("anna", ServicesContainer.LockingPlanId), (c.User, c.LockingplanId)));
        }

        /// <summary>
        /// The first request moves a transferred job to Finished. The second asks to move an
        /// already finished job to StoredInJob and is refused.
        /// </summary>
        [Fact]
        public async Task UpdateJobTransferStatus_FinishesTransferredJobsAndRefusesABatchWithAFinishedOne()
        {
            var jobs = new Mock<IJobsUnitOfWork>();
            jobs.Setup(u => u.Context).Returns(ServicesContainer.Context());
            var factory = new Mock<IUnitOfWorkFactory>();
            factory.Setup(f => f.CreateJobsUnitOfWork()).Returns(jobs.Object);
            // As the VNT terminal reports the jobs its media took: they are on the device (Transferred).
            var waiting = new JobTransfer { Id = 1, MediumId = 20, IgnoreJobNumber = true, JobTransferStatusId = JobTransferStatus.Transferred };
            var finished = new JobTransfer { Id = 2, MediumId = 21, JobTransferStatusId = JobTransferStatus.Finished };

            using (var container = Build(factory.Object))
            {
                var bus = container.Resolve<ICommandBus>();

                // Finishing stamps FinishedTime, calls UpdateIgnoreMutationNumber(20, false) for
                // medium 20, whose transfer had IgnoreJobNumber set, and saves once.
                var done = await bus.Send(new UpdateJobTransferStatusRequest(ServicesContainer.LockingPlanId, "anna", new[] { waiting }, JobTransferStatus.Finished, new IJobModification[0]));

                Assert.IsType<CommandSuccessResponse>(done);
                Assert.Equal(JobTransferStatus.Finished, waiting.JobTransferStatusId);
                Assert.NotNull(waiting.FinishedTime);
                jobs.Verify(u => u.UpdateIgnoreMutationNumber(20, false));
                jobs.Verify(u => u.SaveChanges(ServicesContainer.LockingPlanId), Times.Once());

                // A refused batch comes back as a CommandFailResponse; Send itself does not throw.
                var refused = await bus.Send(new UpdateJobTransferStatusRequest(ServicesContainer.LockingPlanId, "anna", new[] { finished }, JobTransferStatus.StoredInJob, new IJobModification[0]));

                Assert.IsType<InvalidOperationException>(Assert.IsType<CommandFailResponse>(refused).Exception);
                Assert.Equal(JobTransferStatus.Finished, finished.JobTransferStatusId);
                // Times.Once counts every call so far, so a single save here means the refused
                // batch saved nothing and the transfer stayed Finished.
                jobs.Verify(u => u.SaveChanges(ServicesContainer.LockingPlanId), Times.Once());
            }
        }

        /// <summary>
        /// The only data is one change for lock 7 with no transfers, over an empty JobTransfers
        /// set. Even so, the job manager lists one transfer for the lock, with status Available and
        /// holding exactly that change.
        /// </summary>
        [Fact]
        public void PendingComponentJob_IsTheAvailableJobTheScreensList()
        {
            var component = new ElectronicComponent { Id = 7, LockingplanId = ServicesContainer.LockingPlanId };
            var change = new EntityChange
            {
                Id = 1, LockingplanId = ServicesContainer.LockingPlanId, ElectronicComponentId = 7, ElectronicComponent = component,
                ChangeTypeId = (int)ChangeType.Component_StartDate, JobTransfers = new List<JobTransfer>()
            };
            var jobs = new Mock<IJobsUnitOfWork>();
            jobs.Setup(u => u.Context).Returns(ServicesContainer.Context());
            var factory = new Mock<IUnitOfWorkFactory>();
            factory.Setup(f => f.CreateJobsUnitOfWork()).Returns(jobs.Object);

            using (var container = Build(factory.Object, change))
            {
                // The statuses the device screens ask for: transferred, edited and the unsent ones (1).
                var pending = Assert.Single(container.Resolve<IJobManager>().GetJobTransfersForComponent(new[] { 3, 2, 1 }, 7));
                Assert.Equal((int)JobTransferStatusModel.EnumValues.Available, pending.JobTransferStatusId);
                Assert.Same(change, Assert.Single(pending.Changes));
            }
        }
    }
}
