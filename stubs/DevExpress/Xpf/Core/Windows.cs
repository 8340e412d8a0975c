// Stand-in for DevExpress WPF 17.2 (DevExpress.Xpf.Core): the themed windows, which are plain WPF windows
// here.
using System.Windows;

namespace DevExpress.Xpf.Core
{
    public class DXWindow : Window
    {
        public static readonly DependencyProperty ShowIconProperty =
            DependencyProperty.Register("ShowIcon", typeof(bool), typeof(DXWindow), new PropertyMetadata(true));

        /// <summary>Whether the title bar shows the window's icon.</summary>
        public bool ShowIcon
        {
            get { return (bool)GetValue(ShowIconProperty); }
            set { SetValue(ShowIconProperty, value); }
        }
    }

    public class DXDialogWindow : DXWindow
    {
    }
}
