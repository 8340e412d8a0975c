using System;

namespace ObroRio.EasyAccess.ImportExport.Common.Operations.Import.AllPhilosophies
{
    /// <summary>
    /// The status of a plan could not be set; the inner exception tells why.
    /// </summary>
    public class LockingPlanStatusException : Exception
    {
        public LockingPlanStatusException(Exception innerException, int lockingPlanId, int lockingPlanStatusId)
            : base(innerException?.Message, innerException)
        {
            LockingPlanId = lockingPlanId;
            LockingPlanStatusId = lockingPlanStatusId;
        }

        public int LockingPlanId { get; private set; }

        public int LockingPlanStatusId { get; private set; }
    }
}
