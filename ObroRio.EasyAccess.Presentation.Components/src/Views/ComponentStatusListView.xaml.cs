using System.Windows.Controls;

namespace ObroRio.EasyAccess.Presentation.Components.Views
{
    /// <summary>
    /// Dialog listing the component statuses.
    /// </summary>
    public partial class ComponentStatusListView : UserControl
    {
        public ComponentStatusListView()
        {
            this.InitializeComponent();
        }
    }
}
