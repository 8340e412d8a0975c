using ObroRio.EasyAccess.ImportExport.Common.Serializers.Components;
using ObroRio.EasyAccess.ImportExport.Common.Serializers.Devices;
using ObroRio.EasyAccess.ImportExport.Common.Serializers.Jobs;
using ObroRio.EasyAccess.ImportExport.Common.Serializers.LockingPlans;
using ObroRio.EasyAccess.ImportExport.Common.Serializers.Matrix;
using ObroRio.EasyAccess.ImportExport.Common.Serializers.Media;
using ObroRio.EasyAccess.ImportExport.Common.Serializers.People;
using ObroRio.EasyAccess.ImportExport.Common.Serializers.Users;
using ObroRio.EasyAccess.ImportExport.Common.Serializers.AccessProfiles;
using ObroRio.EasyAccess.ImportExport.Common.Serializers.TimeProfiles;
using ObroRio.EasyAccess.ImportExport.Common.Serializers.Calendars;
using ObroRio.EasyAccess.ImportExport.Common.Serializers.Transactions;
using ObroRio.EasyAccess.ImportExport.Common.Serializers.Visualization;
using ObroRio.EasyAccess.ImportExport.Common.Serializers.Licensing;
using ObroRio.EasyAccess.ImportExport.Common.Serializers.Reports;
using ObroRio.EasyAccess.ImportExport.Common.Serializers.UserPreferences;
using ObroRio.EasyAccess.ImportExport.Common.Serializers.SystemData;
using ObroRio.EasyAccess.ImportExport.Common.Serializers.Logging;

namespace ObroRio.EasyAccess.ImportExport.Common.Facades
{
    /// <summary>
    /// Allows easy access to popular used serializers
    /// </summary>
    public class SerializerToolkit : ISerializerToolkit
    {
        /// <summary>
        /// All forty serializers are taken through the constructor and held in readonly fields, so
        /// the toolkit never creates, replaces or disposes one itself. The container that builds
        /// the toolkit decides whether a serializer is shared with other consumers or is unique to
        /// this instance.
        /// </summary>
        private readonly ILockingPlanXmlSerializer lockingPlanXmlSerializer;
        private readonly IDesignationXmlSerializer designationXmlSerializer;
        private readonly IInitializationMediumXmlSerializer initializationMediumXmlSerializer;
        private readonly IElectronicComponentXmlSerializer electronicComponentXmlSerializer;
        private readonly IBlackListXmlSerializer blackListXmlSerializer;
        private readonly IMatrixXmlSerializer matrixXmlSerializer;
        private readonly IMechanicalComponentXmlSerializer mechanicalComponentXmlSerializer;
        private readonly IPositionXmlSerializer positionXmlSerializer;
        private readonly IEntryPointXmlSerializer entryPointXmlSerializer;
        private readonly IDepotXmlSerializer depotXmlSerializer;
        private readonly IPersonStatusXmlSerializer personStatusXmlSerializer;
        private readonly IPersonGroupXmlSerializer personGroupXmlSerializer;
        private readonly IPersonXmlSerializer personXmlSerializer;
        private readonly IMediumFocusProTimeProfileXmlSerializer mediumProTimeProfileXmlSerializer;
        private readonly IComponentFocusProTimeProfileXmlSerializer componentProTimeProfileXmlSerializer;
        private readonly IComponentStatusXmlSerializer componentStatusXmlSerializer;
        private readonly IDoorGroupXmlSerializer doorGroupXmlSerializer;
        private readonly ICalendarFocusProXmlSerializer calendarFocusProXmlSerializer;
        private readonly ITransactionXmlSerializer transactionXmlSerializer;
        private readonly IJobTransferXmlSerializer jobTransferXmlSerializer;
        private readonly IEntityChangeXmlSerializer entityChangeSerializer;
        private readonly IDeviceXmlSerializer deviceXmlSerializer;
        private readonly IElmDeviceXmlSerializer elmDeviceXmlSerializer;
        private readonly IDeviceDetailXmlSerializer deviceDetailXmlSerializer;
        private readonly IFocusProAccessProfileXmlSerializer accessProfileXmlSerializer;
        private readonly IHierarchyXmlSerializer hierarchyXmlSerializer;
        private readonly IFloorPlanXmlSerializer floorPlanXmlSerializer;
        private readonly IEntryPointPositionXmlSerializer entryPointPositionXmlSerializer;
        private readonly IUserXmlSerializer userXmlSerializer;
        private readonly ILicensingXmlSerializer licensingXmlSerializer;
        private readonly ILogEntryXmlSerializer logEntryXmlSerializer;
        private readonly IErrorLogXmlSerializer errorLogXmlSerializer;
        private readonly IReportTemplateSerializer reportTemplateSerializer;
        private readonly IPeopleRootXmlSerializer peopleRootXmlSerializer;
        private readonly IQuickAccessToolbarLayoutXmlSerializer quickAccessToolbarLayoutSerializer;
        private readonly IGridLayoutXmlSerializer gridLayoutSerializer;
        private readonly IApplicationSettingsXmlSerializer applicationSettingsSerializer;
        private readonly ISettingsNotificationXmlSerializer settingsNotificationSerializer;
        private readonly IUserApplicationSettingsXmlSerializer userApplicationSettingsSerializer;
        private readonly ISystemDataXmlSerializer systemDataXmlSerializer;

