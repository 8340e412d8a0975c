/*
 * Named group of doors within one locking plan, identified by an integer DoorGroupCode in addition
 * to its entity key. It links the electronic components in the group with the access profiles that
 * refer to it. Name is required and limited to 64 characters, and the description may hold up to
 * 500.
 */
using System.Collections.Generic;
using ObroRio.EasyAccess.Data.Model.AccessProfiles;
using ObroRio.EasyAccess.Data.Model.LockingPlans;
using ObroRio.EasyAccess.Data.Model.Localization;

namespace ObroRio.EasyAccess.Data.Model.Components
{
    public class DoorGroup : EntityBase, IDoorGroup, IEntityWithLockingPlan<int>
    {
        public Lockingplan Lockingplan { get; set; }

        public int LockingplanId { get; set; }

        /// <summary>
        /// Stored apart from the entity key, so the code and the key can hold different values.
        /// </summary>
        public int DoorGroupCode { get; set; }

        [LocalizedMaxLength(64,
            PropertyNameResourceType = typeof(EasyAccess.Common.Localization.Model.DoorGroup.PropertyNames))]
        [LocalizedRequired(
            PropertyNameResourceType = typeof(EasyAccess.Common.Localization.Model.DoorGroup.PropertyNames))]
        public string Name { get; set; }

        [LocalizedMaxLength(500,
            PropertyNameResourceType = typeof(EasyAccess.Common.Localization.Model.DoorGroup.PropertyNames))]
        public string Description { get; set; }

        public ICollection<ElectronicComponent> ElectronicComponents { get; set; }

        public ICollection<AccessProfile> AccessProfiles { get; set; }
    }
}
