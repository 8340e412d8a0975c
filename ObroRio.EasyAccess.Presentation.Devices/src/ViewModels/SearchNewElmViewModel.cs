/*
 * Runs a dialog that searches for ELM devices and lets the user pick a new one or choose manual
 * entry. StartSearch lists only found devices whose serial number is not already stored.
 * IsAddManually and SelectedDevice together decide IsNextEnabled and whether Announce can run.
 * NavigateNext closes this dialog, opens the "ElmDetail" dialog and, outside manual mode, sends
 * the picked device in a message.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

using ObroRio.DdcpService.Common;
using ObroRio.EasyAccess.Common.Localization.Presentation.Devices;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.Elm;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using ObroRio.EasyAccess.Presentation.Devices.Helpers;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Devices.ViewModels
{
    public class SearchNewElmViewModel : ViewModelBase, IInfoBarProvider
    {
        #region Private fields

        private readonly IElmManager elmManager;
        private readonly IElmDeviceManager elmDeviceManager;
        private readonly ILogger logger;
        private bool isAddManually;
        private GetInformationResponse selectedDevice;

        #endregion Private fields

        #region Constructors + Init

        public SearchNewElmViewModel(
            IElmManager elmManager,
            IElmDeviceManager elmDeviceManager,

            IInfoBarService infoBarService,
            ILogger logger)
        {
            this.elmManager = elmManager;
            this.elmDeviceManager = elmDeviceManager;
            this.logger = logger;

            InfoBar = infoBarService;

            DetectedDevices = new ObservableCollection<GetInformationResponse>();
            NextCommand = new SafeRelayCommand(NavigateNext, this.logger);
            CancelCommand = new SafeRelayCommand(CancelDialog, this.logger);
            // Announce is available only for a selected detected device and not in manual mode.
            AnnounceCommand = new SafeRelayCommand(Announce, () => SelectedDevice != null && !IsAddManually);
        }

        #endregion Constructors + Init

        #region Commands

        public ICommand CancelCommand { get; }

        public ICommand NextCommand { get; }

        public ICommand AnnounceCommand { get; }

        #endregion Commands

        #region Public Properties

        /// <summary>
        /// A computed property, so the two setters below raise its notification themselves.
        /// </summary>
        public bool IsNextEnabled => IsAddManually || SelectedDevice != null;

        public IInfoBarService InfoBar { get; }

        public ObservableCollection<GetInformationResponse> DetectedDevices { get; }

        public bool IsAddManually
        {
            get => isAddManually;

            set
            {
                // IsNextEnabled is raised even when the value is unchanged; SelectedDevice raises
                // it only when Set reports a change.
                Set("IsAddManually", ref isAddManually, value);

                RaisePropertyChanged("IsNextEnabled");
            }
        }

        public GetInformationResponse SelectedDevice
        {
            get => selectedDevice;
            set
            {
                if (Set("SelectedDevice", ref selectedDevice, value))
                    RaisePropertyChanged("IsNextEnabled");
            }
        }

        #endregion Public Properties

        #region Private Methods

        /// <summary>
        /// Because this is async void, callers cannot await it. Errors inside the try are logged as
        /// warnings and shown in the info bar, and IsBusy is reset whatever the outcome.
        /// </summary>
        internal async void StartSearch()
        {
            InfoBar.ClearInfoBar();
            IsBusy = true;
            // Results of any earlier search are removed before searching again.
            DetectedDevices.Clear();

            try
            {
                // Serial numbers already stored are used to hide known devices. For example, if
                // stored {A, B} and found {B, C}, only C is listed.
                var existingSerialNumbers =
                    elmManager
                        .GetAllElms()
                        .Select(e => e.SerialNumber)
                        .ToList();

                var elms = await elmDeviceManager
                    .SearchElmsAsync(TimeSpan.FromSeconds(2));

                foreach (var elm in elms.Where(e => !existingSerialNumbers.Contains(e.SerialNumber)))
                {
                    DetectedDevices.Add(elm);
                }
            }
            catch (Exception e)
            {
                logger.Warn(e, "Couldn't search for ELMs using DDCP");
                InfoBar.SetError(DevicesStrings.ElmDetectionError);
            }
            finally
            {
                IsBusy = false;
            }
        }

        private void Announce()
        {
            if (SelectedDevice == null)
            {
                return;
            }

            // The announce is sent to the address reported for the selected device.
            elmDeviceManager.SendAnnounce(SelectedDevice.Address);
        }

        private void NavigateNext()
        {
            // The selected device is sent only after the detail dialog has been requested.
            MessengerInstance.Send(new ModalDialogClosedMessage());
            MessengerInstance.Send(new OpenModalDialogMessage<ElmDeviceViewModel>("ElmDetail"));
            // In manual mode any selection is ignored, so no device message is sent.
            var selectedDevice = IsAddManually ? null : SelectedDevice;
            if (selectedDevice != null)
            {
                MessengerInstance.Send(new DiscoveredElmSelectedMessage(selectedDevice));
            }
        }

        private void CancelDialog()
        {
            // Cancelling sends a null payload in the closed message.
            MessengerInstance.Send(new ModalDialogClosedMessage<SearchNewElmViewModel>(null));
        }

        #endregion Private Methods
    }
}
