using System.Collections.Generic;

using ObroRio.EasyAccess.Data.DataLayer.Facades;
using ObroRio.EasyAccess.Data.Model.Transactions;

namespace ObroRio.EasyAccess.Common.Services.Transactions
{
    /// <summary>
    /// Adds public transaction reading for Standard and Focus systems on top of the common
    /// transaction contract.
    /// </summary>
    public interface ITransactionManagerStandardAndFocus : ITransactionManager
    {
        /// <summary>
        /// Gets all public Transactions with the full details for Standard or Focus systems.
        /// </summary>
        /// <returns>The PublicTransaction with full details.</returns>
        IEnumerable<Transaction> GetPublicTransactionFullDetailsStandardAndFocus();
    }
}
