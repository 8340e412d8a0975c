using System.Windows;

namespace ObroRio.EasyAccess.Common.Core.Services
{
    /// <summary>
    /// Wrapper for WPF MessageBox (to enable/add functionality like stack message boxes).
    /// </summary>
    public interface IMessageBoxService
    {
        /// <summary>
        /// Shows a message dialog box containing a text message and an Ok button.
        /// </summary>
        void ShowMessage(string message);

        /// <summary>
        /// Shows a message dialog box containing a text message, a message box caption, and specified buttons.
        /// </summary>
        MessageBoxResult ShowMessage(string message, string caption, MessageBoxButton messageBoxButton);
    }
}
