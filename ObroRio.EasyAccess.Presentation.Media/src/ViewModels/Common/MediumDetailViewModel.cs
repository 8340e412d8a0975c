/*
 * Detail editor for a medium, in which most UI flags are derived on each read. They combine the
 * edit permission fixed at construction, the entity's electronic and management status, and the
 * media business rules for the medium. Each Active setter writes to the entity view model and
 * raises only the dependent Enabled flag. The management status list is built once at
 * construction. The live job command first saves the entity and opens the live jobs transfer
 * dialog only when that save reports no exception.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using ObroRio.EasyAccess.Common.Localization.Presentation.Media;
using ObroRio.EasyAccess.Communication.ProgrammingDevice;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.Devices;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.MediaBusinessLogic;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Presentation.Common;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using Utility.Logging;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Presentation.Media.Messages;

namespace ObroRio.EasyAccess.Presentation.Media.ViewModels.Common
{
    [PhilosophySpecific(Philosophy.FocusPro)]
    public class MediumDetailViewModel : DetailViewModel<MediumViewModel, Medium>
    {
        /// <summary>
        /// Not null-checked in the constructor; CanExecuteLiveJob treats null as meaning no live
        /// job is possible.
        /// </summary>
        private readonly IPelriRel deviceManager;
        private bool isEditEnabled;

        protected IMediaManager MediaManager { get; private set; }
        protected ICurrentUserManager CurrentUserManager { get; private set; }
        protected IMediaBusinessLogic MediaBusinessLogic { get; private set; }

        public bool AutoUpdateEndDateActive
        {
            // The setter raises AutoUpdateDistanceEnabled because that flag reads this value. It
            // raises nothing for this property itself.
            get => EntityViewModel.AutoUpdateEndDateActive;
            set
            {
                EntityViewModel.AutoUpdateEndDateActive = value;
                RaisePropertyChanged(() => AutoUpdateDistanceEnabled);
            }
        }


        public bool StartDateActive
        {
	        // Comparing with true maps a null entity value to false.
	        get => EntityViewModel.StartDateActive == true;
	        set
            {
                EntityViewModel.StartDateActive = value;
                RaisePropertyChanged(() => StartDateEnabled);
            }
        }

        public bool EndDateActive {
            get => EntityViewModel.EndDateActive == true;
            set
            {
                EntityViewModel.EndDateActive = value;
                RaisePropertyChanged(() => EndDateEnabled);
            }
        }

        /// <summary>
        /// Short-circuiting matters here. The medium must be electronic and neither Destroyed nor
        /// Lost before the rules are asked, so the entity is cast to ElectronicMediumBase only for
        /// electronic media.
        /// </summary>
        public virtual bool IsCommunicationSupported => EntityViewModel.IsElectronicMedium && EntityViewModel.ManagementStatusId != MediaManagementStatus.Destroyed && EntityViewModel.ManagementStatusId != MediaManagementStatus.Lost &&
            MediaBusinessLogic.Rules(EntityViewModel.Entity as ElectronicMediumBase).IsCommunicationSupported;

        public virtual bool IsValiditySupported => EntityViewModel.IsElectronicMedium && EntityViewModel.ManagementStatusId != MediaManagementStatus.Destroyed && EntityViewModel.ManagementStatusId != MediaManagementStatus.Lost &&
            MediaBusinessLogic.Rules(EntityViewModel.Entity as ElectronicMediumBase).IsValiditySupported;

        /// <summary>
        /// Same gate as IsCommunicationSupported, with the added condition that the current locking
        /// plan is SeaNet.
        /// </summary>
        public virtual bool IsValidationSupported => EntityViewModel.IsElectronicMedium && EntityViewModel.ManagementStatusId != MediaManagementStatus.Destroyed && EntityViewModel.ManagementStatusId != MediaManagementStatus.Lost
            && CurrentUserManager.IsCurrentLockingPlanSeaNet() && MediaBusinessLogic.Rules(EntityViewModel.Entity as ElectronicMediumBase).IsValidationSupported;

        public virtual bool AreEventsSupported
        {
            get
            {
                // Non-electronic media skip the rules and count as NotSupported. Unlike the other
                // flags, Destroyed and Lost are not checked here.
                EventsSupport eventSupport = EntityViewModel.IsElectronicMedium
                    ? MediaBusinessLogic.Rules(EntityViewModel.Entity as ElectronicMediumBase).EventsSupport
                    : EventsSupport.NotSupported;
                // Either flag is enough; for example, a medium supporting only BatteryWarning
                // yields true.
                return eventSupport.HasFlag(EventsSupport.BatteryWarning) || eventSupport.HasFlag(EventsSupport.Transaction);
            }
        }

        public bool IsEditEnabled
        {
            get => this.isEditEnabled;
            // Raises only IsEditEnabled. Flags that read isEditEnabled, such as StartDateEnabled,
            // are not re-announced when it changes.
            set
            {
                this.isEditEnabled = value;
                this.RaisePropertyChanged(() => IsEditEnabled);
            }
        }

        public bool IsLockingPlanSeaNet => CurrentUserManager.IsCurrentLockingPlanSeaNet();

        /// <summary>
        /// The battery warning flag, and below it the events flag, need edit rights plus the same
        /// electronic, not Destroyed and not Lost gate. They then check the matching EventsSupport
        /// bit: BatteryWarning here, Transaction for the events flag.
        /// </summary>
        public virtual bool IsCollectBatteryStatusEditEnabled => this.isEditEnabled && EntityViewModel.IsElectronicMedium && EntityViewModel.ManagementStatusId != MediaManagementStatus.Destroyed && EntityViewModel.ManagementStatusId != MediaManagementStatus.Lost &&
            MediaBusinessLogic.Rules(EntityViewModel.Entity as ElectronicMediumBase).EventsSupport.HasFlag(EventsSupport.BatteryWarning);

        public virtual bool IsCollectEventsEditEnabled => this.isEditEnabled && EntityViewModel.IsElectronicMedium  && EntityViewModel.ManagementStatusId != MediaManagementStatus.Destroyed && EntityViewModel.ManagementStatusId != MediaManagementStatus.Lost &&
            MediaBusinessLogic.Rules(EntityViewModel.Entity as ElectronicMediumBase).EventsSupport.HasFlag(EventsSupport.Transaction);

        /// <summary>
        /// Needs edit rights, an active auto-update end date and the Transaction events bit, so
        /// turning the Active toggle off disables the distance field.
        /// </summary>
        public virtual bool AutoUpdateDistanceEnabled => this.isEditEnabled && AutoUpdateEndDateActive && EntityViewModel.IsElectronicMedium && EntityViewModel.ManagementStatusId != MediaManagementStatus.Destroyed && EntityViewModel.ManagementStatusId != MediaManagementStatus.Lost && 
            MediaBusinessLogic.Rules(EntityViewModel.Entity as ElectronicMediumBase).EventsSupport.HasFlag(EventsSupport.Transaction);

        public virtual bool StartDateEnabled => this.isEditEnabled && StartDateActive;

        public virtual bool EndDateEnabled => this.isEditEnabled && EndDateActive;

        public virtual bool IsCommunicationEditEnabled => IsEditEnabled && IsCommunicationSupported;

        protected override bool OnSaveCommandCanExecute()
        {
            // Saving also needs the edit permission, so a read-only user cannot save even when the
            // base would allow it.
            return base.OnSaveCommandCanExecute() && this.isEditEnabled;
        }

        public ObservableCollection<MediaManagementStatusViewModel> ManagementStatuses { get; private set; }

        public ICommand LiveJobCommand { get; }

        public MediumDetailViewModel(ILogger logger,
            IMediaManager mediaManager,
            ICurrentUserManager currentUserManager,
            IInfoBarService infobarService,
            IMediaBusinessLogic mediaBusinessLogic,
            IPelriRel deviceManager,
            IUiServicesFacade uiServices)
            : base(logger, infobarService, uiServices)
        {
            if (mediaManager == null)
                throw new ArgumentNullException("mediaManager");
            if (currentUserManager == null)
                throw new ArgumentNullException(nameof(currentUserManager));
            if (mediaBusinessLogic == null)
                throw new ArgumentNullException(nameof(mediaBusinessLogic));

            this.deviceManager = deviceManager;
            CurrentUserManager = currentUserManager;
            MediaManager = mediaManager;
            MediaBusinessLogic = mediaBusinessLogic;

            // Runs after MediaManager is assigned, because it reads the statuses through that
            // property.
            InitMediaManagementStatuses();

            // The permission is read once and written to the field directly, so no change
            // notification is raised and it is not refreshed later.
            this.isEditEnabled = currentUserManager.CanExecute(2003);

            LiveJobCommand = new SafeRelayCommand(ExecuteLiveJob, CanExecuteLiveJob);
        }

        protected override void OnDetailClosing()
        {
            Cleanup();
        }

        protected virtual bool CanExecuteLiveJob()
        {
            // All three must hold: a device manager, permission 2015, and a save that could
            // currently run, since ExecuteLiveJob saves first.
            if (deviceManager == null || !CurrentUserManager.CanExecute(2015) || !SaveCommand.CanExecute(null))
            {
                return false;
            }

            // Only the first connected device is considered. It must be a SepDevice that is not
            // currently syncing.
            var seaDevice = deviceManager.ConnectedDevices.FirstOrDefault();
            return seaDevice is SepDevice && !deviceManager.IsSyncingDevice(seaDevice.Device);
        }

        private void InitMediaManagementStatuses()
        {
            var mediaManagementStatuses = MediaManager.GetAllMediaManagementStatuses(false);
            ManagementStatuses = new ObservableCollection<MediaManagementStatusViewModel>(mediaManagementStatuses
                .Select(o => new MediaManagementStatusViewModel(o.Id, o.LocKeyCode)));
        }

        private void ExecuteLiveJob()
        {
            // First() relies on the can-execute check having seen a connected device. The device
            // is taken before the save, so the dialog gets this device even if the connection
            // changes during the save.
            var device = deviceManager.ConnectedDevices.First().Device;
            SaveEntity(delegate (Exception ex)
            {
                // The base save handling runs first for both success and failure. The transfer
                // dialog opens only when no exception was reported.
                this.OnEndSaveCallback(ex);
                if (ex == null)
                {
                    MessengerInstance.Send(
                        new OpenModalDialogMessage<MediaLiveJobsTransferOpenMessage>("MediaLiveJobsTransfer",
                            new MediaLiveJobsTransferOpenMessage(device, EntityViewModel.Id)));
                }
            });

        }
    }
}