        /// <summary>
        /// Gets an instance of the locking plan serializer
        /// </summary>
        public ILockingPlanXmlSerializer LockingPlanSerializer
        {
            // Every property below is read-only and hands out the stored instance directly;
            // callers share it, so any state a serializer keeps between calls is shared by all
            // users of the toolkit.
            get { return lockingPlanXmlSerializer; }
        }

        /// <summary>
        /// Gets an instance of the designation serializer
        /// </summary>
        public IDesignationXmlSerializer DesignationSerializer
        {
            get { return designationXmlSerializer; }
        }

        /// <summary>
        /// Gets an instance of the initialization medium serializer
        /// </summary>
        public IInitializationMediumXmlSerializer InitializationMediumSerializer
        {
            get { return initializationMediumXmlSerializer; }
        }

        /// <summary>
        /// Gets an instance of the electronic component serializer
        /// </summary>
        public IElectronicComponentXmlSerializer ElectronicComponentSerializer
        {
            get { return electronicComponentXmlSerializer; }
        }

        /// <summary>
        /// Gets an instance of the Black List serializer
        /// </summary>
        public IBlackListXmlSerializer BlackListSerializer
        {
            // The black list serializer lives in the media or components namespaces imported
            // above, not in a namespace of its own, so look there when following this type.
            get { return blackListXmlSerializer; }
        }

        /// <summary>
        /// Gets an instance of the mechanical component serializer
        /// </summary>
        public IMechanicalComponentXmlSerializer MechanicalComponentSerializer
        {
            get { return mechanicalComponentXmlSerializer; }
        }

        /// <summary>
        /// Gets an instance of the position serializer
        /// </summary>
        public IPositionXmlSerializer PositionSerializer
        {
            get { return positionXmlSerializer; }
        }

        /// <summary>
        /// Gets an instance of the entry point serializer
        /// </summary>
        public IEntryPointXmlSerializer EntryPointSerializer
        {
            get { return entryPointXmlSerializer; }
        }

        /// <summary>
        /// Gets an instance of the depot serializer
        /// </summary>
        public IDepotXmlSerializer DepotSerializer
        {
            get { return depotXmlSerializer; }
        }

        /// <summary>
        /// Gets an instance of the person status serializer
        /// </summary>
        public IPersonStatusXmlSerializer PersonStatusSerializer
        {
            get { return personStatusXmlSerializer; }
        }

        /// <summary>
        /// Gets an instance of the person group serializer
        /// </summary>
        public IPersonGroupXmlSerializer PersonGroupSerializer
        {
            get { return personGroupXmlSerializer; }
        }

        /// <summary>
        /// Gets an instance of the person serializer
        /// </summary>
        public IPersonXmlSerializer PersonSerializer
        {
            get { return personXmlSerializer; }
        }

        /// <summary>
        /// Gets an instance of the medium pro time profile serializer
        /// </summary>
        public IMediumFocusProTimeProfileXmlSerializer MediumProTimeProfileSerializer
        {
            // Medium and component time profiles use two separate serializer types, so a caller
            // must pick the one that matches the owner of the profile; the property names differ
            // only in their first word.
            get { return mediumProTimeProfileXmlSerializer; }
        }

        /// <summary>
        /// Gets an instance of the component pro time profile serializer
        /// </summary>
        public IComponentFocusProTimeProfileXmlSerializer ComponentProTimeProfileSerializer
        {
            get { return componentProTimeProfileXmlSerializer; }
        }

        /// <summary>
        /// Gets an instance of the component status serializer
        /// </summary>
        public IComponentStatusXmlSerializer ComponentStatusSerializer
        {
            get { return componentStatusXmlSerializer; }
        }

