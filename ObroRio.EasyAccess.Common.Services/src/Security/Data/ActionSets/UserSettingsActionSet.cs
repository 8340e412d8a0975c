/*
 * Builds a set of at most two action numbers from the user's role and two flags, computed for each
 * instance rather than fixed.
 */
using ObroRio.EasyAccess.Data.Model.Security;
using System.Collections.Generic;

namespace ObroRio.EasyAccess.Common.Services.Security.Data.ActionSets
{
    public class UserSettingsActionSet : PermittedActionSet
    {
        public UserSettingsActionSet(Role role, bool canSeeLogs, bool canSeeTransactions) :
            base(CreateActionList(role, canSeeLogs, canSeeTransactions))
        { }

        private static IEnumerable<int> CreateActionList(Role role, bool canSeeLogs, bool canSeeTransactions)
        {
            var actions = new List<int>();
            // A role with Id 5 gets both actions whatever the flags say, and role must not be
            // null.
            var isAdmin = role.Id == 5;

            // Example: role Id 3 with canSeeLogs true and canSeeTransactions false yields only
            // 4001, while both flags false yields an empty set.
            if (isAdmin || canSeeLogs)
            {
                actions.Add(4001);
            }

            if (isAdmin || canSeeTransactions)
            {
                actions.Add(7005);
            }

            return actions;
        }
    }
}
