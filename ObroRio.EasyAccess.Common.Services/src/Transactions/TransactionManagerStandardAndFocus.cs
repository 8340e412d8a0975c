/*
 * Extends the shared TransactionManager with one query for the older medium kinds. It returns the
 * transactions of the current user's locking plan, passing the transaction type and medium type
 * selectors to the repository. Only transactions with type id 2 are kept.
 */
using System.Collections.Generic;
using System.Linq;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Data.Model.Transactions;
using ObroRio.EasyAccess.Data.DataLayer.Resolvers;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Transactions;
using Utility.Logging;

namespace ObroRio.EasyAccess.Common.Services.Transactions
{
    public class TransactionManagerStandardAndFocus : TransactionManager, ITransactionManagerStandardAndFocus
    {
        private readonly ITransactionRepository transactionRepository;

        public TransactionManagerStandardAndFocus(IUnitOfWork unitOfWork, IRepositoryFactory repositoryFactory, ICurrentUserManager userManager, ILogger logger) 
            : base(unitOfWork, repositoryFactory, userManager, logger)
        {
            // The repository is resolved once, through the same factory that is handed to the base
            // class, and reused for every query.
            transactionRepository = repositoryFactory.Resolve<ITransactionRepository>();
        }

        public IEnumerable<Transaction> GetPublicTransactionFullDetailsStandardAndFocus()
        {
            int lockingPlanId = UserManager.GetCurrentLockingplanId();
            // The TransactionTypeId filter is applied with Where after the repository call.
            // Whether it runs in the database or in memory depends on the type
            // AllForLockingplanIncluding returns, and the result is only evaluated when
            // enumerated.
            return transactionRepository.AllForLockingplanIncluding(lockingPlanId, p => p.TransactionType, p => p.MediumType)
                .Where(t => t.TransactionTypeId == 2);
        }
    }
}
