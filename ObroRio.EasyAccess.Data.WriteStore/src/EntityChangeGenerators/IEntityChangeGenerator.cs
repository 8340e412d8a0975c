/*
 * Contract for producing change records from a modification package. Group ids come from the given
 * cache, and each record is tagged with the lockingplan, login name and time.
 */
using ObroRio.EasyAccess.Data.Model.Jobs;
using ObroRio.EasyAccess.Data.WriteStore.Modifications;
using System;
using System.Collections.Generic;

namespace ObroRio.EasyAccess.Data.WriteStore.EntityChangeGenerators
{
    public interface IEntityChangeGenerator
    {
        IEnumerable<EntityChange> GenerateChanges(IEntityModificationsPackage modificationPackage, IChangeGroupIdCache changeGroupIdCache, int lockingPlanId, string loginName, DateTime timeStamp);
    }
}
