/*
 * Builds an in-memory view of the update versions on disk: AddVersion keeps each persistence
 * handle and files its value under a ComponentUpdates entry in Updates, creating that entry the
 * first time a component name appears; Delete finds the handle again by component, name and
 * version.
 */
using System.Collections.Generic;
using System.Linq;
using ObroRio.Common.Persistence;

namespace ObroRio.Common.UpdateDownload.Store
{
    public class LocalUpdates
    {
        private readonly List<IPersistence<UpdateVersionPersistence>> _persistences = new List<IPersistence<UpdateVersionPersistence>>();
        public UpdatesList Updates { get; } = new UpdatesList();

        internal LocalUpdates()
        {
        }

        internal bool Delete(UpdateVersionPersistence version)
        {
            var persistence = _persistences.FirstOrDefault(p => p.Value.Component == version.Component
                                                                && p.Value.Name == version.Name
                                                                && p.Value.Version == version.Version);

            // A version that isn't known here or isn't marked Downloaded is left alone and
            // reported as false.
            if (persistence == null || !persistence.Value.Downloaded)
            {
                return false;
            }

            persistence.Delete(true);
            return true;
        }

        internal void AddVersion(IPersistence<UpdateVersionPersistence> version)
        {
            _persistences.Add(version);

            var component = Updates
                           .Components
                           .FirstOrDefault(c => c.Name == version.Value.Component);

            if (component == null)
            {
                // The component's LegicVersion comes from the first version added for it; later
                // versions don't change it.
                component = new ComponentUpdates
                {
                    Name = version.Value.Component,
                    LegicVersion = version.Value.LegicVersion
                };
                Updates.Components.Add(component);
            }

            component.Versions.Add(version.Value);
        }
    }
}
