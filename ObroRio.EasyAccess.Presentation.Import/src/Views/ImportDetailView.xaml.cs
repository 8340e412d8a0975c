/*
 * Code-behind of the import detail view; the constructor only loads its XAML.
 */
using System.Windows.Controls;

namespace ObroRio.EasyAccess.Presentation.Import.Views
{
    public partial class ImportDetailView : UserControl
    {
        public ImportDetailView()
        {
            this.InitializeComponent();
        }
    }
}
