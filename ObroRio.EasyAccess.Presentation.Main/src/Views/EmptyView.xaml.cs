/*
 * Code-behind of the empty view; the constructor only loads its XAML.
 */
using System.Windows.Controls;

namespace ObroRio.EasyAccess.Presentation.Main.Views
{
    public partial class EmptyView : UserControl
    {
        public EmptyView()
        {
            this.InitializeComponent();
        }
    }
}
