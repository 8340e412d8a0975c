using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Devices;
using ObroRio.EasyAccess.Data.Model.Extensions;
using ObroRio.EasyAccess.Data.Model.GarbeRia;
using ObroRio.EasyAccess.Data.Model.LockingPlans;
using ObroRio.EasyAccess.Data.Model.Media;

namespace ObroRio.EasyAccess.Data.Model.Jobs
{
    /// <summary>
    /// One job sent, or to be sent, to a component, medium or SeaNet device, with the changes it
    /// carries (table Jobs.JobTransfer, changes linked through Jobs.Changes_JobTransfers).
    /// The plan export writes it, and the restore and the archive import read it, with the elements
    /// below; job type and status go through the serializer's value maps, the change ids are listed
    /// by the serializer.
    /// </summary>
    public class JobTransfer : IEntityWithLockingPlan<int>
    {
        public int Id { get; set; }

        [ForeignKey("LockingplanId")]
        public Lockingplan Lockingplan { get; set; }

        public int LockingplanId { get; set; }

        [Serializer("JobNumber", 0)]
        public int JobNumber { get; set; }

        /// <summary>
        /// A <see cref="JobType"/> code.
        /// </summary>
        [Serializer("JobTypeId", 1, SerializerType.AsEnum)]
        public int JobTypeId { get; set; }

        /// <summary>
        /// A <see cref="JobTransferStatus"/> code.
        /// </summary>
        [Serializer("JobTransferStatusId", 2, SerializerType.AsEnum)]
        public int JobTransferStatusId { get; set; }

        [Serializer("ComponentId", 3, SerializerType.SkipIfEmpty)]
        public int? ElectronicComponentId { get; set; }

        [ForeignKey("ElectronicComponentId")]
        public ElectronicComponent ElectronicComponent { get; set; }

        [Serializer("MediumId", 4, SerializerType.SkipIfEmpty)]
        public int? MediumId { get; set; }

        [ForeignKey("MediumId")]
        public StandardUseElectronicMedium Medium { get; set; }

        /// <summary>
        /// The mutation medium that carries the job, when it is transferred that way.
        /// </summary>
        [Serializer("MutationMediumId", 5, SerializerType.SkipIfEmpty)]
        public int? MutationMediumId { get; set; }

        [ForeignKey("MutationMediumId")]
        public MutationMedium MutationMedium { get; set; }

        /// <summary>
        /// The programming device that transferred the job.
        /// </summary>
        [Serializer("DeviceId", 6, SerializerType.SkipIfEmpty)]
        public int? DeviceId { get; set; }

        [ForeignKey("DeviceId")]
        public Device Device { get; set; }

        [Serializer("ElmDeviceId", 7, SerializerType.SkipIfEmpty)]
        public int? ElmDeviceId { get; set; }

        [ForeignKey("ElmDeviceId")]
        public ElmDevice ElmDevice { get; set; }

        [Serializer("RemovedFromElm", 8)]
        public bool RemovedFromElm { get; set; }

        [Serializer("UiuDeviceId", 9, SerializerType.SkipIfEmpty)]
        public int? UiuDeviceId { get; set; }

        [ForeignKey("UiuDeviceId")]
        public UiuDevice UiuDevice { get; set; }

        [Serializer("VntDeviceId", 10, SerializerType.SkipIfEmpty)]
        public int? VntDeviceId { get; set; }

        [ForeignKey("VntDeviceId")]
        public VntDevice VntDevice { get; set; }

        [Serializer("TransferTime", 11, SerializerType.SkipIfEmpty)]
        public DateTime? TransferTime { get; set; }

        [Serializer("FinishedTime", 12, SerializerType.SkipIfEmpty)]
        public DateTime? FinishedTime { get; set; }

        [Serializer("User", 13, SerializerType.SkipIfEmpty)]
        public string User { get; set; }

        /// <summary>
        /// The generated commands of the job, kept for a later transfer.
        /// </summary>
        [Serializer("StoredCommands", 14, SerializerType.SkipIfEmpty)]
        public string StoredCommands { get; set; }

        [Serializer("IgnoreJobNumber", 15)]
        public bool IgnoreJobNumber { get; set; }

        [Serializer("FailedExecution", 16)]
        public bool FailedExecution { get; set; }

        public ICollection<EntityChange> Changes { get; set; }
    }
}
