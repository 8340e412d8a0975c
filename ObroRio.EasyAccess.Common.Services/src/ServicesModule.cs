/*
 * Registers the service layer with an Autofac container builder: managers, synchronization
 * managers, access-rights providers, entity manipulators and medium business rules. Most services
 * live one per lifetime scope, a few are container-wide singletons, and a few are created anew on
 * each resolve. Most entity manipulators are not built directly. A lambda resolves the owning
 * manager from the same scope and hands out its manipulator property. Business-rule classes share
 * one interface per family and carry metadata (a key type id or a medium CLR type) so consumers
 * can choose an implementation.
 */
#region Using Directives

using Autofac;
using Autofac.Features.Metadata;

using ObroRio.EasyAccess.Common.Services.AccessRights;
using ObroRio.EasyAccess.Common.Services.Changes;
using ObroRio.EasyAccess.Common.Services.Components;
using ObroRio.EasyAccess.Common.Services.Manipulators;
using ObroRio.EasyAccess.Common.Services.MediaBusinessLogic;
using ObroRio.EasyAccess.Common.Services.MediaBusinessLogic.BackwardCompatibility;
using ObroRio.EasyAccess.Common.Services.Media;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Common.Services.Settings;
using ObroRio.EasyAccess.Common.Services.SpeedyMatrix;
using ObroRio.EasyAccess.Common.Services.Transactions;
using ObroRio.EasyAccess.Common.Services.Utils;
using ObroRio.EasyAccess.Common.Services.SeaNet;
using ObroRio.EasyAccess.Data.DataLayer.Facades;
using ObroRio.EasyAccess.Data.Model.Calendars;
using ObroRio.EasyAccess.Data.Model.Logging;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Common.Core.Firmware;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Core.Validations;
using ObroRio.EasyAccess.Data.Model.LockingPlans;
using ObroRio.EasyAccess.Data.Model.GarbeRia;

#endregion

namespace ObroRio.EasyAccess.Common.Services
{
    /// <summary>
    /// Being an Autofac Module, its registrations take effect when the module is added to a
    /// ContainerBuilder, for example through RegisterModule, before the container is built.
    /// </summary>
    public class ServicesModule : Module
    {
        /// <summary>
        /// Registration order matters where several components share one service. Resolving that
        /// service directly returns the last one registered, while IEnumerable or Meta&lt;&gt;
        /// resolution sees all of them.
        /// </summary>
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);

