/*
 * Base for view models that show contact details, offering commands that open the website and a
 * new mail from localized strings. Both commands are created on first access and share the logger
 * passed in.
 */
using System;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using System.Windows.Input;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Common.Localization.Presentation.MainWindow.Backstage;
using System.Diagnostics;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Main.ViewModels
{
    public abstract class ContactInfoViewModelBase : ViewModelBase
    {
        protected readonly ILogger Logger;

        private SafeRelayCommand openSeaWebsiteLinkCommand;

        private SafeRelayCommand sendSeaEmailCommand;

        protected ContactInfoViewModelBase(ILogger logger)
        {
            Logger = logger;
        }

        public ICommand OpenSeaWebsiteLinkCommand
        {
            get
            {
                // Created lazily on first read and then reused, so bindings always get the same
                // command instance.
                return openSeaWebsiteLinkCommand ?? (openSeaWebsiteLinkCommand = new SafeRelayCommand(OpenSeaWebsiteLink, Logger));
            }
        }

        public ICommand SendSeaEmailCommand
        {
            get
            {
                return sendSeaEmailCommand ?? (sendSeaEmailCommand = new SafeRelayCommand(SendSeaEmail, Logger));
            }
        }

        /// <summary>
        /// Process.Start hands the string to the shell, which opens the default browser or mail
        /// client. Any failure is logged with the URL and not rethrown.
        /// </summary>
        protected void OpenLink(string url)
        {
            try
            {
                Process.Start(url);
            }
            catch (Exception e)
            {
                Logger.Error(e, "Opening {0} failed.", url);
            }
        }

        private void OpenSeaWebsiteLink()
        {
            OpenLink(BackstageStrings.SEAWebsite);
        }

        private void SendSeaEmail()
        {
            // Prefixing "mailto:" makes the shell open the default mail program addressed to the
            // localized address.
            OpenLink("mailto:" + BackstageStrings.SEAEmail);
        }
    }
}
