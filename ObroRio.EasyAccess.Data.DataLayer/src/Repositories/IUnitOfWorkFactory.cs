/*
 * Creates IUnitOfWork instances. Each one is IDisposable, so the caller that creates it disposes
 * it.
 */
namespace ObroRio.EasyAccess.Data.DataLayer.Repositories
{
    public interface IUnitOfWorkFactory
    {
        IUnitOfWork Create();
    }
}
