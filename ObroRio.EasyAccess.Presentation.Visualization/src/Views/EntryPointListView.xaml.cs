/*
 * Code-behind of the entry point list view; the constructor only loads its XAML.
 */
using System.Windows.Controls;

namespace ObroRio.EasyAccess.Presentation.Visualization.Views
{
    public partial class EntryPointListView : UserControl
    {
        public EntryPointListView()
        {
            this.InitializeComponent();
        }
    }
}
