/*
 * Entity for a named calendar in a locking plan. It holds a collection of calendar details and the
 * electronic components assigned to it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using ObroRio.EasyAccess.Common.Localization.Model.Calendars;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Localization;
using ObroRio.EasyAccess.Data.Model.LockingPlans;

namespace ObroRio.EasyAccess.Data.Model.Calendars
{
    public class Calendar : EntityBase, IEntityWithLockingPlan<int>
    {
        /// <summary>
        /// Required, and at most 64 characters.
        /// </summary>
        [LocalizedMaxLength(64, PropertyNameResourceType = typeof(PropertyNames))]
        [LocalizedRequired(PropertyNameResourceType = typeof(PropertyNames))]
        public String Name { get; set; }

        /// <summary>
        /// Optional, and limited to 64 characters like Name.
        /// </summary>
        [LocalizedMaxLength(64, PropertyNameResourceType = typeof(PropertyNames))]
        public String Description { get; set; }

        /// <summary>
        /// Binds this navigation property to LockingplanId.
        /// </summary>
        [ForeignKey("LockingplanId")]
        public Lockingplan Lockingplan { get; set; }
        public int LockingplanId { get; set; }


        public ICollection<CalendarDetail> Details { get; set; }
        public ICollection<ElectronicComponent> AssignedComponents { get; set; }

        /// <summary>
        /// Returns Name as it is, so the result is null when no name has been set.
        /// </summary>
        public override string ToString()
        {
            return this.Name;
        }

    }
}
