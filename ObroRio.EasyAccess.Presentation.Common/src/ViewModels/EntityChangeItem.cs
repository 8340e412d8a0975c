using ObroRio.EasyAccess.Common.Services.Changes;
using ObroRio.EasyAccess.Data.Model.Jobs;

namespace ObroRio.EasyAccess.Presentation.Common.ViewModels
{
	/// <summary>
	/// Represents entity change item
	/// </summary>
	public class EntityChangeItem
	{
		/// <summary>
		/// Entity change
		/// </summary>
		public EntityChange Entity { get; }

		/// <summary>
		/// Description of change
		/// </summary>
		public string Description { get; private set; }

		/// <summary>
		/// New value
		/// </summary>
		public string NewValue { get; private set; }

		/// <summary>
		/// Previous value
		/// </summary>
		public string OldValue { get; private set; }

		/// <summary>
		/// Time stamp of change
		/// </summary>
		public string TimeStamp { get; private set; }

		/// <summary>
		/// User who made the change
		/// </summary>
		public string UserName { get { return Entity.User; } }

		public EntityChangeItem( EntityChange change, ChangeTranslationManager translationManager )
		{
			// Change must not be null, because TimeStamp here and UserName on every read
			// dereference it.
			Entity = change;

			var values = translationManager.TranslateChange( change );
			// The translated triple is ordered description, old value, new value.
			Description = values.Item1;
			OldValue = values.Item2;
			NewValue = values.Item3;
			// Formatted once with the current culture and not refreshed afterwards.
			TimeStamp = Entity.TimeStamp.ToString();
		}
	}
}
