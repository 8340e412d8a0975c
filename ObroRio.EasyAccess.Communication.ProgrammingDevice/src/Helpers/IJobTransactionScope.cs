using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.SeaNet;
using ObroRio.EasyAccess.Common.Services.Transactions;
using ObroRio.EasyAccess.Data.Formatters;
using System;

namespace ObroRio.EasyAccess.Communication.ProgrammingDevice.Helpers
{
    /// <summary>
    /// Keeps services lifetime for a single synchronization session
    /// </summary>
    public interface IJobTransactionScope : IDisposable
    {
        /// <summary>
        /// Creates next transaction for specified module
        /// </summary>
        IJobTransactionScope BeginLifetime(TransactionScopeKind transactionModule);
        /// <summary>
        /// Gets unit of work instance
        /// </summary>
        IUnitOfWorkService UnitOfWork { get; }
        /// <summary>
        /// Gets jobs manager
        /// </summary>
        IJobManager JobManager { get; }
        /// <summary>
        /// Gets components manager
        /// </summary>
        IComponentsManager ComponentsManager { get; }
        /// <summary>
        /// Gets media manager
        /// </summary>
        IMediaManager MediaManager { get; }
        /// <summary>
        /// Gets transaction manager
        /// </summary>
        ITransactionManager TransactionManager { get; }
        /// <summary>
        /// Gets binary formatters manager
        /// </summary>
        IFormattersManager FormattersManager { get; }
        /// <summary>
        /// Revert operation manager
        /// </summary>
        JobRevertManager JobRevertManager { get; }
        /// <summary>
        /// Uiu devices manager
        /// </summary>
        IUiuManager UiuManager { get; }
        /// <summary>
        /// Vnt devices manager.
        /// </summary>
        IVntManager VntManager { get; }
    }
}
