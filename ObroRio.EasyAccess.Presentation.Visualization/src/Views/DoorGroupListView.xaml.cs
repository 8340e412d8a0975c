/*
 * Code-behind of the door group list view; the constructor only loads its XAML.
 */
using System.Windows.Controls;

namespace ObroRio.EasyAccess.Presentation.Visualization.Views
{
    public partial class DoorGroupListView : UserControl
    {
        public DoorGroupListView()
        {
            this.InitializeComponent();
        }
    }
}
