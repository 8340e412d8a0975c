/*
 * Bundles the XML serializers for the data the import/export layer handles behind read-only
 * getters, so callers depend on one toolkit instead of many serializers. The data runs from
 * locking plans, components, people and devices to transactions, users, settings, reports, logs
 * and the matrix.
 */
namespace ObroRio.EasyAccess.ImportExport.Common.Facades
{
    using Serializers.AccessProfiles;
    using Serializers.Calendars;
    using Serializers.Components;
    using Serializers.Devices;
    using Serializers.Jobs;
    using Serializers.LockingPlans;
    using Serializers.Media;
    using Serializers.People;
    using Serializers.Reports;
    using Serializers.TimeProfiles;
    using Serializers.Transactions;
    using Serializers.Visualization;
    using Serializers.Licensing;
    using Serializers.Users;
    using Serializers.UserPreferences;
    using Serializers.SystemData;
    using Serializers.Matrix;
    using Serializers.Logging;

    public interface ISerializerToolkit
    {
        ILockingPlanXmlSerializer LockingPlanSerializer { get; }

        IDesignationXmlSerializer DesignationSerializer { get; }

        IInitializationMediumXmlSerializer InitializationMediumSerializer { get; }

        IElectronicComponentXmlSerializer ElectronicComponentSerializer { get; }

        IBlackListXmlSerializer BlackListSerializer { get; }

        IMechanicalComponentXmlSerializer MechanicalComponentSerializer { get; }

        IPositionXmlSerializer PositionSerializer { get; }

        IEntryPointXmlSerializer EntryPointSerializer { get; }

        IDepotXmlSerializer DepotSerializer { get; }

        IPersonStatusXmlSerializer PersonStatusSerializer { get; }

        IPersonGroupXmlSerializer PersonGroupSerializer { get; }

        IPersonXmlSerializer PersonSerializer { get; }

        /// <summary>
        /// Time profile serialization is split by owner: this getter serves media, and the next
        /// serves components. Both are typed as FocusPro serializers.
        /// </summary>
        IMediumFocusProTimeProfileXmlSerializer MediumProTimeProfileSerializer { get; }

        IComponentFocusProTimeProfileXmlSerializer ComponentProTimeProfileSerializer { get; }

        IComponentStatusXmlSerializer ComponentStatusSerializer { get; }

        IDoorGroupXmlSerializer DoorGroupSerializer { get; }

        /// <summary>
        /// The name is generic, but the type is the FocusPro calendar serializer.
        /// </summary>
        ICalendarFocusProXmlSerializer CalendarSerializer { get; }

        ITransactionXmlSerializer TransactionSerializer { get; }

        IJobTransferXmlSerializer JobTransferSerializer { get; }

        IEntityChangeXmlSerializer EntityChangeSerializer { get; }

        IDeviceXmlSerializer DeviceSerializer { get; }

        /// <summary>
        /// ELM devices have their own serializer, apart from the general device and device detail
        /// serializers.
        /// </summary>
        IElmDeviceXmlSerializer ElmDeviceSerializer { get; }

        IDeviceDetailXmlSerializer DeviceDetailSerializer { get; }

        /// <summary>
        /// The name is generic, but the type is the FocusPro access profile serializer.
        /// </summary>
        IFocusProAccessProfileXmlSerializer AccessProfileSerializer { get; }

        IHierarchyXmlSerializer HierarchySerializer { get; }

        IFloorPlanXmlSerializer FloorPlanSerializer { get; }

        IEntryPointPositionXmlSerializer EntryPointPositionSerializer { get; }

        IUserXmlSerializer UserSerializer { get; }

        ILicensingXmlSerializer LicensingSerializer { get; }

        ILogEntryXmlSerializer LogEntrySerializer { get; }

        IErrorLogXmlSerializer ErrorLogSerializer { get; }

        IReportTemplateSerializer ReportTemplateSerializer { get; }

        IQuickAccessToolbarLayoutXmlSerializer QuickAccessToolbarLayoutSerializer { get; }

        IGridLayoutXmlSerializer GridLayoutSerializer { get; }

        IApplicationSettingsXmlSerializer ApplicationSettingsSerializer { get; }

        ISettingsNotificationXmlSerializer SettingsNotificationSerializer { get; }

        IUserApplicationSettingsXmlSerializer UserApplicationSettingsSerializer { get; }

        IPeopleRootXmlSerializer PeopleRootSerializer { get; }

        ISystemDataXmlSerializer SystemDataSerializer { get; }

        IMatrixXmlSerializer MatrixSerializer { get; }
    }
}
