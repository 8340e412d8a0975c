/*
 * Code-behind of the info bar error view; the constructor only loads its XAML.
 */
using System.Windows.Controls;

namespace ObroRio.EasyAccess.Presentation.Main.Views
{
    public partial class InfoBarErrorView : UserControl
    {
        public InfoBarErrorView()
        {
            this.InitializeComponent();
        }
    }
}
