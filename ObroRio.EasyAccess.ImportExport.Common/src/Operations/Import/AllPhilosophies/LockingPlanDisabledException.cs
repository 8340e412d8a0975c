using System;

namespace ObroRio.EasyAccess.ImportExport.Common.Operations.Import.AllPhilosophies
{
    /// <summary>
    /// The plan is missing or not open, so it cannot be held for an import.
    /// </summary>
    public class LockingPlanDisabledException : Exception
    {
        public LockingPlanDisabledException(int lockingPlanId)
        {
            LockingPlanId = lockingPlanId;
        }

        public int LockingPlanId { get; private set; }
    }
}
