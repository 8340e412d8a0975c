/*
 * Request for the lost-medium handler: a component mass edit request that also carries the id of
 * the lost medium, set once at construction.
 */
using System.Collections.Generic;
using ObroRio.EasyAccess.Data.WriteStore.Modifications;

namespace ObroRio.EasyAccess.Data.WriteStore.Components.Standard
{
	public class StandardLostMediumRequest : ComponentMassEditRequest
	{
		public int LostMediumId { get; private set; }

		public StandardLostMediumRequest(int lockingplanId, string username, int lostMediumId, IEnumerable<IEntityModificationsPackage> modifiedEntities)
			: base(lockingplanId, username, modifiedEntities)
		{
			LostMediumId = lostMediumId;
		}
	}
}