        /// <summary>
        /// Gets an instance of the door group serializer
        /// </summary>
        public IDoorGroupXmlSerializer DoorGroupSerializer
        {
            get { return doorGroupXmlSerializer; }
        }

        /// <summary>
        /// Gets an instance of the calendar focus pro serializer
        /// </summary>
        public ICalendarFocusProXmlSerializer CalendarSerializer
        {
            // The property is named CalendarSerializer while the type and field carry the FocusPro
            // part of the name; search for the interface type rather than the property name when
            // tracing its use.
            get { return calendarFocusProXmlSerializer; }
        }

        /// <summary>
        /// Gets an instance of the transaction serializer
        /// </summary>
        public ITransactionXmlSerializer TransactionSerializer
        {
            get { return transactionXmlSerializer; }
        }

        /// <summary>
        /// Gets an instance of the job transfer serializer
        /// </summary>
        public IJobTransferXmlSerializer JobTransferSerializer
        {
            get { return jobTransferXmlSerializer; }
        }

        /// <summary>
        /// Gets an instance of the entity change serializer
        /// </summary>
        public IEntityChangeXmlSerializer EntityChangeSerializer
        {
            // The field for this property is named entityChangeSerializer, without "Xml", unlike
            // most neighbouring fields.
            get { return entityChangeSerializer; }
        }

        /// <summary>
        /// Gets an instance of the device serializer
        /// </summary>
        public IDeviceXmlSerializer DeviceSerializer
        {
            get { return deviceXmlSerializer; }
        }

        /// <summary>
        /// Gets an instance of the elm device serializer
        /// </summary>
        public IElmDeviceXmlSerializer ElmDeviceSerializer
        {
            // The elm device serializer is a separate type from the general device serializer; the
            // two are not interchangeable even though both deal with devices.
            get { return elmDeviceXmlSerializer; }
        }

        /// <summary>
        /// Gets an instance of the device detail serializer
        /// </summary>
        public IDeviceDetailXmlSerializer DeviceDetailSerializer
        {
            get { return deviceDetailXmlSerializer; }
        }

        /// <summary>
        /// Gets an instance of the profile serializer
        /// </summary>
        public IFocusProAccessProfileXmlSerializer AccessProfileSerializer
        {
            // The property is exposed as AccessProfileSerializer, but its type is the FocusPro
            // access profile serializer.
            get { return accessProfileXmlSerializer; }
        }

        /// <summary>
        /// Gets an instance of the hierarchy serializer
        /// </summary>
        public IHierarchyXmlSerializer HierarchySerializer
        {
            get { return hierarchyXmlSerializer; }
        }

        /// <summary>
        /// Gets an instance of the floor plan serializer
        /// </summary>
        public IFloorPlanXmlSerializer FloorPlanSerializer
        {
            get { return floorPlanXmlSerializer; }
        }

        /// <summary>
        /// Gets an instance of the entry point position serializer
        /// </summary>
        public IEntryPointPositionXmlSerializer EntryPointPositionSerializer
        {
            get { return entryPointPositionXmlSerializer; }
        }

        /// <summary>
        /// Gets an instance of the user serializer
        /// </summary>
        public IUserXmlSerializer UserSerializer
        {
            get { return userXmlSerializer; }
        }

        /// <summary>
        /// Gets an instance of the Licensing serializer
        /// </summary>
        public ILicensingXmlSerializer LicensingSerializer
        {
            get { return licensingXmlSerializer; }
        }

        /// <summary>
        /// Gets an instance of the LogEntry serializer
        /// </summary>
        public ILogEntryXmlSerializer LogEntrySerializer
        {
            get { return logEntryXmlSerializer; }
        }

        /// <summary>
        /// Gets an instance of the ErrorLog serializer
        /// </summary>
        public IErrorLogXmlSerializer ErrorLogSerializer
        {
            get { return errorLogXmlSerializer; }
        }

        /// <summary>
        /// Gets an instance of the Report Template serializer
        /// </summary>
        public IReportTemplateSerializer ReportTemplateSerializer
        {
            // Unlike the others, the report template serializer interface does not carry "Xml" in
            // its name.
            get { return reportTemplateSerializer; }
        }

        /// <summary>
        /// Gets an instance of the people root serializer
        /// </summary>
        public IPeopleRootXmlSerializer PeopleRootSerializer
        {
            // The people root serializer is kept alongside the person, person group and person
            // status serializers; each is a distinct type and is handed out independently.
            get { return peopleRootXmlSerializer; }
        }

