/*
 * Round-trip tests of locking-plan export and import. A plan with related entities is seeded into
 * one in-memory context and exported to a temporary file by IExportService. IImportService then
 * imports the file into a fresh empty context, and the stored rows are checked field by field.
 * Each test instance gets its own file name, which Dispose deletes, and both directions run
 * through ImportExportContainer under the Standard philosophy. ExportAndImportBack bundles the
 * shared steps for tests that check a single entity.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autofac;
using Moq;
using ObroRio.EasyAccess.Common.Core.Notifications;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Data.DataLayer.Contexts;
using ObroRio.EasyAccess.Data.Model.AccessProfiles;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.LockingPlans;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.ImportExport.Common;
using ObroRio.EasyAccess.ImportExport.Services;
using Xunit;

namespace EasyAccess.Tests.ImportExport
{
    public class LockingPlanExportImportTests : IDisposable
    {
        /// <summary>
        /// A new GUID per test instance keeps separate tests from sharing the file.
        /// </summary>
        private readonly string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".seadata");

        public void Dispose()
        {
            // File.Delete does nothing when the file is absent, so a test that failed before
            // writing still disposes cleanly.
            File.Delete(file);
        }

        /// <summary>
        /// The plan and its State get the same id, ServicesContainer.LockingPlanId, which the
        /// seeded entities also use as their LockingplanId.
        /// </summary>
        private static Lockingplan Plan()
        {
            return new Lockingplan
            {
                Id = Services.ServicesContainer.LockingPlanId, LockingplanNumber = "4711", Name = "Office", PhilosophyId = 1,
                PlanningTypeId = 1, SystemId = 1, State = new LockingPlanState { Id = Services.ServicesContainer.LockingPlanId }
            };
        }

        [Fact]
        public void ExportedPlan_IsImportedBackWithItsDesignationsPositionsAndComponents()
        {
            var plan = Plan();
            // The State is seeded as an entity of its own as well, so it sits in its own set and
            // not only on the plan.
            var source = ImportExportContainer.Context(
                plan, plan.State,
                new Designation { Id = 3, SeaId = 30, Code = "A", Name = "Alpha", SequentialNumber = 1, LockingplanId = plan.Id },
                new ConceptPosition { Id = 4, SeaId = 40, Position = "P1", Order = 1, LockingplanId = plan.Id },
                new MechanicalComponent { Id = 5, CylinderNumber = 7, Count = 2, LockingplanId = plan.Id });
            using (var container = ImportExportContainer.Build(source, Philosophy.Standard))
            {
                var export = container.Resolve<IExportService>();
                export.ExportLockingplanToFile(file, Mock.Of<IProgressIndicator>(), LockingPlanExportOperation.NotIncludingPersonalData);
                Assert.True(export.IsSuccessful, export.Message.ToString());
                // The export must also leave the source plan's state at Edit.
                Assert.Equal(LockingPlanStatus.Edit, plan.State.Status);
            }

            var target = ImportExportContainer.Context();
            using (var container = ImportExportContainer.Build(target, Philosophy.Standard))
            {
                var import = container.Resolve<IImportService>();
                var imported = import.ImportLockingPlanFromFile(file, Mock.Of<IProgressIndicator>());

                // The importer's message is shown if the status is not ImportSuccessful.
                Assert.True(ImportStatus.ImportSuccessful == import.LockingPlanImportStatus, import.Message.ToString());
                Assert.Equal("4711", imported.LockingplanNumber);
                var storedPlan = target.Lockingplans.Single();
                Assert.Equal("Office", storedPlan.Name);
                // The philosophy is read from the stored plan through the data-layer extension, so
                // the imported PhilosophyId must map back to Standard.
                Assert.Equal(Philosophy.Standard, ObroRio.EasyAccess.Data.DataLayer.ModelExtensions.LockingplanExtensions.GetPhilosophy(storedPlan));
                var designation = target.Designations.Single();
                // LockingplanId is compared with the stored plan's id rather than the source id,
                // so the link holds whatever key the import assigned, while SeaId must come across
                // unchanged.
                Assert.Equal(new object[] { 30, "A", "Alpha", storedPlan.Id }, new object[] { designation.SeaId, designation.Code, designation.Name, designation.LockingplanId });
                Assert.Equal("P1", target.ConceptPositions.Single().Position);
                var component = target.MechanicalComponents.Single();
                // CylinderNumber 7, Count 2 and the link to the plan must all survive the round
                // trip.
                Assert.Equal(new[] { 7, 2, storedPlan.Id }, new[] { component.CylinderNumber, component.Count, component.LockingplanId });
            }
        }

        /// <summary>
        /// A Standard plan holding the entity, exported and imported into an empty database.
        /// </summary>
        private SoltaTra ExportAndImportBack(object entity)
        {
            var plan = Plan();
            using (var container = ImportExportContainer.Build(ImportExportContainer.Context(plan, plan.State, entity), Philosophy.Standard))
            {
                container.Resolve<IExportService>().ExportLockingplanToFile(file, Mock.Of<IProgressIndicator>(), LockingPlanExportOperation.NotIncludingPersonalData);
            }

            var target = ImportExportContainer.Context();
            using (var container = ImportExportContainer.Build(target, Philosophy.Standard))
            {
                var import = container.Resolve<IImportService>();
                import.ImportLockingPlanFromFile(file, Mock.Of<IProgressIndicator>());
                Assert.True(ImportStatus.ImportSuccessful == import.LockingPlanImportStatus, import.Message.ToString());
            }

            return target;
        }

        [Fact]
        public void ExportedLock_KeepsItsAccessOnErrorSettingWhenImportedBack()
        {
            // The dates and the denied-media list are given as empty objects rather than left
            // null.
            var target = ExportAndImportBack(new ElectronicComponent
            {
                Id = 5, CylinderCode = 300, LockingplanId = Services.ServicesContainer.LockingPlanId, SwVersion = "DK 100", SwConfigId = 1, AllowAccessOnError = true,
                StartDate = new ActivableDate(), EndDate = new ActivableDate(), DeniedMedia = new List<ElectronicMediumBase>()
            });

            // AllowAccessOnError was true on export and must still be true after import.
            Assert.True(target.ElectronicComponents.Single().AllowAccessOnError);
        }

        [Fact]
        public void ExportedAccessProfileWithoutDates_IsImportedBack()
        {
            var target = ExportAndImportBack(new AccessProfile
            {
                Id = 8, Name = "Night", OwnerTypeId = AccessProfileOwnerType.Medium, LockingplanId = Services.ServicesContainer.LockingPlanId,
                AllowedComponents = new List<ElectronicComponent>(), DeniedComponents = new List<ElectronicComponent>(),
                AllowedDoorGroups = new List<DoorGroup>(), AssignedMedia = new List<StandardUseElectronicMedium>()
            });

            // The profile was given no start date. After import StartDate exists, but its Date is
            // null.
            Assert.Null(target.AccessProfiles.Single(a => a.Name == "Night").StartDate.Date);
        }
    }
}
