using System.Windows.Controls;

namespace ObroRio.EasyAccess.Presentation.Components.Views
{
    /// <summary>
    /// Reorder dialog of the entry points.
    /// </summary>
    public partial class EntryPointReorderView : UserControl
    {
        public EntryPointReorderView()
        {
            this.InitializeComponent();
        }
    }
}
