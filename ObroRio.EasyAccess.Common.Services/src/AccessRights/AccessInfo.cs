/*
 * Describes one access right as a status plus the time restrictions attached to it. The public
 * constructor derives the status from the list it is given. The private constructor backs the
 * three shared fixed-status instances, and each of them carries the same empty restriction list.
 */
using System.Collections.Generic;

namespace ObroRio.EasyAccess.Common.Services.AccessRights
{
    public class AccessInfo
    {
        /// <summary>
        /// A null list throws at the Count check, and the list reference is stored as given rather
        /// than copied.
        /// </summary>
        public AccessInfo(IReadOnlyList<AccessTimeRestriction> timeRestrictions)
        {
            // An empty restriction list means plain Allowed, not TimeLimited.
            Status = timeRestrictions.Count > 0 ? AccessRightStatus.TimeLimited : AccessRightStatus.Allowed;

            AccessTimeRestrictions = timeRestrictions;
        }

        /// <summary>
        /// The shared empty list is assigned here, so AccessTimeRestrictions can be enumerated
        /// without a null check.
        /// </summary>
        private AccessInfo(AccessRightStatus status)
        {
            Status = status;

            AccessTimeRestrictions = NoAccessTimeRestriction;
        }

        public AccessRightStatus Status { get; }
        public IReadOnlyList<AccessTimeRestriction> AccessTimeRestrictions { get; }

        // Declared before the shared instances, as static fields initialize in textual order.
        private static readonly IReadOnlyList<AccessTimeRestriction> NoAccessTimeRestriction = new AccessTimeRestriction[0];

        public static readonly AccessInfo Allowed = new AccessInfo(AccessRightStatus.Allowed);
        public static readonly AccessInfo Denied = new AccessInfo(AccessRightStatus.Denied);
        public static readonly AccessInfo NoAccess = new AccessInfo(AccessRightStatus.NoAccess);
    }
}
