using System.Threading.Tasks;

namespace ObroRio.Common.Persistence
{
    public interface IPersistenceService
    {
        /// <summary>
        /// Gives the persistence kept at a path relative to the store's root; its value is new when
        /// nothing was saved there yet.
        /// </summary>
        Task<IPersistence<T>> GetPersistenceAsync<T>(string relativePath) where T : class, new();
    }
}
