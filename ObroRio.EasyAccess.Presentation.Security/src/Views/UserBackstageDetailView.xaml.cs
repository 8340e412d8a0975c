/*
 * Code-behind of the user backstage detail view; the constructor only loads its XAML.
 */
using System.Windows.Controls;

namespace ObroRio.EasyAccess.Presentation.Security.Views
{
    public partial class UserBackstageDetailView : UserControl
    {
        public UserBackstageDetailView()
        {
            this.InitializeComponent();
        }
    }
}
