namespace ObroRio.OssAccess.Domain.Core;

public interface IUnitOfWork
{
    /// <summary>
    /// Gets a repository of type TRepository
    /// </summary>
    TRepository Repository<TRepository>() where TRepository : IRepositoryBase;

    /// <summary>
    /// begins a transaction
    /// </summary>
    void BeginTransaction();
    
    /// <summary>
    /// Commits a running transaction.
    /// </summary>
    void CommitTransaction();
    
    /// <summary>
    /// Rolls back a running transaction.
    /// </summary>
    void RollbackTransaction();

    /// <summary>
    /// Runs the operation inside a transaction that is begun and ended by the implementation.
    /// </summary>
    void DoWithTransaction(Action operation);
}
