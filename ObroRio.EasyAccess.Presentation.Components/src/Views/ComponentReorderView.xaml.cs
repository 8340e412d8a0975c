using System.Windows.Controls;

namespace ObroRio.EasyAccess.Presentation.Components.Views
{
    /// <summary>
    /// Reorder dialog of the mechanical components.
    /// </summary>
    public partial class ComponentReorderView : UserControl
    {
        public ComponentReorderView()
        {
            this.InitializeComponent();
        }
    }
}
