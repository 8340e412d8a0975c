/*
 * Repository for transactions within a locking plan. It exposes the lookup tables for key types,
 * transaction types and battery statuses as unfiltered queries, and provides a bulk delete by
 * cutoff date that goes straight to SQL.
 */
using System;
using System.Linq;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.Model.Transactions;
using Utility.Logging;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Transactions
{
    public class TransactionRepository : RepositoryForLockingplan<Transaction, int>,
                                         ITransactionRepository
    {
        #region ctors

        public TransactionRepository(IUnitOfWork unitOfWork, ILogger logger)
            : base(unitOfWork, logger)
        {
            if (unitOfWork == null)
            {
                throw new ArgumentNullException("unitOfWork");
            }

            if (logger == null)
            {
                throw new ArgumentNullException("logger");
            }
        }

        #endregion

        #region ITransactionRepository implementation

        public IQueryable<KeyType> GetAllMediaTypes()
        {
            return Context.KeyTypes;
        }

        public IQueryable<TransactionType> GetAllTransactionTypes()
        {
            return Context.TransactionTypes;
        }

        public IQueryable<BatteryStatus> GetAllBatteryStatuses()
        {
            return Context.BatteryStatuses;
        }

        #endregion

        /// <summary>
        /// Deletes, in one statement, every transaction of the locking plan dated strictly before
        /// the cutoff, so one dated exactly at the cutoff is kept. The {0} and {1} placeholders are
        /// sent as command parameters. Because the change tracker is bypassed, Transaction entities
        /// already loaded in this context are not updated.
        /// </summary>
        public void DeleteByExecuteSqlCommand(int lockingplanId,
            DateTime transactionDateTimeBefore)
        {
            try
            {
                Context.Database.ExecuteSqlCommand(
                    "delete from [Transactions].[Transaction] where [Transactions].[Transaction].[LockingplanId] = {0} AND [Transactions].[Transaction].[TransactionDate] < {1}",
                    lockingplanId, transactionDateTimeBefore);
            }
            catch (Exception exception)
            {
                // Failures are logged and swallowed, so the caller gets no sign that the delete
                // did not happen.
                Logger.Error(exception, "Deleting transaction before {0} {1} failed",
                    transactionDateTimeBefore.ToShortDateString(),
                    transactionDateTimeBefore.ToShortTimeString());
            }
        }
    }
}
