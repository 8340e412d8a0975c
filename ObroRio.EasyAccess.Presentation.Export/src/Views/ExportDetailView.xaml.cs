/*
 * Code-behind that only loads the XAML of the export detail view.
 */
using System.Windows.Controls;

namespace ObroRio.EasyAccess.Presentation.Export.Views
{
    public partial class ExportDetailView : UserControl
    {
        public ExportDetailView()
        {
            this.InitializeComponent();
        }
    }
}
