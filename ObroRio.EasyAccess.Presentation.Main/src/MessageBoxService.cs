/*
 * Shows messages through WPF's MessageBox. The one-argument overload shows an OK box with no
 * caption and returns nothing; the other returns the button the user pressed.
 */
using System.Windows;
using ObroRio.EasyAccess.Common.Core.Services;

namespace ObroRio.EasyAccess.Presentation.Main
{
    /// <summary>
    /// The program's message boxes: WPF's MessageBox.
    /// </summary>
    public class MessageBoxService : IMessageBoxService
    {
        public void ShowMessage(string message)
        {
            MessageBox.Show(message);
        }

        public MessageBoxResult ShowMessage(string message, string caption, MessageBoxButton messageBoxButton)
        {
            return MessageBox.Show(message, caption, messageBoxButton);
        }
    }
}
