/*
 * Makes the inherited change creation write the entity id into a record's MediumId; both medium
 * generators use it for plain medium settings.
 */
using ObroRio.EasyAccess.Data.Model.Jobs;
using ObroRio.EasyAccess.Data.Model.Jobs.Helpers;

namespace ObroRio.EasyAccess.Data.WriteStore.EntityChangeGenerators.Media
{
	public class MediumEntityChangeCreator : AbstractEntityChangeCreator
	{
		internal override void SetEntityId(EntityChange change, int entityId)
		{
			change.MediumId = entityId;
		}
	}
}
