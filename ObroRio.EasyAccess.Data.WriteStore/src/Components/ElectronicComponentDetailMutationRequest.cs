/*
 * Job modification request that also carries the caller's unit of work, so
 * ElectronicComponentDetailMutationHandler adds its change records to that context instead of
 * opening its own.
 */
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Data.WriteStore.Common;
using System.Collections.Generic;

namespace ObroRio.EasyAccess.Data.WriteStore.Components
{
    public class ElectronicComponentDetailMutationRequest : JobModificationRequestBase
    {
        public ElectronicComponentDetailMutationRequest(int lockingplanId, string username, IUnitOfWork uow, IEnumerable<IJobModification> modifications) : base(lockingplanId, username, modifications)
        {
            this.UnitOfWork = uow;
        }

        public IUnitOfWork UnitOfWork { get; private set; }
    }
}
