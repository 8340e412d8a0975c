/*
 * Checks read-store queries and the data migration against a SoltaTra context whose DbSets are
 * swapped for InMemoryDbSet instances, so the LINQ runs in memory. Query classes get that context
 * through a mocked IUnitOfWorkFactory whose Create returns a unit of work exposing it. Each test
 * fills the sets it needs, runs one query, and asserts on the ids, names, counts or flags the
 * query projects. The migration test uses a subclass whose SaveChanges writes nothing.
 */
using System.Collections.Generic;
using System.Linq;
using Moq;
using ObroRio.EasyAccess.Data.DataLayer.Contexts;
using ObroRio.EasyAccess.Data.DataLayer.Migrations;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Data.Model.AccessProfiles;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Jobs;
using ObroRio.EasyAccess.Data.Model.LockingPlans;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.Model.People;
using ObroRio.EasyAccess.Data.Model.Reports;
using ObroRio.EasyAccess.Data.Model.UserPreferences;
using ObroRio.EasyAccess.Data.ReadStore.Components;
using ObroRio.EasyAccess.Data.ReadStore.EntryPoints;
using ObroRio.EasyAccess.Data.ReadStore.Jobs;
using ObroRio.EasyAccess.Data.ReadStore.Media.Filters;
using Xunit;
using StandardGridQuery = ObroRio.EasyAccess.Data.ReadStore.Components.Standard.ElectronicComponentsGridQuery;
using MatrixCell = ObroRio.EasyAccess.Data.Model.Matrix.Matrix;

namespace EasyAccess.Tests.DataAccess
{
    public class ReadStoreQueryTests
    {
        /// <summary>
        /// Builds a change of the given component in locking plan 1 with one JobTransfer per status
        /// passed; with no statuses the transfer list is empty rather than null.
        /// </summary>
        private static EntityChange Change(int componentId, params int[] transferStates)
        {
            return new EntityChange
            {
                ElectronicComponentId = componentId,
                LockingplanId = 1,
                JobTransfers = transferStates.Select(s => new JobTransfer { JobTransferStatusId = s }).ToList()
            };
        }

        /// <summary>
        /// A context whose sets are replaced by in-memory ones; its model is never built.
        /// </summary>
        private static SoltaTra Context()
        {
            // The connect timeout is one second, and tests assign in-memory sets before any query
            // runs.
            return new SoltaTra("Data Source=localhost,1;Initial Catalog=EasyAccess;Connect Timeout=1");
        }

        /// <summary>
        /// Every Create call returns the same mocked unit of work, so a query that creates several
        /// units of work still reads this one context.
        /// </summary>
        private static IUnitOfWorkFactory Factory(SoltaTra context)
        {
            var uow = new Mock<IUnitOfWork>();
            uow.Setup(u => u.Context).Returns(context);
            var factory = new Mock<IUnitOfWorkFactory>();
            factory.Setup(f => f.Create()).Returns(uow.Object);
            return factory.Object;
        }

        [Fact]
        public void IsPendingChange_KeepsChangesWhoseTransfersAllFailedOrWereDroppedByTheirDevice()
        {
            // Change 1 has no transfers, change 2 only StoredInJob and WaitForRelease, and change
            // 3 includes Edited; only 1 and 2 stay, and ToArray keeps the source order, giving {1,
            // 2}.
            var changes = new List<EntityChange>
            {
                Change(1),
                Change(2, JobTransferStatus.StoredInJob, JobTransferStatus.WaitForRelease),
                Change(3, JobTransferStatus.StoredInJob, JobTransferStatus.Edited)
            };

            var pending = changes.AsQueryable().IsPendingChange().Select(c => c.ElectronicComponentId).ToArray();

            Assert.Equal(new int?[] { 1, 2 }, pending);
        }

        [Fact]
        public void ManagementStatusOk_LeavesOutLostDestroyedAndDefectiveMedia()
        {
            // Each medium's id equals its status id, so the surviving ids are the surviving
            // statuses: 1 to 3 pass and 4 to 6 are left out.
            var media = new[] { 1, 2, 3, 4, 5, 6 }.Select(s => new StandardFocusElectronicMedium { Id = s, MediumManagementStatusId = s }).AsQueryable();

            Assert.Equal(new[] { 1, 2, 3 }, media.ManagementStatusOk().Select(m => m.Id).ToArray());
        }

