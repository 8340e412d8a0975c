using System.Windows.Controls;
using ObroRio.EasyAccess.Common.Core.Philosophy;

namespace ObroRio.EasyAccess.Presentation.Media.Views
{
    /// <summary>
    /// Management status, holder and depot of one medium, with the components that deny a lost
    /// medium; one view for every plan philosophy.
    /// </summary>
    [PhilosophySpecific(Philosophy.Standard, Philosophy.Focus, Philosophy.FocusPro, Philosophy.Foreign)]
    public partial class MediumManagementStatusAssignmentDetailView : UserControl
    {
        public MediumManagementStatusAssignmentDetailView()
        {
            InitializeComponent();
        }
    }
}
