/*
 * Code-behind of the user detail view; the constructor only loads its XAML.
 */
using System.Windows.Controls;

namespace ObroRio.EasyAccess.Presentation.Security.Views
{
    public partial class UserDetailView : UserControl
    {
        public UserDetailView()
        {
            this.InitializeComponent();
        }
    }
}
