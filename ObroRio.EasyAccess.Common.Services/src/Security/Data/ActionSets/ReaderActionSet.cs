/*
 * Grants fifteen fixed action numbers, each of which also appears in MediaManagerActionSet and
 * LockingPlanManagerActionSet.
 */
using System.Collections.Generic;

namespace ObroRio.EasyAccess.Common.Services.Security.Data.ActionSets
{
    public class ReaderActionSet : PermittedActionSet
    {
        public ReaderActionSet() :
            base(CreateActionList())
        { }

        private static IEnumerable<int> CreateActionList()
        {
            return new[]
            #region Actions
            {
                1002, 1007,
                2002, 2052,
                3002,
                6002, 6008, 6013,
                5001, 5004, 5008, 5013,
                8005, 8002, 8008
            };
            #endregion
        }
    }
}
