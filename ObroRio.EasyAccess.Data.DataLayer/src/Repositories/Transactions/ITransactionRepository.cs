/*
 * Declares locking-plan-scoped transaction access: a queryable listing with optional related
 * properties, lookup lists of media types, transaction types and battery statuses, and deletion by
 * plan and cutoff time.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.Model.Transactions;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Transactions
{
    public interface ITransactionRepository : IRepositoryForLockingplan<Transaction, int>
    {
        IQueryable<Transaction> All { get; }

        IQueryable<Transaction> AllIncluding(
            params Expression<Func<Transaction, object>>[] includeProperties);

        IQueryable<KeyType> GetAllMediaTypes();

        IQueryable<TransactionType> GetAllTransactionTypes();

        IQueryable<BatteryStatus> GetAllBatteryStatuses();

        void DeleteByExecuteSqlCommand(int lockingplanId, DateTime transactionDateTimeBefore);
    }
}