            // SingleInstance yields one object for the whole container, so every lifetime scope
            // shares the same current-user state and registry-settings objects.
            builder.RegisterType<CurrentUserManager>().As<ICurrentUserManager>().SingleInstance();
            builder.RegisterType<Common.Core.WindowsRegistry.LastUsedLockingPlanSettings>().As<Common.Core.WindowsRegistry.ILastUsedLockingPlanSettings>().SingleInstance();
            builder.RegisterType<Common.Core.WindowsRegistry.UserRegistrySettings>().As<Common.Core.WindowsRegistry.IUserRegistrySettings>().SingleInstance();
            // InstancePerLifetimeScope gives one instance per scope. Autofac disposes it with that
            // scope if it implements IDisposable.
            builder.RegisterType<TransactionCleanUpManager>().As<ITransactionCleanUpManager>().InstancePerLifetimeScope();
            builder.RegisterType<JobCleanUpManager>().As<IJobCleanUpManager>().InstancePerLifetimeScope();
            builder.RegisterType<LogCleanUpManager>().As<ILogCleanUpManager>().InstancePerLifetimeScope();
            builder.RegisterType<BlockSizeCalculator>().As<IBlockSizeCalculator>().InstancePerLifetimeScope();
            // The firmware table and the data limits the managers and repositories take.
            builder.RegisterType<ComponentsFirmware>().As<IComponentsFirmware>().SingleInstance();
            builder.RegisterType<DataValidation>().As<IDataValidation>().SingleInstance();
            builder.RegisterType<LanguageOptionManager>().As<ILanguageOptionManager>().InstancePerLifetimeScope();
            builder.RegisterType<UnitOfWorkService>().As<IUnitOfWorkService>().InstancePerLifetimeScope();
            builder.RegisterType<PeopleManager>().As<IPeopleManager>().InstancePerLifetimeScope();
            builder.RegisterType<MatrixManager>().As<IMatrixManager>().InstancePerLifetimeScope();
            builder.RegisterType<ForeignMediaManager>().As<IForeignMediaManager>().InstancePerLifetimeScope();
            builder.RegisterType<MediaManagerStandardAndFocus>().As<IMediaManagerStandardAndFocus>().InstancePerLifetimeScope();
            builder.RegisterType<MediaManagerFocusPro>().As<IMediaManager>().InstancePerLifetimeScope();
            builder.RegisterType<MediaManagerFocusPro>().As<IMediaManagerFocusPro>().InstancePerLifetimeScope();
            builder.RegisterType<ComponentsManagerStandardAndFocus>().As<IComponentsManagerStandardAndFocus>().InstancePerLifetimeScope();
            builder.RegisterType<AccessProfileManager>().As<IAccessProfileManager>().InstancePerLifetimeScope();
            builder.RegisterType<HierarchyManager>().As<IHierarchyManager>().InstancePerLifetimeScope();
            builder.RegisterType<ComponentsManager>().As<IComponentsManager>().InstancePerLifetimeScope();
            builder.RegisterType<FocusProComponentsManager>().As<IFocusProComponentsManager>().InstancePerLifetimeScope();
            builder.RegisterType<FocusComponentsManager>().As<IFocusComponentsManager>().InstancePerLifetimeScope();
            builder.RegisterType<StandardComponentsManager>().As<IStandardComponentsManager>().InstancePerLifetimeScope();
            builder.RegisterType<LockingplanManager>().As<ILockingplanManager>().InstancePerLifetimeScope();
            builder.RegisterType<CalendarManager>().As<ICalendarManager>().InstancePerLifetimeScope();
            builder.RegisterType<TransactionManager>().As<ITransactionManager>().InstancePerLifetimeScope();
            builder.RegisterType<TransactionManagerStandardAndFocus>().As<ITransactionManagerStandardAndFocus>().InstancePerLifetimeScope();
            builder.RegisterType<DeviceManager>().As<IDeviceManager>().InstancePerLifetimeScope();
            builder.RegisterType<ElmManager>().As<IElmManager>().InstancePerLifetimeScope();
            builder.RegisterType<JobManager>().As<IJobManager>().InstancePerLifetimeScope();
            builder.RegisterType<ReportTemplateManager>().As<IReportTemplateManager>().InstancePerLifetimeScope();
            builder.RegisterType<LoggingManager>().As<ILoggingManager>().InstancePerLifetimeScope();
            builder.RegisterType<SearchManager>().As<ISearchManager>().InstancePerLifetimeScope();
            builder.RegisterType<AccessRightsManager>().As<IAccessRightsManager>().InstancePerLifetimeScope();
            // Each provider is registered only under a Philosophy key, so it is reachable through
            // ResolveKeyed or IIndex<Philosophy, IAccessRightsProvider>. Resolving
            // IAccessRightsProvider without a key finds no registration. InstancePerDependency
            // builds a new provider on every resolve.
            builder.RegisterType<StandardAccessRightsProvider>().Keyed<IAccessRightsProvider>(Philosophy.Standard).InstancePerDependency();
            builder.RegisterType<FocusAccessRightsProvider>().Keyed<IAccessRightsProvider>(Philosophy.Focus).InstancePerDependency();
            builder.RegisterType<FocusProAccessRightsProvider>().Keyed<IAccessRightsProvider>(Philosophy.FocusPro).InstancePerDependency();

            builder.RegisterType<UiuManager>().As<IUiuManager>().InstancePerLifetimeScope();
	        // The manipulator is read from the scope's single IUiuManager instance. Because this
	        // registration is also per scope, the property is read once per scope, and later
	        // resolves in that scope get that same value.
	        builder.Register(c => c.Resolve<IUiuManager>().UiuManipulator).As<IEntityManipulator<UiuDevice, int>>().InstancePerLifetimeScope();

