/*
 * Backs the settings page. When constructed it loads the current user's culture and notification
 * settings, the application-wide log retention settings, the backup reminder and the SQL
 * connection fields. Each bound setter then writes its change straight back through the matching
 * repository, manager or registry helper. The SQL fields are edited only in memory until the save
 * command tests a connection; it then writes the config file and the registry, or reloads the
 * fields on failure. Messenger messages and the exit service's property changes feed
 * IsLanguageChangeAllowed, and resets and language changes are broadcast as messages.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Windows;
using System.Windows.Input;
using Microsoft.Win32;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Core.WindowsRegistry;
using ObroRio.EasyAccess.Common.Localization.Presentation.Common;
using ObroRio.EasyAccess.Common.Localization.Presentation.MainWindow.Backstage;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Common.Services.Settings;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Application;
using ObroRio.EasyAccess.Data.Model.UserPreferences;
using ObroRio.EasyAccess.Presentation.Common;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Main.ViewModels
{
    public sealed class SettingsViewModel : ViewModelBase
    {
        #region PRIVATE FIELDS

        private readonly IUnitOfWork unitOfWork;
        private readonly ISettingsNotificationRepository settingsNotificationRepository;
        private readonly IApplicationSettingsRepository applicationSettingsRepository;
        private readonly ICurrentUserManager userManager;
        private readonly IBackupNotificationManager backupNotificationManager;
        private readonly IMessageBoxService messageBoxService;
        private readonly IPreventExitService preventExitService;
        private readonly ILogger logger;

        /// <summary>
        /// Maps the language ids stored in the user's CultureId and in the registry to localized
        /// display names; id 1 is the operating-system-determined entry, which SelectedLanguage
        /// also reports when no user settings were loaded.
        /// </summary>
        private readonly Dictionary<int, string> languages = new Dictionary<int, string>
                                                             {
                                                                 { 1, ObroRio.EasyAccess.Common.Localization.Model.Common.LanguageOption.EnumNames.LanguageDeterminedByOsKey },
                                                                 { 2, ObroRio.EasyAccess.Common.Localization.Model.Common.LanguageOption.EnumNames.German },
                                                                 { 3, ObroRio.EasyAccess.Common.Localization.Model.Common.LanguageOption.EnumNames.French }
                                                             };

        /// <summary>
        /// Loaded once in the constructor and then changed in place; both backup reminder setters
        /// save this same instance.
        /// </summary>
        private readonly BackupNotification backupNotification;
        private readonly LanguageSettings registryLanguageSettings;
        private UserApplicationSettings currentUserAppSettings;
        private ApplicationSettings currentAppSettings;
        private SettingsNotification notificationSettings;
        private string sqlServerInstance;
        private string sqlDatabaseName;
        private bool isSqlAuthentication;
        private string sqlUserName;
        private string sqlPassword;
        private string holiday1Description;
        private string holiday2Description;
        private string holiday3Description;
        private string holiday4Description;
        /// <summary>
        /// Latest messages from the messenger; both stay null until the first one arrives, and null
        /// counts as permitting a language change.
        /// </summary>
        private DeviceSyncingMessage deviceSyncing;
        private BlockSettingsChange blockSettings;
        #endregion

        public bool IsMultipleDaysEnabled { get; } = true;

        public SettingsViewModel(IUserApplicationSettingsRepository userApplicationSettingsRepository,
                                 ISettingsNotificationRepository notificationSettingsRepository,
                                 IBackupNotificationManager backupNotificationManager,
                                 IApplicationSettingsRepository applicationSettingsRepository,
                                 IUnitOfWork unitOfWork,
                                 ICurrentUserManager userManager,
                                 IMessageBoxService messageBoxService,
                                 IPreventExitService preventExitService,
                                 ILogger logger)
        {
            // Only these three dependencies are checked; the user manager, backup manager and exit
            // service are dereferenced later in this constructor without a check.
            if (userApplicationSettingsRepository == null)
                throw new ArgumentNullException(nameof(userApplicationSettingsRepository));

            if (unitOfWork == null)
                throw new ArgumentNullException(nameof(unitOfWork));

            if (messageBoxService == null)
                throw new ArgumentNullException(nameof(messageBoxService));

            this.logger = logger;

            ResetSettingsCommand = new SafeRelayCommand(ResetSettings, this.logger);
            SaveSqlSettingsCommand = new SafeRelayCommand(SaveSqlSettings, this.logger);

            this.settingsNotificationRepository = notificationSettingsRepository;
            this.backupNotificationManager = backupNotificationManager;
            this.applicationSettingsRepository = applicationSettingsRepository;
            this.unitOfWork = unitOfWork;
            this.userManager = userManager;
            this.messageBoxService = messageBoxService;
            this.preventExitService = preventExitService;

            // The services must already be assigned when these loads run, because
            // LoadNotificationSettings asks the user manager for the current id and the getters
            // read the loaded fields.
            registryLanguageSettings = new LanguageSettings();
            LoadNotificationSettings(this.userManager.GetCurrentUserId());
            LoadUserSettings();
            LoadApplicationSettings();
            LoadSqlSettings();

            backupNotification = this.backupNotificationManager.LoadBackupNotification();

            // The first two registrations pass true and the third does not; each handler only
            // stores state or refreshes bound values.
            MessengerInstance.Register<DeviceSyncingMessage>(this, true, DeviceSyncingChange);
            MessengerInstance.Register<BlockSettingsChange>(this, true, BlockSettingsChange);
            MessengerInstance.Register<RefreshBackupReminderMessage>(this, RefreshBackupReminder);

            // Any property change on the exit service re-evaluates IsLanguageChangeAllowed,
            // because CanExit is one of that getter's conditions.
            this.preventExitService.PropertyChanged += PreventExitServiceOnPropertyChanged;
        }

        #region PUBLIC PROPERTIES

        /// <summary>
        /// Returns a new copy on each read, so a caller that edits the dictionary leaves the field
        /// unchanged.
        /// </summary>
        public Dictionary<int, string> Languages => new Dictionary<int, string>(languages);

        public int SelectedLanguage
        {
            get
            {
                if (currentUserAppSettings == null)
                    return 1;

                return currentUserAppSettings.CultureId;
            }
            // The registry is written even when no user settings exist. The order is: apply,
            // persist, close any open visualization, notify, then broadcast a SettingsResetMessage
            // whose DeleteGridLayouts keeps its default, unlike the one sent by ResetSettings.
            set
            {
                if (currentUserAppSettings != null)
                    currentUserAppSettings.CultureId = value;
                registryLanguageSettings.SaveLanguageToRegistry(value);

                if (currentUserAppSettings != null)
                    SaveUserSettings();
                MessengerInstance.Send(new CloseVisualizationMessage());
                RaisePropertyChanged(() => SelectedLanguage);
                MessengerInstance.Send(new SettingsResetMessage());
            }
        }

        public bool NotificationEnabled
        {
            // Shows the inverse of the stored DisableNotification flag; a user without a stored
            // record gets a new one with notifications on, which is first written to the database
            // by this setter.
            get { return !notificationSettings.DisableNotification; }
            set
            {
                notificationSettings.DisableNotification = !value;
                SaveNotificationSettings();
                RaisePropertyChanged(() => NotificationEnabled);
            }
        }

        public int BackupReminderDays
        {
            get { return backupNotification.NumberOfDays; }
            set
            {
                // Zero or negative day counts throw before anything is saved; this also applies to
                // values set through RefreshBackupReminder.
                if (value <= 0)
                    throw new ArgumentOutOfRangeException(nameof(value));

                backupNotification.NumberOfDays = value;

                backupNotificationManager.SaveBackupNotificationSettings(backupNotification);

                RaisePropertyChanged(() => BackupReminderDays);
            }
        }

        public bool IsBackupReminderEnabled
        {
            get { return backupNotification.IsEnabled; }
            set
            {
                backupNotification.IsEnabled = value;

                backupNotificationManager.SaveBackupNotificationSettings(backupNotification);

                RaisePropertyChanged(() => IsBackupReminderEnabled);
            }
        }

        public bool IsLanguageChangeAllowed
        {
            get
            {
                // Allowed only if the app may exit, no active BlockSettingsChange has IsBlock
                // true, and the last syncing state is not StartedSep. When blockSettings is null,
                // null != true is true, so a missing message passes the check.
                if (preventExitService.CanExit
                    && blockSettings?.IsBlock != true)
                {
                    return deviceSyncing?.SyncingState != DeviceSyncingState.StartedSep;
                }

                return false;
            }
        }

        public int LogsConservationTime
        {
            get { return currentAppSettings.LogsConservationTime; }
            set
            {
                // Only positive values are accepted; the change is raised before the save, so the
                // UI already shows the new value when SaveApplicationSettings runs.
                if (value <= 0)
                    throw new ArgumentOutOfRangeException(nameof(value));

                currentAppSettings.LogsConservationTime = value;
                RaisePropertyChanged(() => LogsConservationTime);
                SaveApplicationSettings();
            }
        }

        public bool IsLogsConservationTimeEnabled
        {
            get { return currentAppSettings.LogsConservationTimeEnabled; }
            set
            {
                currentAppSettings.LogsConservationTimeEnabled = value;
                RaisePropertyChanged(() => IsLogsConservationTimeEnabled);
                SaveApplicationSettings();
            }
        }

        #region SQL settings

        public string SqlServerInstance
        {
            get { return sqlServerInstance; }
            set
            {
                sqlServerInstance = value;
                RaisePropertyChanged(() => SqlServerInstance);
            }
        }

        public string SqlDatabaseName
        {
            get { return sqlDatabaseName; }
            set
            {
                sqlDatabaseName = value;
                RaisePropertyChanged(() => SqlDatabaseName);
            }
        }

        /// <summary>
        /// Mirrors IsSqlAuthentication and has no field of its own; IsBusy is set around the
        /// switch, and both properties are notified only when the switch goes through this setter.
        /// </summary>
        public bool IsWindowsAuthentication
        {
            get { return !IsSqlAuthentication; }
            set
            {
                IsBusy = true;
                IsSqlAuthentication = !value;
                RaisePropertyChanged(() => IsWindowsAuthentication);
                IsBusy = false;
            }
        }

        public bool IsSqlAuthentication
        {
            get { return isSqlAuthentication; }
            set
            {
                isSqlAuthentication = value;
                RaisePropertyChanged(() => IsSqlAuthentication);
            }
        }

        public string SqlUserName
        {
            get { return sqlUserName; }
            set
            {
                sqlUserName = value;
                RaisePropertyChanged(() => SqlUserName);
            }
        }

        public string SqlPassword
        {
            get { return sqlPassword; }
            set
            {
                sqlPassword = value;
                RaisePropertyChanged(() => SqlPassword);
            }
        }
        #endregion

        /// <summary>
        /// Queried on every read and never raised as changed.
        /// </summary>
        public bool IsAdministrator => userManager.IsCurrentUserAAdmin();

        public string LastBackup
        {
            get
            {
                var lastBackup = backupNotification.LastBackupDateTime;

                // A stored time equal to the SQL Server minimum datetime is shown as the localized
                // never text; any other value is formatted day first, with a 12-hour hh clock and
                // no AM/PM marker.
                return lastBackup == SqlDateTime.MinValue ? CommonStrings.Never : lastBackup.ToString("dd.MM.yyyy hh:mm:ss");
            }
        }

        public string Holiday1Description
        {
            get { return holiday1Description; }
            set
            {
                holiday1Description = value;
                // Each of the four holiday setters raises its notification under the shared name
                // HolidayDescription.
                RaisePropertyChanged("HolidayDescription");
            }
        }

        public string Holiday2Description
        {
            get { return holiday2Description; }
            set
            {
                holiday2Description = value;
                RaisePropertyChanged("HolidayDescription");
            }
        }

        public string Holiday3Description
        {
            get { return holiday3Description; }
            set
            {
                holiday3Description = value;
                RaisePropertyChanged("HolidayDescription");
            }
        }

        public string Holiday4Description
        {
            get { return holiday4Description; }
            set
            {
                holiday4Description = value;
                RaisePropertyChanged("HolidayDescription");
            }
        }

        #endregion

        public ICommand ResetSettingsCommand { get; }

        public ICommand SaveSqlSettingsCommand { get; }

        /// <summary>
        /// The local variable shadows the field. Only NumberOfDays is taken from the fresh load,
        /// and it goes through the BackupReminderDays setter, which validates it, saves the field's
        /// instance and raises the change.
        /// </summary>
        private void RefreshBackupReminder(RefreshBackupReminderMessage obj)
        {
            var backupNotification = backupNotificationManager.LoadBackupNotification();
            BackupReminderDays = backupNotification.NumberOfDays;
        }

        private void DeviceSyncingChange(DeviceSyncingMessage msg)
        {
            deviceSyncing = msg;
            RaisePropertyChanged(() => IsLanguageChangeAllowed);
        }

        private void BlockSettingsChange(BlockSettingsChange msg)
        {
            blockSettings = msg;
            RaisePropertyChanged(() => IsLanguageChangeAllowed);
        }

        private void SaveUserSettings()
        {
            userManager.SaveCurrentUserApplicationSettings(currentUserAppSettings);
        }

        private void SaveNotificationSettings()
        {
            // InsertOrUpdate also handles the first save of a record made by
            // CreateNewNotificationSettings; SaveChanges commits everything pending on the shared
            // unit of work.
            settingsNotificationRepository.InsertOrUpdate(notificationSettings);
            unitOfWork.SaveChanges();
        }

        private void SaveApplicationSettings()
        {
            applicationSettingsRepository.InsertOrUpdate(currentAppSettings);
            unitOfWork.SaveChanges();
        }

        /// <summary>
        /// Loads the edit fields from the "GarveDexAccess" connection string. It also reverts
        /// unsaved edits after a failed save.
        /// </summary>
        private void LoadSqlSettings()
        {
            // ConnectionStrings returns null for a missing entry, so this line would throw. The
            // builder splits the string into the edit fields, and SQL authentication means
            // integrated security is off.
            var builder = new SqlConnectionStringBuilder(ConfigurationManager.ConnectionStrings["GarveDexAccess"].ConnectionString);
            SqlServerInstance = builder.DataSource;
            SqlDatabaseName = builder.InitialCatalog;
            IsSqlAuthentication = !builder.IntegratedSecurity;
            SqlUserName = builder.UserID;
            SqlPassword = builder.Password;
        }

        private void SaveSqlSettings()
        {
            var config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);

            // Starting from the current string keeps every keyword the page does not show and
            // overrides only the five edited ones; the user name and password are copied even when
            // Windows authentication is chosen.
            var builder = new SqlConnectionStringBuilder(ConfigurationManager.ConnectionStrings["GarveDexAccess"].ConnectionString)
                          {
                              DataSource = SqlServerInstance,
                              InitialCatalog = SqlDatabaseName,
                              IntegratedSecurity = IsWindowsAuthentication,
                              UserID = SqlUserName,
                              Password = SqlPassword
                          };

            // The connection test runs first and shows its own message. After a passing test, an
            // empty database name still fails without a message. Either failure reloads the stored
            // values and discards the edits. On success the config file is written before the
            // registry, each with its own error handling, so the registry is still written if the
            // config save fails.
            if (CheckSqlConnection(builder.ConnectionString) && !string.IsNullOrWhiteSpace(SqlDatabaseName))
            {
                SaveSqlConnectionString(config, builder);
                SaveSqlParametersToRegistry(builder.DataSource, builder.InitialCatalog);
            }
            else
                LoadSqlSettings();
        }

        private bool CheckSqlConnection(string connectionstring)
        {
            try
            {
                // Any exception, whether from parsing, opening or running SELECT 1, shows the same
                // invalid-settings message and returns false.
                using (var connection = new SqlConnection(connectionstring))
                {
                    connection.Open();

                    using (var command = new SqlCommand("SELECT 1", connection))
                        command.ExecuteScalar();
                }
            }
            catch
            {
                messageBoxService.ShowMessage(BackstageStrings.InvalidSQLConnectionSettings);
                return false;
            }

            return true;
        }

        private void SaveSqlConnectionString(Configuration configuration, SqlConnectionStringBuilder builder)
        {
            try
            {
                var connectionStringsSection = (ConnectionStringsSection)configuration.GetSection("connectionStrings");
                connectionStringsSection.ConnectionStrings["GarveDexAccess"].ConnectionString = builder.ConnectionString;

                // When the section is neither protected nor locked, it is encrypted with the
                // Windows DPAPI provider before saving.
                if (!connectionStringsSection.SectionInformation.IsProtected && !connectionStringsSection.ElementInformation.IsLocked)
                    connectionStringsSection.SectionInformation.ProtectSection("DataProtectionConfigurationProvider");

                // ForceSave with ConfigurationSaveMode.Full writes the section even if no change
                // is detected. RestartMessage is sent only after a successful save. No section is
                // refreshed, so ConfigurationManager in this process keeps returning the string it
                // loaded earlier.
                connectionStringsSection.SectionInformation.ForceSave = true;
                configuration.Save(ConfigurationSaveMode.Full);

                MessengerInstance.Send(new RestartMessage());
            }
            catch
            {
                messageBoxService.ShowMessage(BackstageStrings.ErrorSettingSQLConfiguration);
            }
        }

        private void SaveSqlParametersToRegistry(string sqlServer, string sqlDatabase)
        {
            try
            {
                // Uses the 32-bit registry view of the local machine hive, so on 64-bit Windows
                // the values go under the WOW6432Node redirection. CreateSubKey opens or creates
                // the key. Only the server and database names are written, and any failure, such
                // as missing rights, shows the error message.
                using (RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
                using (var key = baseKey.CreateSubKey(@"SOFTWARE\SEA\GarveDex access\Install"))
                {
                    key.SetValue("SqlServer", sqlServer);
                    key.SetValue("SqlDatabase", sqlDatabase);
                }
            }
            catch
            {
                messageBoxService.ShowMessage(BackstageStrings.ErrorSettingSQLConfiguration);
            }
        }

        private void ResetSettings()
        {
            // Nothing changes here; on Yes the message with DeleteGridLayouts set is broadcast,
            // and its receivers perform the reset.
            if (messageBoxService.ShowMessage(BackstageStrings.ResetSettingsConfirmationMessage, BackstageStrings.ResetSettingsConfirmationTitle, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                MessengerInstance.Send(new SettingsResetMessage
                                       {
                                           DeleteGridLayouts = true
                                       });
            }
        }

        private void LoadUserSettings()
        {
            currentUserAppSettings = userManager.GetCurrentUserApplicationSettings();
        }

        private void LoadApplicationSettings()
        {
            currentAppSettings = applicationSettingsRepository.GetSettings();
        }

        private void LoadNotificationSettings(int userId)
        {
            // A user without a stored record gets an unsaved default, so notificationSettings is
            // never null after this.
            notificationSettings = settingsNotificationRepository.FindForUser(userId) ?? CreateNewNotificationSettings(userId);
        }

        private SettingsNotification CreateNewNotificationSettings(int userId)
        {
            return new SettingsNotification
                   {
                       DisableNotification = false,
                       UserId = userId
                   };
        }

        private void PreventExitServiceOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(() => IsLanguageChangeAllowed);
        }
    }
}
