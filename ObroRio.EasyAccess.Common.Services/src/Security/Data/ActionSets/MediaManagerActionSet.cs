/*
 * Grants a fixed, hand-written list of action numbers to the base set.
 */
using System.Collections.Generic;

namespace ObroRio.EasyAccess.Common.Services.Security.Data.ActionSets
{
    public class MediaManagerActionSet : PermittedActionSet
    {
        public MediaManagerActionSet() :
            base(CreateActionList())
        { }

        private static IEnumerable<int> CreateActionList()
        {
            // This list contains every value granted by ReaderActionSet, plus further ones such as
            // 2001, 5018 and 7004.
            return new[]
            #region Actions
                { 1002, 1007, 1011, 1013, 1014,
                2052, 2001, 2002, 2008, 2009, 2010, 2014, 2015, 2017,
                3002, 3005, 3006,
                6002, 6008, 6013, 6006,
                5001, 5004, 5008, 5013, 5018,
                7004, 7006, 7008,
                8005, 8006, 8002, 8008,
                11001,
                12003,
                13001, 13006,
                16006
                #endregion
            };
        }
    }
}
