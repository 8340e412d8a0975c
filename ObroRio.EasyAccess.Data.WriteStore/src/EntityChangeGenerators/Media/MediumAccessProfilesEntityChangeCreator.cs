/*
 * Expands a medium's access-profile modification into one EntityChange per access-profile id. All
 * of them fall in the given change group, and SetEntityId stores the medium id in both EntityId
 * and MediumId.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObroRio.EasyAccess.Data.Model.Jobs;
using ObroRio.EasyAccess.Data.Model.Jobs.Helpers;
using ObroRio.EasyAccess.Data.WriteStore.Modifications;
using ObroRio.EasyAccess.Data.WriteStore.Modifications.Media;

namespace ObroRio.EasyAccess.Data.WriteStore.EntityChangeGenerators.Media
{
    public class MediumAccessProfilesEntityChangeCreator : BaseEntityChangeCreator, IEntityChangeCreator
    {
        #region Overrides of BaseEntityChangeCreator

        internal override void SetEntityId(EntityChange change, int entityId)
        {
            change.MediumId = entityId;
        }

        #endregion

        #region Implementation of IEntityChangeCreator

        public IEnumerable<EntityChange> CreateEntityChanges(int lockingPlanId, int entityId, string loginName, DateTime timeStamp, ChangeType changeType, Guid changeGroupId, IEntityModification entityModification)
        {
            // Only AddAccessProfiles counts as an add, and any other modification type records the
            // ids as removed. The casts throw InvalidCastException on a different modification
            // class or value type.
            bool isAdd = (((MediumModification)entityModification).ModificationType == MediumModificationType.AddAccessProfiles);
            	// Example: a removal of [4, 8] yields two changes with old values "4" and "8".
            	return ((int[])entityModification.ModifiedValue).Select(accessProfileId => 
            {
                object oldValue = isAdd ? null : (object)accessProfileId;
                object newValue = isAdd ? (object)accessProfileId : null;

                return CreateEntityChange(lockingPlanId, entityId, loginName, timeStamp, changeType, changeGroupId, oldValue, newValue);
			}).ToArray();
        }

        #endregion
    }
}
