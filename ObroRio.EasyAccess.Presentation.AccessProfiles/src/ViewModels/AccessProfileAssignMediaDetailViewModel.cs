/*
 * A detail view model for assigning media to an access profile that reports its validation result
 * through the info bar. The save-command check calls Validate, so every query of whether saving is
 * possible also either clears the info bar or shows the entity's error text as a warning.
 */
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Localization.Presentation.Access;
using ObroRio.EasyAccess.Data.Model.AccessProfiles;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;

using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.AccessProfiles.ViewModels
{
	[PhilosophySpecific(Philosophy.FocusPro)]
	public class AccessProfileAssignMediaDetailViewModel : DetailViewModel<AccessProfileAssignMediaViewModel, AccessProfile>
	{
		#region Public Properties

		/// <summary>
		/// The title is the localized format string with the entity's Name filled in.
		/// </summary>
		public string DialogTitle { get { return string.Format(AccessProfileStrings.AssignMediaToAccessProfileTitle, EntityViewModel.Name); } }

		#endregion

		#region Constructors

		public AccessProfileAssignMediaDetailViewModel(
			ILogger logger,
			IInfoBarService infobarService,
			IUiServicesFacade uiServices)
			: base(logger, infobarService, uiServices)
		{
		}

		#endregion

		#region Public Methods

		public override bool Validate()
		{
			var result = base.Validate();

			if (result)
			{
				InfoBar.ClearInfoBar();
			}
			else
			{
				InfoBar.SetWarning(EntityViewModel.ErrorInfo.Error);
			}

			return result;
		}

		#endregion

		#region Overidden Methods

		protected override bool OnSaveCommandCanExecute()
		{
			// Validate is the first operand, so it always runs and the info bar is refreshed even
			// when the base check would block saving.
			return Validate() && base.OnSaveCommandCanExecute();
		}

		#endregion
	}
}
