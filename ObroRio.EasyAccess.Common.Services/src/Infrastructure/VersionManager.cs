/*
 * Decides whether a newer installer is available. It compares the running application version with
 * one published in an XML document whose location comes from the latestversionlink app setting.
 * The constructor loads the current user's notification setting once, or builds an unsaved default
 * with notifications enabled. CheckForNewInstallerVersion consults that setting unless the caller
 * forces the check. LoadVersionDetailsFromFile fills the three fields that the version comparison
 * and the returned object are built from, so it must succeed before either is used.
 */
using System;
using System.Configuration;
using System.Linq;
using System.Xml.Linq;
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Application;
using ObroRio.EasyAccess.Data.Model.UserPreferences;

namespace ObroRio.EasyAccess.Common.Services.Infrastructure
{
    public class VersionManager : IVersionManager
    {
        private readonly SettingsNotification notificationSetting;
        private ICurrentUserManager userManager;
        private ISettingsNotificationRepository notificationSettingsRepository;
        private string smallestSepVersion;
        private string downloadlink;
        private Version latestassemblyversion;

        public VersionManager(ICurrentUserManager userManager, ISettingsNotificationRepository notificationSettingsRepository)
        {
            if (userManager == null)
            {
                throw new ArgumentNullException("userManager");
            }

            if (notificationSettingsRepository == null)
            {
                throw new ArgumentNullException("notificationSettingsRepository");
            }

            this.userManager = userManager;
            this.notificationSettingsRepository = notificationSettingsRepository;

            var userId = this.userManager.GetCurrentUserId();

            // A user with no stored setting gets a default object that this class never saves, so
            // notifications stay enabled for them.
            notificationSetting = this.notificationSettingsRepository.FindForUser(userId) ?? CreateNewNotificationSettings(userId);
        }

        public NewInstallerInformation CheckForNewInstallerVersion(bool forceCheck)
        {
            Version assemblyVersion;
            if ((notificationSetting.DisableNotification == false || forceCheck) && LoadVersionDetailsFromFile() &&
                Version.TryParse(SeaSystemInfo.GetApplicationVersion(), out assemblyVersion) &&
                !IsCurrentVersionLatest(assemblyVersion))
            {
                return new NewInstallerInformation() { AssemblyVersion = latestassemblyversion, DownloadLink = downloadlink, SEPVersion = smallestSepVersion };
            }

            return null;
        }

        /// <summary>
        /// Any load failure returns false, including a missing app setting (Load is then given null
        /// and throws), an unreachable location or invalid XML.
        /// </summary>
        private bool LoadVersionDetailsFromFile()
        {
            var uri = ConfigurationManager.AppSettings["latestversionlink"];
            XDocument document;
            try
            {
                document = XDocument.Load(uri);
            }
            catch
            {
                return false;
            }

            if (document.Root == null)
            {
                return false;
            }

            // First() throws when no IXDANIXVERSION element exists, and this exception is not
            // caught here.
            var seeaccessversion = document.Root.Elements("IXDANIXVERSION").First();
            // A missing or unparsable assemblyversion leaves latestassemblyversion null, which
            // IsCurrentVersionLatest treats as already up to date, so no installer is offered.
            Version.TryParse((string)seeaccessversion.Element("assemblyversion"), out latestassemblyversion);
            smallestSepVersion = (string)seeaccessversion.Element("smallestSEPversion");
            downloadlink = (string)seeaccessversion.Element("downloadlink");
            return true;
        }

        private bool IsCurrentVersionLatest(Version currentapplicationversion)
        {
            // With no published version known, the running version counts as the latest, so the
            // check never reports an update it cannot describe.
            if (latestassemblyversion == null)
            {
                return true;
            }
            return currentapplicationversion >= latestassemblyversion;
        }

        private SettingsNotification CreateNewNotificationSettings(int userId)
        {
            return new SettingsNotification()
            {
                DisableNotification = false,
                UserId = userId
            };
        }
    }
}
