using System;
using System.Collections.Generic;

using ObroRio.EasyAccess.Data.DataLayer.Facades;
using ObroRio.EasyAccess.Data.Model.Transactions;

namespace ObroRio.EasyAccess.Common.Services.Transactions
{
    /// <summary>
    /// Reads transactions for the locking plans and imports transactions and events that come in as
    /// raw data.
    /// </summary>
    public interface ITransactionManager
    {
        /// <summary>
        /// Gets the transactions entity manipulator.
        /// </summary>
        IEntityManipulator<Transaction, int> TransactionManipulator { get; }

        /// <summary>
        /// Gets all Transactions with the full details.
        /// </summary>
        /// <returns>Transaction with full details.</returns>
        IEnumerable<Transaction> GetAllTransactionsFullDetailsForCurrentLockingPlan();

        /// <summary>
        /// Gets all Transactions with the full details, given a locking plan id.
        /// </summary>
        /// <returns>Transaction with full details.</returns>
        IEnumerable<Transaction> GetAllTransactionsFullDetailsForLockingPlan(int lockingPlanId);

        /// <summary>
        /// Gets all public Transactions with the full details.
        /// </summary>
        /// <returns>Public Transaction with full details.</returns>
        IEnumerable<Transaction> GetPublicTransactionFullDetails();

        /// <summary>
        /// Gets a dictionary whereas the value of a transaction type id is the internal identifier of this transaction type.
        /// </summary>
        IDictionary<int, string> GetTransactionTypeIdsAndNames(bool refresh = false);

        /// <summary>
        /// Imports the given events.
        /// </summary>
        /// <param name="data">The data.</param>
        void ImportEvents(IList<Tuple<int, byte[]>> data);

        /// <summary>
        /// Imports the transactions.
        /// </summary>
        /// <param name="data">The data.</param>
        void ImportTransactions(IList<Tuple<int, byte[]>> data);

        /// <summary>
        /// Imports the given event.
        /// </summary>
        /// <param name="eventMessage">The event message.</param>
        void ImportSeaNetEvent(IEventMessageResponse eventMessage);
    }
}
