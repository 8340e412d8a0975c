using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Extensions;
using ObroRio.EasyAccess.Data.Model.GarbeRia;
using ObroRio.EasyAccess.Data.Model.LockingPlans;
using ObroRio.EasyAccess.Data.Model.Media;

namespace ObroRio.EasyAccess.Data.Model.Jobs
{
    /// <summary>
    /// One recorded edit of a component, medium or SeaNet device that a job has to carry to the
    /// hardware (table Jobs.EntityChange). Changes made together share a <see cref="ChangeGroupId"/>.
    /// The plan export writes it, and the restore and the archive import read it, with the elements
    /// below; its owner's id goes in ComponentId, MediumId, UiuDeviceId or VntDeviceId.
    /// </summary>
    public class EntityChange : IChange, IEntityWithLockingPlan<int>
    {
        public int Id { get; set; }

        [ForeignKey("LockingplanId")]
        public Lockingplan Lockingplan { get; set; }

        public int LockingplanId { get; set; }

        [Serializer("ChangeGroupId", 0)]
        public Guid ChangeGroupId { get; set; }

        /// <summary>
        /// A <see cref="Helpers.ChangeType"/> value.
        /// </summary>
        [Serializer("ChangeTypeId", 1)]
        public int ChangeTypeId { get; set; }

        [Serializer("EntityId", 2)]
        public int EntityId { get; set; }

        [Serializer("OriginalValue", 3, SerializerType.SkipIfEmpty)]
        public string OriginalValue { get; set; }

        [Serializer("NewValue", 4, SerializerType.SkipIfEmpty)]
        public string NewValue { get; set; }

        [Serializer("User", 5, SerializerType.SkipIfEmpty)]
        public string User { get; set; }

        [Serializer("TimeStamp", 6)]
        public DateTime TimeStamp { get; set; }

        [Serializer("ComponentId", 7, SerializerType.SkipIfEmpty)]
        public int? ElectronicComponentId { get; set; }

        [ForeignKey("ElectronicComponentId")]
        public ElectronicComponent ElectronicComponent { get; set; }

        [Serializer("MediumId", 8, SerializerType.SkipIfEmpty)]
        public int? MediumId { get; set; }

        [ForeignKey("MediumId")]
        public StandardUseElectronicMedium Medium { get; set; }

        [Serializer("UiuDeviceId", 9, SerializerType.SkipIfEmpty)]
        public int? UiuDeviceId { get; set; }

        [ForeignKey("UiuDeviceId")]
        public UiuDevice UiuDevice { get; set; }

        [Serializer("VntDeviceId", 10, SerializerType.SkipIfEmpty)]
        public int? VntDeviceId { get; set; }

        [ForeignKey("VntDeviceId")]
        public VntDevice VntDevice { get; set; }

        /// <summary>
        /// True for a change that takes back an earlier one.
        /// </summary>
        [Serializer("IsRevert", 11)]
        public bool IsRevert { get; set; }

        /// <summary>
        /// A <see cref="JobTransferStatus"/> code: whether the change is still waiting for its job.
        /// </summary>
        [Serializer("JobTransferStatusId", 12)]
        public int JobTransferStatusId { get; set; }

        [Serializer("RelatedRevertedChangeId", 13, SerializerType.SkipIfEmpty)]
        public int? RelatedRevertedChangeId { get; set; }

        [ForeignKey("RelatedRevertedChangeId")]
        public EntityChange RelatedRevertedChange { get; set; }

        public ICollection<JobTransfer> JobTransfers { get; set; }
    }
}
