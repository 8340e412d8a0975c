using System.Windows.Controls;

namespace ObroRio.EasyAccess.Presentation.Media.Views
{
    /// <summary>
    /// Asks for the language and text version of the key receipt or return reports to print.
    /// </summary>
    public partial class PrintKeyReportView : UserControl
    {
        public PrintKeyReportView()
        {
            InitializeComponent();
        }
    }
}
