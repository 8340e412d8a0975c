/*
 * Resolves repository instances by type, optionally selected by a Philosophy value.
 */
using ObroRio.EasyAccess.Common.Core.Philosophy;

namespace ObroRio.EasyAccess.Data.DataLayer.Resolvers
{
    public interface IRepositoryFactory
    {
        T Resolve<T>();
        T Resolve<T>(Philosophy philosophy);
    }
}
