/*
 * Generic detail screen for GarbeRia devices that adds connection checking and device
 * synchronization on top of the common detail save flow. When an entity view model is set, the
 * info bar is cleared, the connection is checked and the synchronization summary is shown as a
 * warning. Both extra commands first save through SaveEntity and then continue in a callback that
 * receives the save exception, or null on success. Save-and-synchronize pushes pending changes and
 * closes the detail unless the device reports failure, which then also disables the plain save
 * command. Save-and-check keeps the detail open and only re-reads the connection state.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Localization.Presentation.SeaNet;
using ObroRio.EasyAccess.Common.Services.SeaNet;
using ObroRio.EasyAccess.Data.Model.GarbeRia;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;

namespace ObroRio.EasyAccess.Presentation.GarbeRia.ViewModels
{
    public class SeaNetDeviceDetailViewModel<TSeaNetDeviceViewModel, TDevice> : DetailViewModel<TSeaNetDeviceViewModel, TDevice>
        where TSeaNetDeviceViewModel : GarbeRiaDeviceViewModel<TDevice>
        where TDevice : GarbeRiaDevice
    {
        #region Private fields
        
        private readonly ISeaNetManager seaNetManager;
        /// <summary>
        /// Set only when a synchronization returns false; since it is private and nothing here
        /// clears it, the plain save stays disabled for the rest of this instance's life.
        /// </summary>
        private bool communicationFailed;

        #endregion

        #region Public properties

        public ICommand SaveAndSynchronizeCommand { get; private set; }
        public ICommand SaveAndCheckConnectionCommand { get; private set; }
        public ObservableCollection<FunctionalStatusActiveItem> ActiveStatusItems { get; private set; }
        /// <summary>
        /// Both extra commands read this in their can-execute checks; it defaults to false, so they
        /// stay disabled until a derived class sets it.
        /// </summary>
        protected bool CanEditDevice { get; set; }

        #endregion

        #region Constructor

        protected SeaNetDeviceDetailViewModel(ISeaNetManager seaNetManager, Utility.Logging.ILogger logger,IInfoBarService infobarService, IUiServicesFacade uiServices) : base(logger, infobarService, uiServices)
        {
            this.seaNetManager = seaNetManager;
            SaveAndCheckConnectionCommand = new SafeRelayCommand(SaveAndCheckConnectionExecute, () => CanEditDevice);
            SaveAndSynchronizeCommand = new SafeRelayCommand(SaveAndSynchronizeExecute, () => CanEditDevice);
        }

        #endregion

        #region Private methods

        private void InitializeFunctionalStatusList()
        {
            // A new collection replaces any earlier one on each call; the active entry comes
            // first, so the true value is listed before false.
            ActiveStatusItems = new ObservableCollection<FunctionalStatusActiveItem>
            {
                new FunctionalStatusActiveItem(true, SeaNetDeviceStrings.ActiveCaption),
                new FunctionalStatusActiveItem(false, SeaNetDeviceStrings.InactiveCaption)
            };
        }

        #endregion

        #region DetailViewModel overriden methods

        public override void InitializeObjects()
        {
            base.InitializeObjects();

            InitializeFunctionalStatusList();
        }

        /// <summary>
        /// The summary is shown without testing for blank text, unlike the save-and-check callback,
        /// which skips a blank summary.
        /// </summary>
        protected override async void BeginEditOnSetEntityViewModel()
        {
            // Call this first so that the constructor initialization on WPF threads has time to finish
            base.BeginEditOnSetEntityViewModel();
            
            // Clearing before the await removes stale messages while the connection check is still
            // running.
            InfoBar.ClearInfoBar();
            await EntityViewModel.CheckConnection();
            InfoBar.SetWarning(EntityViewModel.SynchronizationSummary);
        }

        protected override bool OnSaveCommandCanExecute()
        {
            // Example: if the base allows saving but a synchronization has returned false, this
            // yields false and plain save is blocked.
            return base.OnSaveCommandCanExecute() && !communicationFailed;
        }

        private void SaveAndCheckConnectionExecute()
        {
            // GridNeedsRefresh is set once SaveEntity returns, independent of the exception the
            // callback later receives.
            SaveEntity(OnSaveAndCheckConnectionCallback);
            EntityViewModel.GridNeedsRefresh = true;
        }

        private void SaveAndSynchronizeExecute()
        {
            SaveEntity(OnEndSaveAndSynchronizeCallback);
            EntityViewModel.GridNeedsRefresh = true;
        }

        private async void OnEndSaveAndSynchronizeCallback(System.Exception exception)
        {
            if (exception == null)
            {
                // Clear the info bar only after a successful save
                ClearInfoBar();

                if (EntityViewModel.NeedsSynchronization)
                {
                    Logger.Debug("Saving changes on {0} : {1}", typeof(VntDevice), EntityViewModel.Id);
                    // Only an explicit false counts as failure: false shows the warning and keeps
                    // the detail open, while true or null both close it.
                    bool? success = await EntityViewModel.SynchronizeDeviceChanges();

                    if (success.HasValue && success.Value == false)
                    {
                        communicationFailed = true;
                        InfoBar.SetWarning(EntityViewModel.SynchronizationSummary);
                    }
                    else
                    {
                        OnDetailClosing();
                        SendCloseMessageOnSave();
                    }
                }
                else
                {
                    Logger.Debug("No job changes for {0} : {1}", typeof(VntDevice), EntityViewModel.Id);
                    OnDetailClosing();
                    SendCloseMessageOnSave();
                }
            }
            else
            {
                ProcessOnSaveException(exception);
            }
        }

        private async void OnSaveAndCheckConnectionCallback(System.Exception exception)
        {
            if (exception == null)
            {
                // Clear the info bar only after a successful save
                ClearInfoBar();

                // The connection is re-read after the save; a blank summary leaves the
                // just-cleared info bar empty.
                await EntityViewModel.CheckConnection();

                if (!string.IsNullOrWhiteSpace(EntityViewModel.SynchronizationSummary))
                {
                    InfoBar.SetWarning(EntityViewModel.SynchronizationSummary);
                }
            }
            else
            {
                ProcessOnSaveException(exception);
            }
        }

        #endregion
    }
}
