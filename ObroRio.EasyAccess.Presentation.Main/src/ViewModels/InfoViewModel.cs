/*
 * Drives the license page: it shows the license the current user manager reports, lists every
 * license the licensing manager returns, and activates or deactivates licenses through the
 * licensing manager. A successful activation or local deactivation reloads the user manager's
 * license and the list, sends messenger notices so other view models refresh, and raises change
 * notifications for each license-derived property. A rejected key increments trialTimes and blocks
 * activation for ten seconds per failure, counted down by a one-second DispatcherTimer that
 * Cleanup stops. Rights for activation and for both kinds of deactivation are checked by action id
 * through the current user manager.
 */
using System;
using System.Collections.ObjectModel;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Licensing;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Common.Services.Settings;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using Utility.Logging;
using Localization = ObroRio.EasyAccess.Common.Localization;

namespace ObroRio.EasyAccess.Presentation.Main.ViewModels
{
    public sealed class InfoViewModel : ContactInfoViewModelBase
    {
        /// <summary>
        /// Lockout length per failed attempt; the wait after a failure is this value times the
        /// running count of failures.
        /// </summary>
        private const int BaseTimeOutInSeconds = 10;
        /// <summary>
        /// Reminder interval written into the backup notification settings after each successful
        /// activation.
        /// </summary>
        private const int DefaultBackupDays = 7;
        /// <summary>
        /// Action ids passed to currentUserManager.CanExecute: activation, deactivating the license
        /// whose client id matches this machine's, and deactivating any other client's license.
        /// </summary>
        private const int ActivateLicenseActionId = 10001;
        private const int DeactivateLocalCurrentLicenseActionId = 10002;
        private const int DeactivateAnotherLicenseActionId = 10003;

        private readonly IUiServicesFacade uiServices;
        private readonly ILicensingManager licensingManager;
        private readonly IClientIdStore clientIdStore;
        private readonly ICurrentUserManager currentUserManager;
        private readonly IBackupNotificationManager backupNotificationManager;
        private readonly string applicationVersion;

        /// <summary>
        /// False only during the lockout after a rejected key; set back to true when the countdown
        /// reaches zero.
        /// </summary>
        private bool isActivationEnabled = true;
        /// <summary>
        /// Snapshot of the user manager's CurrentLicense; every license property below reads from
        /// it and yields null or false while it is null.
        /// </summary>
        private ILicenseInfo currentActivatedLicenseInfo;
        private LicenseViewModel selectedLicense;
        private string currentLicenseKey;
        private bool isActivationAttempted;
        private bool isDeactivationSuccessful;
        private string validationMessage;
        private string managingDeactivationResultMessage;
        /// <summary>
        /// Number of rejected activation attempts since the last success; it scales the lockout
        /// length.
        /// </summary>
        private int trialTimes;
        private int remainingTimeInSeconds;
        /// <summary>
        /// Created on the first rejected attempt and reused afterwards, so the tick handler is
        /// attached only once.
        /// </summary>
        private DispatcherTimer timer;
        private SafeRelayCommand activateLicenseKeyCommand;
        private SafeRelayCommand deactivateSelectedLicenseCommand;
        private SafeRelayCommand openLicenseAgreementCommand;
        private SafeRelayCommand openSeaLicenseLinkCommand;

        /// <summary>
        /// Cleared and refilled in place by LoadManagedLicenses rather than replaced, so a binding
        /// to this instance sees each reload.
        /// </summary>
        public ObservableCollection<LicenseViewModel> Licenses { get; } = new ObservableCollection<LicenseViewModel>();

        /// <summary>
        /// Throws for a null uiServices, logger, licensingManager or currentUserManager; the other
        /// two dependencies are stored as given. The fields must be assigned before
        /// UpdateActivatedLicenseInfo and LoadManagedLicenses run, since those read
        /// currentUserManager and licensingManager.
        /// </summary>
        public InfoViewModel(IUiServicesFacade uiServices, ILogger logger, ILicensingManager licensingManager, IClientIdStore clientIdStore,
            ICurrentUserManager currentUserManager, IBackupNotificationManager backupNotificationManager)
            : base(logger)
        {
            if (uiServices == null)
            {
                throw new ArgumentNullException("uiServices");
            }

            if (logger == null)
            {
                throw new ArgumentNullException("logger");
            }

            if (licensingManager == null)
            {
                throw new ArgumentNullException("licensingManager");
            }
            
            if (currentUserManager == null)
            {
                throw new ArgumentNullException("currentUserManager");
            }

            this.uiServices = uiServices;
            this.licensingManager = licensingManager;
            this.clientIdStore = clientIdStore;
            this.currentUserManager = currentUserManager;
            this.backupNotificationManager = backupNotificationManager;

            UpdateActivatedLicenseInfo();
            LoadManagedLicenses();
            applicationVersion = SeaSystemInfo.GetApplicationVersion();
        }

