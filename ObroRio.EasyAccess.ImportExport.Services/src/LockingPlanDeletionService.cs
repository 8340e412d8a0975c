/*
 * Deletes locking plan data by handing the injected unit of work, locking plan manager,
 * exit-prevention service and Autofac scope to a new DataDeleter on each call. It also checks
 * whether a locking plan with a given id exists by asking the locking plan manager. Apart from
 * these four dependencies, nothing is kept between calls.
 */
using ObroRio.EasyAccess.Common.Core.Notifications;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Imports;
using ObroRio.EasyAccess.Data.Model;
using ObroRio.EasyAccess.ImportExport.Services.Deletion;
using Autofac;

namespace ObroRio.EasyAccess.ImportExport.Services
{
    public class LockingPlanDeletionService : ILockingPlanDeletionService
    {
        private readonly IImportUnitOfWork unitOfWork;
        private readonly ILockingplanManager lockingplanManager;
        private readonly IPreventExitService preventExitService;
        private readonly ILifetimeScope scope;

        public LockingPlanDeletionService(IImportUnitOfWork unitOfWork, ILockingplanManager lockingplanManager, IPreventExitService preventExitService, ILifetimeScope scope)
        {
            this.unitOfWork = unitOfWork;
            this.lockingplanManager = lockingplanManager;
            this.preventExitService = preventExitService;
            this.scope = scope;
        }

        public void LockingPlanDeletion(bool deletePersonalData)
        {
            // A fresh DataDeleter and an empty MessageBuilder are made per call, so messages from
            // one deletion never carry into the next; the builder is not handed back to the
            // caller.
            DataDeleter dataDeleter = new DataDeleter(unitOfWork, lockingplanManager, preventExitService, scope);
            MessageBuilder messageBuilder = new MessageBuilder();
            dataDeleter.DoLockingPlanDeletion(messageBuilder, deletePersonalData);
        }

        public bool IsLockingPlanInDB(int lockingPlanId)
        {
            // Existence means only that the manager returns a non-null locking plan for the id.
            return lockingplanManager.GetLockingplanById(lockingPlanId)!=null;
        }
    }
}
