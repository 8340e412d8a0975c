/*
 * Fulfils the generic entity manipulator contract for transactions with int keys, so transactions
 * fit into the shared entity handling. None of its members creates, saves, validates or reverts
 * anything.
 */
using System;
using System.Linq.Expressions;
using ObroRio.EasyAccess.Common.Services.Transactions;
using ObroRio.EasyAccess.Data.DataLayer.Facades;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.Model.Transactions;

namespace ObroRio.EasyAccess.Common.Services.Manipulators
{
    /// <summary>
    /// Transactions come only from the devices (ITransactionManager imports them) and are shown
    /// read-only, so every operation throws.
    /// </summary>
    public class TransactionManipulator : IEntityManipulator<Transaction, int>
    {
        private readonly ITransactionManager manager;

        public TransactionManipulator(ITransactionManager transactionManager)
        {
            this.manager = transactionManager;
        }

        #region IEntityManipulator<Transaction,int> Members

        /// <summary>
        /// Nothing here catches the exception, so a caller offering a new-entry action must not
        /// reach this for transactions.
        /// </summary>
        public Transaction CreateNew()
        {
            throw new NotSupportedException();
        }

        public void InsertOrUpdate(Transaction entity)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Throws instead of returning an empty ValidationResult, so no caller can treat a
        /// transaction as valid.
        /// </summary>
        public ValidationResult<Transaction> ValidateProperty(Transaction entity, Expression<Func<Transaction, object>> propertyDescriptor)
        {
            throw new NotSupportedException();
        }

        public ValidationResult<Transaction> Validate(Transaction entity)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Throws before looking at the argument, so null or a non-transaction object also gives
        /// NotSupportedException.
        /// </summary>
        public void RevertChanges(object untypedEntity)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
