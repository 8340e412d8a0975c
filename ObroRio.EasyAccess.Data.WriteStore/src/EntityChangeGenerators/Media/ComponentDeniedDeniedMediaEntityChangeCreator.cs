/*
 * Turns a medium's denied-components modification into one change record per component id in the
 * modification. An add modification puts the medium id in the new value with no original value,
 * and any other modification type puts it in the original value instead. Each component id goes to
 * the inherited CreateEntityChange in its entity-id position, and this class's SetEntityId
 * override writes such an id into ElectronicComponentId.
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
	public class ComponentDeniedDeniedMediaEntityChangeCreator : BaseEntityChangeCreator, IEntityChangeCreator
	{
		internal override void SetEntityId(EntityChange change, int entityId)
		{
			change.ElectronicComponentId = entityId;
		}

		public IEnumerable<EntityChange> CreateEntityChanges(int lockingPlanId, int entityId, string loginName, DateTime timeStamp, ChangeType changeType, Guid changeGroupId, IEntityModification entityModification)
		{
			var mediumModification = (MediumModification)entityModification;
			var isAdd = mediumModification.ModificationType == MediumModificationType.AddDeniedComponents;

			// ModifiedValue must be an int[], or the cast throws InvalidCastException. ToArray
			// builds every record now rather than on each enumeration. For example, adding [5, 9]
			// to medium 3 yields two records, for components 5 and 9, each going from null to 3.
			return ((int[])entityModification.ModifiedValue).Select(componentId =>
			{
				var originalValue = isAdd ? null : (object)entityId;
				var newValue = isAdd ? (object)entityId : null;
				return CreateEntityChange(
					lockingPlanId,
					componentId,
					loginName,
					timeStamp,
					changeType,
					changeGroupId,
					originalValue,
					newValue);
			}).ToArray();
		}
	}
}
