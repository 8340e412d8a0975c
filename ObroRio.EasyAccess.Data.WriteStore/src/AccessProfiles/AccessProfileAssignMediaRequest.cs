/*
 * Holds the access profile id next to the caller's unit of work. The lockingplan id, user name and
 * modifications go to the base request, and the unit of work is kept for the handler to add
 * changes into.
 */
using System.Collections.Generic;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Data.WriteStore.Common;

namespace ObroRio.EasyAccess.Data.WriteStore.AccessProfiles
{
    public class AccessProfileAssignMediaRequest : JobModificationRequestBase
    {
        public AccessProfileAssignMediaRequest(int profileId, int lockingplanId, string username, IUnitOfWork uow, IEnumerable<IJobModification> modifications)
            : base(lockingplanId, username, modifications)
        {
            AccessProfileId = profileId;
            UnitOfWork = uow;
        }

        public int AccessProfileId { get; private set; }
        public IUnitOfWork UnitOfWork { get; private set; }
    }
}