            builder.RegisterType<VntManager>().As<IVntManager>().InstancePerLifetimeScope();
            builder.Register(c => c.Resolve<IVntManager>().VntManipulator).As<IEntityManipulator<VntDevice, int>>().InstancePerLifetimeScope();

            // Both synchronization managers are per scope, so within one scope they share the UIU
            // and VNT managers registered above.
            builder.RegisterType<UiuSynchronizationManager>().As<IUiuSynchronizationManager>().InstancePerLifetimeScope();
            builder.RegisterType<VntSynchronizationManager>().As<IVntSynchronizationManager>().InstancePerLifetimeScope();

            // Person and group manipulators come from the same scoped IPeopleManager. Resolving
            // either one therefore creates that manager in the scope if it does not exist yet.
            builder.Register(c => c.Resolve<IPeopleManager>().PersonManipulator).As<IEntityManipulator<Data.Model.People.Person, int>>().InstancePerLifetimeScope();
            builder.Register(c => c.Resolve<IPeopleManager>().GroupManipulator).As<IEntityManipulator<Data.Model.People.PersonGroup, int>>().InstancePerLifetimeScope();
            builder.Register(c => c.Resolve<ILockingplanManager>().LockingplanManipulator).As<IEntityManipulator<Lockingplan, int>>().InstancePerLifetimeScope();
            // The media manipulator comes from the instance registered for IMediaManager, not from
            // the separate IMediaManagerFocusPro instance.
            builder.Register(c => c.Resolve<IMediaManager>().MediaManipulator).As<IEntityManipulator<Medium, int>>().InstancePerLifetimeScope();
            // Unlike its neighbours, this manipulator is built directly from its own type rather
            // than taken from a manager property.
            builder.RegisterType<InitializationMediumManipulator>().As<IEntityManipulator<InitializationMedium, int>>().InstancePerLifetimeScope();
            builder.Register(c => c.Resolve<IComponentsManager>().ComponentsManipulator).As<IEntityManipulator<Data.Model.Components.Component, int>>().InstancePerLifetimeScope();
            builder.Register(c => c.Resolve<ICalendarManager>().CalendarManipulator).As<IEntityManipulator<Calendar, int>>().InstancePerLifetimeScope();
            // UsingConstructor makes Autofac use only the constructor taking these three parameter
            // types and ignore any others. Resolution fails if any of the three cannot be
            // resolved.
            builder.RegisterType<EntryPointsManager>().As<IEntryPointsManager>().InstancePerLifetimeScope().UsingConstructor(
                typeof(Data.DataLayer.Resolvers.IRepositoryFactory),
                typeof(ICurrentUserManager),
                typeof(Data.DataLayer.Repositories.IUnitOfWork));
            builder.Register(c => c.Resolve<IEntryPointsManager>().EntryPointsManipulator).As<IEntityManipulator<Data.Model.Components.EntryPoint, int>>().InstancePerLifetimeScope();

            // Transaction, user and error-log manipulators follow the same pattern: the owning
            // manager is resolved in the scope and its manipulator property is exposed.
            builder.Register(c => c.Resolve<ITransactionManager>().TransactionManipulator).As<IEntityManipulator<Data.Model.Transactions.Transaction, int>>().InstancePerLifetimeScope();
            builder.RegisterType<UserManager>().As<IUserManager>().InstancePerLifetimeScope();
            builder.Register(c => c.Resolve<IUserManager>().UserManipulator).As<IEntityManipulator<Data.Model.Security.User, int>>().InstancePerLifetimeScope();
            builder.Register(c => c.Resolve<ILoggingManager>().ErrorLogManipulator).As<IEntityManipulator<ErrorLog, int>>().InstancePerLifetimeScope();

            // InstancePerDependency gives each consumer its own change handler manager and job
            // change generator; no instance is shared across resolves.
            builder.RegisterType<ChangeHandlerManager>().As<IChangeHandlerManager>().InstancePerDependency();
            
            builder.RegisterType<JobChangeGenerator>().As<IJobChangeGenerator>().InstancePerDependency();

