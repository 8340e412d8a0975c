/*
 * Turns one modification into exactly one EntityChange, using the modification's OriginalValue and
 * ModifiedValue as the old and new values; subclasses decide, through SetEntityId, which
 * entity-specific column also receives the entity id.
 */
using System;
using System.Collections.Generic;
using ObroRio.EasyAccess.Data.Model.Jobs;
using ObroRio.EasyAccess.Data.Model.Jobs.Helpers;
using ObroRio.EasyAccess.Data.WriteStore.Modifications;

namespace ObroRio.EasyAccess.Data.WriteStore.EntityChangeGenerators
{
    public abstract class AbstractEntityChangeCreator : BaseEntityChangeCreator, IEntityChangeCreator
    {
        #region Implementation of IEntityChangeCreator

        public IEnumerable<EntityChange> CreateEntityChanges(int lockingPlanId, int entityId, string loginName, DateTime timeStamp, ChangeType changeType, Guid changeGroupId, IEntityModification entityModification)
        {
            EntityChange change = CreateEntityChange(lockingPlanId, entityId, loginName, timeStamp, changeType, changeGroupId, entityModification.OriginalValue, entityModification.ModifiedValue);
 
            SetEntityId(change, entityId);

            // Callers get a one-element list, so single-value creators and multi-change creators
            // can share the IEntityChangeCreator contract.
            return new List<EntityChange>()
            {
                change
            };
        }

        #endregion
    }
}
