/*
 * Code-behind of the secondary login view; the constructor only loads its XAML.
 */
using System.Windows.Controls;

namespace ObroRio.EasyAccess.Presentation.Security.Views
{
    public partial class SecondaryLoginView : UserControl
    {
        public SecondaryLoginView()
        {
            this.InitializeComponent();
        }
    }
}