        /// <summary>
        /// Gets an instance of the quick access toolbar layout serializer
        /// </summary>
        public IQuickAccessToolbarLayoutXmlSerializer QuickAccessToolbarLayoutSerializer
        {
            get { return quickAccessToolbarLayoutSerializer; }
        }

        /// <summary>
        /// Gets an instance of the grid layout serializer
        /// </summary>
        public IGridLayoutXmlSerializer GridLayoutSerializer
        {
            get { return gridLayoutSerializer; }
        }

        /// <summary>
        /// Gets an instance of the application settings serializer
        /// </summary>
        public IApplicationSettingsXmlSerializer ApplicationSettingsSerializer
        {
            get { return applicationSettingsSerializer; }
        }

        /// <summary>
        /// Gets an instance of the settings notification serializer
        /// </summary>
        public ISettingsNotificationXmlSerializer SettingsNotificationSerializer
        {
            get { return settingsNotificationSerializer; }
        }

        /// <summary>
        /// Gets an instance of the user application settings serializer
        /// </summary>
        public IUserApplicationSettingsXmlSerializer UserApplicationSettingsSerializer
        {
            get { return userApplicationSettingsSerializer; }
        }

        /// <summary>
        /// Gets an instance of the SystemData serializer
        /// </summary>
        public ISystemDataXmlSerializer SystemDataSerializer
        {
            get { return systemDataXmlSerializer; }
        }

        /// <summary>
        /// Gets an instance of the mechanical matrix serializer
        /// </summary>
        public IMatrixXmlSerializer MatrixSerializer
        {
            // The matrix property is declared after all others, but its field and constructor
            // parameter sit near the top, next to the black list serializer.
            get { return matrixXmlSerializer; }
        }

