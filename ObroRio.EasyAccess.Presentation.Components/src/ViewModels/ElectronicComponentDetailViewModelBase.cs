/*
 * Serves as the shared detail view model for editing an electronic component. It wraps an entity
 * view model and exposes date and signaling toggles, and several of these depend on a permission
 * that is checked once at construction. Validation failures appear as info bar warnings. After a
 * save, a synchronization request is sent when the entity has a device id. The live job command
 * saves the entity first and, only if the save succeeds, opens a transfer dialog for the first
 * connected device. InitializeViewModel starts the entity's asynchronous data load.
 */
using GalaSoft.MvvmLight.Messaging;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Localization.Presentation.Components.ElectronicComponent;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Communication.ProgrammingDevice;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.Devices;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.SeaNet.Messaging;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Devices;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using ObroRio.EasyAccess.Presentation.Components.Messages;
using System;
using System.Linq;
using System.Windows.Input;
using Utility.Logging;


namespace ObroRio.EasyAccess.Presentation.Components.ViewModels
{
    public abstract class ElectronicComponentDetailViewModelBase
        : DetailViewModel<ElectronicComponentViewModelForDetailBase, ElectronicComponent>
    {
        private readonly ILogger logger;
        private readonly IUiServicesFacade uiServices;
        private readonly ICurrentUserManager currentUserManager;
        private readonly IPelriRel deviceManager;
        private readonly bool isEditEnabled;

        protected ElectronicComponentDetailViewModelBase(ILogger logger, IEntryPointsManager entrypointManager,
            ICurrentUserManager currentUserManager, IPelriRel deviceManager, IUnitOfWork unitOfWork,
            IUiServicesFacade uiServices, IInfoBarService infobarService)
            : base(logger, infobarService, uiServices)
        {
            // The constructor checks logger, entrypointManager, unitOfWork and uiServices for
            // null, but stores only logger and uiServices from that group.
            if (logger == null)
            {
                throw new ArgumentNullException("logger");
            }
            if (entrypointManager == null)
            {
                throw new ArgumentNullException("entrypointManager");
            }
            if (unitOfWork == null)
            {
                throw new ArgumentNullException("unitOfWork");
            }
            if (uiServices == null)
            {
                throw new ArgumentNullException("uiServices");
            }
            this.logger = logger;
            this.currentUserManager = currentUserManager;
            this.deviceManager = deviceManager;
            // Permission 5002 is read once here, so IsEditEnabled and the signaling flags keep
            // this value for the life of the view model.
            isEditEnabled = this.currentUserManager.CanExecute(5002);
            this.uiServices = uiServices;
            LiveJobCommand = new SafeRelayCommand(ExecuteLiveJob, CanExecuteLiveJob);
        }

        public bool StartDateActive
        {
            // A null StartDateActive on the entity view model reads as false.
            get { return (EntityViewModel.StartDateActive.HasValue && EntityViewModel.StartDateActive.Value); }
            // StartDateEnabled depends on this switch, so its change is raised here; without it, a
            // bound date editor would not refresh its enabled state.
            set { EntityViewModel.StartDateActive = value; RaisePropertyChanged(() => StartDateEnabled); }
        }

        public bool EndDateActive
        {
            get { return (EntityViewModel.EndDateActive.HasValue && EntityViewModel.EndDateActive.Value); }
            set { EntityViewModel.EndDateActive = value; RaisePropertyChanged(() => EndDateEnabled); }
        }

        public virtual bool StartDateEnabled
        {
            // The date editor is enabled only when the switch is on and the entity allows a start
            // date; for example, a switch that is on with an entity StartDateEnabled of false
            // gives false.
            get { return (StartDateActive && EntityViewModel.StartDateEnabled); }
        }

        public virtual bool EndDateEnabled
        {
            get { return (EndDateActive && EntityViewModel.EndDateEnabled); }
        }

        public virtual bool StartDateSwitchEnabled
        {
            get { return (EntityViewModel.StartDateEnabled); }
        }

        public virtual bool EndDateSwitchEnabled
        {
            get { return (EntityViewModel.EndDateEnabled); }
        }

        public string DialogTitle
        {
            get
            {
                // For example, CylinderCode 12 and Description1 Door give "SC 12 - Door", which is
                // then placed into the localized title format.
                var source = string.Format("SC {0} - {1}", EntityViewModel.CylinderCode, EntityViewModel.Description1);
                return string.Format(
                    ElectronicComponentStrings.EditElectronicComponentTitle,
                    source);
            }
        }

        public bool IsEditEnabled
        {
            get { return isEditEnabled; }
        }

        public bool PositionIsClickable => false;

        public bool SoundSignalingEnabled
        {
            // Each signaling flag is combined with the edit permission, so users without it see
            // the control disabled even when the entity enables it.
            get { return EntityViewModel.SoundSignalingEnabled && isEditEnabled; }
        }

        public bool VisualSignalingEnabled
        {
            get { return EntityViewModel.VisualSignalingEnabled && isEditEnabled; }
        }

        public bool BatteryOffStatusEnabled
        {
            get { return EntityViewModel.BatteryOffStatusEnabled && isEditEnabled; }
        }

        public ICommand LiveJobCommand { get; }

        public void InitializeViewModel()
        {
            InitializeElectronicComponent();
        }

        public override bool Validate()
        {
            // Because of short-circuiting, EntityViewModel.IsValid is read only when base
            // validation passes.
            bool valid = base.Validate() && EntityViewModel.IsValid;

            if (valid)
            {
                ClearInfoBar();
            }
            else
            {
                // Only the entity's IDataErrorInfo.Error is collected, and the next line drops a
                // blank value, so the warning text can be empty.
                var errors = new[]
                {
                    ((System.ComponentModel.IDataErrorInfo)EntityViewModel).Error
                };

                var message = string.Join(Environment.NewLine, errors.Where(s => !string.IsNullOrWhiteSpace(s)));
                SetWarning(message);
            }

            return valid;
        }

        protected override bool OnSaveCommandCanExecute()
        {
            // Saving needs the edit permission in addition to the base rules.
            return isEditEnabled && base.OnSaveCommandCanExecute();
        }

        protected override void SendCloseMessageOnSave()
        {
            base.SendCloseMessageOnSave();

            // The base close message is always sent first; a synchronization request follows only
            // when the entity has a UiuDeviceId. It carries that id and the component Id.
            if (!this.EntityViewModel.Entity.UiuDeviceId.HasValue)
            {
                return;
            }

            var message = new UiuSynchronizeComponentRequest(this.EntityViewModel.Entity.UiuDeviceId.Value, this.EntityViewModel.Id);
            this.MessengerInstance.Send(message);
        }

        private void InitializeElectronicComponent()
        {
            // LoadDataAsync is not awaited, so initialization returns before the data has loaded.
            this.EntityViewModel.LoadDataAsync();
        }

        private bool CanExecuteLiveJob()
        {
            // The live job is refused when UiuNumber has a value, when permission 5003 is missing,
            // or when the entity cannot currently be saved.
            if (EntityViewModel.UiuNumber.HasValue ||
                !currentUserManager.CanExecute(5003) ||
                !SaveCommand.CanExecute(null))
            {
                return false;
            }

            // Only the first connected device is considered. With no devices, FirstOrDefault gives
            // null, the is check fails, and the method returns false.
            var seaDevice = deviceManager.ConnectedDevices.FirstOrDefault();
            if (seaDevice is SepDevice && !deviceManager.IsSyncingDevice(seaDevice.Device))
            {
                return true;
            }

            return false;
        }

        private void ExecuteLiveJob()
        {
            // The device is captured before the save starts; First throws if no device is
            // connected, and CanExecuteLiveJob requires one to be present.
            var device = deviceManager.ConnectedDevices.First().Device;
            SaveEntity(ex =>
            {
                // OnEndSaveCallback runs whether or not the save failed; the transfer dialog opens
                // only when no exception was reported.
                OnEndSaveCallback(ex);
                if (ex == null)
                {
                    MessengerInstance.Send(new OpenModalDialogMessage<ComponentLiveJobsTransferOpenMessage>("ComponentsLiveJobsTransfer", new ComponentLiveJobsTransferOpenMessage(device, EntityViewModel.Id)));
                }
            });
        }
    }
}
