/*
 * Registers the import, export, backup, restore and locking-plan services with Autofac, each
 * mapped to its interface. Every registration is InstancePerDependency, so each resolve or
 * injection gets a fresh instance, and state held by one, such as RestoreService's progress field,
 * is not shared with other consumers.
 */
using Autofac;
using ObroRio.EasyAccess.Common.Core.Notifications;
using ObroRio.EasyAccess.ImportExport.Services.Import;

namespace ObroRio.EasyAccess.ImportExport.Services
{
    public class ImportServicesModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);
            builder.RegisterType<ImportService>().As<IImportService>().InstancePerDependency();
            builder.RegisterType<MessageBuilder>().As<IMessageBuilder>().InstancePerDependency();
            builder.RegisterType<ExportService>().As<IExportService>().InstancePerDependency();
            builder.RegisterType<RestoreService>().As<IRestoreService>().InstancePerDependency();
            builder.RegisterType<BackupService>().As<IBackupService>().InstancePerDependency();
            builder.RegisterType<LockingPlanDeletionService>().As<ILockingPlanDeletionService>().InstancePerDependency();
            builder.RegisterType<LockingPlanImporter>().As<ILockingPlanImporter>().InstancePerDependency();
        }
    }
}
