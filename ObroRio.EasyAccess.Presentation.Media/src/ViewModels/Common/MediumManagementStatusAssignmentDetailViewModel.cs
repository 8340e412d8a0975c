/*
 * Edits a medium's management status in a modal dialog. Its title shows the designation code and
 * the medium code, or the mechanical id when there is no medium code. Saving is offered only when
 * the base allows it and the assignment model reports a change. After a save has sent its close
 * message, a medium that was set to lost leads to the lost medium wizard, opened for the same
 * medium.
 */
using ObroRio.EasyAccess.Common.Localization.Presentation.Media;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using Utility.Logging;
using ObroRio.EasyAccess.Presentation.Media.Messages;

namespace ObroRio.EasyAccess.Presentation.Media.ViewModels.Common
{
    [PhilosophySpecific(Philosophy.FocusPro, Philosophy.Foreign)]
	public class MediumManagementStatusAssignmentDetailViewModel : DetailViewModel<MediumManagementStatusAssignmentViewModel, Medium>
	{
        public string DialogTitle => string.Format(MediaStrings.MediaManagementStatusTitle,
            EntityViewModel.DesignationCode, EntityViewModel.MediumCode ?? EntityViewModel.MechanicalMediumId);
		
		public MediumManagementStatusAssignmentDetailViewModel(ILogger logger, IInfoBarService infobarService, IUiServicesFacade uiServices) 
            : base(logger, infobarService, uiServices)
        {
        }

	    protected override bool OnSaveCommandCanExecute()
	    {
	        return base.OnSaveCommandCanExecute() && EntityViewModel.IsThereAnyChange;
	    }

        protected override void SendCloseMessageOnSave()
        {
            // The base close message is sent first, and the wizard is opened afterwards for a
            // medium just marked lost, keyed by the same entity id.
            base.SendCloseMessageOnSave();
            if (EntityViewModel.IsMediumSetLost)
            {
                MessengerInstance.Send(new OpenModalDialogMessage<LostMediumWizardOpenMessage>("LostMediumWizardDetail", new LostMediumWizardOpenMessage(EntityViewModel.Id)));
            }
        }
    }
}
