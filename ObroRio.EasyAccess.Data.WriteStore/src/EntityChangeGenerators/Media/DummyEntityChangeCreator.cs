/*
 * Creator that yields no changes: it ignores every argument and returns an empty array, so a
 * caller that appends its result adds nothing and needs no null check.
 */
using System;
using System.Collections.Generic;
using ObroRio.EasyAccess.Data.Model.Jobs;
using ObroRio.EasyAccess.Data.Model.Jobs.Helpers;
using ObroRio.EasyAccess.Data.WriteStore.Modifications;

namespace ObroRio.EasyAccess.Data.WriteStore.EntityChangeGenerators.Media
{
    public class DummyEntityChangeCreator : IEntityChangeCreator
    {
        #region Implementation of IEntityChangeCreator

        public IEnumerable<EntityChange> CreateEntityChanges(int lockingPlanId, int entityId, string loginName, DateTime timeStamp, ChangeType changeType, Guid changeGroupId, IEntityModification entityModification)
        {
            return new EntityChange[0];

        }

        #endregion
    
}
}
