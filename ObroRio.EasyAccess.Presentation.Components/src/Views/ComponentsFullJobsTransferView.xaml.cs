using System.Windows.Controls;

namespace ObroRio.EasyAccess.Presentation.Components.Views
{
    /// <summary>
    /// Dialog choosing the electronic components whose full jobs are prepared.
    /// </summary>
    public partial class ComponentsFullJobsTransferView : UserControl
    {
        public ComponentsFullJobsTransferView()
        {
            this.InitializeComponent();
        }
    }
}
