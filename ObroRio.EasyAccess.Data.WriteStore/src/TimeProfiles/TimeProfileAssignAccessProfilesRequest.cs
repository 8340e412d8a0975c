/*
 * Carries a time profile access-profile assignment. The locking plan id, user name and job
 * modifications go to JobModificationRequestBase, and the unit of work is kept so the handler can
 * add generated changes to its context.
 */
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Data.WriteStore.Common;
using System;
using System.Collections.Generic;

namespace ObroRio.EasyAccess.Data.WriteStore.TimeProfiles
{
    public class TimeProfileAssignAccessProfilesRequest
        : JobModificationRequestBase
    {
        public TimeProfileAssignAccessProfilesRequest( Int32 lockingplanId, String username, IUnitOfWork uow, IEnumerable<IJobModification> modifications )
            : base( lockingplanId, username, modifications )
        {
            UnitOfWork = uow;
        }
        
        public IUnitOfWork UnitOfWork { get; private set; }
    }
}