        /// <summary>
        /// Inits a new instance of the <see cref="SerializerToolkit"/> class
        /// </summary>
        public SerializerToolkit(ILockingPlanXmlSerializer lockingPlanXmlSerializer,
            IDesignationXmlSerializer designationXmlSerializer,
            IInitializationMediumXmlSerializer initializationMediumXmlSerializer,
            IElectronicComponentXmlSerializer electronicComponentXmlSerializer,
            IBlackListXmlSerializer blackListXmlSerializer,
            IMatrixXmlSerializer matrixXmlSerializer,
            IMechanicalComponentXmlSerializer mechanicalComponentXmlSerializer, 
            IPositionXmlSerializer positionXmlSerializer,
            IEntryPointXmlSerializer entryPointXmlSerializer,
            IDepotXmlSerializer depotXmlSerializer,
            IPersonStatusXmlSerializer personStatusXmlSerializer,
            IPersonGroupXmlSerializer personGroupXmlSerializer,
            IPersonXmlSerializer personXmlSerializer,
            IMediumFocusProTimeProfileXmlSerializer mediumProTimeProfileXmlSerializer,
            IComponentFocusProTimeProfileXmlSerializer componentProTimeProfileXmlSerializer,
            IComponentStatusXmlSerializer componentStatusXmlSerializer,
            IDoorGroupXmlSerializer doorGroupXmlSerializer,
            ICalendarFocusProXmlSerializer calendarFocusProXmlSerializer,
            ITransactionXmlSerializer transactionXmlSerializer,
            IJobTransferXmlSerializer jobTransferXmlSerializer,
            IEntityChangeXmlSerializer entityChangeSerializer,
            IDeviceXmlSerializer deviceXmlSerializer,
            IElmDeviceXmlSerializer elmDeviceXmlSerializer,
            IDeviceDetailXmlSerializer deviceDetailXmlSerializer,
            IFocusProAccessProfileXmlSerializer accessProfileXmlSerializer,
            IHierarchyXmlSerializer hierarchyXmlSerializer,
            IFloorPlanXmlSerializer floorPlanXmlSerializer,
            IEntryPointPositionXmlSerializer entryPointPositionXmlSerializer,
            IUserXmlSerializer userXmlSerializer,
            ILicensingXmlSerializer licensingXmlSerializer,
            IErrorLogXmlSerializer errorLogXmlSerializer,
            ILogEntryXmlSerializer logEntryXmlSerializer,
            IReportTemplateSerializer reportTemplateXmlSerializer,
            IPeopleRootXmlSerializer peopleRootXmlSerializer,
            IQuickAccessToolbarLayoutXmlSerializer quickAccessToolbarLayoutSerializer,
            IGridLayoutXmlSerializer gridLayoutSerializer,
            IApplicationSettingsXmlSerializer applicationSettingsSerializer,
            ISettingsNotificationXmlSerializer settingsNotificationSerializer,
            IUserApplicationSettingsXmlSerializer userApplicationSettingsSerializer,
            ISystemDataXmlSerializer systemDataXmlSerializer)
        {
            // Each field is assigned exactly once, here, and is never reassigned afterwards, so
            // every getter returns the same instance for the toolkit's whole lifetime. No argument
            // is checked for null, so a missing serializer only shows up when a caller uses the
            // matching property. The assignments do not follow the parameter order; each pairs
            // parameter and field by name, so reordering these lines changes nothing, but renaming
            // a parameter must be mirrored here.
            this.lockingPlanXmlSerializer = lockingPlanXmlSerializer;
            this.designationXmlSerializer = designationXmlSerializer;
            this.initializationMediumXmlSerializer = initializationMediumXmlSerializer;
            this.electronicComponentXmlSerializer = electronicComponentXmlSerializer;
            this.blackListXmlSerializer = blackListXmlSerializer;
            // The matrix serializer sits between the black list and mechanical component
            // serializers in the parameter list. Code that builds the toolkit by position instead
            // of through the container must pass it sixth, even though its property is declared
            // last.
            this.matrixXmlSerializer = matrixXmlSerializer;
            // Position is assigned before mechanical component here, while the parameter list
            // takes the mechanical component serializer first. Both are distinct interface types,
            // so a container resolving by type fills them correctly whatever their order.
            this.positionXmlSerializer = positionXmlSerializer;
            this.mechanicalComponentXmlSerializer = mechanicalComponentXmlSerializer;
            this.entryPointXmlSerializer = entryPointXmlSerializer;
            this.depotXmlSerializer = depotXmlSerializer;
            this.personStatusXmlSerializer = personStatusXmlSerializer;
            this.personGroupXmlSerializer = personGroupXmlSerializer;
            this.personXmlSerializer = personXmlSerializer;
            this.mediumProTimeProfileXmlSerializer = mediumProTimeProfileXmlSerializer;
            this.componentProTimeProfileXmlSerializer = componentProTimeProfileXmlSerializer;
            this.componentStatusXmlSerializer = componentStatusXmlSerializer;
            this.doorGroupXmlSerializer = doorGroupXmlSerializer;
            this.calendarFocusProXmlSerializer = calendarFocusProXmlSerializer;
            this.transactionXmlSerializer = transactionXmlSerializer;
            this.jobTransferXmlSerializer = jobTransferXmlSerializer;
            this.entityChangeSerializer = entityChangeSerializer;
            this.deviceXmlSerializer = deviceXmlSerializer;
            this.elmDeviceXmlSerializer = elmDeviceXmlSerializer;
            this.deviceDetailXmlSerializer = deviceDetailXmlSerializer;
            this.accessProfileXmlSerializer = accessProfileXmlSerializer;
            this.userXmlSerializer = userXmlSerializer;
            this.licensingXmlSerializer = licensingXmlSerializer;
            // The parameter list takes the error log serializer before the log entry serializer,
            // the reverse of the field declarations. Positional callers must follow the parameter
            // order, not the field order, or the two will not compile in the wrong slots only
            // because their interface types differ.
            this.errorLogXmlSerializer = errorLogXmlSerializer;
            this.logEntryXmlSerializer = logEntryXmlSerializer;
            // The parameter is named reportTemplateXmlSerializer while the field and property drop
            // the "Xml" part; the link between them exists only in this assignment.
            this.reportTemplateSerializer = reportTemplateXmlSerializer;
            this.peopleRootXmlSerializer = peopleRootXmlSerializer;
            this.quickAccessToolbarLayoutSerializer = quickAccessToolbarLayoutSerializer;
            this.gridLayoutSerializer = gridLayoutSerializer;
            this.applicationSettingsSerializer = applicationSettingsSerializer;
            this.settingsNotificationSerializer = settingsNotificationSerializer;
            this.userApplicationSettingsSerializer = userApplicationSettingsSerializer;
            this.systemDataXmlSerializer = systemDataXmlSerializer;
            // Hierarchy, floor plan and entry point position are assigned last, although their
            // parameters come before the user serializer. Adding a new serializer means adding a
            // field, a property, a constructor parameter and an assignment; omitting the
            // assignment leaves the property returning null without any compile error.
            this.hierarchyXmlSerializer = hierarchyXmlSerializer;
            this.floorPlanXmlSerializer = floorPlanXmlSerializer;
            this.entryPointPositionXmlSerializer = entryPointPositionXmlSerializer;
        }
    }
}
