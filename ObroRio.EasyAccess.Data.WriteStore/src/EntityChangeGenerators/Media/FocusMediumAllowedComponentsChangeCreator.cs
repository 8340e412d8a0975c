/*
 * Builds access-profile change records for a medium's allowed-components modification, one per
 * component id in the modification. Each record names the medium and its access profile and leaves
 * the component id empty. The component id travels only as the value: the new value on an add, the
 * original value for any other modification type. Values are formatted with the invariant culture,
 * so the thread's culture does not change them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ObroRio.EasyAccess.Data.Model.Jobs;
using ObroRio.EasyAccess.Data.Model.Jobs.Helpers;
using ObroRio.EasyAccess.Data.WriteStore.Modifications;
using ObroRio.EasyAccess.Data.WriteStore.Modifications.Media;

namespace ObroRio.EasyAccess.Data.WriteStore.EntityChangeGenerators.Media
{
	public class FocusMediumAllowedComponentsChangeCreator
	{
		public IEnumerable<EntityChange> CreateEntityChanges(
			int mediumId, 
			int mediumAccessProfile, 
			int lockingPlanId, 
			string loginName, 
			DateTime timeStamp, 
			ChangeType changeType, 
			Guid changeGroupId, 
			IEntityModification entityModification)
		{
			var mediumModification = (MediumModification)entityModification;
			var isAdd = mediumModification.ModificationType == MediumModificationType.AddAllowedComponents;

			return ((int[])entityModification.ModifiedValue).Select(cid =>
			{
				var originalValue = isAdd ? null : (object)cid;
				var newValue = isAdd ? (object)cid : null;
				// EntityId holds the access profile id, not the medium id. For example, adding [4]
				// to medium 7 whose profile is 12 gives MediumId 7, EntityId 12 and NewValue "4".
				return new EntityChange
				{
					LockingplanId = lockingPlanId,
					MediumId = mediumId,
					EntityId = mediumAccessProfile,
					ElectronicComponentId = null,
					ChangeTypeId = (int)changeType,
					ChangeGroupId = changeGroupId,
					OriginalValue = Convert.ToString(originalValue, CultureInfo.InvariantCulture),
					NewValue = Convert.ToString(newValue, CultureInfo.InvariantCulture),
					User = loginName,
					TimeStamp = timeStamp
				};
			}).ToArray();
		}
	}
}
