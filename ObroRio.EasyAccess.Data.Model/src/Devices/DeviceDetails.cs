/*
 * Records one locking plan's last synchronization time and memory use for a device, and Device
 * holds these records in LockingPlanDetails.
 */
using ObroRio.EasyAccess.Data.Model.LockingPlans;
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace ObroRio.EasyAccess.Data.Model.Devices
{
    public class DeviceDetails : IEntityWithLockingPlan<int>
    {
        public int Id { get; set; }

        /// <summary>
        /// The attribute binds this navigation to LockingplanId below.
        /// </summary>
        [ForeignKey("LockingplanId")]
        public Lockingplan Lockingplan { get; set; }

        public int LockingplanId { get; set; }

        public DateTime? LastSynchronization { get; set; }

        public long? MemoryUsedByLockingPlan { get; set; }
    }
}
