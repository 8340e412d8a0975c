/*
 * Autofac module that wires up the import/export services: schema lookup and validation, four
 * logger singletons each bound to its own named log, file security, serializer factories,
 * locking-plan importers and the entity XML serializers. The serializer interfaces passed to
 * RegisterSerializers are matched by scanning this module's assembly for classes that implement
 * them. All other serializers are registered one by one. A scanned class marked with
 * PhilosophySpecificAttribute is registered keyed by each of its philosophies instead of as a
 * plain service, so consumers must resolve it by key. All of this runs when Autofac calls Load
 * while the container is being built.
 */
using System;
using System.Linq;
using Autofac;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.ImportExport.Common.Facades;
using ObroRio.EasyAccess.ImportExport.Common.Helpers;
using ObroRio.EasyAccess.ImportExport.Common.Navision;
using ObroRio.EasyAccess.ImportExport.Common.Schema;
using ObroRio.EasyAccess.ImportExport.Common.GarveDex;
using ObroRio.EasyAccess.ImportExport.Common.Serializers;
using ObroRio.EasyAccess.ImportExport.Common.Serializers.AccessProfiles;
using ObroRio.EasyAccess.ImportExport.Common.Serializers.Calendars;
using ObroRio.EasyAccess.ImportExport.Common.Serializers.Calendars.StandardAndFocus;
using ObroRio.EasyAccess.ImportExport.Common.Serializers.Components;
using ObroRio.EasyAccess.ImportExport.Common.Serializers.Components.StandardFocus;
using ObroRio.EasyAccess.ImportExport.Common.Serializers.Devices;
using ObroRio.EasyAccess.ImportExport.Common.Serializers.Jobs;
using ObroRio.EasyAccess.ImportExport.Common.Serializers.LockingPlans;
using ObroRio.EasyAccess.ImportExport.Common.Serializers.Licensing;
using ObroRio.EasyAccess.ImportExport.Common.Serializers.Logging;
using ObroRio.EasyAccess.ImportExport.Common.Serializers.Matrix;
using ObroRio.EasyAccess.ImportExport.Common.Serializers.Media;
using ObroRio.EasyAccess.ImportExport.Common.Serializers.Media.StandardFocus;
using ObroRio.EasyAccess.ImportExport.Common.Serializers.People;
using ObroRio.EasyAccess.ImportExport.Common.Serializers.Reports;
using ObroRio.EasyAccess.ImportExport.Common.Serializers.GarbeRia;
using ObroRio.EasyAccess.ImportExport.Common.Serializers.SystemData;
using ObroRio.EasyAccess.ImportExport.Common.Serializers.TimeProfiles;
using ObroRio.EasyAccess.ImportExport.Common.Serializers.TimeProfiles.StandardFocus;
using ObroRio.EasyAccess.ImportExport.Common.Serializers.Transactions;
using ObroRio.EasyAccess.ImportExport.Common.Serializers.UserPreferences;
using ObroRio.EasyAccess.ImportExport.Common.Serializers.Users;
using ObroRio.EasyAccess.ImportExport.Common.Serializers.Visualization;

