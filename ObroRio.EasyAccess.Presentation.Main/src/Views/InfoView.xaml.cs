/*
 * Code-behind of the info view; the constructor only loads its XAML.
 */
using System.Windows.Controls;

namespace ObroRio.EasyAccess.Presentation.Main.Views
{
    public partial class InfoView : UserControl
    {
        public InfoView()
        {
            this.InitializeComponent();
        }
    }
}
