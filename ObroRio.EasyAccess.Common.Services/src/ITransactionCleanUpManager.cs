namespace ObroRio.EasyAccess.Common.Services
{
    using ObroRio.EasyAccess.Data.Model.LockingPlans;

    /// <summary>
    /// Removes transactions belonging to one locking plan. The overloads accept either the id or
    /// the entity, so callers holding only an id need not load the plan first.
    /// </summary>
    public interface ITransactionCleanUpManager
    {
        /// <summary>
        /// Cleans up transactions for the specified locking plan
        /// </summary>
        /// <param name="lockingplanId">Locking plan id</param>
        void CleanUpTransactions(int lockingplanId);

        /// <summary>
        /// Cleans up transactions for the specified locking plan
        /// </summary>
        /// <param name="lockingplan">Locking plan</param>
        void CleanUpTransactions(Lockingplan lockingplan);
    }
}
