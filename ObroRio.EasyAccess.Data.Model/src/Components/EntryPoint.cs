/*
 * Entity for a door or access point within a locking plan, optionally placed in a hierarchy node
 * and optionally fitted with one electronic and one mechanical component. Its text fields carry
 * localized length limits. Most members also carry a Serializer attribute that gives an external
 * field name and a number, and the ZY_-prefixed names are kept with those exact spellings. A photo
 * can be attached through EntryPointPhoto, which uses this entry point's key as its own.
 */
using System.ComponentModel.DataAnnotations.Schema;
using ObroRio.EasyAccess.Data.Model.Extensions;
using ObroRio.EasyAccess.Data.Model.LockingPlans;
using ObroRio.EasyAccess.Data.Model.Localization;

namespace ObroRio.EasyAccess.Data.Model.Components
{
    public class EntryPoint : EntityBase, IEntryPoint, IEntityWithHierarchy<int>
    {
        [ForeignKey("LockingplanId")]
        public Lockingplan Lockingplan { get; set; }

        public int LockingplanId { get; set; }

        /// <summary>
        /// Nullable, so an entry point need not sit in any hierarchy node.
        /// </summary>
        [Serializer("HierarchyId", 16, SerializerType.SkipIfEmpty)]
        public int? HierarchyId { get; set; }
        public Hierarchy Hierarchy { get; set; }

        /// <summary>
        /// RoomName, DoorNumber and OrderNumber are the serialized members without SkipIfEmpty, and
        /// every other serialized member here adds that flag.
        /// </summary>
        [LocalizedMaxLength(64,
            PropertyNameResourceType = typeof(EasyAccess.Common.Localization.Model.EntryPoint.PropertyNames))]
        [Serializer("ZY_RaumBez", 7)]
        public string RoomName { get; set; }

        [LocalizedMaxLength(64,
            PropertyNameResourceType = typeof(EasyAccess.Common.Localization.Model.EntryPoint.PropertyNames))]
        [Serializer("ZY_Tuernummer", 8)]
        public string DoorNumber { get; set; }

        [LocalizedMaxLength(50,
            PropertyNameResourceType = typeof(EasyAccess.Common.Localization.Model.EntryPoint.PropertyNames))]
        [Serializer("Type", 9, SerializerType.SkipIfEmpty)]
        public string Type { get; set; }

        [LocalizedMaxLength(50,
            PropertyNameResourceType = typeof(EasyAccess.Common.Localization.Model.EntryPoint.PropertyNames))]
        [Serializer("Info", 10, SerializerType.SkipIfEmpty)]
        public string Info { get; set; }

        [LocalizedMaxLength(50,
            PropertyNameResourceType = typeof(EasyAccess.Common.Localization.Model.EntryPoint.PropertyNames))]
        [Serializer("Side", 11, SerializerType.SkipIfEmpty)]
        public string Side { get; set; }

        [LocalizedMaxLength(50,
            PropertyNameResourceType = typeof(EasyAccess.Common.Localization.Model.EntryPoint.PropertyNames))]
        [Serializer("LockType", 12, SerializerType.SkipIfEmpty)]
        public string LockType { get; set; }

        [LocalizedMaxLength(50,
            PropertyNameResourceType = typeof(EasyAccess.Common.Localization.Model.EntryPoint.PropertyNames))]
        [Serializer("Accessories", 13, SerializerType.SkipIfEmpty)]
        public string Accessories { get; set; }

        [LocalizedMaxLength(500,
            PropertyNameResourceType = typeof(EasyAccess.Common.Localization.Model.EntryPoint.PropertyNames))]
        [Serializer("Note", 14, SerializerType.SkipIfEmpty)]
        public string Note { get; set; }

        /// <summary>
        /// Declared range is 0 to int.MaxValue, so negative order numbers fall outside it; its
        /// Serializer number 1 is the lowest on this class.
        /// </summary>
        [LocalizedRange(0, int.MaxValue,
            PropertyNameResourceType = typeof(EasyAccess.Common.Localization.Model.EntryPoint.PropertyNames))]
        [Serializer("ZY_ZylReihenfolge", 1)]
        public int OrderNumber { get; set; }

        /// <summary>
        /// Both component links are nullable foreign keys, so an entry point can have an electronic
        /// component, a mechanical one, both or neither.
        /// </summary>
        [ForeignKey(nameof(ElectronicComponentId))]
        public ElectronicComponent ElectronicComponent { get; set; }
        [Serializer("ElectronicComponentId", 17, SerializerType.SkipIfEmpty)]
        public int? ElectronicComponentId { get; set; }

        [ForeignKey(nameof(MechanicalComponentId))]
        public MechanicalComponent MechanicalComponent { get; set; }
        [Serializer("MechanicalComponentId", 18, SerializerType.SkipIfEmpty)]
        public int? MechanicalComponentId { get; set; }

        /// <summary>
        /// Optional one-to-one photo, keyed by this entry point's own key.
        /// </summary>
        public EntryPointPhoto Photo { get; set; }
    }
}
