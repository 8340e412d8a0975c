/*
 * Code-behind of the backup detail view; the constructor only loads its XAML.
 */
using System.Windows.Controls;

namespace ObroRio.EasyAccess.Presentation.Main.Views
{
    public partial class BackupDetailView : UserControl
    {
        public BackupDetailView()
        {
            this.InitializeComponent();
        }
    }
}
