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
    /// a pending change's entity id, the revert preview's blocking operations and related changes,
    /// and the changes the SeaNet terminal formatter keeps.
    /// </summary>
    public class ChangeTypeBranchTests : IDisposable
    {
        private readonly string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".seadata");

        public void Dispose()
        {
            File.Delete(file);
        }

        [Fact]
        public void Restore_PointsAPendingLockChange_AtTheRestoredLocksNewId()
        {
            var plan = new Lockingplan
            {
                Id = ServicesContainer.LockingPlanId, LockingplanNumber = "4711", Name = "Office", PhilosophyId = 1,
                PlanningTypeId = 1, SystemId = 1, State = new LockingPlanState { Id = ServicesContainer.LockingPlanId }
            };
            var component = new ElectronicComponent
            {
                Id = 5, CylinderCode = 300, LockingplanId = plan.Id, StartDate = new ActivableDate(), EndDate = new ActivableDate(),
                DeniedMedia = new List<ElectronicMediumBase>()
            };
            var change = new EntityChange
            {
                Id = 9, EntityId = 5, ElectronicComponentId = 5, ElectronicComponent = component, LockingplanId = plan.Id, ChangeGroupId = Guid.NewGuid(),
                ChangeTypeId = (int)ChangeType.Component_StartDateActive, OriginalValue = "False", NewValue = "True",
                JobTransferStatusId = JobTransferStatus.Pending, TimeStamp = new DateTime(2030, 1, 1), User = "admin"
            };
            using (var container = ImportExportContainer.Build(ImportExportContainer.Context(plan, plan.State, component, change), Philosophy.Standard))
            {
                var export = container.Resolve<IExportService>();
                export.ExportLockingplanToFile(file, Mock.Of<IProgressIndicator>(), LockingPlanExportOperation.NotIncludingPersonalData);
                Assert.True(export.IsSuccessful, export.Message.ToString());
            }

            // The database restored into already holds a lock of another plan under the backed-up id.
            var target = ImportExportContainer.Context(new ElectronicComponent { Id = 5, CylinderCode = 300, LockingplanId = 2 });
            using (var container = ImportExportContainer.Build(target, Philosophy.Standard))
            {
                // The restore service hands each plan of the archive to the restorer this way.
                var data = container.Resolve<IFileSecurity>().OpenSeaDataArchive(file).Single();
                var restorer = new LockingPlanRestorer(container.Resolve<ISerializerToolkit>(), container.Resolve<IComponentsFirmware>(),
                    container.Resolve<IXmlSerializerFactory>(), container.Resolve<IUnitOfWorkFactory>());
                var planId = restorer.RestoreLockingPlanFromXElement(XElement.Load(data.Data), data.Attachments, new Dictionary<int, int>(),
                    Mock.Of<IRestoreLogger>(), new MessageBuilder(), new RestoreStatistic(), Mock.Of<IProgressIndicator>());

                var restoredLock = target.ElectronicComponents.Single(c => c.LockingplanId == planId);
                Assert.NotEqual(5, restoredLock.Id);
                var restored = target.EntityChanges.Single();
                Assert.Equal(new[] { restoredLock.Id, restoredLock.Id, (int)ChangeType.Component_StartDateActive },
                    new[] { restored.EntityId, restored.ElectronicComponentId.Value, restored.ChangeTypeId });
                Assert.Equal("True", restored.NewValue);
            }
        }

        [Fact]
        public void RevertPreview_FindsALaterBlockingRewrite_AndLeavesOutTheChangesOfACalendarTheLockNoLongerHolds()
        {
            var lockingPlanId = ServicesContainer.LockingPlanId;
            var lockEntity = new ElectronicComponent { Id = 1, CylinderCode = 300, LockingplanId = lockingPlanId };
            Func<int, ChangeType, int, EntityChange> change = (id, type, entityId) => new EntityChange
            {
                Id = id, ChangeGroupId = Guid.NewGuid(), ChangeTypeId = (int)type, EntityId = entityId, ElectronicComponent = lockEntity,
                ElectronicComponentId = lockEntity.Id, LockingplanId = lockingPlanId, JobTransferStatusId = JobTransferStatus.Finished,
                JobTransfers = new List<JobTransfer>()
            };
            // The lock holds no calendar, so the later entry change of calendar 7 recorded on it is
            // no longer its own; the blocking rewrite (an integrity restore) is.
            var chosen = change(10, ChangeType.Component_StartDate, 1);
            var otherCalendar = change(11, ChangeType.Calendar_Details, 7);
            var rewrite = change(12, ChangeType.Component_FullRewriteBlocking, 1);
            var context = ServicesContainer.Context();
            context.ElectronicComponents = new InMemoryDbSet<ElectronicComponent>(lockEntity);
            context.EntityChanges = new InMemoryDbSet<EntityChange>(chosen, otherCalendar, rewrite);
            context.JobTransfers = new InMemoryDbSet<JobTransfer>();
            using (var container = ServicesContainer.Build(context, Philosophy.FocusPro))
            {
                var revert = new JobRevertManager(container.Resolve<IJobManager>(), container.Resolve<ICurrentUserManager>(), container.Resolve<IMediaManager>(),
                    container.Resolve<IAccessProfileManager>(), container.Resolve<IComponentsManager>());

                revert.InitializeData(chosen);

                Assert.Equal(new[] { 12, 10 }, revert.ChangesToRevertPreview.Select(c => c.Id));
                Assert.True(revert.HasBlockingOperation);
            }
        }

        [Fact]
        public void SeaNetTerminalChanges_KeepEveryJobDeletion_AndOnlyTheLatestOfASetting()
        {
            var device = new VntDevice { ValidationActive = true, ValidationDays = 30, IpAddress = new IpAddress { Ip = "10.0.0.5" } };
            var changes = new[]
            {
                new EntityChange { Id = 1, ChangeTypeId = (int)ChangeType.VntDevice_DeleteJob, NewValue = "MC123|JN45" },
                new EntityChange { Id = 2, ChangeTypeId = (int)ChangeType.VntDevice_ValidationDays, NewValue = "20" },
                new EntityChange { Id = 3, ChangeTypeId = (int)ChangeType.VntDevice_DeleteJob, NewValue = "MC124|JN7" },
                new EntityChange { Id = 4, ChangeTypeId = (int)ChangeType.VntDevice_ValidationDays, NewValue = "30" },
            };
            using (var container = ServicesContainer.Build(ServicesContainer.Context(), Philosophy.Standard, b => b.RegisterModule<FormattersModule>()))
            {
                var formatter = (ISeaNetFormatter)container.Resolve<IFormattersManager>().GetFormatter();

                Assert.Equal(new[] { "AVA 30#", "MDM 124,7#", "MDM 123,45#" },
                    formatter.GenerateSeaNetVntCommands(device, null, changes).Select(c => c.Data));
            }
        }
    }
}
