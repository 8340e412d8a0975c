using System.Diagnostics;
using System.Windows;
using System.Windows.Input;

namespace ObroRio.EasyAccess.Bootstrapper.Application
{
    /// <summary>
    /// Interaction logic for MainView.xaml
    /// </summary>
    public partial class MainView
    {
        public MainView()
        {
            InitializeComponent();
            CloseButton.Click += CloseButtonOnClick;
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // A disabled CloseButton also cancels title-bar and Alt+F4 closing, so the button's
            // enabled state alone decides whether the window may close.
            if (!CloseButton.IsEnabled)
                e.Cancel = true;
            base.OnClosing(e);
        }

        private void CloseButtonOnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        //This event handler is in the View so its close to the UI.
        //It doesn't perform any real logic, so it could be argued that it doesn't need to be in the ViewModel
        private void OnMouseLeftButtonDown(object sender, MouseEventArgs e)
        {
            // The link's URI goes to the shell, which opens it in the default browser.
            Process.Start(((System.Windows.Documents.Hyperlink)sender).NavigateUri.ToString());
        }
    }
}
