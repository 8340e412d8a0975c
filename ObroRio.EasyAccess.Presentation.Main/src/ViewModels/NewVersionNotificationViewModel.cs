/*
 * Backs the new-version notice: it holds the installer version, the second version string and the
 * download link passed to LoadNewInstallerInformation, along with the current user's choice to
 * receive such notices. The user's notification settings are read once in the constructor, or
 * created with notifications enabled when none are stored, and NotificationEnabled saves through
 * the repository and unit of work on every assignment. DownloadCommand opens the link only when it
 * is an absolute http or https address, passing launch errors to the exception handler.
 */
using System;
using System.Diagnostics;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using ObroRio.EasyAccess.Common.Services.Infrastructure;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Application;
using ObroRio.EasyAccess.Data.Model.UserPreferences;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using Utility.Logging;
using Version = System.Version;

namespace ObroRio.EasyAccess.Presentation.Main.ViewModels
{
    public class NewVersionNotificationViewModel : ViewModelBase
    {
        private readonly ISettingsNotificationRepository settingsNotificationRepository;
        private readonly IUnitOfWork unitOfWork;
        private readonly IExceptionHandler exceptionHandler;
        private readonly ICurrentUserManager userManager;
        private readonly ILogger logger;
        private string downloadLink = string.Empty;
        private ICommand downloadCommand;
        /// <summary>
        /// Never null after construction: either the stored settings for the user or a new unsaved
        /// default.
        /// </summary>
        private SettingsNotification notificationSettings;
        private Version assemblyversion;
        private string sepversion;

        public NewVersionNotificationViewModel(ISettingsNotificationRepository notificationSettingsRepository, IUnitOfWork unitOfWork, IExceptionHandler exceptionHandler, ICurrentUserManager userManager, ILogger logger)
        {
            if (notificationSettingsRepository == null)
            {
                throw new ArgumentNullException(nameof(notificationSettingsRepository));
            }

            if (unitOfWork == null)
            {
                throw new ArgumentNullException(nameof(unitOfWork));
            }

            settingsNotificationRepository = notificationSettingsRepository;
            this.userManager = userManager;
            this.unitOfWork = unitOfWork;
            this.exceptionHandler = exceptionHandler;
            this.logger = logger;

            // Needs userManager already assigned, since the current user's id selects which
            // settings are loaded.
            LoadNotificationSettingsInternal(this.userManager.GetCurrentUserId());
        }

        public bool NotificationEnabled
        {
            get
            {
                // Inverts the stored DisableNotification flag, so a newly created default (flag
                // false) reads as enabled.
                return !notificationSettings.DisableNotification;
            }

            set
            {
                // Each assignment writes through to the store immediately, including when the
                // value is unchanged; a new default record is first inserted here.
                notificationSettings.DisableNotification = !value;
                SaveNotificationSettings();
                RaisePropertyChanged(() => NotificationEnabled);
            }
        }

        public Version AssemblyVersion
        {
            get
            {
                return assemblyversion;
            }
            
            private set
            {
                assemblyversion = value;
                RaisePropertyChanged(() => AssemblyVersion);
            }
        }

        public string SEPVersion
        {
            get
            {
                return sepversion;
            }

            set
            {
                sepversion = value;
                RaisePropertyChanged(() => SEPVersion);
            }
        }

        public string DownloadLink
        {
            get
            {
                return downloadLink;
            }

            set
            {
                downloadLink = value;
                RaisePropertyChanged(() => DownloadLink);
            }
        }


        /// <summary>
        /// Copies the three installer values through their setters so each raises its own change
        /// notification.
        /// </summary>
        public void LoadNewInstallerInformation(NewInstallerInformation newInstallerInformation)
        {
            AssemblyVersion = newInstallerInformation.AssemblyVersion;
            SEPVersion = newInstallerInformation.SEPVersion;
            DownloadLink = newInstallerInformation.DownloadLink;
        }

        public ICommand DownloadCommand
        {
            get
            {
                return downloadCommand ?? (downloadCommand = new SafeRelayCommand(DownloadCommandExecute, logger));
            }
        }
        
        private void SaveNotificationSettings()
        {
            // Saved through the repository and then committed with the unit of work's SaveChanges.
            settingsNotificationRepository.InsertOrUpdate(notificationSettings);
            unitOfWork.SaveChanges();
        }

        private void DownloadCommandExecute()
        {
            Uri downloadUri;
            // Rejects anything that is not an absolute http or https URI: a relative path or an
            // ftp address makes the command do nothing, as does the initial empty link.
            if (!Uri.TryCreate(downloadLink, UriKind.Absolute, out downloadUri)
                || (downloadUri.Scheme != Uri.UriSchemeHttp && downloadUri.Scheme != Uri.UriSchemeHttps))
            {
                return;
            }

            try
            {
                // Launches the absolute URI; a failure goes to the exception handler instead of
                // escaping the command.
                Process.Start(downloadUri.AbsoluteUri);
            }
            catch (Exception ex)
            {
                exceptionHandler.HandleException(ex);
            }
        }

        private void LoadNotificationSettingsInternal(int userId)
        {
            // Falls back to a new default when the repository finds nothing for the user.
            notificationSettings = settingsNotificationRepository.FindForUser(userId) ?? CreateNewNotificationSettings(userId);
        }

        private SettingsNotification CreateNewNotificationSettings(int userId)
        {
            // Not saved here; it reaches the store only when NotificationEnabled is set.
            return new SettingsNotification()
            {
                DisableNotification = false,
                UserId = userId
            };
        }
    }
}
