/*
 * Checks two steps of the FocusPro media block wizard against in-memory data. The first is the
 * components-manager query that pairs each requested lock of the current plan with its entry
 * points and denied media. The second is the save that sends a lost-medium request through the
 * command bus. Build fills a fresh context from a SoltaTraSets, adds the write-store module, and
 * registers the data layer's unit-of-work factory as an unconfigured Moq mock. The save test
 * passes the container's own IUnitOfWork into the request and then reads the recorded changes back
 * from that same unit of work's context.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Autofac;
using EasyAccess.Tests.DataAccess;
using EasyAccess.Tests.Services;
using Moq;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Jobs;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.WriteStore;
using ObroRio.EasyAccess.Data.WriteStore.Media;
using ObroRio.EasyAccess.Data.WriteStore.Modifications;
using ObroRio.EasyAccess.Presentation.Common.Helpers;
using Xunit;

namespace EasyAccess.Tests.Screens.Logs
{
    /// <summary>
    /// The media block wizard (FocusPro): its summary lists the locks the selected media open, and
    /// saving denies the media on those locks through the write store's lost-medium request.
    /// </summary>
    public class MediaBlockWizardTests
    {
        /// <summary>
        /// This plan id is used for a lock that the summary must omit even though its id is
        /// requested, because rows come only from locks of ServicesContainer.LockingPlanId.
        /// </summary>
        private const int OtherPlanId = 2;

        /// <summary>
        /// Each call makes a new context, so tests share no data. EntityChanges starts empty, so
        /// the save test sees only the changes its own request adds.
        /// </summary>
        private static IContainer Build(SoltaTraSets sets)
        {
            var context = ServicesContainer.Context();
            context.ElectronicComponents = new InMemoryDbSet<ElectronicComponent>(sets.Components);
            context.EntryPoints = new InMemoryDbSet<EntryPoint>(sets.EntryPoints);
            context.EntityChanges = new InMemoryDbSet<EntityChange>();
            return ServicesContainer.Build(context, Philosophy.FocusPro, builder =>
            {
                builder.RegisterModule<WriteStoreModule>();
                builder.RegisterInstance(new Mock<ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.IUnitOfWorkFactory>().Object).As<ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.IUnitOfWorkFactory>();
            });
        }

        /// <summary>
        /// These are the seed arrays for Build. Both default to empty, so a test fills only the
        /// sets it needs.
        /// </summary>
        private class SoltaTraSets
        {
            public ElectronicComponent[] Components = new ElectronicComponent[0];
            public EntryPoint[] EntryPoints = new EntryPoint[0];
        }

        /// <summary>
        /// DeniedMedia starts as an empty list so tests can add media to it directly. The plan
        /// defaults to the current plan.
        /// </summary>
        private static ElectronicComponent Lock(int id, int planId = ServicesContainer.LockingPlanId)
        {
            return new ElectronicComponent { Id = id, LockingplanId = planId, DeniedMedia = new List<ElectronicMediumBase>() };
        }

        [Fact]
        public void Summary_ListsEachAffectedLockOfThePlan_OncePerEntryPoint_WithItsDeniedMedia()
        {
            // Lock 1 has two entry points and one denied medium, and lock 2 has none. Lock 3 has
            // an entry point but is not requested, and lock 4 belongs to the other plan.
            var twoDoors = Lock(1);
            twoDoors.DeniedMedia.Add(new FocusPlusElectronicMedium { Id = 30 });
            var noDoor = Lock(2);
            var sets = new SoltaTraSets
            {
                Components = new[] { twoDoors, noDoor, Lock(3), Lock(4, OtherPlanId) },
                EntryPoints = new[]
                {
                    new EntryPoint { Id = 11, LockingplanId = ServicesContainer.LockingPlanId, ElectronicComponentId = 1, DoorNumber = "A1" },
                    new EntryPoint { Id = 12, LockingplanId = ServicesContainer.LockingPlanId, ElectronicComponentId = 1, DoorNumber = "A2" },
                    new EntryPoint { Id = 13, LockingplanId = ServicesContainer.LockingPlanId, ElectronicComponentId = 3, DoorNumber = "B1" }
                }
            };

            using (var container = Build(sets))
            {
                var components = container.Resolve<IComponentsManager>();

                // The ids of the locks the selected media open, as the summary step gathers them.
                var rows = components.GetAllElectronicComponentsWithDeniedMediaWithEntryPointsByComponentsIds(new[] { 1, 2, 4 }).ToArray();

                // Ids 1, 2 and 4 are requested. Lock 1 gives one row per door (A1 and A2), and
                // lock 2 gives a single row with no entry point, shown as '-'. Lock 4 gives
                // nothing because of its plan, and lock 3 is absent because it was not asked for.
                Assert.Equal(new[] { "1 A1", "1 A2", "2 -" }, rows.Select(r => $"{r.Item1.Id} {r.Item2?.DoorNumber ?? "-"}"));
                Assert.Equal(30, Assert.Single(rows[0].Item1.DeniedMedia).Id);
                // An empty id list returns no rows at all, not every lock of the plan.
                Assert.Empty(components.GetAllElectronicComponentsWithDeniedMediaWithEntryPointsByComponentsIds(new int[0]));
            }
        }

        [Fact]
        public async Task Save_RecordsOneDeniedMediumChangePerBlockedLock_InTheWizardsUnitOfWork()
        {
            using (var container = Build(new SoltaTraSets()))
            {
                // Each AddJobReferenceModification call records that medium 20 is denied on the
                // given lock. The collected JobModifications become the request's payload.
                var handler = new JobTriggeringHandler();
                // As the wizard denies the selected medium on each lock of the summary.
                foreach (var component in new[] { Lock(7), Lock(8) })
                {
                    handler.AddJobReferenceModification(component, e => e.DeniedMedia, 20);
                }
                var unitOfWork = container.Resolve<IUnitOfWork>();

                // The request carries the plan, the user name and the unit of work to write into,
                // so the changes land in the context read below.
                var response = await container.Resolve<ICommandBus>().Send(
                    new LostMediumMutationRequest(ServicesContainer.LockingPlanId, "anna", unitOfWork, handler.JobModifications));

                Assert.IsType<CommandSuccessResponse>(response);
                var changes = unitOfWork.Context.EntityChanges.ToArray();
                // Each blocked lock yields exactly one change, in the order the locks were added.
                // Its EntityId and ElectronicComponentId are both the lock's id, and its NewValue
                // is the medium id 20.
                Assert.Equal(new[] { "7 7 20", "8 8 20" }, changes.Select(c => $"{c.EntityId} {c.ElectronicComponentId} {c.NewValue}"));
                Assert.All(changes, c => Assert.Equal(("anna", ServicesContainer.LockingPlanId), (c.User, c.LockingplanId)));
            }
        }
    }
}
