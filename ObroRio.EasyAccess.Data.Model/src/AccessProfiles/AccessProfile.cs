/*
 * Entity for an access profile in a locking plan: a name and description, a validity window, the
 * electronic components allowed and denied, the allowed door groups, the assigned media, and an
 * optional medium time profile and service function. The ForeignKey attributes tie each navigation
 * property to the id property beside it. The constructor fills both validity dates, so they are
 * never null unless something later assigns null.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using ObroRio.EasyAccess.Common.Localization.Model.AccessProfile;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Localization;
using ObroRio.EasyAccess.Data.Model.LockingPlans;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;

namespace ObroRio.EasyAccess.Data.Model.AccessProfiles
{
    public class AccessProfile : EntityBase, IEntityWithLockingPlan<int>, IAccessProfile
    {
        [ForeignKey("OwnerTypeId")]
        public AccessProfileOwnerType OwnerType { get; set; }

        /// <summary>
        /// Holds an AccessProfileOwnerType code id, for example 1 for Medium or 2 for Component.
        /// </summary>
        public int OwnerTypeId { get; set; }

        /// <summary>
        /// Name is required and at most 64 characters; validation messages take the property name
        /// from the PropertyNames resources.
        /// </summary>
        [LocalizedMaxLength(64, PropertyNameResourceType = typeof(PropertyNames))]
        [LocalizedRequired(PropertyNameResourceType = typeof(PropertyNames))]
        public String Name { get; set; }

        /// <summary>
        /// Optional, and up to 500 characters, far longer than Name.
        /// </summary>
        [LocalizedMaxLength(500, PropertyNameResourceType = typeof(PropertyNames))]
        public String Description { get; set; }

        /// <summary>
        /// Nullable, and no range is enforced here.
        /// </summary>
        public int? ValidationDayCount { get; set; }

        public ICollection<ElectronicComponent> AllowedComponents { get; set; }

        public ICollection<ElectronicComponent> DeniedComponents { get; set; }

        public ICollection<DoorGroup> AllowedDoorGroups { get; set; }

        public ICollection<StandardUseElectronicMedium> AssignedMedia { get; set; }

        // Validity start date
        public ActivableDate StartDate { get; set; }

        // Validity end date
        public ActivableDate EndDate { get; set; }

        public Lockingplan Lockingplan { get; set; }
        /// <summary>
        /// Typed int to match IEntityWithLockingPlan&lt;int&gt;.
        /// </summary>
        public int LockingplanId { get; set; }

        /// <summary>
        /// These size counts are plain ints with no validation in this class.
        /// </summary>
        public int BlockSize { get; set; }

        public int TimeProfileSize { get; set; }

        public int DoorGroupsSize { get; set; }

        public int ComponentsSize { get; set; }


        [ForeignKey("MediumTimeProfileId")]
        public MediumTimeProfile MediumTimeProfile { get; set; }

        /// <summary>
        /// Nullable, so a profile can exist without a medium time profile.
        /// </summary>
        public int? MediumTimeProfileId { get; set; }

        [ForeignKey("ServiceFunctionId")]
        public ServiceFunction ServiceFunction { get; set; }

        /// <summary>
        /// Nullable, so the service function is optional.
        /// </summary>
        public int? ServiceFunctionId { get; set; }

        public AccessProfile()
        {
            // Set validity dates to default
            this.StartDate = new ActivableDate();
            // Creating both dates here lets callers read or change them without checking for null
            // first.
            this.EndDate = new ActivableDate();
        }
    }
}
