/*
 * Code-behind of the user role view; the constructor only loads its XAML.
 */
using System.Windows.Controls;

namespace ObroRio.EasyAccess.Presentation.Security.Views
{
    public partial class UserRoleView : UserControl
    {
        public UserRoleView()
        {
            this.InitializeComponent();
        }
    }
}
