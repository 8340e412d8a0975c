/*
 * Code-behind of the new version notification window; the constructor only loads its XAML.
 */
using System.Windows;

namespace ObroRio.EasyAccess.Presentation.Main.Views
{
    public partial class NewVersionNotificationWindowView : Window
    {
        public NewVersionNotificationWindowView()
        {
            this.InitializeComponent();
        }
    }
}
