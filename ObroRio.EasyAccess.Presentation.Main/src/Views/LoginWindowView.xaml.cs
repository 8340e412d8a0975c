/*
 * Code-behind of the login window; the constructor only loads its XAML.
 */
using System.Windows;

namespace ObroRio.EasyAccess.Presentation.Main.Views
{
    public partial class LoginWindowView : Window
    {
        public LoginWindowView()
        {
            this.InitializeComponent();
        }
    }
}
