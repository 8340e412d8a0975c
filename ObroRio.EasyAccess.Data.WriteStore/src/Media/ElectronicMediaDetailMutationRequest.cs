using System.Collections.Generic;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Data.WriteStore.Common;

namespace ObroRio.EasyAccess.Data.WriteStore.Media
{
    /// <summary>
    /// Carries the caller's unit of work so the change records for medium detail edits join the caller's
    /// own save.
    /// </summary>
    public class ElectronicMediaDetailMutationRequest : JobModificationRequestBase
    {
        public ElectronicMediaDetailMutationRequest(int lockingplanId, string username, IUnitOfWork uow, IEnumerable<IJobModification> modifications)
            : base(lockingplanId, username, modifications)
        {
            UnitOfWork = uow;
        }

        public IUnitOfWork UnitOfWork { get; private set; }
    }
}
