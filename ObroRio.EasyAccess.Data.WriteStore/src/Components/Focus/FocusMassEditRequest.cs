/*
 * Adds nothing to ComponentMassEditRequest: it passes the locking plan id, user name and
 * modification packages to the base constructor and serves as its own request type.
 */
namespace ObroRio.EasyAccess.Data.WriteStore.Components.Focus
{
	using System.Collections.Generic;
	using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks;
	using ObroRio.EasyAccess.Data.WriteStore.Modifications;

	public class FocusMassEditRequest : ComponentMassEditRequest
	{
		public FocusMassEditRequest(
			int lockingplanId,
			string username,
			IEnumerable<IEntityModificationsPackage> modifiedEntities)
			: base(lockingplanId, username, modifiedEntities)
		{
		}
	}
}