        [Fact]
        public void UnfinishedJobsCount_FlagsPendingChangesAndCountsEachOpenJobOnce()
        {
            var component7 = new ElectronicComponent { Id = 7 };
            var component8 = new ElectronicComponent { Id = 8 };
            JobTransfer Transfer(ElectronicComponent c, int job, int state) =>
                new JobTransfer { ElectronicComponent = c, ElectronicComponentId = c.Id, LockingplanId = 1, JobNumber = job, JobTransferStatusId = state };
            var context = Context();
            // Component 7 gets a change without transfers, the kind the first test shows as
            // pending, plus one with an Edited transfer; component 8 only has a change with an
            // Edited transfer.
            context.EntityChanges = new InMemoryDbSet<EntityChange>(Change(7), Change(7, JobTransferStatus.Edited), Change(8, JobTransferStatus.Edited));
            // Job 4 of component 7 has two transfers, while component 8 has three transfers in
            // three different jobs.
            context.JobTransfers = new InMemoryDbSet<JobTransfer>(
                Transfer(component7, 4, JobTransferStatus.Edited),
                Transfer(component7, 4, JobTransferStatus.Transferred),
                Transfer(component8, 5, JobTransferStatus.Transferred),
                Transfer(component8, 6, JobTransferStatus.Edited),
                Transfer(component8, 9, JobTransferStatus.StoredInJob));

            // The result is keyed by component id: 7 yields (1, 1), its job 4 counted once despite
            // two transfers, and 8 yields (0, 2) from its three jobs.
            var counts = new StandardGridQuery(Factory(context)).GetAllUnfinishedJobsCount(1);

            Assert.Equal(new System.Tuple<int, int>(1, 1), counts[7]);
            Assert.Equal(new System.Tuple<int, int>(0, 2), counts[8]);
        }

        [Fact]
        public void PendingTransfer_OfOneChange_ShowsTheMediumOfThatChange()
        {
            var medium = new StandardFocusElectronicMedium { Id = 4, MediumCode = 3001 };
            var row = new Transfer();

            // Adding a change that has a medium fills the row's medium id and code from it (4 and
            // 3001) and sets its job type to Medium.
            row.Add(new EntityChange { Id = 1, Medium = medium, MediumId = medium.Id });

            Assert.Equal(new int?[] { 4, 3001 }, new[] { row.MediumId, row.MediumCode });
            Assert.Equal(JobType.Medium, row.JobTypeId);
        }

        [Fact]
        public void EntryPointsGrid_NamesThePropertyBuildingFloorAndTenantAboveEachEntryPoint()
        {
            // Floor, building and property form a three-level parent chain; the grid names each
            // level, and the tenant name is expected to be null here.
            var property = new Hierarchy { Id = 1, Name = "Campus", LockingplanId = 1 };
            var building = new Hierarchy { Id = 2, Name = "House A", Parent = property, LockingplanId = 1 };
            var floor = new Hierarchy { Id = 3, Name = "Ground floor", Parent = building, LockingplanId = 1 };
            var entryPoint = new EntryPoint { Id = 10, LockingplanId = 1, DoorNumber = "A-001", Hierarchy = floor, HierarchyId = 3, ElectronicComponentId = 7 };
            var context = Context();
            context.Hierarchies = new InMemoryDbSet<Hierarchy>(property, building, floor);
            // Entry point 11 belongs to locking plan 2, so querying plan 1 leaves one row and
            // Single does not throw.
            context.EntryPoints = new InMemoryDbSet<EntryPoint>(entryPoint, new EntryPoint { Id = 11, LockingplanId = 2 });

            var row = new EntryPointsGridQuery(Factory(context)).GetAllEntryPoints(1).Single();

            Assert.Equal(new[] { "Campus", "House A", "Ground floor", null }, new[] { row.PropertyName, row.BuildingName, row.FloorName, row.TenantName });
            Assert.Equal("A-001", row.DoorNumber);
            Assert.Equal(7, row.ElectronicComponentId);
        }

