/*
 * Expands a denied-media modification into one component change per medium id, using
 * BaseEntityChangeCreator through TempCreator so that each record also carries the entity id in
 * ElectronicComponentId.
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
    public class DeniedMediaEntityChangeCreator : TempCreator, IEntityChangeCreator
    {
        public IEnumerable<EntityChange> CreateEntityChanges(int lockingPlanId, int entityId, string loginName, DateTime timeStamp, ChangeType changeType, Guid changeGroupId, IEntityModification entityModification)
        {
            // AddDeniedMedia records the ids as new values, and every other modification type
            // records them as old values, so one modification never mixes adds and removals. An
            // empty id array yields no changes.
            bool isAdd = (((ElectronicComponentModification)entityModification).ModificationType == ElectronicComponentModificationType.AddDeniedMedia);
            return ((int[])entityModification.ModifiedValue).Select(mediumId =>
            {
                object oldValue = isAdd ? null : (object)mediumId;
                object newValue = isAdd ? (object)mediumId : null;

                return CreateEntityChange(lockingPlanId, entityId, loginName, timeStamp, changeType, changeGroupId, oldValue, newValue);
            }).ToArray();
        }
    }
}
