/*
 * Presents a media management status as its id plus a display name. The name is resolved on every
 * read by localizing the stored key code against the management status enum-name resources.
 */
using System;
using ObroRio.EasyAccess.Common.Localization.Model.Medium;
using ObroRio.EasyAccess.Presentation.Common;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;

namespace ObroRio.EasyAccess.Presentation.Media.ViewModels.Common
{
	public class MediaManagementStatusViewModel : ViewModelBase
	{
		private readonly string locKeyCode;

		public MediaManagementStatusViewModel(int id, string locKeyCode)
		{
			// A null key is rejected at construction, so Name always has a key to look up.
			if (locKeyCode == null)
				throw new ArgumentNullException(nameof(locKeyCode));

			this.locKeyCode = locKeyCode;
			this.Id = id;
		}

		public int Id { get; private set; }

		public string Name => LocalizeKeyCode(locKeyCode, ObroRio.EasyAccess.Common.Localization.Model.Medium.MediaManagementStatus.EnumNames.ResourceManager);
	}
}
