/*
 * Tests of the job steps of SEP transfer and job revert, through the job and revert managers, and
 * of the retention rules used by the job and event clean-up managers. Build puts one lock and the
 * given changes in the context. It swaps in a job repository whose inserts go straight into the
 * in-memory set, so a job created in one call is visible to the next query. The clean-up test uses
 * only mocked repositories and checks the cutoff dates passed to the delete calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autofac;
using EasyAccess.Tests.DataAccess;
using EasyAccess.Tests.Services;
using Moq;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Jobs;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.LockingPlans;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Transactions;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Devices;
using ObroRio.EasyAccess.Data.Model.Jobs;
using ObroRio.EasyAccess.Data.Model.Jobs.Helpers;
using ObroRio.EasyAccess.Data.Model.LockingPlans;
using Utility.Logging;
using Xunit;

namespace EasyAccess.Tests.Screens.Devices
{
    /// <summary>
    /// The job steps of the SEP transfer dialog (048) and the job revert dialog (052), through the job
    /// manager and the revert manager they call, and the plan's retention settings the clean-up
    /// managers follow (053).
    /// </summary>
    public class JobTransferScreenTests
    {
        /// <summary>The repository of the program whose inserts land in the in-memory set, as a save would.</summary>
        private sealed class InMemoryJobTransfers : JobTransferRepository
        {
            /// <summary>
            /// Passes the unit of work and logger to the program's repository unchanged.
            /// </summary>
            public InMemoryJobTransfers(IUnitOfWork unitOfWork, ILogger logger) : base(unitOfWork, logger) { }

            /// <summary>
            /// Adds to the context's set at once, without a save, so later queries in the same test
            /// see the job.
            /// </summary>
            public override void InsertOrUpdate(JobTransfer entity) => Context.JobTransfers.Add(entity);
        }

        /// <summary>
        /// The lock every change belongs to unless another is given; tests in this class share this
        /// one static instance.
        /// </summary>
        private static readonly ElectronicComponent Lock = new ElectronicComponent { Id = 1, CylinderCode = 300, MutationNumber = 4, LockingplanId = ServicesContainer.LockingPlanId };

        /// <summary>
        /// Each change gets a StartDate type, its own id as NewValue, the Finished status by
        /// default, and an empty job list.
        /// </summary>
        private static EntityChange Change(int id, Guid group, int status = JobTransferStatus.Finished, ElectronicComponent component = null) =>
            new EntityChange
            {
                Id = id, ChangeGroupId = group, ChangeTypeId = (int)ChangeType.Component_StartDate, NewValue = id.ToString(),
                ElectronicComponent = component ?? Lock, ElectronicComponentId = (component ?? Lock).Id,
                LockingplanId = ServicesContainer.LockingPlanId, JobTransferStatusId = status, JobTransfers = new List<JobTransfer>()
            };

        /// <summary>
        /// Registered per lifetime scope, so managers resolved from the returned container share
        /// one repository instance.
        /// </summary>
        private static IContainer Build(params EntityChange[] changes)
        {
            var context = ServicesContainer.Context();
            context.ElectronicComponents = new InMemoryDbSet<ElectronicComponent>(Lock);
            context.EntityChanges = new InMemoryDbSet<EntityChange>(changes);
            context.JobTransfers = new InMemoryDbSet<JobTransfer>();
            return ServicesContainer.Build(context, Philosophy.FocusPro,
                b => b.RegisterType<InMemoryJobTransfers>().As<IJobTransferRepository>().InstancePerLifetimeScope());
        }

        [Fact]
        public void SepTransfer_AssignsTheLocksPendingChangesToTheDevice_AndMovesTheJobThroughTheStatesItSets()
        {
            // A single pending change, and no stored job yet.
            var pending = Change(10, Guid.NewGuid(), JobTransferStatus.Pending);
            using (var container = Build(pending))
            {
                var jobs = container.Resolve<IJobManager>();
                var device = new Device { Id = 5 };

                // The transfer step reads the lock's transferred, pending and registered jobs.
                var ongoing = jobs.GetJobTransfersForComponent(
                    new[] { JobTransferStatus.Transferred, JobTransferStatus.Pending, JobTransferStatus.Edited }, Lock.Id).ToList();
                // Even with the job set empty, one result comes back, carrying the pending
                // change's status.
                var reference = Assert.Single(ongoing);
                Assert.Equal(JobTransferStatus.Pending, reference.JobTransferStatusId);

                // The new job is assigned to the device, starts in the edited state and takes over
                // the pending change.
                var registered = jobs.CreateNewJobTransfer(reference, device);
                // The id is set by hand so that the device listing can be compared by id.
                registered.Id = 20;
                Assert.Equal(new[] { 5, JobTransferStatus.Edited, 5 }, new[] { registered.DeviceId.Value, registered.JobTransferStatusId, registered.JobNumber });
                Assert.Same(pending, Assert.Single(registered.Changes));

                // Sent: the job is on the device, which the device list and the next run read.
                jobs.UpdateJobTransferStatusByRef(registered, JobTransferStatus.Transferred);
                // A transferred job counts as active in the plan and is listed for its device.
                Assert.Same(registered, Assert.Single(jobs.GetActiveComponentJobTransfersInCurrentLockingPlan()));
                Assert.Equal(registered.Id, Assert.Single(jobs.GetTransfersForDevice(5)).Id);

                // The next run cancels what an unfinished run left on the device; a failed send ends as 4.
                jobs.UpdateJobTransferStatus(registered, JobTransferStatus.Cancelled);
                Assert.NotNull(registered.FinishedTime);
                // A second job from the same reference, set by reference to the stored-in-job
                // state.
                var failed = jobs.CreateNewJobTransfer(reference, device);
                failed.Id = 21;
                jobs.UpdateJobTransferStatusByRef(failed, JobTransferStatus.StoredInJob);
                // Neither a cancelled job nor one in the stored-in-job state counts as active.
                Assert.Empty(jobs.GetActiveComponentJobTransfersInCurrentLockingPlan());
                // The non-ByRef update refuses to move this job to transferred and throws.
                Assert.Throws<InvalidOperationException>(() => jobs.UpdateJobTransferStatus(failed, JobTransferStatus.Transferred));
            }
        }

        [Fact]
        public void JobRevert_ListsTheChangeWithTheLaterOnesOfItsLockAndItsGroup_NewestFirst()
        {
            var group = Guid.NewGuid();
            var otherLock = new ElectronicComponent { Id = 2, LockingplanId = ServicesContainer.LockingPlanId };
            // Change 8 is earlier and change 12 later, on the same lock, each in its own group.
            // Change 11 shares change 10's group but is on another lock. Change 13 is still
            // pending.
            var earlier = Change(8, Guid.NewGuid());
            var chosen = Change(10, group);
            var sameGroupOtherLock = Change(11, group, component: otherLock);
            var later = Change(12, Guid.NewGuid());
            var notYetSent = Change(13, Guid.NewGuid(), JobTransferStatus.Pending);
            using (var container = Build(earlier, chosen, sameGroupOtherLock, later, notYetSent))
            {
                var user = container.Resolve<ICurrentUserManager>();
                // The revert manager is built by hand from managers resolved from the container.
                var revert = new JobRevertManager(container.Resolve<IJobManager>(), user, container.Resolve<IMediaManager>(),
                    container.Resolve<IAccessProfileManager>(), container.Resolve<IComponentsManager>());

                revert.InitializeData(chosen);

                // Newest first: the later change of the same lock, the group member on the other
                // lock, then the chosen change. The earlier change and the pending one are left
                // out.
                Assert.Equal(new[] { 12, 11, 10 }, revert.ChangesToRevertPreview.Select(c => c.Id));
                // With nothing reverted or in progress, all four flags are false.
                Assert.False(revert.HasBlockingOperation || revert.HasRevertedChanges || revert.TransferInProgress || revert.HasJobNumberResetJobs);

                // Marking a listed change as a revert and initialising again sets
                // HasRevertedChanges, so each InitializeData call reads the changes afresh.
                later.IsRevert = true;
                revert.InitializeData(chosen);
                Assert.True(revert.HasRevertedChanges);
            }
        }

        [Fact]
        public void RetentionSettings_DeleteOnlyJobsAndEventsOlderThanTheirDays_AndKeepAllWhenOffOrZero()
        {
            // Jobs are kept 30 days. Event retention is on, but with 0 days.
            var plan = new Lockingplan { Id = 3, JobsConservationTimeEnabled = true, JobsConservationTime = 30, EventsConservationTimeEnabled = true, EventsConservationTime = 0 };
            var plans = new Mock<ILockingplanRepository>();
            plans.Setup(p => p.Find(3)).Returns(plan);
            var jobs = new Mock<IJobTransferRepository>();
            var events = new Mock<ITransactionRepository>();

            // The id overload looks the plan up through Find; the later calls pass the plan
            // itself.
            new JobCleanUpManager(jobs.Object, plans.Object).CleanUpJobs(3);
            new TransactionCleanUpManager(events.Object, plans.Object).CleanUpTransactions(3);

            // The job cutoff is now minus 30 days, allowed one minute of drift.
            jobs.Verify(j => j.DeleteByExecuteSqlCommand(3, It.Is<DateTime>(d => Math.Abs((DateTime.Now.AddDays(-30) - d).TotalMinutes) < 1)), Times.Once);
            // Zero days leads to no event deletion at all, even with retention switched on.
            events.Verify(e => e.DeleteByExecuteSqlCommand(It.IsAny<int>(), It.IsAny<DateTime>()), Times.Never);

            // Job retention is now off and events are kept 90 days.
            plan.JobsConservationTimeEnabled = false;
            plan.EventsConservationTime = 90;
            new JobCleanUpManager(jobs.Object, plans.Object).CleanUpJobs(plan);
            new TransactionCleanUpManager(events.Object, plans.Object).CleanUpTransactions(plan);

            // The count still includes the first round's call, so Times.Once proves that the
            // second round deleted no jobs.
            jobs.Verify(j => j.DeleteByExecuteSqlCommand(It.IsAny<int>(), It.IsAny<DateTime>()), Times.Once);
            // The event cutoff lies before now minus 89 days, which fits 90 days.
            events.Verify(e => e.DeleteByExecuteSqlCommand(3, It.Is<DateTime>(d => d < DateTime.Now.AddDays(-89))), Times.Once);
        }
    }
}
