/*
 * Code-behind that only loads the XAML of the export options view.
 */
using System.Windows.Controls;

namespace ObroRio.EasyAccess.Presentation.Export.Views
{
    public partial class ExportOptionsView : UserControl
    {
        public ExportOptionsView()
        {
            this.InitializeComponent();
        }
    }
}
