/*
 * Each test builds entities with recorded changes, runs one real service over them, and checks
 * which changes remain and where they now point. The two archive tests share one temporary file:
 * one container exports a plan into it from a source context, then a second container over a
 * separate target context restores or imports it. Id clashes already present in the target force
 * the plan's rows onto new ids. The revert and formatter tests need no file and work on in-memory
 * sets or plain arrays.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Autofac;
using EasyAccess.Tests.DataAccess;
using EasyAccess.Tests.ImportExport;
using EasyAccess.Tests.Services;
using Moq;
using ObroRio.EasyAccess.Common.Core.Firmware;
using ObroRio.EasyAccess.Common.Core.Notifications;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks;
using ObroRio.EasyAccess.Data.Formatters;
using ObroRio.EasyAccess.Data.Model.Common;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.GarbeRia;
using ObroRio.EasyAccess.Data.Model.Jobs;
using ObroRio.EasyAccess.Data.Model.Jobs.Helpers;
using ObroRio.EasyAccess.Data.Model.LockingPlans;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.ImportExport.Common;
using ObroRio.EasyAccess.ImportExport.Common.Helpers;
using ObroRio.EasyAccess.ImportExport.Common.Facades;
using ObroRio.EasyAccess.ImportExport.Common.Serializers;
using ObroRio.EasyAccess.ImportExport.Services;
using ObroRio.EasyAccess.ImportExport.Services.Restore;
using ObroRio.EasyAccess.ImportExport.Services.Statistic;
using Xunit;

namespace EasyAccess.Tests.ChangeTypes
{
    /// <summary>
    /// The branches that pick recorded changes by their ChangeType block: the restore's remapping of
    /// pending changes and their job to the restored lock and medium, the archive import's remapping
    /// of a UIU cylinder-code value, the revert preview's blocking operations and related changes,
    /// and the changes the SeaNet terminal formatter keeps.
    /// </summary>
    public class ChangeTypeBranchTests : IDisposable
    {
        /// <summary>
        /// xUnit creates one instance per test, so each test gets a fresh name; Dispose removes the
        /// file after the test, and File.Delete does nothing if it was never written.
        /// </summary>
        private readonly string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".seadata");

        public void Dispose()
        {
            File.Delete(file);
        }

        [Fact]
        public void Restore_PointsPendingChangesAndTheirJob_AtTheRestoredLockAndMedium()
        {
            // The plan and its state share ServicesContainer.LockingPlanId; the lock, designation
            // and medium below link to it through plan.Id.
            var plan = new Lockingplan
            {
                Id = ServicesContainer.LockingPlanId, LockingplanNumber = "4711", Name = "Office", PhilosophyId = 1,
                PlanningTypeId = 1, SystemId = 1, State = new LockingPlanState { Id = ServicesContainer.LockingPlanId }
            };
            // Lock 5 is an id the target database already uses for a lock of plan 2, which forces
            // the restore to give this lock a new id.
            var component = new ElectronicComponent
            {
                Id = 5, CylinderCode = 300, LockingplanId = plan.Id, StartDate = new ActivableDate(), EndDate = new ActivableDate(),
                DeniedMedia = new List<ElectronicMediumBase>()
            };
            var designation = new Designation { Id = 3, SeaId = 30, Code = "A", Name = "Alpha", SequentialNumber = 1, LockingplanId = plan.Id };
            var depot = new MediaDepot { Id = 4, Name = "Desk" };
            // Medium 6 clashes in the same way; its bow colour, depot and depot place are checked
            // after the restore to show its own data came along with it.
            var medium = new StandardFocusElectronicMedium
            {
                Id = 6, SeaId = 60, MediumCode = 1234, Amount = 1, LockingplanId = plan.Id, DesignationId = designation.Id, DepotId = depot.Id, DepotPlace = "Drawer 2",
                MediumTypeId = 1, MediumManagementStatusId = 2, FunctionalStatusId = 1, MediumCapacity = new MediumCapacity { BlockCount = 8 },
                Article = new ManufacturedArticle { KeyTypeId = 6, BowColor = "red/blue", ServiceFunctionId = 1, ContactTechnologyId = 1, MultiApplicationId = 1 }
            };
            // Builds a pending change of the given type on one entity of the plan, each in its own
            // change group; the caller sets the lock or medium link itself.
            Func<int, int, ChangeType, EntityChange> change = (id, entityId, type) => new EntityChange
            {
                Id = id, EntityId = entityId, LockingplanId = plan.Id, ChangeGroupId = Guid.NewGuid(), ChangeTypeId = (int)type, OriginalValue = "False",
                NewValue = "True", JobTransferStatusId = JobTransferStatus.Pending, TimeStamp = new DateTime(2030, 1, 1), User = "admin"
            };
            // The lock change points at lock 5 through both EntityId and ElectronicComponentId,
            // and the medium change at medium 6 through EntityId and MediumId, so the restore must
            // rewrite both fields of each.
            var lockChange = change(9, component.Id, ChangeType.Component_StartDateActive);
            lockChange.ElectronicComponentId = component.Id;
            var mediumChange = change(10, medium.Id, ChangeType.Medium_EndDateActive);
            mediumChange.MediumId = medium.Id;
            // The job is already Transferred and holds only the lock change, so the restore must
            // keep it linked both to that change and to the lock.
            var job = new JobTransfer
            {
                Id = 11, LockingplanId = plan.Id, JobNumber = 2, JobTypeId = JobType.ElectronicComponent, JobTransferStatusId = JobTransferStatus.Transferred,
                ElectronicComponentId = component.Id, TransferTime = new DateTime(2030, 1, 2), User = "admin", Changes = new List<EntityChange> { lockChange }
            };
            // The source context holds every row the medium refers to, including its designation
            // and depot.
            using (var container = ImportExportContainer.Build(ImportExportContainer.Context(plan, plan.State, component, designation, depot, medium, lockChange, mediumChange, job),
                Philosophy.Standard))
            {
                var export = container.Resolve<IExportService>();
                export.ExportLockingplanToFile(file, Mock.Of<IProgressIndicator>(), LockingPlanExportOperation.NotIncludingPersonalData);
                // The export's message is shown on failure, since every later assertion depends on
                // the file it writes.
                Assert.True(export.IsSuccessful, export.Message.ToString());
            }

            // The database restored into already holds a lock and a medium of another plan under the backed-up ids.
            var target = ImportExportContainer.Context(new ElectronicComponent { Id = 5, CylinderCode = 300, LockingplanId = 2 },
                new StandardFocusElectronicMedium { Id = 6, LockingplanId = 2 });
            using (var container = ImportExportContainer.Build(target, Philosophy.Standard))
            {
                // The restore service hands each plan of the archive to the restorer this way.
                var data = container.Resolve<IFileSecurity>().OpenSeaDataArchive(file).Single();
                // The restorer is built by hand from the container's services so that the per-plan
                // restore can be called directly.
                var restorer = new LockingPlanRestorer(container.Resolve<ISerializerToolkit>(), container.Resolve<IComponentsFirmware>(),
                    container.Resolve<IXmlSerializerFactory>(), container.Resolve<IUnitOfWorkFactory>());
                // The returned id is the restored plan's, and it tells the restored rows apart
                // from the lock and medium of plan 2.
                var planId = restorer.RestoreLockingPlanFromXElement(XElement.Load(data.Data), data.Attachments, new Dictionary<int, int>(),
                    Mock.Of<IRestoreLogger>(), new MessageBuilder(), new RestoreStatistic(), Mock.Of<IProgressIndicator>());

                var restoredLock = target.ElectronicComponents.Single(c => c.LockingplanId == planId);
                var restoredMedium = target.Media.OfType<StandardFocusElectronicMedium>().Single(m => m.LockingplanId == planId);
                // New ids show the clash with plan 2's lock 5 and medium 6 was resolved by giving
                // the restored rows ids of their own.
                Assert.NotEqual(5, restoredLock.Id);
                Assert.NotEqual(6, restoredMedium.Id);
                // The depot id must be that of the depot the restore wrote into the target, which
                // held none before.
                Assert.Equal(new object[] { "red/blue", target.Depots.Single().Id, "Drawer 2" },
                    new object[] { restoredMedium.Article.BowColor, restoredMedium.DepotId, restoredMedium.DepotPlace });
                // Each change is found by its type, unique among the restored changes; both its
                // entity id and its lock id must equal the restored lock's new id.
                var restoredLockChange = target.EntityChanges.Single(c => c.ChangeTypeId == (int)ChangeType.Component_StartDateActive);
                Assert.Equal(new[] { restoredLock.Id, restoredLock.Id }, new[] { restoredLockChange.EntityId, restoredLockChange.ElectronicComponentId.Value });
                Assert.Equal("True", restoredLockChange.NewValue);
                var restoredMediumChange = target.EntityChanges.Single(c => c.ChangeTypeId == (int)ChangeType.Medium_EndDateActive);
                Assert.Equal(new[] { restoredMedium.Id, restoredMedium.Id }, new[] { restoredMediumChange.EntityId, restoredMediumChange.MediumId.Value });
                var restoredJob = target.JobTransfers.Single();
                // The job must follow the lock to its new id while its number, status and transfer
                // time stay as backed up, and its single change must be the same restored change
                // object.
                Assert.Equal(new object[] { restoredLock.Id, 2, JobTransferStatus.Transferred, new DateTime(2030, 1, 2), restoredLockChange },
                    new object[] { restoredJob.ElectronicComponentId, restoredJob.JobNumber, restoredJob.JobTransferStatusId, restoredJob.TransferTime, restoredJob.Changes.Single() });
            }
        }

        [Fact]
        public void ArchiveImport_RekeysOnlyTheComponentFieldOfAUiuCylinderCodeChange_AndKeepsItsJob()
        {
            // Unlike the restore test, this plan has Vinet set.
            var plan = new Lockingplan
            {
                Id = ServicesContainer.LockingPlanId, LockingplanNumber = "4711", Name = "Office", PhilosophyId = 1, Vinet = true,
                PlanningTypeId = 1, SystemId = 1, State = new LockingPlanState { Id = ServicesContainer.LockingPlanId }
            };
            // Lock 17 is the one UIU device 8 serves on its third interface.
            var component = new ElectronicComponent
            {
                Id = 17, CylinderCode = 1717, LockingplanId = plan.Id, UiuDeviceId = 8, StartDate = new ActivableDate(), EndDate = new ActivableDate(),
                DeniedMedia = new List<ElectronicMediumBase>()
            };
            // The device records the lock on interface 3 both by cylinder code and by component
            // id, matching the new value of the change below.
            var device = new UiuDevice { Id = 8, Code = 80, Number = 1, FunctionalStatusId = 1, MaxComponentCount = 6, LockingplanId = plan.Id };
            device.UiuComponent3.CylinderCode = 1717;
            device.UiuComponent3.ElectronicComponentId = component.Id;
            // Interface 3 takes lock 17 with cylinder code 1717: interface|cylinder code|component id.
            var change = new EntityChange
            {
                Id = 9, EntityId = device.Id, UiuDeviceId = device.Id, LockingplanId = plan.Id, ChangeGroupId = Guid.NewGuid(),
                ChangeTypeId = (int)ChangeType.UiuDevice_Component3_CylinderCode, OriginalValue = "3||", NewValue = "3|1717|17",
                JobTransferStatusId = JobTransferStatus.Pending, TimeStamp = new DateTime(2030, 1, 1), User = "admin"
            };
            // The job targets the device, not the lock, so after the import it must point at the
            // device's id in the target.
            var job = new JobTransfer
            {
                Id = 11, LockingplanId = plan.Id, JobNumber = 2, JobTypeId = JobType.UiuDevice, JobTransferStatusId = JobTransferStatus.Transferred,
                UiuDeviceId = device.Id, Changes = new List<EntityChange> { change }
            };
            using (var container = ImportExportContainer.Build(ImportExportContainer.Context(plan, plan.State, component, device, change, job), Philosophy.Standard))
            {
                var export = container.Resolve<IExportService>();
                export.ExportLockingplanToFile(file, Mock.Of<IProgressIndicator>(), LockingPlanExportOperation.NotIncludingPersonalData);
                Assert.True(export.IsSuccessful, export.Message.ToString());
            }

            // The database imported into already holds a lock under the exported id, so the lock gets 18.
            var target = ImportExportContainer.Context(new ElectronicComponent { Id = 17, CylinderCode = 1717, LockingplanId = 2 });
            using (var container = ImportExportContainer.Build(target, Philosophy.Standard))
            {
                // The import service handles the whole file, where the restore test drives the
                // restorer directly.
                var import = container.Resolve<IImportService>();
                import.ImportLockingPlanFromFile(file, Mock.Of<IProgressIndicator>());

                // The only lock outside plan 2 is the imported one; the target's own lock 17 stays
                // where it was.
                var imported = target.ElectronicComponents.Single(c => c.LockingplanId != 2);
                Assert.Equal(18, imported.Id);
                var importedChange = target.EntityChanges.Single();
                // Only the third field moves from 17 to 18: interface 3 and cylinder code 1717
                // stay, and the original value "3||", which names no lock, is kept unchanged.
                Assert.Equal(new[] { "3||", "3|1717|18" }, new[] { importedChange.OriginalValue, importedChange.NewValue });
                var importedJob = target.JobTransfers.Single();
                // The job follows the device to whatever id the target gave it, keeping job number
                // 2 and its Transferred status.
                Assert.Equal(new int?[] { target.UiuDevices.Single().Id, 2, JobTransferStatus.Transferred },
                    new int?[] { importedJob.UiuDeviceId, importedJob.JobNumber, importedJob.JobTransferStatusId });
            }
        }

        [Fact]
        public void RevertPreview_FindsALaterBlockingRewrite_AndLeavesOutTheChangesOfACalendarTheLockNoLongerHolds()
        {
            var lockingPlanId = ServicesContainer.LockingPlanId;
            var lockEntity = new ElectronicComponent { Id = 1, CylinderCode = 300, LockingplanId = lockingPlanId };
            // All changes are Finished, recorded on lock 1 and start with empty job lists, so only
            // their type and entity id set them apart.
            Func<int, ChangeType, int, EntityChange> change = (id, type, entityId) => new EntityChange
            {
                Id = id, ChangeGroupId = Guid.NewGuid(), ChangeTypeId = (int)type, EntityId = entityId, ElectronicComponent = lockEntity,
                ElectronicComponentId = lockEntity.Id, LockingplanId = lockingPlanId, JobTransferStatusId = JobTransferStatus.Finished,
                JobTransfers = new List<JobTransfer>()
            };
            // The lock holds no calendar, so the later entry change of calendar 7 recorded on it is
            // no longer its own; the blocking rewrite (an integrity restore) is.
            var chosen = change(10, ChangeType.Component_StartDate, 1);
            // Change 11 names entity 7 although it hangs on lock 1; it is the calendar change the
            // preview must leave out.
            var otherCalendar = change(11, ChangeType.Calendar_Details, 7);
            var rewrite = change(12, ChangeType.Component_FullRewriteBlocking, 1);
            // Three sets are filled in memory for the revert manager; the job set stays empty.
            var context = ServicesContainer.Context();
            context.ElectronicComponents = new InMemoryDbSet<ElectronicComponent>(lockEntity);
            context.EntityChanges = new InMemoryDbSet<EntityChange>(chosen, otherCalendar, rewrite);
            context.JobTransfers = new InMemoryDbSet<JobTransfer>();
            using (var container = ServicesContainer.Build(context, Philosophy.FocusPro))
            {
                var revert = new JobRevertManager(container.Resolve<IJobManager>(), container.Resolve<ICurrentUserManager>(), container.Resolve<IMediaManager>(),
                    container.Resolve<IAccessProfileManager>(), container.Resolve<IComponentsManager>());

                // The preview is computed for reverting change 10.
                revert.InitializeData(chosen);

                // The preview holds the later rewrite 12 ahead of the chosen change 10 and leaves
                // out 11, and with the rewrite among them HasBlockingOperation is true.
                Assert.Equal(new[] { 12, 10 }, revert.ChangesToRevertPreview.Select(c => c.Id));
                Assert.True(revert.HasBlockingOperation);
            }
        }

        [Fact]
        public void SeaNetTerminalChanges_KeepEveryJobDeletion_AndOnlyTheLatestOfASetting()
        {
            // The device already has 30 validation days and an IP address; it reaches the
            // formatter with a null second argument.
            var device = new VntDevice { ValidationActive = true, ValidationDays = 30, IpAddress = new IpAddress { Ip = "10.0.0.5" } };
            // Job deletions and validation-days settings alternate by id, so one run shows both
            // what is collapsed and what is kept.
            var changes = new[]
            {
                new EntityChange { Id = 1, ChangeTypeId = (int)ChangeType.VntDevice_DeleteJob, NewValue = "MC123|JN45" },
                new EntityChange { Id = 2, ChangeTypeId = (int)ChangeType.VntDevice_ValidationDays, NewValue = "20" },
                new EntityChange { Id = 3, ChangeTypeId = (int)ChangeType.VntDevice_DeleteJob, NewValue = "MC124|JN7" },
                new EntityChange { Id = 4, ChangeTypeId = (int)ChangeType.VntDevice_ValidationDays, NewValue = "30" },
            };
            // The formatters module is registered on top of the services container so that the
            // formatters manager can be resolved.
            using (var container = ServicesContainer.Build(ServicesContainer.Context(), Philosophy.Standard, b => b.RegisterModule<FormattersModule>()))
            {
                var formatter = (ISeaNetFormatter)container.Resolve<IFormattersManager>().GetFormatter();

                // Validation days give a single "AVA 30#" and no command carries the earlier 20;
                // each deletion becomes "MDM" with its MC and JN prefixes dropped, e.g. MC124|JN7
                // to 124,7, and the later deletion, id 3, comes first.
                Assert.Equal(new[] { "AVA 30#", "MDM 124,7#", "MDM 123,45#" },
                    formatter.GenerateSeaNetVntCommands(device, null, changes).Select(c => c.Data));
            }
        }
    }
}
