/*
 * View model for an ELM device's detail page that lets a user save the record, send an announce to
 * the device and test whether its IP address answers. A device picked from a discovery message, or
 * one whose record holds both a serial number and a subnet mask, counts as DDCP-discovered. For
 * such a device, saving first pushes the edited IP settings to the hardware and waits for it to
 * report them back, then runs the base save. The isDiscoveredByDdcp flag is shared state: it
 * decides whether saving pushes settings, whether the IP test is enabled and whether
 * CanEditIpDetails is true.
 */
namespace ObroRio.EasyAccess.Presentation.Devices.ViewModels
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Input;

    using ObroRio.DdcpService.Common;
    using ObroRio.EasyAccess.Common.Core.Services;
    using ObroRio.EasyAccess.Common.Localization.Presentation.Devices;
    using ObroRio.EasyAccess.Common.Services;
    using ObroRio.EasyAccess.Common.Services.Security;
    using ObroRio.EasyAccess.Communication.ProgrammingDevice.Elm;
    using ObroRio.EasyAccess.Data.Model.Devices;
    using ObroRio.EasyAccess.Presentation.Common.Capabilities;
    using ObroRio.EasyAccess.Presentation.Common.Commands;
    using ObroRio.EasyAccess.Presentation.Common.ViewModels;
    using ObroRio.EasyAccess.Presentation.Devices.Helpers;

    using Utility.Logging;

    /// <summary>ViewModel for the detail page of an elm.</summary>
    public class ElmDetailViewModel : DetailViewModel<ElmDeviceViewModel, ElmDevice>, IRefreshableGrid
    {
        /// <summary>
        /// Does the discovery searches, opens direct connections and sends DDCP configuration and
        /// announce requests.
        /// </summary>
        private readonly IElmDeviceManager elmDeviceManager;

        private readonly IEntryPointsManager entryPointsManager;

        private readonly ICurrentUserManager userManager;

        /// <summary>
        /// Kept as the concrete command type so the CanAnnounce setter can call
        /// RaiseCanExecuteChanged on it.
        /// </summary>
        private readonly SafeRelayCommand announceCommand;

        /// <summary>
        /// Set by RefreshAsync and HandleDiscoveredElm; when true, UpdateAndSave pushes settings to
        /// the device and TestIpAddressCommand is disabled.
        /// </summary>
        private bool isDiscoveredByDdcp;

        private bool isIpAddressOk;

        /// <summary>
        /// Starts true and is cleared only during the 3-second pause after an announce that ended
        /// without an infobar error.
        /// </summary>
        private bool canAnnounce = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="ElmDetailViewModel" /> class.
        /// </summary>
        /// <param name="elmDeviceManager">Device communication service for discovery and connection</param>
        /// <param name="entryPointsManager">Used to search for EntryPoints</param>
        /// <param name="userManager">Check user rights</param>
        /// <param name="logger">for logging purpose</param>
        /// <param name="infobarService">For Infobar display</param>
        /// <param name="uiServices">Messageboxes</param>
        public ElmDetailViewModel(
            IElmDeviceManager elmDeviceManager,
            IEntryPointsManager entryPointsManager,
            ICurrentUserManager userManager,
            ILogger logger,
            IInfoBarService infobarService,
            IUiServicesFacade uiServices)
            : base(logger, infobarService, uiServices)
        {
            this.elmDeviceManager = elmDeviceManager;
            this.entryPointsManager = entryPointsManager;
            this.userManager = userManager;

            // Registered here and unregistered in Cleanup, so discovery selections stop reaching
            // this instance once it is cleaned up.
            this.MessengerInstance.Register<DiscoveredElmSelectedMessage>(this, this.HandleDiscoveredElm);

            // UpdateAndSave can run exactly when the base SaveCommand can.
            this.UpdateAndSaveCommand = new SafeRelayCommand(this.UpdateAndSave, () => this.SaveCommand.CanExecute(null));
            this.announceCommand = new SafeRelayCommand(this.Announce, () => this.CanAnnounce);
            // Testing needs edit rights, a static address (DHCP off) and a device that is not
            // DDCP-discovered.
            this.TestIpAddressCommand = new SafeRelayCommand(this.TestIpAddress, () => this.IsEditEnabled && !this.EntityViewModel.DhcpEnabled && !this.isDiscoveredByDdcp);

            // Rights are read once when the object is built, so later changes to the user's rights
            // are not picked up.
            this.IsEditEnabled = this.userManager.CanExecute(16007);
        }

        public bool IsEditEnabled { get; private set; }

        public ICommand UpdateAndSaveCommand { get; }

        public ICommand AnnounceCommand => this.announceCommand;

        public ICommand TestIpAddressCommand { get; }

        public bool IsIpAddressOk
        {
            get => this.isIpAddressOk;

            private set => this.Set(nameof(this.IsIpAddressOk), ref this.isIpAddressOk, value);
        }

        public bool CanEditIpDetails => this.IsEditEnabled && this.isDiscoveredByDdcp;

        private bool CanAnnounce
        {
            get => this.canAnnounce;
            set
            {
                // Returning early when the value is unchanged avoids raising a needless
                // CanExecuteChanged.
                if (this.canAnnounce == value)
                {
                    return;
                }

                this.canAnnounce = value;
                this.announceCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Runs synchronously: it reloads the hierarchy tree, then sets the discovered flag only
        /// when both subnet mask and serial number are non-empty, e.g. a serial with an empty mask
        /// gives false.
        /// </summary>
        public void RefreshAsync(int? idToFocus = null)
        {
            this.EntityViewModel.SetAvailableHierarchyTree(this.entryPointsManager.GetHierarchyTreeForCurrentLockingPlan());
            this.isDiscoveredByDdcp = !string.IsNullOrEmpty(this.EntityViewModel.SubnetMask) && !string.IsNullOrEmpty(this.EntityViewModel.SerialNumber);
        }

        public override void Cleanup()
        {
            base.Cleanup();
            this.MessengerInstance.Unregister<DiscoveredElmSelectedMessage>(this);
        }

        /// <summary>
        /// DHCP on both sides counts as equal whatever the addresses; static on both sides needs
        /// the address, mask and gateway strings to match; any DHCP mismatch gives false.
        /// </summary>
        private static bool AreIpSettingsEqual(GetInformationResponse device, SetConfigurationRequest request)
        {
            return (device.DhcpEnabled && request.DhcpEnabled) ||
                   (!device.DhcpEnabled && !request.DhcpEnabled && device.IpAddress == request.IpAddress && device.NetworkMask == request.NetworkMask && device.Gateway == request.Gateway);
        }

        private void HandleDiscoveredElm(DiscoveredElmSelectedMessage message)
        {
            // A null selection leaves the record untouched.
            if (message.SelectedDevice == null)
            {
                return;
            }

            this.EntityViewModel.SerialNumber = message.SelectedDevice.SerialNumber;
            this.EntityViewModel.SoftwareVersion = message.SelectedDevice.SoftwareVersion;
            this.EntityViewModel.DhcpEnabled = message.SelectedDevice.DhcpEnabled;
            this.EntityViewModel.Ip = message.SelectedDevice.IpAddress;
            this.EntityViewModel.SubnetMask = message.SelectedDevice.NetworkMask;
            this.EntityViewModel.DefaultGateway = message.SelectedDevice.Gateway;
            // The flag and the command are not bound directly, so the change notification and
            // CanExecuteChanged are raised by hand.
            this.isDiscoveredByDdcp = true;
            this.RaisePropertyChanged(nameof(this.CanEditIpDetails));
            ((SafeRelayCommand)this.TestIpAddressCommand).RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Any exception that escapes the save is caught and logged by the outer catch.
        /// </summary>
        private async void UpdateAndSave()
        {
            try
            {
                if (this.isDiscoveredByDdcp)
                {
                    // IsBusy is cleared in the finally block, even when the user cancels after a
                    // failure.
                    this.EntityViewModel.IsBusy = true;
                    try
                    {
                        var device = await this.UpdateDdcpInformationAsync();
                        // With DHCP the device picks its own addresses, so its reported values are
                        // copied back before saving.
                        if (device.DhcpEnabled)
                        {
                            this.EntityViewModel.Ip = device.IpAddress;
                            this.EntityViewModel.SubnetMask = device.NetworkMask;
                            this.EntityViewModel.DefaultGateway = device.Gateway;
                        }
                    }
                    catch (Exception e)
                    {
                        this.Logger.Warn(e, "Couldn't update DDCP information");

                        // Answering Yes saves the record anyway despite the failed device update;
                        // any other answer returns without saving.
                        if (this.UiServices.MessageBoxService.ShowMessage(DevicesStrings.ElmDdcpUpdateErrorMessage, DevicesStrings.ElmDdcpUpdateErrorCaption, MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                        {
                            return;
                        }
                    }
                    finally
                    {
                        this.EntityViewModel.IsBusy = false;
                    }
                }

                this.SaveCommand.Execute(null);
            }
            catch (Exception e)
            {
                this.Logger.Warn(e, "Couldn't save entity");
            }
        }

        private async Task<GetInformationResponse> UpdateDdcpInformationAsync()
        {
            GetInformationResponse device = null;
            // Up to three searches of 2 seconds each stop as soon as the serial number is found.
            for (var i = 0; i < 3 && device == null; ++i)
            {
                var devices = await this.elmDeviceManager.SearchElmsAsync(TimeSpan.FromSeconds(2));
                device = devices.FirstOrDefault(d => d.SerialNumber == this.EntityViewModel.SerialNumber);
            }

            if (device == null)
            {
                // Caught in UpdateAndSave, which logs it and asks the user whether to save anyway.
                throw new ArgumentException("Couldn't find ELM with serial number " + this.EntityViewModel.SerialNumber);
            }

            // With DHCP only the flag is sent; otherwise each address is parsed and reformatted so
            // the string comparison in AreIpSettingsEqual is made on parsed addresses. A malformed
            // address throws and the save is handled as failed. An empty mask or gateway leaves
            // that field unset.
            var request = new SetConfigurationRequest { DhcpEnabled = this.EntityViewModel.DhcpEnabled };
            if (!request.DhcpEnabled)
            {
                request.IpAddress = IPAddress.Parse(this.EntityViewModel.Ip).ToString();
                if (!string.IsNullOrWhiteSpace(this.EntityViewModel.SubnetMask))
                {
                    request.NetworkMask = IPAddress.Parse(this.EntityViewModel.SubnetMask).ToString();
                }

                if (!string.IsNullOrWhiteSpace(this.EntityViewModel.DefaultGateway))
                {
                    request.Gateway = IPAddress.Parse(this.EntityViewModel.DefaultGateway).ToString();
                }
            }

            // If the device already has the requested settings, nothing is sent.
            if (AreIpSettingsEqual(device, request))
            {
                return device;
            }

            // The device's settings are changed first, then the loop below polls until it reports
            // the change.
            this.elmDeviceManager.SendSetConfiguration(device.Address, request);

            // Ten searches of 2 seconds give the 20 seconds named in the timeout message. A
            // matching device must also answer a status command over a new connection; a
            // connection failure is logged and the loop goes on.
            for (var i = 0; i < 10; ++i)
            {
                var devices = await this.elmDeviceManager.SearchElmsAsync(TimeSpan.FromSeconds(2));
                device = devices.FirstOrDefault(d => d.SerialNumber == this.EntityViewModel.SerialNumber);
                if (device != null && AreIpSettingsEqual(device, request))
                {
                    try
                    {
                        using (var connection = await this.elmDeviceManager.CreateConnectionAsync(IPAddress.Parse(device.IpAddress)))
                        {
                            await connection.SendStatusCommandAsync();
                        }

                        return device;
                    }
                    catch (Exception ex)
                    {
                        this.Logger.Debug(ex, "Coudln't connect to ELM yet, trying again");
                    }
                }
            }

            throw new TimeoutException("Didn't receive updated DDCP configuration within 20 seconds");
        }

        /// <summary>
        /// errorMessage follows the stage reached, so a bad address and a failed connection give
        /// different infobar errors. After any failure of the direct route, one discovery search
        /// for the serial number is made, and the announce is sent to the found device's address.
        /// </summary>
        private async void Announce()
        {
            this.InfoBar.ClearInfoBar();
            this.EntityViewModel.IsBusy = true;
            var errorMessage = DevicesStrings.ElmTestIpErrorAddress;
            try
            {
                var endpoint = IPAddress.Parse(this.EntityViewModel.Ip);
                errorMessage = DevicesStrings.ElmTestIpErrorConnect;
                using (var connection = await this.elmDeviceManager.CreateConnectionAsync(endpoint))
                {
                    await connection.SendAnnounceAsync();
                }
            }
            catch (Exception ex)
            {
                this.Logger.Warn(ex, "Couldn't send announce by SEAMS");
                try
                {
                    var device = (await this.elmDeviceManager.SearchElmsAsync(TimeSpan.FromSeconds(2)))
                        .FirstOrDefault(r => r.SerialNumber == this.EntityViewModel.SerialNumber);
                    var ipAddress = device?.Address;
                    if (ipAddress != null)
                    {
                        this.elmDeviceManager.SendAnnounce(ipAddress);
                    }
                    else
                    {
                        // No device with this serial number was found, so the error for the stage
                        // that failed is shown.
                        this.InfoBar.SetError(errorMessage);
                    }
                }
                catch (Exception)
                {
                    this.Logger.Warn(ex, "Couldn't send announce by DDCP");
                    this.InfoBar.SetError(errorMessage);
                }
            }

            this.EntityViewModel.IsBusy = false;

            // After an error no pause is applied; otherwise the announce command stays disabled
            // for 3 seconds.
            if (this.InfoBar.IsInfoBarIndicatingError)
            {
                return;
            }

            this.CanAnnounce = false;
            await Task.Delay(TimeSpan.FromSeconds(3));
            this.CanAnnounce = true;
        }

        /// <summary>
        /// Like Announce, errorMessage tracks how far the check got. IsIpAddressOk is reset first
        /// and becomes true only when every status check passes.
        /// </summary>
        private async void TestIpAddress()
        {
            this.InfoBar.ClearInfoBar();
            this.EntityViewModel.IsBusy = true;
            this.IsIpAddressOk = false;
            var errorMessage = DevicesStrings.ElmTestIpErrorAddress;
            try
            {
                var endpoint = IPAddress.Parse(this.EntityViewModel.Ip);

                errorMessage = DevicesStrings.ElmTestIpErrorConnect;
                using (var connection = await this.elmDeviceManager.CreateConnectionAsync(endpoint))
                {
                    var status = await connection.SendStatusCommandAsync();
                    // The first status request is sent without a company code; if the device
                    // rejects that with this status, it is retried once with the current user's
                    // locking plan company code.
                    if (status.StatusCode == GalleTec.Protocols.Seams.Core.Data.StatusCode.InvalidLockingPlanCompany)
                    {
                        status = await connection.SendStatusCommandAsync(this.userManager.GetCurrentLockingPlanCompanyCode());
                    }

                    if (status.StatusCode == GalleTec.Protocols.Seams.Core.Data.StatusCode.InvalidLockingPlanCompany)
                    {
                        errorMessage = DevicesStrings.ElmTestIpErrorFacility;
                        throw new ArgumentException("Wrong facility code");
                    }

                    // Any status other than zero counts as failure and is shown with its code.
                    if (status.StatusCode != 0)
                    {
                        errorMessage = string.Format(DevicesStrings.ElmTestIpErrorStatusFormat, status.StatusCode);
                        throw new IOException("Got negative status code " + status.StatusCode);
                    }
                }

                this.IsIpAddressOk = true;
            }
            catch (Exception ex)
            {
                this.Logger.Warn(ex, "Couldn't check connection");
                this.InfoBar.SetError(errorMessage);
            }

            // Reached on success and failure alike, because every exception is caught above.
            this.EntityViewModel.IsBusy = false;
        }
    }
}