        public string CurrentLicenseKey
        {
            get
            {
                return currentLicenseKey;
            }

            set
            {
                if (currentLicenseKey != value)
                {
                    currentLicenseKey = value;
                    RaisePropertyChanged(() => CurrentLicenseKey);
                    // IsActivationEnabled depends on the key being non-empty, so it is re-raised
                    // with every key change.
                    RaisePropertyChanged(() => IsActivationEnabled);
                }
            }
        }

        public LicenseViewModel SelectedLicense
        {
            get
            {
                return selectedLicense;
            }

            set
            {
                // Compared by reference, so a different LicenseViewModel instance for the same
                // license still counts as a change.
                if (!ReferenceEquals(selectedLicense, value))
                {
                    selectedLicense = value;
                    RaisePropertyChanged(() => SelectedLicense);
                }
            }
        }

        public string LicenseNumber
        {
            get
            {
                // Formatted with the invariant culture so the text does not vary with the user's
                // locale; null when no license is active.
                return currentActivatedLicenseInfo?.LicenseNumber.ToString(CultureInfo.InvariantCulture);
            }
        }
        
        public string LicenseType
        {
            get
            {
                if (currentActivatedLicenseInfo != null)
                {
                    return currentActivatedLicenseInfo.IsMultiUser
                        ? Localization.Presentation.MainWindow.Backstage.BackstageStrings.MultiUser
                        : Localization.Presentation.MainWindow.Backstage.BackstageStrings.SingleUser;
                }

                return null;
            }
        }
        
        public string Version
        {
            get
            {
                // Built from the version read in the constructor; it does not change with the
                // license.
                return $"GarveDex Access Software Version {applicationVersion}";
            }
        }

        public string MasterCode
        {
            get
            {
                return currentActivatedLicenseInfo?.MasterCode;
            }
        }

        public string Licensee
        {
            get
            {
                return currentActivatedLicenseInfo?.Licensee;
            }
        }

        /// <summary>
        /// The flag properties fall back to false when no license is active, so bound controls show
        /// the unlicensed state.
        /// </summary>
        public bool IsMultiUser
        {
            get
            {
                return currentActivatedLicenseInfo?.IsMultiUser ?? false;
            }
        }

        public bool IsDemo
        {
            get
            {
                return currentActivatedLicenseInfo?.IsDemo ?? false;
            }
        }

        public bool IsBasic
        {
            get
            {
                return currentActivatedLicenseInfo?.IsBasic ?? false;
            }
        }

        public bool IsPro
        {
            get
            {
                return currentActivatedLicenseInfo?.IsPro ?? false;
            }
        }

        public bool IsMechanics
        {
            get
            {
                return currentActivatedLicenseInfo?.IsMechanics ?? false;
            }
        }

        public bool IsVisualization
        {
            get
            {
                return currentActivatedLicenseInfo?.IsVisualization ?? false;
            }
        }
        
        public bool IsOnline
        {
            get
            {
                return currentActivatedLicenseInfo?.IsOnline ?? false;
            }
        }

        public bool IsDeactivationSuccessful
        {
            get
            {
                return isDeactivationSuccessful;
            }

            set
            {
                if (isDeactivationSuccessful != value)
                {
                    isDeactivationSuccessful = value;
                    RaisePropertyChanged(() => IsDeactivationSuccessful);
                }
            }
        }

        public bool IsActivationAttempted
        {
            get
            {
                return isActivationAttempted;
            }

            private set
            {
                if (isActivationAttempted != value)
                {
                    isActivationAttempted = value;
                    RaisePropertyChanged(() => IsActivationAttempted);
                }
            }
        }

        public string ValidationMessage
        {
            get
            {
                return validationMessage;
            }

            set
            {
                // Null or empty assignments are ignored and the previous message stays, so the
                // message cannot be cleared through this setter.
                if (validationMessage != value && !string.IsNullOrEmpty(value))
                {
                    validationMessage = value;
                    RaisePropertyChanged(() => ValidationMessage);
                }
            }
        }

        public string ManagingDeactivationResultMessage
        {
            get
            {
                return managingDeactivationResultMessage;
            }

            set
            {
                if (managingDeactivationResultMessage != value)
                {
                    managingDeactivationResultMessage = value;
                    RaisePropertyChanged(() => ManagingDeactivationResultMessage);
                }
            }
        }

