/*
 * Wraps a VNT device entity for editing and detail display. Each editable setter first records the
 * change through JobTriggeringHandler, then writes the entity and raises the change notification;
 * the count and day setters also rerun validation. LoadDataAsync passes LoadData to the dispatcher
 * service, with OnDataLoaded handling the result and OnLoadDetailFailed handling an exception.
 * Both handlers clear IsBusy. CheckConnection resets the shown network details and reloads the
 * device, and for a programmed device that is offline it connects briefly to read the software
 * version, gateway and subnet mask.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight;
using GalleTec.Utility.Core.Collections;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Localization.Presentation.GarbeRia;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Changes;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Common.Services.SeaNet;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.SeaNet;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.SeaNet.Messaging;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.SeaNet.Pooling;
using ObroRio.EasyAccess.Data.Model.GarbeRia;
using ObroRio.EasyAccess.Data.ReadStore;
using ObroRio.EasyAccess.Data.ReadStore.Jobs;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;

using Utility.Logging;
using ObroRio.EasyAccess.Common.Services.Utils;

namespace ObroRio.EasyAccess.Presentation.GarbeRia.ViewModels
{
    public class VntDeviceViewModel : GarbeRiaDeviceViewModel<VntDevice>
    {
        private readonly IVntManager vntManager;
        private readonly IComponentsManager componentsManager;
        private readonly IChangeHandlerManager changeHandlerManager;
        private readonly ICurrentUserManager currentUserManager;
        private readonly IMediaManager mediaManager;
        private readonly ILogger logger;
        

        /// <summary>
        /// Set once in the constructor; true when the current user fails the CanExecute(13005)
        /// check.
        /// </summary>
        public bool ReadOnlyView { get; private set; }

        /// <summary>
        /// Looks up the entity's language id in the id-to-name map from the manager and localizes
        /// it through the VntLanguage resources, passing "N/A" as the fallback.
        /// </summary>
        public string Language =>
            this.vntManager.GeLanguageIdsAndNames(true).GetLocalization(Entity.LanguageId, ObroRio.EasyAccess.Common.Localization.Model.GarbeRia.VntLanguage.EnumNames.ResourceManager, "N/A");

        public bool ValidationActive
        {
            get
            {
                return Entity.ValidationActive;
            }
            set
            {
                // The change is recorded before the entity is assigned; every editable property
                // below keeps this same record-then-assign order.
                JobTriggeringHandler.SetJobValueModification<VntDevice, bool>(Entity, d => d.ValidationActive, value);
                Entity.ValidationActive = value;
                RaisePropertyChanged(() => ValidationActive);
            }
        }

        public int ValidationDays
        {
            get
            {
                return Entity.ValidationDays;
            }
            set
            {
                JobTriggeringHandler.SetJobValueModification<VntDevice, int>(Entity, d => d.ValidationDays, value);
                Entity.ValidationDays = value;
                // Validate runs after the assignment, so it checks the new value, and before the
                // change notification goes out.
                Validate();
                RaisePropertyChanged(() => ValidationDays);
            }
        }

        public int EventsCount
        {
            get
            {
                return Entity.EventsCount;
            }
            set
            {
                JobTriggeringHandler.SetJobValueModification<VntDevice, int>(Entity, d => d.EventsCount, value);
                Entity.EventsCount = value;
                // Same order as ValidationDays: assign, validate, then notify.
                Validate();
                RaisePropertyChanged(() => EventsCount);
            }
        }

        public int LanguageId
        {
            get
            {
                return Entity.LanguageId;
            }
            set
            {
                JobTriggeringHandler.SetJobValueModification<VntDevice, int>(Entity, d => d.LanguageId, value);
                Entity.LanguageId = value;
                RaisePropertyChanged(() => LanguageId);
            }
        }

        public bool CollectsEvents
        {
            get
            {
                return Entity.CollectsEvents;
            }
            set
            {
                JobTriggeringHandler.SetJobValueModification<VntDevice, bool>(Entity, d => d.CollectsEvents, value);
                Entity.CollectsEvents = value;
                RaisePropertyChanged(() => CollectsEvents);
            }
        }

        /// <summary>
        /// Created lazily on first access and then reused; OnDataLoaded clears and refills the same
        /// instance, so bindings keep their collection.
        /// </summary>
        public ObservableCollection<TransferViewModelItem> Transfers => this.transfers ?? (this.transfers = new ObservableCollection<TransferViewModelItem>());
        public ObservableCollection<TransferViewModelItem> MediaTransfers => this.mediaTransfers ?? (this.mediaTransfers = new ObservableCollection<TransferViewModelItem>());

        private ObservableCollection<TransferViewModelItem> transfers;
        private ObservableCollection<TransferViewModelItem> mediaTransfers;

        /// <summary>
        /// The timeout values are read-only here and come straight from the entity.
        /// </summary>
        public int TimeoutStartDelayTime => Entity.TimeoutStartDelayTime;

        public int TimeoutMediumTime => Entity.TimeoutMediumTime;

        public int TimeoutSearchError => Entity.TimeoutSearchError;

        public int TimeoutIncorrectMedium => Entity.TimeoutIncorrectMedium;

        public int TimeoutMutationMediumOk => Entity.TimeoutMutationMediumOk;

        public int TimeoutMutationMediumFailed => Entity.TimeoutMutationMediumFailed;

        public VntDeviceViewModel(IJobManager jobManager, IVntManager vntManager, ISeaNetMessenger garbeRiaMessenger,
            IVntDeviceManagerPool garbeRiaDeviceManagerPool, IComponentsManager componentsManager, IChangeHandlerManager changeHandlerManager,
            ICurrentUserManager currentUserManager, IMediaManager mediaManager, IUnitOfWorkService unitOfWork,
            IUiServicesFacade uiServicesFacade, ILogger logger, ViewModelParameters viewModelParameters = null)
            : base(vntManager.VntManipulator, garbeRiaMessenger, garbeRiaDeviceManagerPool, vntManager, jobManager, unitOfWork, uiServicesFacade, viewModelParameters)
        {
            // Only jobManager and vntManager are checked here; the other services are stored as
            // given.
            if(jobManager == null)
                throw new ArgumentNullException(nameof(jobManager));
            if (vntManager == null)
                throw new ArgumentNullException(nameof(vntManager));
            this.vntManager = vntManager;
            this.componentsManager = componentsManager;
            this.changeHandlerManager = changeHandlerManager;
            this.currentUserManager = currentUserManager;
            this.mediaManager = mediaManager;
            this.logger = logger;
            this.ReadOnlyView = !this.currentUserManager.CanExecute(13005);
        }

        protected override ModifiedEntityType ModifiedEntityType => ModifiedEntityType.VntDevice;

        protected override void LoadDataAsync(Action doneCallback)
        {
            // doneCallback is passed on to the dispatcher service unchanged, together with the
            // load method and its success and failure handlers.
            this.UiServices.DispatcherService.RunAsyncAndContinue(this.LoadData, this.OnDataLoaded, this.OnLoadDetailFailed, doneCallback);
        }

        private Tuple<VntDevice, System.Collections.Generic.IEnumerable<Transfer>, System.Collections.Generic.IEnumerable<Transfer>> LoadData()
        {
            var device = this.vntManager.GetVntWithDetails(this.Id);
            // Turned into a list once, so the Where and Except below both work on the same fetched
            // transfers instead of querying again.
            var transfers = this.JobManager.GetTransfersForVnt(Id).CastToList();
            // Example: transfers with MediumId values null, 5 and null give one medium transfer
            // and two regular ones.
            var mediumTransfers = transfers.Where(transfer => transfer.MediumId != null).CastToList();
            // Except is lazy and returns distinct elements by Transfer's equality, so duplicate
            // regular transfers collapse when OnDataLoaded enumerates them.
            var regularTransfers = transfers.Except(mediumTransfers);
            return new Tuple<VntDevice, System.Collections.Generic.IEnumerable<Transfer>, System.Collections.Generic.IEnumerable<Transfer>>
                (device, regularTransfers, mediumTransfers);
        }

        private void OnDataLoaded(Tuple<VntDevice, System.Collections.Generic.IEnumerable<Transfer>, System.Collections.Generic.IEnumerable<Transfer>> data)
        {
            // The entity is set before the lists are refilled, so bound entity properties already
            // show the new device.
            this.SetEntity(data.Item1);

            var philosophy = this.currentUserManager.GetCurrentLockingPlanPhilosophy();
            this.Transfers.Clear();
            // One translation manager is shared by every transfer item built in this load.
            ChangeTranslationManager translationManager = new ChangeTranslationManager(this.changeHandlerManager);
            foreach (var transfer in data.Item2)
            {
                // The last argument is true for regular transfers unless the locking plan
                // philosophy is FocusPro; medium transfers always pass false.
                this.Transfers.Add(new TransferViewModelItem(transfer, this.JobManager, translationManager, this.logger, philosophy != Philosophy.FocusPro));
            }
            this.MediaTransfers.Clear();
            foreach (var transfer in data.Item3)
            {
                this.MediaTransfers.Add(new TransferViewModelItem(transfer, this.JobManager, translationManager, this.logger, false));
            }
            // IsBusy is cleared here on success and in OnLoadDetailFailed on failure.
            this.IsBusy = false;
        }

        /// <summary>
        /// Logs the exception, clears the busy flag and shows an error info bar; the entity and
        /// both transfer lists are left as they were.
        /// </summary>
        private void OnLoadDetailFailed(Exception obj)
        {
            this.logger.Error(obj, "Loading the terminal details failed.");
            this.IsBusy = false;
            this.MessengerInstance.Send(ObroRio.EasyAccess.Presentation.Common.Messages.OpenInfoBarMessage.CreateError(ObroRio.EasyAccess.Common.Localization.Presentation.Devices.DevicesStrings.DeviceDetailsLoadFailedInfoBarMessage));
        }

        public override void ResetEntity(int id)
        {
            // Reloads only the entity and does so synchronously; the transfer lists are not
            // refreshed.
            var vnt = this.vntManager.GetVntWithDetails(id);
            this.SetEntity(vnt);
        }

        internal override async Task CheckConnection()
        {
            // Summary and network fields are cleared before the first await, so values from an
            // earlier check are not shown while this one runs.
            SynchronizationSummary = string.Empty;
            this.IsAvailable = false;
            this.SoftwareVersion = null;
            this.DefaultGateway = null;
            this.SubnetMask = null;
            bool deviceAvailable = await ReloadDeviceAsync();
            if (!deviceAvailable)
            {
                this.SynchronizationSummary = GarbeRiaDeviceStrings.DeviceNotAvailable;
                return;
            }
            ISeaNetDeviceManager deviceManager = GarbeRiaDeviceManagerPool.GetDeviceManager(Id);
            // A device that is not programmed ends the check without a summary message.
            if (deviceManager.FunctionalStatusId != SeaNetFunctionalStatus.Programmed)
            {
                return;
            }
            // An online device is not touched, so the network fields stay null from the reset
            // above.
            if (!deviceManager.IsOnline)
            {
                bool connected = await deviceManager.TryConnect();
                if (connected)
                {
                    // The network fields are filled only when the pooled manager is a VNT device
                    // manager.
                    if (deviceManager is IVntDeviceManager manager)
                    {
                        this.SoftwareVersion = manager.SoftwareVersion;
                        this.DefaultGateway = manager.DefaultGateway;
                        this.SubnetMask = manager.SubnetMask;
                    }
                }
                else
                {
                    this.SynchronizationSummary = GarbeRiaDeviceStrings.DeviceNotAvailable;
                }
                // Disconnect runs after both a successful and a failed connect, but only on the
                // offline path.
                await deviceManager.TryDisconnect();
            }
        }
    }
}
