/*
 * Builds, for one medium, one change per component in an allowed-components modification. Each
 * change is recorded against that component's access profile, looked up in the caller's
 * componentAccessProfiles map, rather than against the medium.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObroRio.EasyAccess.Data.Model.Jobs;
using System.Globalization;
using ObroRio.EasyAccess.Data.Model.Jobs.Helpers;
using ObroRio.EasyAccess.Data.WriteStore.Modifications;
using ObroRio.EasyAccess.Data.WriteStore.Modifications.Media;

namespace ObroRio.EasyAccess.Data.WriteStore.EntityChangeGenerators.Media
{
  public class StandardComponentAllowedMediaEntityChangeCreator
  {
        public IEnumerable<EntityChange> CreateEntityChanges(int mediumId, IMediumModification entityModification, Dictionary<int, int> componentAccessProfiles, ChangeType changeType, int lockingPlanId, string loginName, DateTime timeStamp)
    {
            bool isAdd = (((MediumModification)entityModification).ModificationType == MediumModificationType.AddAllowedComponents);
            // The medium id is the value that changes, so the old and new values are computed once
            // outside the loop; AddAllowedComponents sets the new value, and any other type sets
            // the old value.
            object oldVal = isAdd ? null : (object)mediumId;
            object newVal = isAdd ? (object)mediumId : null;

            return ((int[])entityModification.ModifiedValue).Select(componentId =>
            {
                EntityChange change = new EntityChange()
                {
                    LockingplanId = lockingPlanId,
                    EntityId = componentAccessProfiles[componentId],
                    ElectronicComponentId = componentId,
                    ChangeTypeId = (int)changeType,
                    ChangeGroupId = Guid.NewGuid(),
                    OriginalValue = Convert.ToString(oldVal, CultureInfo.InvariantCulture),
                    NewValue = Convert.ToString(newVal, CultureInfo.InvariantCulture),
                    User = loginName,
                    TimeStamp = timeStamp
                };

                return change;
            }).ToArray();
        }
    }
}