        /// <summary>
        /// Seconds left in the current lockout, set when a key is rejected and decreased by one on
        /// each timer tick.
        /// </summary>
        public int RemainingTimeInSeconds
        {
            get
            {
                return remainingTimeInSeconds;
            }
        }

        public bool IsActivationEnabled
        {
            get
            {
                // True only when no lockout is running, a key has been entered and the user has
                // the activation right; an empty key, for example, disables activation regardless
                // of rights.
                return isActivationEnabled && !string.IsNullOrEmpty(CurrentLicenseKey) && currentUserManager.CanExecute(ActivateLicenseActionId);
            }
        }

        public ICommand ActivateLicenseKeyCommand
        {
            get
            {
                // Created on first access and cached; the action always starts a plain activation,
                // and overriding is reached only through the confirmation dialog.
                return activateLicenseKeyCommand ??
                       (activateLicenseKeyCommand = new SafeRelayCommand(() => ActivateLicenseKey(false), Logger));
            }
        }

        public ICommand DeactivateSelectedLicenseCommand
        {
            get
            {
                // Unlike the other commands, built with CanDeactivateSelectedLicense as its second
                // argument rather than the logger.
                return deactivateSelectedLicenseCommand ??
                       (deactivateSelectedLicenseCommand =
                           new SafeRelayCommand(DeactivateSelectedLicense, CanDeactivateSelectedLicense));
            }
        }

        public ICommand OpenLicenseAgreementCommand
        {
            get
            {
                return openLicenseAgreementCommand
                    ?? (openLicenseAgreementCommand = new SafeRelayCommand(OpenLicenseAgreement, Logger));
            }
        }

        public ICommand OpenSeaLicenseLinkCommand
        {
            get
            {
                return openSeaLicenseLinkCommand ??
                       (openSeaLicenseLinkCommand = new SafeRelayCommand(OpenSeaLicenseLink, Logger));
            }
        }

        /// <summary>
        /// Same permission check as IsActivationEnabled, without the key and lockout conditions.
        /// </summary>
        public bool HasRightToActivate => currentUserManager.CanExecute(ActivateLicenseActionId);
        
        /// <summary>
        /// Asks the user manager to reload its license data and rebuilds the Licenses list; it does
        /// not refresh currentActivatedLicenseInfo, which callers update separately.
        /// </summary>
        public void ReloadLicense()
        {
            currentUserManager.ReloadLicenseInfo();
            LoadManagedLicenses();
        }

        public override void Cleanup()
        {
            // Stops a countdown that may still be running, so ticks do not keep changing state
            // after cleanup.
            timer?.Stop();
            base.Cleanup();
        }

        private void UpdateActivatedLicenseInfo()
        {
            currentActivatedLicenseInfo = currentUserManager.CurrentLicense;
            // Clears the entered key, which also re-raises IsActivationEnabled and so disables
            // activation until a new key is typed.
            CurrentLicenseKey = null;
        }

        private void LoadManagedLicenses()
        {
            // Cleared first so repeated calls replace the list instead of appending duplicates.
            Licenses.Clear();
            // Each license is wrapped in a new LicenseViewModel, so earlier instances, including a
            // selected one, are no longer in the list after a reload.
            var licensesToAdd = licensingManager.GetAllLicenses().Select(lic => new LicenseViewModel(lic));
            foreach (var license in licensesToAdd)
            {
                Licenses.Add(license);
            }
        }

