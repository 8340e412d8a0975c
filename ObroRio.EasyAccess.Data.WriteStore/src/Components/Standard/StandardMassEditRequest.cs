/*
 * Component mass edit request that adds nothing to its base; the constructor only forwards plan
 * id, username and modified entities.
 */
using System.Collections.Generic;
using ObroRio.EasyAccess.Data.WriteStore.Modifications;

namespace ObroRio.EasyAccess.Data.WriteStore.Components.Standard
{
	public class StandardMassEditRequest : ComponentMassEditRequest
	{
		public StandardMassEditRequest(int lockingplanId, string username, IEnumerable<IEntityModificationsPackage> modifiedEntities)
			: base(lockingplanId, username, modifiedEntities)
		{
		}
	}
}
