/*
 * WPF user control whose content comes entirely from its XAML, tagged for the Standard and Focus
 * philosophies.
 */
using System.Windows.Controls;
using ObroRio.EasyAccess.Common.Core.Philosophy;

namespace ObroRio.EasyAccess.Presentation.TimeProfiles.Views.StandardAndFocus {
    [PhilosophySpecific(Philosophy.Standard, Philosophy.Focus)]
    public partial class MediumTimeProfileDetailView : UserControl {
        public MediumTimeProfileDetailView() {
            // Loads the XAML-defined child elements; without this call the control shows nothing.
            InitializeComponent();
        }
    }
}
