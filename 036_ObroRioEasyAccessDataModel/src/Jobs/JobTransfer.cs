using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Devices;
using ObroRio.EasyAccess.Data.Model.GarbeRia;
using ObroRio.EasyAccess.Data.Model.LockingPlans;
using ObroRio.EasyAccess.Data.Model.Media;

namespace ObroRio.EasyAccess.Data.Model.Jobs
{
    /// <summary>
    /// One job sent, or to be sent, to a component, medium or SeaNet device, with the changes it
    /// carries (table Jobs.JobTransfer, changes linked through Jobs.Changes_JobTransfers).
    /// </summary>
    public class JobTransfer : IEntityWithLockingPlan<int>
    {
        public int Id { get; set; }

        [ForeignKey("LockingplanId")]
        public Lockingplan Lockingplan { get; set; }

        public int LockingplanId { get; set; }

        public int JobNumber { get; set; }

        /// <summary>
        /// A <see cref="JobType"/> code.
        /// </summary>
        public int JobTypeId { get; set; }

        /// <summary>
        /// A <see cref="JobTransferStatus"/> code.
        /// </summary>
        public int JobTransferStatusId { get; set; }

        public int? ElectronicComponentId { get; set; }

        [ForeignKey("ElectronicComponentId")]
        public ElectronicComponent ElectronicComponent { get; set; }

        public int? MediumId { get; set; }

        [ForeignKey("MediumId")]
        public StandardUseElectronicMedium Medium { get; set; }

        /// <summary>
        /// The mutation medium that carries the job, when it is transferred that way.
        /// </summary>
        public int? MutationMediumId { get; set; }

        [ForeignKey("MutationMediumId")]
        public MutationMedium MutationMedium { get; set; }

        /// <summary>
        /// The programming device that transferred the job.
        /// </summary>
        public int? DeviceId { get; set; }

        [ForeignKey("DeviceId")]
        public Device Device { get; set; }

        public int? ElmDeviceId { get; set; }

        [ForeignKey("ElmDeviceId")]
        public ElmDevice ElmDevice { get; set; }

        public bool RemovedFromElm { get; set; }

        public int? UiuDeviceId { get; set; }

        [ForeignKey("UiuDeviceId")]
        public UiuDevice UiuDevice { get; set; }

        public int? VntDeviceId { get; set; }

        [ForeignKey("VntDeviceId")]
        public VntDevice VntDevice { get; set; }

        public DateTime? TransferTime { get; set; }

        public DateTime? FinishedTime { get; set; }

        public string User { get; set; }

        /// <summary>
        /// The generated commands of the job, kept for a later transfer.
        /// </summary>
        public string StoredCommands { get; set; }

        public bool IgnoreJobNumber { get; set; }

        public bool FailedExecution { get; set; }

        public ICollection<EntityChange> Changes { get; set; }
    }
}
