/*
 * Immutable mass-edit request carrying a fresh RequestId, the locking plan id, the user name and
 * the per-entity modification packages.
 */
using System;
using System.Collections.Generic;

namespace ObroRio.EasyAccess.Data.WriteStore.Components
{
    using Modifications;

    public class ComponentMassEditRequest : IRequest
    {
        public ComponentMassEditRequest(int lockingplanId, string username, IEnumerable<IEntityModificationsPackage> modifiedEntities)
        {
            this.RequestId = Guid.NewGuid();
            this.LockingplanId = lockingplanId;
            this.Username = username;
            // Stored as given, without copying; ComponentMassEditHandler enumerates it several
            // times.
            this.ModifiedEntities = modifiedEntities;
        }

        public Guid RequestId { get; private set; }

        public int LockingplanId { get; private set; }

        public string Username { get; private set; }

        public IEnumerable<IEntityModificationsPackage> ModifiedEntities { get; private set; }
    }
}