        /// <summary>
        /// overrideLicense is false for the user's own click and true only on the retry after the
        /// user agrees to overwrite a license already in use. Results not named in the switch
        /// change nothing beyond IsActivationAttempted.
        /// </summary>
        private void ActivateLicenseKey(bool overrideLicense)
        {
            var activationResult = licensingManager.ActivateLicense(CurrentLicenseKey, overrideLicense);
            // Set before the result is handled, so the page knows an attempt took place whatever
            // the outcome.
            IsActivationAttempted = true;

            switch (activationResult)
            {
                case ActivationResult.Success:
                    // Reload must come first so UpdateActivatedLicenseInfo reads the user
                    // manager's refreshed CurrentLicense rather than the old one.
                    ReloadLicense();
                    UpdateActivatedLicenseInfo();
                    ValidationMessage = Localization.Presentation.MainWindow.Backstage.BackstageStrings.LicenseActivationSuccessful;
                    // A success resets the failure count, so the next rejected key locks for ten
                    // seconds again.
                    trialTimes = 0;
                    LoadManagedLicenses();

                    // Each successful activation overwrites the stored backup reminder interval
                    // with seven days.
                    SetDefaultBackupTime();
                    // Broadcasts so other view models refresh logs, locking plan options, license
                    // registration, wizard availability and media print availability.
                    MessengerInstance.Send(new RefreshLogsMessage());
                    MessengerInstance.Send(new RefreshLockingPlanOptionsMessage());
                    MessengerInstance.Send(new RegisterLicenseMessage());
                    MessengerInstance.Send(new WizardAvailabilityChangedMessage());
                    MessengerInstance.Send(new MediaPrintLockingPlanCanExecuteMessage(true));
                    // Raised last, after currentActivatedLicenseInfo has been replaced, so
                    // bindings read the new license.
                    RefreshLicenseControls();
                    break;

                case ActivationResult.AlreadyInUse:
                    // Retries with overriding only if the user confirms; answering No leaves the
                    // current license as it was.
                    AskPermissionToOverwriteLicense();
                    break;

                case ActivationResult.LicenseNotFound:
                case ActivationResult.LicenseExpired:
                case ActivationResult.CorruptedLicenceKey:
                case ActivationResult.InvalidLicenceKey:
                    ValidationMessage = Localization.Presentation.MainWindow.Backstage.BackstageStrings.LicenseActivationFailed;
                    // Each rejected key grows the lockout: the first failure locks for 10 seconds,
                    // the second for 20, the third for 30.
                    trialTimes++;
                    DeactivateActivationInLimitedTime();
                    break;
            }

        }

        private void RefreshLicenseControls()
        {
            // The license getters are computed, so each needs an explicit notification after the
            // underlying license changes.
            RaisePropertyChanged(() => LicenseNumber);
            RaisePropertyChanged(() => LicenseType);
            RaisePropertyChanged(() => Version);
            RaisePropertyChanged(() => MasterCode);
            RaisePropertyChanged(() => Licensee);
            RaisePropertyChanged(() => IsMultiUser);
            RaisePropertyChanged(() => IsDemo);
            RaisePropertyChanged(() => IsBasic);
            RaisePropertyChanged(() => IsPro);
            RaisePropertyChanged(() => IsMechanics);
            RaisePropertyChanged(() => IsVisualization);
            RaisePropertyChanged(() => IsOnline);
            
            RaisePropertyChanged(() => CurrentLicenseKey);
        }

        private void AskPermissionToOverwriteLicense()
        {
            var dialogResult = uiServices.MessageBoxService.ShowMessage(
                Localization.Presentation.MainWindow.Backstage.BackstageStrings.OverwriteLicenseConfirmationMessage,
                Localization.Presentation.MainWindow.Backstage.BackstageStrings.OverwriteLicenseConfirmationTitle, MessageBoxButton.YesNo);

            if (dialogResult == MessageBoxResult.Yes)
            {
                // Recursive call with overrideLicense true; a second AlreadyInUse result would
                // show the dialog again.
                ActivateLicenseKey(true);
            }
            
        }

        private void SetDefaultBackupTime()
        {
            // Loads the stored settings, changes only the day count and saves them, then tells
            // listeners to refresh the backup reminder.
            var notification = backupNotificationManager.LoadBackupNotification();
            notification.NumberOfDays = DefaultBackupDays;
            backupNotificationManager.SaveBackupNotificationSettings(notification);
            MessengerInstance.Send(new RefreshBackupReminderMessage());
        }
        
        private void DeactivateActivationInLimitedTime()
        {
            // Example: with trialTimes at 2, the lockout is 10 * 2 = 20 seconds.
            remainingTimeInSeconds = BaseTimeOutInSeconds * trialTimes;
            isActivationEnabled = false;
            RaisePropertyChanged(() => IsActivationEnabled);

            // Created once with a one-second interval; a DispatcherTimer raises Tick on the
            // dispatcher of the thread that created it.
            if (timer == null)
            {
                timer = new DispatcherTimer();
                timer.Tick += OnTimerTick;
                timer.Interval = TimeSpan.FromSeconds(1);
            }

            timer.Start();
        }

        private void OnTimerTick(object sender, EventArgs e)
        {
            // Counts down one second per tick; reaching exactly zero ends the lockout, stops the
            // timer and re-enables activation.
            remainingTimeInSeconds--;

            if (remainingTimeInSeconds == 0)
            {
                timer.Stop();
                isActivationEnabled = true;
                RaisePropertyChanged(() => IsActivationEnabled);
            }
        }

        /// <summary>
        /// No selection disables deactivation. The license whose client id equals this machine's id
        /// needs the local-deactivation right; any other client's license needs the right to
        /// deactivate another license and is refused while the active license is a demo.
        /// </summary>
        private bool CanDeactivateSelectedLicense()
        {
            if (selectedLicense == null)
            {
                return false;
            }

            if (selectedLicense.ClientId == clientIdStore.GetClientId())
            {
                return currentUserManager.CanExecute(DeactivateLocalCurrentLicenseActionId);
            }
            return SelectedLicense != null && currentUserManager.CanExecute(DeactivateAnotherLicenseActionId) && !IsDemo;
        }

