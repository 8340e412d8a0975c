/*
 * Code-behind of the backup and restore view; the constructor only loads its XAML.
 */
using System.Windows.Controls;

namespace ObroRio.EasyAccess.Presentation.Main.Views
{
    public partial class BackupRestoreView : UserControl
    {
        public BackupRestoreView()
        {
            this.InitializeComponent();
        }
    }
}
