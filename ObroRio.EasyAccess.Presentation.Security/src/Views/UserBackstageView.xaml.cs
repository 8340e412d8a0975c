/*
 * Code-behind of the user backstage view; the constructor only loads its XAML.
 */
using System.Windows.Controls;

namespace ObroRio.EasyAccess.Presentation.Security.Views
{
    public partial class UserBackstageView : UserControl
    {
        public UserBackstageView()
        {
            this.InitializeComponent();
        }
    }
}
