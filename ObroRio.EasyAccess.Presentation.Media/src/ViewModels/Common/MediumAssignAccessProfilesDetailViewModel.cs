/*
 * Detail dialog for assigning access profiles to a medium. Its validation drives the info bar and
 * whether saving is allowed, and the live job command is enabled only when saving is possible, the
 * user passes a permission check and the first connected device is an idle SepDevice. Running it
 * saves the medium and, only after a save without error, sends a message that opens the live jobs
 * transfer dialog for that device and medium.
 */
using GalaSoft.MvvmLight.CommandWpf;
using GalleTec.Utility.Core.Collections;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Localization.Presentation.Media;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Communication.ProgrammingDevice;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.Devices;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using ObroRio.EasyAccess.Presentation.Media.Messages;
using System.Linq;
using System.Windows.Input;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Media.ViewModels.Common
{
    [PhilosophySpecific(Philosophy.FocusPro)]
    public class MediumAssignAccessProfilesDetailViewModel : DetailViewModel<MediumAssignAccessProfilesViewModel, Medium>
    {
        /// <summary>
        /// Despite its name, this field holds the IPelriRel that lists connected devices and
        /// reports syncing.
        /// </summary>
        private readonly IPelriRel deviceManager;
        private readonly ICurrentUserManager currentUserManager;

        public MediumAssignAccessProfilesDetailViewModel(ILogger logger, IInfoBarService infoBarService, IUiServicesFacade uiServices, IPelriRel deviceManager,
            ICurrentUserManager currentUserManager)
            : base(logger, infoBarService, uiServices)
        {
            this.deviceManager = deviceManager;
            this.currentUserManager = currentUserManager;

            // Availability of the command is re-evaluated through CanExecuteLiveJob, which depends
            // on the save command.
            LiveJobCommand = new SafeRelayCommand(ExecuteLiveJob, CanExecuteLiveJob);
        }

        public string DialogTitle => string.Format(MediaStrings.AssignAccessProfileToMediaTitle, EntityViewModel.MediaCode);

        public ICommand LiveJobCommand { get; }

        public override bool Validate()
        {

            // The info bar mirrors the result: cleared when valid, otherwise set to the entity's
            // current error text.
            var validationResult = base.Validate();
            if (validationResult)
            {
                InfoBar.ClearInfoBar();
            }
            else
            {
                InfoBar.SetWarning(EntityViewModel.ErrorInfo.Error);
            }

            return validationResult;
        }

        protected override bool OnSaveCommandCanExecute()
        {
            // Validation runs on every availability check, so the info bar is updated whenever the
            // save command is queried.
            return base.OnSaveCommandCanExecute() && Validate();
        }

        private bool CanExecuteLiveJob()
        {
            // Permission code 2015 is checked for the current user; no device service or no
            // possible save also disables the command.
            if (deviceManager == null || !currentUserManager.CanExecute(2015) || !SaveCommand.CanExecute(null))
            {
                return false;
            }

            // Only the first connected device is considered, and it must be a SepDevice.
            if (!(deviceManager.ConnectedDevices.FirstOrDefault() is SepDevice connectedDevice))
            {
                return false;
            }

            return !deviceManager.IsSyncingDevice(connectedDevice.Device);
        }

        private void ExecuteLiveJob()
        {
            // The device is taken before saving, from the same first connected device that
            // CanExecuteLiveJob checked.
            var device = deviceManager.ConnectedDevices.First().Device;
            SaveEntity(ex =>
            {
                OnEndSaveCallback(ex);
                // The transfer dialog opens only when the save finished without an exception.
                if (ex == null)
                {
                    MessengerInstance.Send(
                        new OpenModalDialogMessage<MediaLiveJobsTransferOpenMessage>(
                            "MediaLiveJobsTransfer",
                            new MediaLiveJobsTransferOpenMessage(device, EntityViewModel.Medium.Id)));
                }
            });
        }
    }
}
