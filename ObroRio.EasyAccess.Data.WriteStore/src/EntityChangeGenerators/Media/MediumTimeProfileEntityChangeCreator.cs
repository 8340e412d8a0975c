/*
 * Builds one EntityChange that records a medium's time-profile modification against an access
 * profile. It keeps the access profile as the entity, the medium as a separate id, and the old and
 * new values as strings.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using ObroRio.EasyAccess.Data.Model.Jobs;
using ObroRio.EasyAccess.Data.Model.Jobs.Helpers;
using ObroRio.EasyAccess.Data.WriteStore.Modifications;
using ObroRio.EasyAccess.Data.WriteStore.Modifications.Media;

namespace ObroRio.EasyAccess.Data.WriteStore.EntityChangeGenerators.Media
{
    public class MediumTimeProfileEntityChangeCreator
    {
        public IEnumerable<EntityChange> CreateEntityChanges(int lockingPlanId, int accessProfileId, int mediumId, string loginName, DateTime timeStamp, ChangeType changeType, Guid changeGroupId, IEntityModification entityModification)
        {
            // EntityId takes the access profile id, not the medium id. Both values are formatted
            // with the invariant culture, so numbers and dates read the same whatever the thread
            // culture is.
            var result = new EntityChange
            {
                LockingplanId = lockingPlanId,
                EntityId = accessProfileId,
                MediumId = mediumId,
                ChangeTypeId = (int)changeType,
                ChangeGroupId = changeGroupId,
                OriginalValue = Convert.ToString(entityModification.OriginalValue, CultureInfo.InvariantCulture),
                NewValue = Convert.ToString(entityModification.ModifiedValue, CultureInfo.InvariantCulture),
                User = loginName,
                TimeStamp = timeStamp
            };
            // Always exactly one record, wrapped in an array to match what the caller flattens
            // with SelectMany.
            return new[] {result};
        }
    }
}
