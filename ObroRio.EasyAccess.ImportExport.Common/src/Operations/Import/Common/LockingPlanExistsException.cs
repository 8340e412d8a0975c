using System;

namespace ObroRio.EasyAccess.ImportExport.Common.Operations.Import.Common
{
    /// <summary>
    /// The plan in the file is already stored; the import stops without writing anything.
    /// </summary>
    public class LockingPlanExistsException : Exception
    {
        public LockingPlanExistsException(ILockingPlanInfo lockingPlanInfo)
        {
            LockingPlanInfo = lockingPlanInfo;
        }

        public ILockingPlanInfo LockingPlanInfo { get; private set; }
    }
}
