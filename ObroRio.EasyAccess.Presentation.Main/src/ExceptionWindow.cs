/*
 * Shows an exception in a modal WPF dialog, putting its message and stack trace into two text
 * elements and showing or hiding an error icon according to the chosen message box image. Show
 * sets the properties through an initializer, whose setters update the controls at once, then
 * blocks on ShowDialog. The OK and Cancel handlers set DialogResult, which closes the dialog and
 * becomes Show's return value.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Interop;
using System.Windows.Media.Imaging;

namespace ObroRio.EasyAccess.Presentation.Main
{
    /// <summary>
    /// Interaction logic for ExceptionWindow.xaml
    /// </summary>
    public partial class ExceptionWindow
    {
        private Exception exception;
        private MessageBoxImage messageBoxImage;

        public ExceptionWindow()
        {
            InitializeComponent();
        }

        public Exception Exception
        {
            get { return exception; }
            set
            {
                exception = value;
                // A null exception clears both texts instead of throwing.
                Text.Text = exception == null ? string.Empty : exception.Message;
                Message.Text = exception == null ? string.Empty : exception.StackTrace;
            }
        }

        public MessageBoxImage MessageBoxImage
        {
            get { return messageBoxImage; }
            set
            {
                messageBoxImage = value;
                Icon icon = null;
                // Hand shares its value with Error and Stop, so all three get the system error
                // icon; any other image hides it.
                if (messageBoxImage == MessageBoxImage.Hand) icon = SystemIcons.Error;

                if (icon != null)
                {
                    Image.Visibility = Visibility.Visible;
                    // Converts the GDI icon handle into a WPF bitmap source at full size.
                    Image.Source = Imaging.CreateBitmapSourceFromHIcon(icon.Handle, System.Windows.Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                }
                else
                {
                    Image.Visibility = Visibility.Collapsed;
                }
            }
        }

        public static bool? Show(Exception exception, string title, System.Windows.MessageBoxImage messageBoxImage)
        {
            var exceptionWindow = new ExceptionWindow { Exception = exception, Title = title, MessageBoxImage = messageBoxImage };
            return exceptionWindow.ShowDialog();
        }

        private void OkClick(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult on a window opened with ShowDialog closes it.
            DialogResult = true;
        }

        private void CancelClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
