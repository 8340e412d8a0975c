/*
 * Code-behind of the remote help view; the constructor only loads its XAML.
 */
using System.Windows.Controls;

namespace ObroRio.EasyAccess.Presentation.Main.Views
{
    public partial class RemoteHelpView : UserControl
    {
        public RemoteHelpView()
        {
            this.InitializeComponent();
        }
    }
}
