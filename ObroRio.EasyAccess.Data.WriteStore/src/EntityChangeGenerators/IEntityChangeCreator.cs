/*
 * Contract for turning one entity modification into change records for a lockingplan, tagged with
 * the entity id, login name, timestamp, change type and change group id.
 */
using ObroRio.EasyAccess.Data.Model.Jobs;
using ObroRio.EasyAccess.Data.Model.Jobs.Helpers;
using ObroRio.EasyAccess.Data.WriteStore.Modifications;
using System;
using System.Collections.Generic;

namespace ObroRio.EasyAccess.Data.WriteStore.EntityChangeGenerators
{
    public interface IEntityChangeCreator
    {
        IEnumerable<EntityChange> CreateEntityChanges(int lockingPlanId, int entityId, string loginName, DateTime timeStamp, ChangeType changeType, Guid changeGroupId, IEntityModification entityModification);
    }
}
