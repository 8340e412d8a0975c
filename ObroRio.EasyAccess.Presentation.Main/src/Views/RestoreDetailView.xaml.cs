/*
 * Code-behind of the restore detail view; the constructor only loads its XAML.
 */
using System.Windows.Controls;

namespace ObroRio.EasyAccess.Presentation.Main.Views
{
    public partial class RestoreDetailView : UserControl
    {
        public RestoreDetailView()
        {
            this.InitializeComponent();
        }
    }
}
