/*
 * Dialog for assigning media to a person. Its title puts the person's full name into a localized
 * format string, and cancelling rolls back the entity view model's edits before closing.
 */
using System;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Localization.Presentation.Common;
using ObroRio.EasyAccess.Common.Localization.Presentation.Media.MediaPeople;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.Model.People;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;

namespace ObroRio.EasyAccess.Presentation.People.ViewModels
{
    /// <summary>
    /// Modal dialog for media.
    /// </summary>
    [PhilosophySpecific (Philosophy.Standard, Philosophy.Focus, Philosophy.FocusPro, Philosophy.Foreign)]
    public class PersonAssignMediaDetailViewModel : DetailViewModel<PersonAssignMediaViewModel, Person>
    {
        /// <summary>
        /// Title of the dialog with the full name of the person.
        /// </summary>
        public string DialogTitle
        {
            get { return string.Format (MediaPeopleStrings.AssignMediaToPersonTitle, EntityViewModel.PersonFullName); }
        }

        #region Ctors

        public PersonAssignMediaDetailViewModel (Utility.Logging.ILogger logger, IInfoBarService infobarService, IUiServicesFacade uiServices)
            : base (logger, infobarService, uiServices)
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Cancelling goes straight to rolling back, with no confirmation step.
        /// </summary>
        public override void CancelChanges()
        {
            ContinueCancelChanges();
        }


        private void ContinueCancelChanges()
        {
            // If CancelEdit throws, an error is shown and logged and the dialog stays open; on
            // success the infobar is cleared, the closing hook runs and the close message is sent.
            try
            {
                EntityViewModel.CancelEdit();
            }
            catch (Exception e)
            {
                SetError (CommonStrings.CancelFailed);
                Logger.Error (e, "Canceling changes on entity {0} / {1} failed", typeof (EntityViewModel), EntityViewModel.Id);
                return;
            }

            ClearInfoBar();
            Logger.Debug ("Canceled all changes on {0} : {1}", typeof (EntityViewModel), EntityViewModel.Id);
            OnDetailClosing();
            SendCloseMessageOnCancel();
        }

        #endregion
    }
}