namespace ObroRio.EasyAccess.ImportExport.Common
{
    public class CommonModule : Module
    {
        /// <summary>
        /// Takes every type in the assembly that holds the module's concrete type (Autofac's
        /// ThisAssembly). For each given interface, it registers every class assignable to that
        /// interface under it, with a new instance per resolution. A class implementing two of the
        /// listed interfaces is registered once for each of them.
        /// </summary>
        private void RegisterSerializers(ContainerBuilder builder, params Type[] serializerInterfaces)
        {
            //find all serializers
            var serializers = ThisAssembly.GetTypes();

			foreach (var serializerInterface in serializerInterfaces)
            {
                // Rejects any type that is not an interface deriving from IEntityXmlSerializer.
                // The exception is thrown from inside Load, so one bad entry in the list stops the
                // container from being built.
                if (!serializerInterface.IsInterface || !serializerInterface.IsAssignableTo<IEntityXmlSerializer>())
                {
                    throw new InvalidOperationException($"Parameter type({serializerInterface.Name}) isn't interface or doesn't implement {nameof(IEntityXmlSerializer)}.");
                }

                //filter serializers to implement serializer interface
                var filteredSerializers = serializers.Where(t => t.IsClass && serializerInterface.IsAssignableFrom(t));
                // Unmarked classes are registered as the interface directly. When several unmarked
                // classes implement one interface, Autofac hands out the last one registered for a
                // single resolve, and all of them through IEnumerable.
                foreach (var serializerType in filteredSerializers)
                {
                    //register serializers in autofac
                    var philosophy = serializerType.GetCustomAttributes(true).OfType<PhilosophySpecificAttribute>().SingleOrDefault();

                    // The attribute lookup includes inherited attributes, and SingleOrDefault
                    // throws if more than one PhilosophySpecificAttribute is found. An attribute
                    // with an empty Philosophies list falls through to the plain registration.
                    if (philosophy != null && philosophy.Philosophies.Any())
                    {
                        foreach (var ph in philosophy.Philosophies)
                        {
                            // Each philosophy becomes its own keyed registration of the same type.
                            // For example, a class listing two philosophies can be resolved under
                            // either key, but not by asking for the interface without a key.
                            builder.RegisterType(serializerType).Keyed(ph, serializerInterface).InstancePerDependency();
                        }
                    }
                    else
                        builder.RegisterType(serializerType).As(serializerInterface).InstancePerDependency();
                }
            }
        }

        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);
            // The schema locator and validator are singletons: one instance per container, shared
            // by every consumer.
            builder.RegisterType<ExportSchemaLocator>().As<IExportSchemaLocator>().SingleInstance();
            builder.RegisterType<SchemaValidator>().As<ISchemaValidator>().SingleInstance();
			// Each logger is built by a lambda that asks the logger factory for a named log
			// ("imports", "exports", "restores", "backups"), so the four operations write to
			// separate logs. SingleInstance makes the lambda run once, on first resolve, after
			// which the same logger is handed out.
			builder.Register(c => new ImportLogger(c.Resolve<Utility.Logging.ILoggerFactory>().GetLogger("imports"))).As<IImportLogger>().SingleInstance();
            builder.Register(c => new ExportLogger(c.Resolve<Utility.Logging.ILoggerFactory>().GetLogger("exports"))).As<IExportLogger>().SingleInstance();
            builder.Register(c => new RestoreLogger(c.Resolve<Utility.Logging.ILoggerFactory>().GetLogger("restores"))).As<IRestoreLogger>().SingleInstance();
            builder.Register(c => new BackupLogger(c.Resolve<Utility.Logging.ILoggerFactory>().GetLogger("backups"))).As<IBackupLogger>().SingleInstance();
            // Per-dependency services: every injection point gets its own new instance, and no
            // instance is shared between consumers.
            builder.RegisterType<FileSecurity>().As<IFileSecurity>().InstancePerDependency();
            builder.RegisterType<XmlSerializerFactory>().As<IXmlSerializerFactory>().InstancePerDependency();
            
            builder.RegisterType<SerializerToolkit>().As<ISerializerToolkit>().InstancePerDependency();
            builder.RegisterType<LockingplanExportFacade>().As<ILockingplanExportFacade>().InstancePerDependency();

            // These importers have no lifetime call, which in Autofac means the default, instance
            // per dependency, matching the explicit registrations around them.
            builder.RegisterType<StandardFocusLockingPlanImporter>().As<IStandardFocusLockingPlanImporter>();
            builder.RegisterType<FocusProLockingPlanImporter>().As<IFocusProLockingPlanImporter>();
			builder.RegisterType<ForeingLockingPlanImporter>().As<IForeingLockingPlanImporter>();
			builder.RegisterType<GarveDexLockingPlanImporter>().As<IGarveDexLockingPlanImporter>();

			//Serializers
			RegisterSerializers(builder,
				typeof(ILockingPlanXmlSerializer),
				typeof(IMatrixXmlSerializer),
				typeof(IDesignationXmlSerializer),
				typeof(IMediumXmlSerializer),
				typeof(IRightsListXmlSerializer),
				typeof(IScListXmlSerializer),
				typeof(IInitializationMediumXmlSerializer),
				typeof(IBlackListXmlSerializer),
				typeof(IElectronicComponentXmlSerializer),
				typeof(IMechanicalComponentXmlSerializer),
				typeof(IComponentTimeProfileXmlSerializer),
				typeof(IMediumTimeProfileXmlSerializer),
				typeof(ICalendarXmlSerializer),
				typeof(IUiuDeviceSerializer),
				typeof(IVntDeviceSerializer));

