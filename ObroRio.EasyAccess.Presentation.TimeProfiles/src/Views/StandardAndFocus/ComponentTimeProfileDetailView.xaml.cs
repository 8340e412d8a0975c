using System.Windows.Controls;
using ObroRio.EasyAccess.Common.Core.Philosophy;

namespace ObroRio.EasyAccess.Presentation.TimeProfiles.Views.StandardAndFocus
{
    /// <summary>Interaction logic for ComponentTimeProfileDetailView.xaml</summary>
    [PhilosophySpecific(Philosophy.Standard, Philosophy.Focus)]
    public partial class ComponentTimeProfileDetailView : UserControl
    {
        public ComponentTimeProfileDetailView()
        {
            // Shares its class name with the FocusPro view; the namespace and the Standard and
            // Focus marking keep the two apart.
            InitializeComponent();
        }
    }
}