            // The class name matches its enclosing namespace, which is also imported, so the type
            // is written with its namespace prefix to select the class.
            builder.RegisterType<MediaBusinessLogic.MediaBusinessLogic>().As<IMediaBusinessLogic>().InstancePerLifetimeScope();
            builder.RegisterType<HierarchyLogic>().As<Common.Core.Helpers.IHierarchyLogic>().InstancePerLifetimeScope();
            // The three standard/focus rule sets share one interface and differ only by KeyTypeId
            // metadata: 1 is StandardMediumBusinessRules, 3 is FocusMediumBusinessRules and 2 is
            // ComfortMediumBusinessRules. A consumer of Meta<IStandardFocusMediumBusinessRules,
            // MediumBusinessRulesMetaData> that looks for KeyTypeId 3 gets the Focus rules.
            // Resolving the interface directly returns the Comfort rules, since they are
            // registered last.
            builder.RegisterType<StandardMediumBusinessRules>().As<IStandardFocusMediumBusinessRules>().WithMetadata<MediumBusinessRulesMetaData>(
                c => c.For(m => m.KeyTypeId, 1))
                .InstancePerLifetimeScope();
            builder.RegisterType<FocusMediumBusinessRules>().As<IStandardFocusMediumBusinessRules>().WithMetadata<MediumBusinessRulesMetaData>(
                c => c.For(m => m.KeyTypeId, 3))
                .InstancePerLifetimeScope();
            builder.RegisterType<ComfortMediumBusinessRules>().As<IStandardFocusMediumBusinessRules>().WithMetadata<MediumBusinessRulesMetaData>(
                c => c.For(m => m.KeyTypeId, 2))
                .InstancePerLifetimeScope();
            // Six FocusPro rule sets share IFocusProMediumBusinessRules and are told apart by the
            // MediumType metadata, a CLR type. For example, a consumer matching
            // typeof(RemovalMedium) picks RemovalMediumBusinessRules. Direct resolution returns
            // MutationMediumBusinessRules, the last registered.
            builder.RegisterType<FocusProMediumBusinessRules>().As<IFocusProMediumBusinessRules>().WithMetadata<MediumBusinessRulesMetaData>(
                c => c.For(m => m.MediumType, typeof(FocusPlusElectronicMedium)))
                .InstancePerLifetimeScope();
            builder.RegisterType<BatteryChangeMediumBusinessRules>().As<IFocusProMediumBusinessRules>().WithMetadata<MediumBusinessRulesMetaData>(
                c => c.For(m => m.MediumType, typeof(BatteryChangeMedium)))
                .InstancePerLifetimeScope();
            builder.RegisterType<RemovalMediumBusinessRules>().As<IFocusProMediumBusinessRules>().WithMetadata<MediumBusinessRulesMetaData>(
                c => c.For(m => m.MediumType, typeof(RemovalMedium)))
                .InstancePerLifetimeScope();
            builder.RegisterType<FreePassOffMediumBusinessRules>().As<IFocusProMediumBusinessRules>().WithMetadata<MediumBusinessRulesMetaData>(
                c => c.For(m => m.MediumType, typeof(FreePassOffMedium)))
                .InstancePerLifetimeScope();
            builder.RegisterType<InitializationMediumBusinessRules>().As<IFocusProMediumBusinessRules>().WithMetadata<MediumBusinessRulesMetaData>(
                c => c.For(m => m.MediumType, typeof(InitializationMedium)))
                .InstancePerLifetimeScope();
            builder.RegisterType<MutationMediumBusinessRules>().As<IFocusProMediumBusinessRules>().WithMetadata<MediumBusinessRulesMetaData>(
                c => c.For(m => m.MediumType, typeof(MutationMedium)))
                .InstancePerLifetimeScope();
            
            // The licensing, backup-notification, floor-plan and map-position managers are all per
            // scope, like most managers above.
            builder.RegisterType<LicensingManager>().As<ILicensingManager>().InstancePerLifetimeScope();
            
            builder.RegisterType<BackupNotificationManager>().As<IBackupNotificationManager>().InstancePerLifetimeScope();
            builder.RegisterType<FloorPlansManager>().As<IFloorPlansManager>().InstancePerLifetimeScope();
            builder.RegisterType<EntryPointMapPositionManager>().As<IEntryPointMapPositionManager>().InstancePerLifetimeScope();
        }
    }
}
