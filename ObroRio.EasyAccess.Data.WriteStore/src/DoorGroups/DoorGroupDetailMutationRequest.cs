/*
 * Passes the locking plan id, user name and job modifications to the base request, and keeps the
 * unit of work whose context receives the generated entity changes.
 */
using System.Collections.Generic;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Data.WriteStore.Common;

namespace ObroRio.EasyAccess.Data.WriteStore.DoorGroups
{
    public class DoorGroupDetailMutationRequest : JobModificationRequestBase
    {
        public DoorGroupDetailMutationRequest(int lockingplanId, string username, IUnitOfWork uow, IEnumerable<IJobModification> modifications) : base(lockingplanId, username, modifications)
        {
            UnitOfWork = uow;
        }

        public IUnitOfWork UnitOfWork { get; private set; }
    }
}
