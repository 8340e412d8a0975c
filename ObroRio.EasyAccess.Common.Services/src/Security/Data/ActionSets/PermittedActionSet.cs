/*
 * Base for all action sets: it copies the given action numbers into a hash set and answers
 * membership checks against it.
 */
using System.Collections.Generic;

namespace ObroRio.EasyAccess.Common.Services.Security.Data.ActionSets
{
    public abstract class PermittedActionSet
    {
        private readonly HashSet<int> actionList;

        public IEnumerable<int> Actions
        {
            get { return actionList; }
        }

        protected PermittedActionSet(IEnumerable<int> actions)
        {
            // Copying drops duplicates and input order, and a null sequence makes the HashSet
            // constructor throw.
            actionList = new HashSet<int>(actions);
        }

        public bool HasAction(int permission)
        {
            return actionList.Contains(permission);
        }
    }
}
