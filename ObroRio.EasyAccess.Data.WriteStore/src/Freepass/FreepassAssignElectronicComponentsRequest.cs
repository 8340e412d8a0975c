/*
 * Carries a freepass component assignment. The base class keeps the locking plan id, user name and
 * job modifications, and the unit of work stored here is the context the handler writes changes
 * into.
 */
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Data.WriteStore.Common;
using System;
using System.Collections.Generic;

namespace ObroRio.EasyAccess.Data.WriteStore.Freepass
{
    public class FreepassAssignElectronicComponentsRequest
        : JobModificationRequestBase
    {
        public FreepassAssignElectronicComponentsRequest( Int32 lockingplanId, String username,
            IUnitOfWork uow, IEnumerable<IJobModification> modifications )
            : base( lockingplanId, username, modifications )
        {
            UnitOfWork = uow;
        }

        public IUnitOfWork UnitOfWork { get; private set; }
    }
}
