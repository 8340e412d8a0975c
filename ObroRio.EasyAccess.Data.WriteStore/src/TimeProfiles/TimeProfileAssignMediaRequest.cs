/*
 * Carries a time profile media assignment: the base class keeps the plan id, user name and
 * modifications, plus the unit of work here. The class name is the key under which
 * TimeProfileAssignMediaHandler is registered, so renaming the class breaks dispatch.
 */
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Data.WriteStore.Common;
using System;
using System.Collections.Generic;

namespace ObroRio.EasyAccess.Data.WriteStore.TimeProfiles
{
    public class TimeProfileAssignMediaRequest
        : JobModificationRequestBase
    {
        public TimeProfileAssignMediaRequest( Int32 lockingplanId, String username, IUnitOfWork uow, IEnumerable<IJobModification> modifications )
            : base( lockingplanId, username, modifications )
        {
            UnitOfWork = uow;
        }
        
        public IUnitOfWork UnitOfWork { get; private set; }
    }
}
