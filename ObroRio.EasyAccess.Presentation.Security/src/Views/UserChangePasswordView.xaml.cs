/*
 * Code-behind of the change password window; the constructor only loads its XAML.
 */
using System.Windows;

namespace ObroRio.EasyAccess.Presentation.Security.Views
{
    public partial class UserChangePasswordView : Window
    {
        public UserChangePasswordView()
        {
            this.InitializeComponent();
        }
    }
}
