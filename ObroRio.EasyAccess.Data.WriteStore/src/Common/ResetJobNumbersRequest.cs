/*
 * Names a lockingplan and the ids of the entities whose job numbers are to be reset. Each instance
 * gets a fresh request id.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObroRio.EasyAccess.Data.WriteStore.Common
{
    public class ResetJobNumbersRequest : IRequest
    {
        public ResetJobNumbersRequest(int lockingplanId, IEnumerable<int> affectedIdList)
        {
            RequestId = Guid.NewGuid();
            LockingplanId = lockingplanId;
            // ToList copies the ids once, and a null sequence throws here.
            AffectedEntities = affectedIdList.ToList();
        }

        /// <summary>
        /// Works like the two-argument constructor and also sets the flag. The two-argument form
        /// leaves the flag false.
        /// </summary>
        public ResetJobNumbersRequest(int lockingplanId, IEnumerable<int> affectedIdList, bool isAlsarenNetLockingplan)
            : this(lockingplanId, affectedIdList)
        {
            IsAlsarenNetLockinPlan = isAlsarenNetLockingplan;
        }

        public Guid RequestId { get; private set; }
        public IEnumerable<int> AffectedEntities { get; private set; }
        public int LockingplanId { get; private set; }
        public bool IsAlsarenNetLockinPlan { get; private set; }
    }
}
