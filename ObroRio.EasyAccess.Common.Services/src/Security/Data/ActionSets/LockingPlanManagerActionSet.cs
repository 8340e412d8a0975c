/*
 * Grants a fixed, hand-written list of action numbers to the base set, which drops any repeats.
 */
using System.Collections.Generic;

namespace ObroRio.EasyAccess.Common.Services.Security.Data.ActionSets
{
    public class LockingPlanManagerActionSet : PermittedActionSet
    {
        public LockingPlanManagerActionSet() :
            base(CreateActionList())
        { }

        private static IEnumerable<int> CreateActionList()
        {
            // Each line holds one thousand-range of numbers, and order within a line carries no
            // meaning because the base keeps a hash set. Of the LockingPlanActions constants, only
            // PrintLockingPlanMatrix appears, so FourEyesRuleUpdate and
            // TransactionsFourEyesRuleUpdate are not granted by this set.
            return new[]
            #region Actions
            {
                1002, 1001, 1003, 1004, 1011, 1012, 1013, 1005, 1015, 1007, 1006, 1009, 1008, 1010, 1014,
                2051, 2053, 2052, 2054, 2001, 2002, 2003, 2004, 2005, 2006, 2007, 2008, 2009, 2010, 2011,
                2012, 2013, 2014, 2015, 2016, 2017,
                3002, 3001, 3003, 3004, 3005, 3007, 3008, 3006,
                6001, 6003, 6002, 6004, 6005, 6017, 6006, 6007, 6008, 6009, 6010, 6011, 6012, 6013, 6014,
                6015, 6016,
                5018, 5019, 5020, 5004, 5005, 5021, 5022, 5023, 5026, 5001, 5002, 5003, 5050, 5051, 5007,
                5008, 5009, 5010, 5011, 5012, 5013, 5014, 5015, 5016, 5017, 5040, 5024, 5025, 5030,
                7001, 7002, 7003, 7004, 7006, 7007,
                8001, 8005, 8006, 8007, 8002, 8008, 8009,
                9002, 9502,
                11001,
                12001, 12002, 12003,
                13003, 13005, 13002, 13004, 13001, 13006,
                14001,
                LockingPlanActions.PrintLockingPlanMatrix,
                16006, 16007
            };
            #endregion
        }
    }
}
