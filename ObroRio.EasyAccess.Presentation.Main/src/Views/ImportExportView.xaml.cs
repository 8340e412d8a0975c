/*
 * Code-behind of the import and export view; the constructor only loads its XAML.
 */
using System.Windows.Controls;

namespace ObroRio.EasyAccess.Presentation.Main.Views
{
    public partial class ImportExportView : UserControl
    {
        public ImportExportView()
        {
            this.InitializeComponent();
        }
    }
}
