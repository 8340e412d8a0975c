/*
 * Reads the locally stored update versions through the persistence service. The root Info.xml
 * persistence is fetched once and cached; every GetLocalUpdatesAsync call then builds a fresh
 * LocalUpdates from its attachments named Info.xml, loading each one as its own persistence.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ObroRio.Common.Persistence;

namespace ObroRio.Common.UpdateDownload.Store
{
    internal class UpdateStore : IUpdateStore
    {
        private readonly IPersistenceService _persistenceService;
        private IPersistence<UpdateVersionPersistence> _rootPersistence;

        public UpdateStore(IPersistenceService persistenceService)
        {
            _persistenceService = persistenceService;
        }

        public async Task<LocalUpdates> GetLocalUpdatesAsync()
        {
            if (_rootPersistence == null)
            {
                _rootPersistence = await _persistenceService.GetPersistenceAsync<UpdateVersionPersistence>(UpdateVersionPersistence.FileName).ConfigureAwait(false);
            }

            var updates = new LocalUpdates();

            // Only the file name part is matched, so an attachment at any sub-path ending in
            // Info.xml counts.
            var attachments = _rootPersistence.GetAttachments().Where(a => Path.GetFileName(a) == UpdateVersionPersistence.FileName);

            foreach (var attachment in attachments)
            {
                var persistence = await _persistenceService.GetPersistenceAsync<UpdateVersionPersistence>(attachment).ConfigureAwait(false);

                updates.AddVersion(persistence);
            }

            return updates;
        }

        public async Task<IPersistence<UpdateVersionPersistence>> GetPersistenceForAsync(UpdateVersionPersistence version)
        {
            // For Component "A" and Version "1.2" this gives A/1.2/Info.xml, joined with the
            // platform's directory separator.
            var name = Path.Combine(version.Component, version.Version, UpdateVersionPersistence.FileName);

            return await _persistenceService.GetPersistenceAsync<UpdateVersionPersistence>(name);
        }
    }
}
