// Stand-in for DevExpress WPF 17.2 (DevExpress.Xpf.Editors.Helpers): an error message box for the editors.
using System.Windows;

namespace DevExpress.Xpf.Editors.Helpers
{
    public static class MessageBoxHelper
    {
        /// <summary>Shows the message in a plain WPF message box with the error icon.</summary>
        public static MessageBoxResult ShowError(string message, string caption, MessageBoxButton button)
        {
            return MessageBox.Show(message, caption, button, MessageBoxImage.Error);
        }
    }
}
