/*
 * Entity for a person managed by the access system. It holds personal and contact data with
 * localized length and required-field validation, an optional one-to-one Photo, an optional status
 * and group, and collections of notes, assigned media and locking plans. Address and phone are
 * complex values owned by the person.
 */
using PropertyNames = ObroRio.EasyAccess.Common.Localization.Model.People.PropertyNames;
using ObroRio.EasyAccess.Data.Model.Common;
using ObroRio.EasyAccess.Data.Model.LockingPlans;
using ObroRio.EasyAccess.Data.Model.Localization;
using ObroRio.EasyAccess.Data.Model.Media;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Collections.ObjectModel;

namespace ObroRio.EasyAccess.Data.Model.People
{
    public class Person : EntityBase
    {
        [LocalizedMaxLength(64, PropertyNameResourceType = typeof(PropertyNames))]
        public string PersonalId { get; set; }

        [LocalizedMaxLength(64, PropertyNameResourceType = typeof(PropertyNames))]
        [LocalizedRequired(PropertyNameResourceType = typeof(PropertyNames))]
        public string FirstName { get; set; }

        [LocalizedMaxLength(64, PropertyNameResourceType = typeof(PropertyNames))]
        [LocalizedRequired(PropertyNameResourceType = typeof(PropertyNames))]
        public string LastName { get; set; }

        [LocalizedMaxLength(128, PropertyNameResourceType = typeof(PropertyNames))]
        public string Function { get; set; }

        public PhoneInfo Phone { get; set; }

        public Address Address { get; set; }

        [LocalizedMaxLength(128, PropertyNameResourceType = typeof(PropertyNames))]
        public string Free1 { get; set; }

        [LocalizedMaxLength(128, PropertyNameResourceType = typeof(PropertyNames))]
        public string Free2 { get; set; }

        [LocalizedMaxLength(128, PropertyNameResourceType = typeof(PropertyNames))]
        public string Email { get; set; }

        public Photo Photo { get; set; }

        /// <summary>
        /// Status is tied to the nullable StatusId column, so a person can exist without a status.
        /// </summary>
        [ForeignKey("StatusId")]
        public PersonStatus Status { get; set; }

        public int? StatusId { get; set; }

        /// <summary>
        /// As with Status, the nullable GroupId lets a person belong to no group.
        /// </summary>
        [ForeignKey("GroupId")]
        public PersonGroup Group { get; set; }

        public int? GroupId { get; set; }

        public ICollection<Note> Notes { get; set; }

        public ICollection<Medium> AssignedMedia { get; set; }

        public ICollection<Lockingplan> LockingPlans { get; set; }

        /// <summary>
        /// The constructor fills Address, Phone and Notes, so code working on a new Person can set
        /// their members without a null check. AssignedMedia and LockingPlans are not set here and
        /// stay null until something assigns them.
        /// </summary>
        public Person()
        {
            Address = new Address();
            Phone = new PhoneInfo();
            Notes = new Collection<Note>();
        }
    }
}
