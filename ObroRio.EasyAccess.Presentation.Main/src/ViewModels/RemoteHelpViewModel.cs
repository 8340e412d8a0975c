/*
 * Opens a link in the system's default handler when the view runs NavigateCommmand with a URI
 * string as its parameter. A string that fails Uri.IsWellFormedUriString gets a localized OK
 * message box instead, and no process is started.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Localization.Presentation.MainWindow.Backstage;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Main.ViewModels
{
    public class RemoteHelpViewModel : ContactInfoViewModelBase
    {
        #region Private Fields

        private readonly IMessageBoxService messageBoxService;

        #endregion

        #region Constructor

        public RemoteHelpViewModel(
            IMessageBoxService messageBoxService,
            ILogger logger)
            : base(logger)
        {
            NavigateCommmand = new SafeRelayCommand<string>(this.Navigate, Logger);
            this.messageBoxService = messageBoxService;
        }

        #endregion

        #region Public Properties

        public ICommand NavigateCommmand { get; }

        #endregion

        #region Private Methods

        private void Navigate(string uri)
        {
            // RelativeOrAbsolute also accepts relative strings, so passing this check does not
            // make the value an absolute web address; Process.Start then receives the string as
            // given.
            if (!Uri.IsWellFormedUriString(uri, UriKind.RelativeOrAbsolute))
            {
                this.messageBoxService.ShowMessage(
                    BackstageStrings.RemoteHelpBadUriMessage,
                    BackstageStrings.RemoteHelpLabel,
                    MessageBoxButton.OK);
                return;
            }
            Process.Start(new ProcessStartInfo(uri));
        }

        #endregion
    }
}
