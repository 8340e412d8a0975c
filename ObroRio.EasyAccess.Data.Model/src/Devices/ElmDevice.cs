using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Extensions;
using ObroRio.EasyAccess.Data.Model.LockingPlans;
using ObroRio.EasyAccess.Data.Model.Localization;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Common.Localization.Model.ElmDevice;

namespace ObroRio.EasyAccess.Data.Model.Devices
{
    /// <summary>
    /// A networked lock controller that belongs to a single locking plan and may be placed in a
    /// hierarchy.
    /// </summary>
    public class ElmDevice : EntityBase, IEntityWithLockingPlan<int>, IEntityWithHierarchy<int>
    {
        /// <inheritdoc />
        [ForeignKey("LockingplanId")]
        public Lockingplan Lockingplan { get; set; }

        /// <inheritdoc />
        public int LockingplanId { get; set; }

        /// <summary>
        /// Serializer positions 0 to 12 are unique within this type, which matters because override
        /// rules are matched by position.
        /// </summary>
        [Serializer("DeviceName", 0)]
        public string DeviceName { get; set; }

        [Serializer("SerialNumber", 1)]
        public string SerialNumber { get; set; }

        /// <summary>
        /// The length limits come from validation attributes, so an overlong value is caught by
        /// validation rather than when it is assigned.
        /// </summary>
        [LocalizedMaxLength(500, PropertyNameResourceType = typeof(PropertyNames))]
        [Serializer("Note", 2)]
        public string Note { get; set; }

        [LocalizedMaxLength(20, PropertyNameResourceType = typeof(PropertyNames))]
        [Serializer("SoftwareVersion", 3)]
        public string SoftwareVersion { get; set; }

        /// <summary>
        /// Null means the device is not placed in any hierarchy.
        /// </summary>
        [Serializer("HierarchyId", 4)]
        public int? HierarchyId { get; set; }

        /// <summary>
        ///     Gets or sets the associated hierarchy; in a 0-1 relationship.
        /// </summary>
        /// <value>The hierarchy.</value>
        public Hierarchy Hierarchy { get; set; }

        [LocalizedMaxLength(64, PropertyNameResourceType = typeof(PropertyNames))]
        [Serializer("RoomName", 5)]
        public string RoomName { get; set; }

        [LocalizedMaxLength(64, PropertyNameResourceType = typeof(PropertyNames))]
        [Serializer("DoorNumber", 6)]
        public string DoorNumber { get; set; }

        /// <summary>
        /// Marked PassThrough so that false is still written out and not treated as an empty value.
        /// </summary>
        [Serializer("DhcpEnabled", 7, SerializerType.PassThrough)]
        public bool DhcpEnabled { get; set; }

        /// <summary>
        /// Required even when DHCP is enabled.
        /// </summary>
        [LocalizedRequired(PropertyNameResourceType = typeof(PropertyNames))]
        [Serializer("IP", 8)]
        public string Ip { get; set; }

        [Serializer("DefaultGateway", 9)]
        public string DefaultGateway { get; set; }
        
        [Serializer("SubnetMask", 10)]
        public string SubnetMask { get; set; }

        /// <summary>
        ///     Gets or sets the status requested by.
        /// </summary>
        /// <value>The status requested by.</value>
        public string StatusRequestedBy { get; set; }

        /// <summary>
        ///     Gets or sets the time of last status request.
        /// </summary>
        /// <value>The time of last status request.</value>
        public DateTime? LastStatusRequest { get; set; }

        /// <summary>
        /// StatusRequestedBy and LastStatusRequest have no Serializer attribute and so stay out of
        /// the XML, while the response time is written.
        /// </summary>
        [Serializer("LastStatusResponse", 11)]
        public DateTime? LastStatusResponse { get; set; }

        /// <summary>
        /// ElmStatusId is non-nullable, so every device must reference a status row; the constants
        /// in ElmStatus give the expected ids.
        /// </summary>
        [ForeignKey("ElmStatusId")]
        public ElmStatus ElmStatus { get; set; }

        /// <summary>
        /// PassThrough keeps the status id in the output even though it is an int value.
        /// </summary>
        [Serializer("ElmStatusId", 12, SerializerType.PassThrough)]
        public int ElmStatusId { get; set; }

        /// <summary>
        /// What was the last SyncAttemptTime ID
        /// </summary>
        public int? ElmSyncId { get; set; }

        /// <summary>
        /// Used in the denied media loading feature (Load/Apply Changes). These are the media that should not receive commands from this device.
        /// </summary>
        public ICollection<ObroRio.EasyAccess.Data.Model.Media.ElectronicMediumBase> DeniedMedia { get; set; }
    }
    
    /// <summary>
    /// The state status of the device. Defines the connectivity between CW4 and the ELM.
    /// </summary>
    public class ElmStatus : LocalizationKeyCodeTable
    {
        /// <summary>
        /// This Status is for new Elms, the elm is recognised by CW4  but no connection is established
        /// </summary>
        public const int New = 1;

        /// <summary>
        /// Elm is connected and responds to Status-Request
        /// </summary>
        public const int Connected = 2;

        /// <summary>
        /// ELm was connected, but is in newly deployment or import state.
        /// </summary>
        public const int Synchronizing = 3;
        
        /// <summary>
        /// Needed when Elm is found but flash import failed and do not go direct to state connected or other.
        /// </summary>
        public const int Disconnected = 4;

        /// <summary>
        /// If the antenna is not working.
        /// </summary>
        public const int NoAntenna = 5;

        /// <summary>
        /// Represents the Status for the current ELM has an Error.
        /// </summary>
        public const int DeviceError = 6;

        /// <summary>
        /// Used to set the status to deleting in the background at CommandExecutionService
        /// </summary>
        public const int Deleting = 7;
    }
}
