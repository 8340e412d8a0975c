using ObroRio.EasyAccess.Common.Core.Philosophy;
using System.Windows.Controls;

namespace ObroRio.EasyAccess.Presentation.Components.Views
{
    /// <summary>
    /// Dialog transferring the waiting jobs of one component through the connected device.
    /// </summary>
    [PhilosophySpecific(Philosophy.Standard, Philosophy.Focus, Philosophy.FocusPro)]
    public partial class ComponentsLiveJobsTransferView : UserControl
    {
        public ComponentsLiveJobsTransferView()
        {
            this.InitializeComponent();
        }
    }
}
