using System.Windows.Input;

namespace ObroRio.EasyAccess.Presentation.Common.ViewModels
{
    /// <summary>
    /// Holds one message at a time. A warning does not replace a visible error because severity
    /// decides, and null or empty input changes nothing.
    /// </summary>
    public interface IInfoBarService
    {
        /// <summary>Shortcut for implementing code: "IsInfoBarVisible = !string.IsNullOrEmpty(InfoBarMessage)".</summary>
        bool IsInfoBarVisible { get; }

        /// <summary>The message that is shown in the Xceed Info-Bar.</summary>
        string InfoBarMessage { get; }

        /// <summary>If set TRUE, the <code>InfoBarMessage</code> is shown in red.</summary>
        bool IsInfoBarIndicatingError { get; }

        /// <summary>Has to be bound with the ViewModel.</summary>
        ICommand CloseInfoBarCommand { get; }

        /// <summary>If the InfoBar is visible, then a new message will not overwrite the old message unless its severity is higher. If message is <c>null</c> or empty nothing changes. When used with empty or null message the severity is regarded as zero!</summary>
        /// <param name="message">The new message.</param> 
        void SetError(string message);

        /// <summary>If the InfoBar is visible, then a new message will not overwrite the old message unless its severity is higher. If message is <c>null</c> or empty nothing changes. When used with empty or null message the severity is regarded as zero!</summary>
        /// <param name="message">The new message.</param> 
        void SetWarning(string message);

        /// <summary>Permanently hides the Xceed-InfoBar deleting all its messages.</summary>
        void ClearInfoBar();
    }
}
