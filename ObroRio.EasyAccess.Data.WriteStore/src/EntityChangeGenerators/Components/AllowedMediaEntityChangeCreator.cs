/*
 * Expands one allowed-media modification into one EntityChange per medium id. Each change is
 * recorded against the component's access profile rather than the component itself: EntityId holds
 * the access profile and ElectronicComponentId holds the component, so the records are built here
 * rather than through BaseEntityChangeCreator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObroRio.EasyAccess.Data.Model.Jobs;
using System.Globalization;
using ObroRio.EasyAccess.Data.Model.Jobs.Helpers;
using ObroRio.EasyAccess.Data.WriteStore.Modifications;
using ObroRio.EasyAccess.Data.WriteStore.Modifications.Components;

namespace ObroRio.EasyAccess.Data.WriteStore.EntityChangeGenerators.Components
{
    public class AllowedMediaEntityChangeCreator
    {
        public IEnumerable<EntityChange> CreateEntityChanges(int lockingPlanId, int componentId, int accessProfileId, string loginName, DateTime timeStamp, ChangeType changeType, Guid changeGroupId, IEntityModification entityModification)
        {
            // The cast throws InvalidCastException for any other modification class, and any
            // ModificationType other than AddAllowedMedia is treated as a removal.
            bool isAdd = (((ElectronicComponentModification)entityModification).ModificationType == ElectronicComponentModificationType.AddAllowedMedia);
            // ToArray builds every change immediately. Example: an add carrying [3, 7] yields two
            // changes with new values "3" and "7" and a null old value before conversion, and both
            // share changeGroupId.
            return ((int[])entityModification.ModifiedValue).Select(mediumId =>
            {
                object oldValue = isAdd ? null : (object)mediumId;
                object newValue = isAdd ? (object)mediumId : null;

                EntityChange change = new EntityChange()
                {
                    LockingplanId = lockingPlanId,
                    EntityId = accessProfileId,
                    ElectronicComponentId = componentId,
                    ChangeTypeId = (int)changeType,
                    ChangeGroupId = changeGroupId,
                    OriginalValue = Convert.ToString(oldValue, CultureInfo.InvariantCulture),
                    NewValue = Convert.ToString(newValue, CultureInfo.InvariantCulture),
                    User = loginName,
                    TimeStamp = timeStamp
                };


                return change;
            }).ToArray();

        }
    }
}
