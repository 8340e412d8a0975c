/*
 * Gives access to the locally stored updates and to the persistence that holds a given stored
 * version.
 */
using System.Threading.Tasks;
using ObroRio.Common.Persistence;

namespace ObroRio.Common.UpdateDownload.Store
{
    public interface IUpdateStore
    {
        Task<LocalUpdates> GetLocalUpdatesAsync();

        Task<IPersistence<UpdateVersionPersistence>> GetPersistenceForAsync(UpdateVersionPersistence version);
    }
}
