using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.GarbeRia;
using ObroRio.EasyAccess.Data.Model.LockingPlans;
using ObroRio.EasyAccess.Data.Model.Media;

namespace ObroRio.EasyAccess.Data.Model.Jobs
{
    /// <summary>
    /// One recorded edit of a component, medium or SeaNet device that a job has to carry to the
    /// hardware (table Jobs.EntityChange). Changes made together share a <see cref="ChangeGroupId"/>.
    /// </summary>
    public class EntityChange : IChange, IEntityWithLockingPlan<int>
    {
        public int Id { get; set; }

        [ForeignKey("LockingplanId")]
        public Lockingplan Lockingplan { get; set; }

        public int LockingplanId { get; set; }

        public Guid ChangeGroupId { get; set; }

        /// <summary>
        /// A <see cref="Helpers.ChangeType"/> value.
        /// </summary>
        public int ChangeTypeId { get; set; }

        public int EntityId { get; set; }

        public string OriginalValue { get; set; }

        public string NewValue { get; set; }

        public string User { get; set; }

        public DateTime TimeStamp { get; set; }

        public int? ElectronicComponentId { get; set; }

        [ForeignKey("ElectronicComponentId")]
        public ElectronicComponent ElectronicComponent { get; set; }

        public int? MediumId { get; set; }

        [ForeignKey("MediumId")]
        public StandardUseElectronicMedium Medium { get; set; }

        public int? UiuDeviceId { get; set; }

        [ForeignKey("UiuDeviceId")]
        public UiuDevice UiuDevice { get; set; }

        public int? VntDeviceId { get; set; }

        [ForeignKey("VntDeviceId")]
        public VntDevice VntDevice { get; set; }

        /// <summary>
        /// True for a change that takes back an earlier one.
        /// </summary>
        public bool IsRevert { get; set; }

        /// <summary>
        /// A <see cref="JobTransferStatus"/> code: whether the change is still waiting for its job.
        /// </summary>
        public int JobTransferStatusId { get; set; }

        public int? RelatedRevertedChangeId { get; set; }

        [ForeignKey("RelatedRevertedChangeId")]
        public EntityChange RelatedRevertedChange { get; set; }

        public ICollection<JobTransfer> JobTransfers { get; set; }
    }
}