            // Serializers registered explicitly rather than by scanning. Each maps one concrete
            // class to one interface and ignores any PhilosophySpecificAttribute, because only
            // RegisterSerializers reads it.
            builder.RegisterType<PositionXmlSerializer>().As<IPositionXmlSerializer>().InstancePerDependency();
            builder.RegisterType<EntryPointXmlSerializer>().As<IEntryPointXmlSerializer>().InstancePerDependency();
            builder.RegisterType<DepotXmlSerializer>().As<IDepotXmlSerializer>().InstancePerDependency();
            builder.RegisterType<MediumFocusProTimeProfileXmlSerializer>().As<IMediumFocusProTimeProfileXmlSerializer>().InstancePerDependency();
            builder.RegisterType<ComponentFocusProTimeProfileXmlSerializer>().As<IComponentFocusProTimeProfileXmlSerializer>().InstancePerDependency();
            builder.RegisterType<ComponentStatusXmlSerializer>().As<IComponentStatusXmlSerializer>().InstancePerDependency();
            builder.RegisterType<CalendarFocusProXmlSerializer>().As<ICalendarFocusProXmlSerializer>().InstancePerDependency();
            builder.RegisterType<DoorGroupXmlSerializer>().As<IDoorGroupXmlSerializer>().InstancePerDependency();
            builder.RegisterType<PersonStatusXmlSerializer>().As<IPersonStatusXmlSerializer>().InstancePerDependency();
            builder.RegisterType<PersonGroupXmlSerializer>().As<IPersonGroupXmlSerializer>().InstancePerDependency();
            builder.RegisterType<PersonXmlSerializer>().As<IPersonXmlSerializer>().InstancePerDependency();
            builder.RegisterType<TransactionXmlSerializer>().As<ITransactionXmlSerializer>().InstancePerDependency();
            builder.RegisterType<JobTransferXmlSerializer>().As<IJobTransferXmlSerializer>().InstancePerDependency();
            builder.RegisterType<EntityChangeXmlSerializer>().As<IEntityChangeXmlSerializer>().InstancePerDependency();
            builder.RegisterType<DeviceXmlSerializer>().As<IDeviceXmlSerializer>().InstancePerDependency();
            builder.RegisterType<ElmDeviceXmlSerializer>().As<IElmDeviceXmlSerializer>().InstancePerDependency();
            builder.RegisterType<DeviceDetailXmlSerializer>().As<IDeviceDetailXmlSerializer>().InstancePerDependency();
            // This registration also relies on Autofac's default per-dependency lifetime.
            builder.RegisterType<FocusProAccessProfileXmlSerializer>().As<IFocusProAccessProfileXmlSerializer>();
            builder.RegisterType<PeopleRootXmlSerializer>().As<IPeopleRootXmlSerializer>().InstancePerDependency();
            builder.RegisterType<QuickAccessToolbarLayoutXmlSerializer>().As<IQuickAccessToolbarLayoutXmlSerializer>().InstancePerDependency();
            builder.RegisterType<ApplicationSettingsXmlSerializer>().As<IApplicationSettingsXmlSerializer>().InstancePerDependency();
            builder.RegisterType<GridLayoutXmlSerializer>().As<IGridLayoutXmlSerializer>().InstancePerDependency();
            builder.RegisterType<SettingsNotificationXmlSerializer>().As<ISettingsNotificationXmlSerializer>().InstancePerDependency();
            builder.RegisterType<UserApplicationSettingsXmlSerializer>().As<IUserApplicationSettingsXmlSerializer>().InstancePerDependency();
            builder.RegisterType<SystemDataXmlSerializer>().As<ISystemDataXmlSerializer>().InstancePerDependency();
            builder.RegisterType<ReportTemplateSerializer>().As<IReportTemplateSerializer>().InstancePerDependency();
            builder.RegisterType<LogEntryXmlSerializer>().As<ILogEntryXmlSerializer>().InstancePerDependency();
            builder.RegisterType<ErrorLogXmlSerializer>().As<IErrorLogXmlSerializer>().InstancePerDependency();
            // The class and interface names differ here, so search by ILicensingXmlSerializer when
            // looking for this registration.
            builder.RegisterType<LicenseXmlSerializer>().As<ILicensingXmlSerializer>().InstancePerDependency();
            builder.RegisterType<UserXmlSerializer>().As<IUserXmlSerializer>().InstancePerDependency();
            builder.RegisterType<HierarchyXmlSerializer>().As<IHierarchyXmlSerializer>().InstancePerDependency();
            builder.RegisterType<FloorPlanXmlSerializer>().As<IFloorPlanXmlSerializer>().InstancePerDependency();
            builder.RegisterType<EntryPointPositionXmlSerializer>().As<IEntryPointPositionXmlSerializer>().InstancePerDependency();
        }
    }
}
