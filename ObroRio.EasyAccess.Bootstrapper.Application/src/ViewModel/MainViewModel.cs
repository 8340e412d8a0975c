/*
 * View model behind the installer window. It drives a small state machine whose value selects the
 * visible panel. The constructor detects the existing SQL Server Express instance, builds the four
 * installation profiles, generates an SQL password and wires commands whose availability follows
 * the state. It also subscribes to engine events, so detection, planning, progress, errors and
 * apply results move the state forward. Installing writes the chosen options and SQL credentials
 * into engine variables and then plans; a successful plan is applied at once, and a negative
 * status ends in the Error state.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using Microsoft.Win32;
using ObroRio.EasyAccess.Bootstrapper.Application.Messaging;
using ObroRio.EasyAccess.Bootstrapper.Localization;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Input;

namespace ObroRio.EasyAccess.Bootstrapper.Application.ViewModel
{
    public class MainViewModel : ViewModelBase
    {
        /// <summary>
        /// The panels of MainView; one is shown at a time.
        /// </summary>
        public enum InstallationState
        {
            Localization,
            InstallationOption,
            InProgress,
            Complete,
            RestartRequired,
            AlreadyInstalled,
            Error,
        }

        private readonly SeaBootstrapper bootstrapper;
        private InstallationState state;
        private InstallationProfile selectedProfile;
        /// <summary>
        /// Set by DetectBegin and read by DetectComplete to decide whether to show the panel for an
        /// existing installation.
        /// </summary>
        private bool installed;
        /// <summary>
        /// Set by CancelCommand and checked on each progress callback. Nothing resets it, so once
        /// set, every later progress report asks for cancellation.
        /// </summary>
        private bool cancelled;
        private int progress;
        private string errorMessage;

        public MainViewModel(SeaBootstrapper bootstrapper)
        {
            this.bootstrapper = bootstrapper;
            var sqlServerVersion = DetectSqlServer();
            Profiles = new[]
            {
                InstallationProfile.GetStandalone(sqlServerVersion),
                InstallationProfile.GetClient(sqlServerVersion),
                InstallationProfile.GetServer(sqlServerVersion),
                InstallationProfile.GetService(sqlServerVersion),
            };
            // Setting through the property also copies the first profile, standalone, into
            // Options.
            SelectedProfile = Profiles[0];
            SqlPassword = new PasswordGenerator().Generate();

            NextCommand = new RelayCommand(() => State = InstallationState.InstallationOption, () => State == InstallationState.Localization);
            BackCommand = new RelayCommand(() => State = InstallationState.Localization, () => State == InstallationState.InstallationOption);
            // Install is allowed only on the options panel, once the program's license is accepted
            // and, if the SQL database part is chosen, the SQL license too.
            InstallCommand = new RelayCommand(Install,
                () => State == InstallationState.InstallationOption && SeaLicenseAccepted && (SqlLicenseAccepted || !Options.SqlDatabase));
            UninstallCommand = new RelayCommand(() => Plan(LaunchAction.Uninstall), () => State == InstallationState.AlreadyInstalled);
            RepairCommand = new RelayCommand(() => Plan(LaunchAction.Repair), () => State == InstallationState.AlreadyInstalled);
            // Cancel only sets the flag; the engine is told at the next progress callback.
            CancelCommand = new RelayCommand(() => cancelled = true, () => State == InstallationState.InProgress);

            // The engine raises these on its own thread; panel changes go through the window's dispatcher.
            bootstrapper.DetectBegin += (s, e) => installed = e.Installed;
            // An installed product switches to the uninstall/repair panel, except during a resumed
            // install, where State is already InProgress.
            bootstrapper.DetectComplete += (s, e) =>
            {
                if (installed && State != InstallationState.InProgress)
                    SetState(InstallationState.AlreadyInstalled);
            };
            // A status of zero or more is applied at once with no parent window handle; a negative
            // status is a failure and shows the error panel.
            bootstrapper.PlanComplete += (s, e) =>
            {
                if (e.Status >= 0)
                    bootstrapper.Engine.Apply(IntPtr.Zero);
                else
                    Fail(e.Status);
            };
            // Setting Result.Cancel on a progress event asks the engine to cancel.
            bootstrapper.Progress += (s, e) =>
            {
                Progress = e.OverallPercentage;
                if (cancelled)
                    e.Result = Result.Cancel;
            };
            // The last engine error text is kept, so Fail shows it instead of the bare status
            // code.
            bootstrapper.Error += (s, e) => ErrorMessage = e.ErrorMessage;
            // On success the panel depends on whether the engine reports that a restart is
            // required.
            bootstrapper.ApplyComplete += (s, e) =>
            {
                if (e.Status < 0)
                    Fail(e.Status);
                else
                    SetState(e.Restart == ApplyRestart.RestartRequired ? InstallationState.RestartRequired : InstallationState.Complete);
            };
        }

        public ICommand NextCommand { get; }
        public ICommand BackCommand { get; }
        public ICommand InstallCommand { get; }
        public ICommand UninstallCommand { get; }
        public ICommand RepairCommand { get; }
        public ICommand CancelCommand { get; }

        public InstallationState State
        {
            get => state;
            set
            {
                state = value;
                // Every panel's visibility and the close button follow the state.
                RaisePropertyChanged(string.Empty);
                // The CanExecute predicates of the commands depend on State, so WPF is asked to
                // query them again.
                CommandManager.InvalidateRequerySuggested();
            }
        }

        public bool IsLocalization => State == InstallationState.Localization;
        public bool IsInstallationOption => State == InstallationState.InstallationOption;
        public bool IsInProgress => State == InstallationState.InProgress;
        public bool IsComplete => State == InstallationState.Complete;
        public bool IsRestartRequired => State == InstallationState.RestartRequired;
        public bool IsAlreadyInstalled => State == InstallationState.AlreadyInstalled;
        public bool IsError => State == InstallationState.Error;
        public bool CanClose => State != InstallationState.InProgress;

        /// <summary>
        /// English comes first and is the default while UIString.Culture is null.
        /// </summary>
        public IList<CultureInfo> Languages { get; } = new[] { "en", "fr", "de" }.Select(CultureInfo.GetCultureInfo).ToList();

        /// <summary>
        /// Choosing another language rebuilds the window, which reads its texts anew.
        /// </summary>
        public CultureInfo SelectedLanguage
        {
            get => UIString.Culture ?? Languages[0];
            set
            {
                // Choosing the current language again does nothing, so it triggers no window
                // rebuild.
                if (Equals(value, SelectedLanguage))
                    return;
                UIString.Culture = value;
                // The message is queued on the dispatcher instead of sent at once, so the window
                // is rebuilt only after this setter and the binding update that called it have
                // finished.
                bootstrapper.BootstrapperDispatcher.BeginInvoke(new Action(() => Messenger.Default.Send(new LocalizationResetMessage())));
            }
        }

        public IList<InstallationProfile> Profiles { get; }

        /// <summary>
        /// The parts that will be installed, copied from the chosen profile.
        /// </summary>
        public InstallationProfile Options { get; } = new InstallationProfile();

        public InstallationProfile SelectedProfile
        {
            get => selectedProfile;
            set
            {
                Set(ref selectedProfile, value);
                Options.Apply(value);
            }
        }

        public bool SeaLicenseAccepted { get; set; }
        public bool SqlLicenseAccepted { get; set; }
        public string SqlUserName { get; set; }
        public string SqlPassword { get; set; }

        public int Progress
        {
            get => progress;
            set => Set(ref progress, value);
        }

        public string ErrorMessage
        {
            get => errorMessage;
            set => Set(ref errorMessage, value);
        }

        /// <summary>
        /// Called after a restart: the parts chosen before it come back from the engine's variables
        /// and the window shows the progress of the planned install.
        /// </summary>
        public void Resume()
        {
            // The number read here is the one Install stored with ToInt32 before the restart.
            Options.Apply(InstallationProfile.FromInt32((int)bootstrapper.Engine.NumericVariables["InstallationProfile"]));
            State = InstallationState.InProgress;
        }

        private void Install()
        {
            // The profile is stored both as one number, which Resume reads back, and as string
            // variables, one per option, next to the SQL credentials.
            bootstrapper.Engine.NumericVariables["InstallationProfile"] = Options.ToInt32();
            foreach (var option in Options.ToDictionary())
                bootstrapper.Engine.StringVariables[option.Key] = option.Value;
            bootstrapper.Engine.StringVariables["SqlUserName"] = SqlUserName;
            bootstrapper.Engine.StringVariables["SqlPassword"] = SqlPassword;
            Plan(LaunchAction.Install);
        }

        private void Plan(LaunchAction action)
        {
            // State is set first, so the progress panel is showing and Install, Uninstall and
            // Repair are disabled before the plan starts.
            State = InstallationState.InProgress;
            bootstrapper.Engine.Plan(action);
        }

        private void Fail(int status)
        {
            // An engine error message that has already arrived is kept; otherwise the status is
            // shown as eight hex digits, so -1 becomes 0xFFFFFFFF.
            ErrorMessage ??= $"0x{status:X8}";
            SetState(InstallationState.Error);
        }

        private void SetState(InstallationState value)
        {
            // Invoke blocks the engine's callback thread until the UI thread has changed the
            // state.
            bootstrapper.BootstrapperDispatcher.Invoke(() => State = value);
        }

        /// <summary>
        /// The edition of the program's own SQL Server Express instance, read from the instance list
        /// SQL Server keeps in the registry (MSSQL11 is 2012).
        /// </summary>
        private static SqlServerVersion DetectSqlServer()
        {
            // A missing key or value, or a value that is not a string, counts as not installed.
            // Any instance name not starting with MSSQL11 is taken as 2019.
            using var instances = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Microsoft SQL Server\Instance Names\SQL");
            var instance = instances?.GetValue("GarveDexAccess") as string;
            return instance == null ? SqlServerVersion.NotInstalled
                : instance.StartsWith("MSSQL11", StringComparison.OrdinalIgnoreCase) ? SqlServerVersion.SqlExpress2012
                : SqlServerVersion.SqlExpress2019;
        }
    }
}
