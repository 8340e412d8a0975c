/*
 * Adds the lost medium's id to the locking plan id, user name and modification packages that
 * FocusLostMediumHandler reads.
 */
namespace ObroRio.EasyAccess.Data.WriteStore.Components.Focus
{
	using System.Collections.Generic;
	using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks;
	using ObroRio.EasyAccess.Data.WriteStore.Modifications;

	public class FocusLostMediumRequest : ComponentMassEditRequest
	{
		/// <summary>
		/// Set once, in the constructor; the handler uses it for its component query, its
		/// modifications and the medium lookup.
		/// </summary>
		public int LostMediumId { get; private set; }

		/// <summary>
		/// Parameterize ws's request 
		/// </summary>
		public FocusLostMediumRequest(
			int lockingplanId,
			string username,
			int lostMediumId,
			IEnumerable<IEntityModificationsPackage> modifiedEntities)
			: base(lockingplanId, username, modifiedEntities)
		{
			this.LostMediumId = lostMediumId;
		}
	}
}
