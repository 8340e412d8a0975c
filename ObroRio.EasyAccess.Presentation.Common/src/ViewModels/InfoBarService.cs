using GalaSoft.MvvmLight;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using System.Windows.Input;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Common.ViewModels
{
    /// <summary>
    /// Service to display an Infobar (used by DetailViewModel, but technically any ViewModel can use it)
    /// </summary>
    public class InfoBarService : ViewModelBase, IInfoBarService
    {
        private readonly ILogger logger;

        private string infoBarMessage;
        private bool isInfoBarIndicatingError;

        /// <summary>
        /// Initializes a new instance of the <see cref="InfoBarService" /> class.
        /// </summary>
        /// <param name="logger">The logger.</param>
        public InfoBarService(ILogger logger)
        {
            this.logger = logger;
            CloseInfoBarCommand = new SafeRelayCommand(CloseInfoBar, this.logger);
        }

        /// <summary>
        /// Gets the info bar message.
        /// </summary>
        public string InfoBarMessage
        {
            get
            {
                return infoBarMessage;
            }
        }

        /// <summary>
        /// Gets the flag indicating visibility of the Infobar
        /// </summary>
        public bool IsInfoBarVisible
        {
            get
            {
                // Visibility comes only from the message. A null, empty or whitespace message
                // hides the bar, even after SetError.
                return !string.IsNullOrWhiteSpace(infoBarMessage);
            }
        }

        /// <summary>
        /// Gets the flag indicating whether the Infobar display an error message or not.
        /// </summary>
        public bool IsInfoBarIndicatingError
        {
            get
            {
                return isInfoBarIndicatingError;
            }
        }

        /// <summary>
        /// Gets the command to close the infobar
        /// </summary>
        public ICommand CloseInfoBarCommand { get; private set; }

        /// <summary>
        /// Sets info bar message and marks it as contaning error.
        /// </summary>
        /// <param name="message">Message to be shown.</param>
        public void SetError(string message)
        {
            // The message and flag are both set before notifying, so bindings never read a mixed
            // state.
            infoBarMessage = message;
            isInfoBarIndicatingError = true;
            NotifyInfoBar();
        }

        /// <summary>
        /// Sets info bar message and marks it as contaning warning.
        /// </summary>
        /// <param name="message">Message to be shown.</param>
        public void SetWarning(string message)
        {
            infoBarMessage = message;
            isInfoBarIndicatingError = false;
            NotifyInfoBar();
        }

        /// <summary>
        /// Clears the info bar message.
        /// </summary>
        public void ClearInfoBar()
        {
            infoBarMessage = null;
            isInfoBarIndicatingError = false;
            NotifyInfoBar();
        }

        private void NotifyInfoBar()
        {
            // Visibility is raised first, then the message and error flag. A single call keeps all
            // three in step.
            RaisePropertyChanged(() => IsInfoBarVisible);
            RaisePropertyChanged(() => InfoBarMessage);
            RaisePropertyChanged(() => IsInfoBarIndicatingError);
        }

        /// <summary>
        /// Closes the Infobar and resets all variables
        /// </summary>
        private void CloseInfoBar()
        {
            // The bar is cleared only while it is visible, which avoids needless change
            // notifications.
            if (IsInfoBarVisible)
            {
                ClearInfoBar();
            }
        }
    }
}