        [Fact]
        public void MechanicalKeys_AreElectronicallyAuthorizedOnlyWhenTheDoorsElectronicComponentAllowsThem()
        {
            var designation = new Designation { Id = 3 };
            // Both keys share designation 3 and deny no components, so only the access profile
            // tells them apart.
            StandardFocusElectronicMedium Key(int id) => new StandardFocusElectronicMedium { Id = id, Designation = designation, DesignationId = 3, ElectronicComponentsWhichMediumIsDenied = new List<ElectronicComponent>() };
            var component = new ElectronicComponent { Id = 7, LockingplanId = 1 };
            var allowedKey = Key(22);
            var context = Context();
            // Mechanical component 5 sits at position 9, the matrix gives position 9 to
            // designation 3, and entry point 10 ties component 5 to electronic component 7.
            context.MechanicalComponents = new InMemoryDbSet<MechanicalComponent>(new MechanicalComponent { Id = 5, LockingplanId = 1, ConceptPositionId = 9 });
            context.EntryPoints = new InMemoryDbSet<EntryPoint>(new EntryPoint { Id = 10, LockingplanId = 1, MechanicalComponentId = 5, ElectronicComponentId = 7 });
            context.Matrices = new InMemoryDbSet<MatrixCell>(new MatrixCell { PositionId = 9, DesignationId = 3, LockingplanId = 1 });
            context.Media = new InMemoryDbSet<Medium>(Key(21), allowedKey);
            context.ElectronicComponents = new InMemoryDbSet<ElectronicComponent>(component);
            // The profile allows component 7 and assigns only key 22, so 22 is authorized and 21
            // is not, rendered as "21:False" and "22:True".
            context.AccessProfiles = new InMemoryDbSet<AccessProfile>(new AccessProfile
            {
                LockingplanId = 1,
                AllowedComponents = new List<ElectronicComponent> { component },
                DeniedComponents = new List<ElectronicComponent>(),
                AssignedMedia = new List<StandardUseElectronicMedium> { allowedKey }
            });

            var keys = new MechanicalComponentsGridQuery(Factory(context)).GetAllowedMediaForMechanicalComponent(5, 1);

            Assert.Equal(new[] { "21:False", "22:True" }, keys.Select(k => k.Item1.Id + ":" + k.Item2).ToArray());
        }

        /// <summary>
        /// SaveChanges returns 0 without calling the base class, so code under test can save
        /// against in-memory sets with no database write.
        /// </summary>
        private class SavelessContext : SoltaTra
        {
            public SavelessContext() : base("Data Source=localhost,1;Initial Catalog=EasyAccess;Connect Timeout=1")
            {
            }

            public override int SaveChanges() => 0;
        }

        [Fact]
        public void DataMigration_GivesAHotelPlansSummerTimeOnlyToTheComponentsOfThatPlan()
        {
            // The report, person, layout and hierarchy sets are empty in-memory sets, and only the
            // locking plans and components carry data.
            var context = new SavelessContext
            {
                Hierarchies = new InMemoryDbSet<Hierarchy>(),
                ReportTemplatesTexts = new InMemoryDbSet<ReportTemplateText>(),
                ReportDefinitions = new InMemoryDbSet<ReportDefinition>(),
                ReportTemplates = new InMemoryDbSet<ReportTemplate>(),
                People = new InMemoryDbSet<Person>(),
                GridLayouts = new InMemoryDbSet<GridLayout>(),
                Lockingplans = new InMemoryDbSet<Lockingplan>(
                    new Lockingplan { Id = 1, PhilosophyId = MediaPhilosophy.FocusProSmall, Summertime = false },
                    new Lockingplan { Id = 2, PhilosophyId = MediaPhilosophy.FocusProBig, Summertime = true }),
                ElectronicComponents = new InMemoryDbSet<ElectronicComponent>(
                    new ElectronicComponent { Id = 7, LockingplanId = 1, SummerTime = true },
                    new ElectronicComponent { Id = 8, LockingplanId = 3, SummerTime = false })
            };

            // Component 7 starts with SummerTime true in plan 1, whose Summertime is false, and
            // ends false; component 8 points at plan 3, which is not in the set, and stays false
            // rather than taking plan 2's true.
            DataMigration.Migrate(context);

            Assert.Equal(new[] { false, false }, context.ElectronicComponents.Select(ec => ec.SummerTime).ToArray());
        }
    }
}
