/*
 * Expands a door-group modification into one component change per id in ModifiedValue; all of them
 * share the given change group id, and the entity id is copied into ElectronicComponentId through
 * TempCreator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObroRio.EasyAccess.Data.Model.Jobs;
using ObroRio.EasyAccess.Data.Model.Jobs.Helpers;
using ObroRio.EasyAccess.Data.WriteStore.Modifications;
using ObroRio.EasyAccess.Data.WriteStore.Modifications.Components;

namespace ObroRio.EasyAccess.Data.WriteStore.EntityChangeGenerators.Components
{
    public class DoorGroupEntityChangeCreator : TempCreator, IEntityChangeCreator
    {
        public IEnumerable<EntityChange> CreateEntityChanges(int lockingPlanId, int entityId, string loginName, DateTime timeStamp, ChangeType changeType, Guid changeGroupId, IEntityModification entityModification)
        {
            // Only AddDoorGroup counts as an add, and the ids then become new values; otherwise
            // they become old values. Example: a removal of [12] gives one change with old value
            // "12".
            bool isAdd = (((ElectronicComponentModification)entityModification).ModificationType == ElectronicComponentModificationType.AddDoorGroup);
            return ((int[])entityModification.ModifiedValue).Select(mediumId =>
            {
                object oldValue = isAdd ? null : (object)mediumId;
                object newValue = isAdd ? (object)mediumId : null;

                return CreateEntityChange(lockingPlanId, entityId, loginName, timeStamp, changeType, changeGroupId, oldValue, newValue);
            }).ToArray();
        }
    }
}
