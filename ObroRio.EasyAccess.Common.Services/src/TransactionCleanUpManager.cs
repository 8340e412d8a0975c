/*
 * Deletes a locking plan's transactions that are older than the plan's conservation time in days.
 * The id overload loads the plan from the locking plan repository and passes it to the object
 * overload. That overload checks the plan's retention settings and then asks the transaction
 * repository to delete by plan id and cutoff date.
 */
namespace ObroRio.EasyAccess.Common.Services
{
    using System;

    using ObroRio.EasyAccess.Data.DataLayer.Repositories.LockingPlans;
    using ObroRio.EasyAccess.Data.DataLayer.Repositories.Transactions;
    using ObroRio.EasyAccess.Data.Model.LockingPlans;

    /// <summary>
    /// Manager for transaction cleanup.
    /// </summary>
    public class TransactionCleanUpManager : ITransactionCleanUpManager
    {
        private readonly ITransactionRepository transactionRepository;

        private readonly ILockingplanRepository lockingPlanRepository;

        /// <summary>
        /// Initializes a new instance of the <see cref="TransactionCleanUpManager"/> class.
        /// </summary>
        public TransactionCleanUpManager(ITransactionRepository transactionRepository, ILockingplanRepository lockingPlanRepository)
        {
            if (transactionRepository == null)
            {
                throw new ArgumentNullException("transactionRepository");
            }

            this.transactionRepository = transactionRepository;
            this.lockingPlanRepository = lockingPlanRepository;
        }

        /// <summary>
        /// Cleans up transactions.
        /// </summary>
        /// <param name="lockingplanId">
        /// The locking plan id.
        /// </param>
        public void CleanUpTransactions(int lockingplanId)
        {
            var lockingplan = this.lockingPlanRepository.Find(lockingplanId);

            this.CleanUpTransactions(lockingplan);
        }

        public void CleanUpTransactions(Lockingplan lockingplan)
        {
            // Nothing is deleted when retention is switched off or the conservation time is zero
            // or negative.
            if (!lockingplan.EventsConservationTimeEnabled || lockingplan.EventsConservationTime <= 0)
            {
                return;
            }

            // The cutoff is in local time. With EventsConservationTime 30 it is thirty days before
            // now at the same time of day, and the repository receives it together with the plan
            // id.
            var maxDate = DateTime.Now.AddDays(-lockingplan.EventsConservationTime);
            this.transactionRepository.DeleteByExecuteSqlCommand(lockingplan.Id, maxDate);
        }
    }
}
