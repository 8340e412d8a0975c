/*
 * Grants a fixed, hand-written list of action numbers to the base set.
 */
using System.Collections.Generic;

namespace ObroRio.EasyAccess.Common.Services.Security.Data.ActionSets
{
    public class PersonsManagerActionSet : PermittedActionSet
    {
        public PersonsManagerActionSet() :
            base(CreateActionList())
        { }

        private static IEnumerable<int> CreateActionList()
        {
            // Repeated values here, such as 3005 and 8002, collapse to one entry in the base set.
            // Withdrawing one of them therefore means deleting every occurrence in this array.
            return new[]
            #region Actions
            {
                1002, 1001, 1003, 1004, 1011, 1015, 1012, 1013, 1005, 1014, 1007, 1006, 1009, 1008, 1010, 1016,
                2052, 2053, 2002, 2003, 2001, 2005, 2006, 2008, 2009, 2010, 2012, 2014,
                3002, 3003, 3004, 3001, 3005, 3008, 3007, 3005, 3006,
                6001, 6002, 6003, 6004, 6005, 6008, 6006,
                5001, 5004, 5008, 5013, 5019, 5018,
                7003, 7004, 7006, 7008,
                8002, 8005, 8006, 8007, 8008, 8002,
                11001,
                9002, 9502,
                12003,
                13006,
                16006
            };
            #endregion
        }
    }
}
