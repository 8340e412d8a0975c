/*
 * Entity for an application user. It holds login data, personal and contact details, a role and
 * flags for which screens and locking plans the user may reach. Its validation attributes draw
 * property names from the User localization resource type. Login, first name and last name are
 * required, while Password and Salt are optional strings of up to 64 characters.
 */
using PropertyNames = ObroRio.EasyAccess.Common.Localization.Model.Security.User.PropertyNames;
using ObroRio.EasyAccess.Data.Model.Common;
using ObroRio.EasyAccess.Data.Model.Localization;
using ObroRio.EasyAccess.Data.Model.LockingPlans;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace ObroRio.EasyAccess.Data.Model.Security
{
    public class User : IEntity<int>
    {
        public int Id { get; set; }

        public bool IsActive { get; set; }

        [LocalizedRequired(PropertyNameResourceType = typeof(PropertyNames))]
        [LocalizedMaxLength(64, PropertyNameResourceType = typeof(PropertyNames))]
        public string Login { get; set; }

        [LocalizedMaxLength(64, PropertyNameResourceType = typeof(PropertyNames))]
        public string Password { get; set; }

        [LocalizedMaxLength(64, PropertyNameResourceType = typeof(PropertyNames))]
        public string Salt { get; set; }

        [LocalizedRequired(PropertyNameResourceType = typeof(PropertyNames))]
        [LocalizedMaxLength(64, PropertyNameResourceType = typeof(PropertyNames))]
        public string FirstName { get; set; }

        [LocalizedRequired(PropertyNameResourceType = typeof(PropertyNames))]
        [LocalizedMaxLength(64, PropertyNameResourceType = typeof(PropertyNames))]
        public string LastName { get; set; }

        [LocalizedMaxLength(128, PropertyNameResourceType = typeof(PropertyNames))]
        public string Email { get; set; }

        public PhoneInfo Phone { get; set; }

        [LocalizedMaxLength(256, PropertyNameResourceType = typeof(PropertyNames))]
        public string Description { get; set; }

        public bool CanSeeTransactions { get; set; }

        public bool CanSeeLogs { get; set; }

        /// <summary>
        /// RoleId is a non-nullable int, so every stored user must point to a Role row, whose Ids
        /// are given by the Role constants.
        /// </summary>
        [ForeignKey("RoleId")]
        public Role Role { get; set; }

        public int RoleId { get; set; }

        /// <summary>
        /// HasAllLockingPlanPermission is stored next to the explicit UnblockedLockingPlans list.
        /// Code that checks locking-plan access has to look at both.
        /// </summary>
        public bool HasAllLockingPlanPermission { get; set; }

        public bool IsPasswordResetOn { get; set; }

        public bool IsDemoPasswordResetOn { get; set; }

        public ICollection<Lockingplan> UnblockedLockingPlans { get; set; }

        /// <summary>
        /// A new user gets a non-null Phone and starts out active. UnblockedLockingPlans is not set
        /// and stays null until it is assigned or loaded.
        /// </summary>
        public User()
        {
            Phone = new PhoneInfo();
            IsActive = true;
        }
    }
}
