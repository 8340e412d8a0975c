/*
 * Builds the common EntityChange record for the creators derived from it: it fills plan, user,
 * timestamp, change type and group, then lets the subclass copy the entity id into its own column.
 */
using System;
using ObroRio.EasyAccess.Data.Model.Jobs;
using ObroRio.EasyAccess.Data.Model.Jobs.Helpers;
using ObroRio.EasyAccess.Data.WriteStore.Modifications;
using System.Globalization;

namespace ObroRio.EasyAccess.Data.WriteStore.EntityChangeGenerators
{
    public abstract class BaseEntityChangeCreator
    {
        /// <summary>
        /// Internal, so it can be overridden only inside this assembly; the implementations copy
        /// entityId into ElectronicComponentId or MediumId.
        /// </summary>
        internal abstract void SetEntityId(EntityChange change, int entityId);

        protected EntityChange CreateEntityChange(int lockingPlanId, int entityId, string loginName, DateTime timeStamp, ChangeType changeType, Guid changeGroupId, object oldValue, object newValue)
        {
            EntityChange change = new EntityChange()
            {
                LockingplanId = lockingPlanId,
                EntityId = entityId,
                ChangeTypeId = (int)changeType,
                ChangeGroupId = changeGroupId,
                OriginalValue = Convert.ToString(oldValue, CultureInfo.InvariantCulture),
                NewValue = Convert.ToString(newValue, CultureInfo.InvariantCulture),
                User = loginName,
                TimeStamp = timeStamp
            };
            SetEntityId(change, entityId);

            return change;
        }
    }
}
