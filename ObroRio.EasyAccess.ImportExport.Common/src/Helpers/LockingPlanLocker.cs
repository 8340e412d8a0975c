/*
 * Moves one locking plan's status out of Edit for the lifetime of the object and puts it back to
 * Edit on Dispose. Either constructor reads the plan's state row, rejects a plan that is not in
 * Edit, writes the caller's status and sets IsLockAcquired only when that save succeeds. Each
 * constructor fills just one of the two factory fields, and Dispose resets the status through
 * whichever one is non-null. A failed save or reset is passed to the register's OnFailure rather
 * than thrown, so callers must check IsLockAcquired.
 */
using System;
using System.Linq;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Data.Model.LockingPlans;
using ObroRio.EasyAccess.ImportExport.Common.Registers;

namespace ObroRio.EasyAccess.ImportExport.Common.Helpers
{
    using System.Transactions;
    using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks;
    using ObroRio.EasyAccess.ImportExport.Common.Operations.Import.AllPhilosophies;

    public class LockingPlanLocker : IDisposable
    {
        private readonly IOperationRegister register;
        /// <summary>
        /// Set only by the first constructor; Dispose takes a non-null value here as the cue to
        /// unlock through this factory.
        /// </summary>
        private readonly ObroRio.EasyAccess.Data.DataLayer.Repositories.IUnitOfWorkFactory unitOfWorkFactory;

        /// <summary>
        /// Set only by the second constructor and used for unlocking when unitOfWorkFactory is
        /// null.
        /// </summary>
        private readonly ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.IUnitOfWorkFactory newUnitOfWorkFactory;
        private readonly int lockingplanId;

        private bool isDisposed;

        /// <summary>
        /// True from a successful constructor save until an unlock saves Edit again; a failed save
        /// leaves it false, and Dispose then writes nothing.
        /// </summary>
        public bool IsLockAcquired
        {
            get;
            private set;
        }

        /// <summary>
        /// Throws LockingPlanDisabledException when the plan is missing or not open (Edit), so a second
        /// locker on the same plan fails instead of overwriting the status.
        /// </summary>
        public LockingPlanLocker(IOperationRegister register, ObroRio.EasyAccess.Data.DataLayer.Repositories.IUnitOfWorkFactory unitOfWorkFactory, int lockingplanId, int newStatus)
        {
            this.register = register;
            this.unitOfWorkFactory = unitOfWorkFactory;
            this.lockingplanId = lockingplanId;

            // The read of the status and the write of newStatus share one transaction, so the open
            // check and the status change commit together.
            using (TransactionScope ts = new TransactionScope())
            {
                using (ObroRio.EasyAccess.Data.DataLayer.Repositories.IUnitOfWork uow = unitOfWorkFactory.Create())
                {
                    var lockingplanstate = uow.Context.LockingPlanStates.SingleOrDefault(lp => lp.Id == lockingplanId);
                    if (lockingplanstate == null || lockingplanstate.Status != LockingPlanStatus.Edit)
                    {
                        // Thrown inside the scope before Complete, so the transaction is not
                        // committed and no status is written.
                        throw new LockingPlanDisabledException(lockingplanId);
                    }

                    lockingplanstate.Status = newStatus;
                    try
                    {
                        // On failure the exception goes to the register and IsLockAcquired stays
                        // false, yet the scope below is still completed, so the object is built
                        // without holding a lock.
                        uow.SaveChanges();
                        this.IsLockAcquired = true;
                    }
                    catch (Exception e)
                    {
                        this.register.OnFailure(e);
                    }
                }
                ts.Complete();
            }
        }

        /// <summary>
        /// Same check and status change as the first constructor, through the import unit of work;
        /// unitOfWorkFactory stays null, which sends Dispose to NewUnlockLockingPlan.
        /// </summary>
        public LockingPlanLocker(IOperationRegister register, ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.IUnitOfWorkFactory unitOfWorkFactory, int lockingplanId, int newStatus)
    {
        this.register = register;
        this.newUnitOfWorkFactory = unitOfWorkFactory;
        this.lockingplanId = lockingplanId;

        using (TransactionScope ts = new TransactionScope())
        {
            using (var uow = unitOfWorkFactory.CreateImportUnitOfWork())
            {
                var lockingplanstate = uow.Context.LockingPlanStates.SingleOrDefault(lp => lp.Id == lockingplanId);
                if (lockingplanstate == null || lockingplanstate.Status != LockingPlanStatus.Edit)
                {
                    throw new LockingPlanDisabledException(lockingplanId);
                }

                lockingplanstate.Status = newStatus;
                try
                {
                    uow.SaveChanges();
                    this.IsLockAcquired = true;
                }
                catch (Exception e)
                {
                    this.register.OnFailure(e);
                }
            }
            ts.Complete();
        }
    }

    public void Dispose()
        {
            this.Dispose(true);
        }

        /// <summary>
        /// Resets the status to Edit outside any TransactionScope; Single throws if the row is
        /// gone, and that or a save error reaches the register wrapped in
        /// LockingPlanStatusException while IsLockAcquired stays true.
        /// </summary>
        private void UnlockLockingPlan(int lockingPlanId)
        {
            try
            {
                using (ObroRio.EasyAccess.Data.DataLayer.Repositories.IUnitOfWork uow = this.unitOfWorkFactory.Create())
                {
                    var lockingPlanState = uow.Context.LockingPlanStates.Single(s => s.Id == lockingPlanId);
                    lockingPlanState.Status = LockingPlanStatus.Edit;
                    uow.SaveChanges();
                }

                this.IsLockAcquired = false;
            }
            catch (Exception e)
            {
                this.register.OnFailure(new LockingPlanStatusException(e, lockingPlanId, LockingPlanStatus.Edit));
            }
        }

        /// <summary>
        /// Same reset through CreateImportUnitOfWork of the newer factory.
        /// </summary>
        private void NewUnlockLockingPlan(int lockingPlanId)
        {
            try
            {
                using (var uow = this.newUnitOfWorkFactory.CreateImportUnitOfWork())
                {
                    var lockingPlanState = uow.Context.LockingPlanStates.Single(s => s.Id == lockingPlanId);
                    lockingPlanState.Status = LockingPlanStatus.Edit;
                    uow.SaveChanges();
                }

                this.IsLockAcquired = false;
            }
            catch (Exception e)
            {
                this.register.OnFailure(new LockingPlanStatusException(e, lockingPlanId, LockingPlanStatus.Edit));
            }
        }

        /// <summary>
        /// Unlocks at most once: isDisposed is set on every call, so a later call, or an earlier
        /// one with disposing false, stops any further unlock.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (!this.isDisposed)
                {
                    if (this.IsLockAcquired)
                    {
                        if (this.unitOfWorkFactory != null)
                        {
                            this.UnlockLockingPlan(lockingplanId);
                        }
                        else
                        {
                            this.NewUnlockLockingPlan(lockingplanId);
                        }
                    }
                }
            }

            this.isDisposed = true;
        }
    }
}
