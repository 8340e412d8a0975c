using System.Windows.Input;
using GalaSoft.MvvmLight;

namespace ObroRio.EasyAccess.Presentation.Common.ViewModels
{
    /// <summary>
    /// <para>
    /// Base class for InfoBars, which will show information to the user.
    /// For example, showing/hiding of <see cref="ActionCommand"/>,
    /// custom action text or colors have to be implemented in derived class.
    /// </para>
    /// </summary>
    public abstract class InfoBarViewModel : ViewModelBase
    {
        /// <summary>
        /// Gets or sets the caption of the infobar.
        /// The caption should be in the form: "{0}: ".
        /// </summary>
        public string Caption { get; set; }

        /// <summary>
        /// Gets or sets the message.
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// Gets or sets the action text.
        /// </summary>
        public string ActionText { get; set; }

        /// <summary>
        /// The command which is executed when the action text is clicked.
        /// If command is <c>null</c>, the link should be disabled.
        /// </summary>
        public abstract ICommand ActionCommand { get; }
    }
}