        /// <summary>
        /// Routes by client id in the same way as CanDeactivateSelectedLicense, so the confirmation
        /// shown matches the right that was checked.
        /// </summary>
        private void DeactivateSelectedLicense()
        {
            if (selectedLicense.ClientId == clientIdStore.GetClientId())
            {
                DeactivateLocalLicense();
            }
            else
            {
                DeactivateManagedLicense();
            }
        }

        private void DeactivateLocalLicense()
        {
            var dialogResult = uiServices.MessageBoxService.ShowMessage(
                Localization.Presentation.MainWindow.Backstage.BackstageStrings.DeactivateLicenseConfirmationMessage,
                Localization.Presentation.MainWindow.Backstage.BackstageStrings.DeactivateLicenseConfirmationTitle, MessageBoxButton.YesNo);
            
            if (dialogResult == MessageBoxResult.Yes)
            {
                // A null client id asks the licensing manager to deactivate this machine's
                // license; results other than the two handled leave everything unchanged and show
                // no message.
                switch (licensingManager.DeactivateLicense(null))
                {
                    case DeactivationResult.Success:
                        // The cached license is cleared before ReloadLicense, so every license
                        // getter reads as absent when RefreshLicenseControls raises them.
                        currentActivatedLicenseInfo = null;
                        CurrentLicenseKey = null;
                        ValidationMessage = Localization.Presentation.MainWindow.Backstage.BackstageStrings.LicenseDeactivationSuccessful;
                        ReloadLicense();

                        MessengerInstance.Send(new RefreshLockingPlanOptionsMessage());
                        // Tells other view models to switch the locking plan to demo and sends
                        // false for media print availability.
                        MessengerInstance.Send(new SwitchLockingPlanToDemoMessage());
                        MessengerInstance.Send(new WizardAvailabilityChangedMessage());
                        MessengerInstance.Send(new MediaPrintLockingPlanCanExecuteMessage(false));
                        RefreshLicenseControls();
                        break;

                    case DeactivationResult.CommunicationError:
                        ValidationMessage = Localization.Presentation.MainWindow.Backstage.BackstageStrings.LicenseDeactivationFailed;
                        break;
                }
            }
        }

        private void DeactivateManagedLicense()
        {
            var dialogResult = uiServices.MessageBoxService.ShowMessage(
                Localization.Presentation.MainWindow.Backstage.BackstageStrings.DeactivateManagedLicenseConfirmationMessage,
                Localization.Presentation.MainWindow.Backstage.BackstageStrings.DeactivateLicenseConfirmationTitle, MessageBoxButton.YesNo);
            
            if (dialogResult == MessageBoxResult.Yes)
            {
                // Another client's license is deactivated by its client id; the result goes to
                // ManagingDeactivationResultMessage rather than ValidationMessage, and the list is
                // reloaded on success and on communication error alike.
                switch (licensingManager.DeactivateLicense(selectedLicense.ClientId))
                {
                    case DeactivationResult.Success:
                        ManagingDeactivationResultMessage = Localization.Presentation.MainWindow.Backstage.BackstageStrings.LicenseDeactivationSuccessful;
                        LoadManagedLicenses();
                        break;

                    case DeactivationResult.CommunicationError:
                        ManagingDeactivationResultMessage = Localization.Presentation.MainWindow.Backstage.BackstageStrings.LicenseDeactivationFailed;
                        LoadManagedLicenses();
                        break;
                }
            }
        }

        private void OpenLicenseAgreement()
        {
            // The agreement's path is the directory of the executing assembly's CodeBase joined
            // with a localized relative file name; a null directory becomes an empty string.
            var licenseAgreementFileLocation = Path.Combine(
                Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase) ?? string.Empty,
                Localization.Presentation.MainWindow.Backstage.BackstageStrings.LicenseAgreementAddress);

            try
            {
                uiServices.ShellFileOpen.SafeOpenFile(licenseAgreementFileLocation);
            }
            catch (Exception exception)
            {
                // Any exception from opening the file is logged with the path and not rethrown.
                Logger.Error(exception, "Opening {0} failed.", licenseAgreementFileLocation);
            }
        }

        private void OpenSeaLicenseLink()
        {
            OpenLink(Localization.Presentation.MainWindow.Backstage.BackstageStrings.SEALicenseLink);
        }
    }
}
