/*
 * Contract for the shared LiteDB access point: typed collections, file storage, raw commands,
 * transactions and a replaceable connection string.
 */
using LiteDB;

namespace ObroRio.OssAccess.Infrastructure.LiteDb
{
    public interface ILiteDbContext : IDisposable
    {
        string ConnectionString { get; set; }

        ILiteCollection<T> Coll<T>();

        ILiteStorage<T> Storage<T>();

        void BeginTransaction();

        void CommitTransaction();

        void RollbackTransaction();

        IBsonDataReader Execute(string command);
    }
}
