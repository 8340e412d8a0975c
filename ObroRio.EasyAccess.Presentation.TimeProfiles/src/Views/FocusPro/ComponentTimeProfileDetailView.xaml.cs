/*
 * WPF code-behind for a user control tagged for FocusPro and Foreign; it only loads its
 * markup-defined layout.
 */
using System.Windows;
using System.Windows.Controls;
using ObroRio.EasyAccess.Common.Core.Philosophy;

namespace ObroRio.EasyAccess.Presentation.TimeProfiles.Views.FocusPro
{
    /// <summary>Interaction logic for ComponentTimeProfileDetailView.xaml</summary>
    [PhilosophySpecific(Philosophy.FocusPro, Philosophy.Foreign)]
    public partial class ComponentTimeProfileDetailView : UserControl
    {
        public ComponentTimeProfileDetailView()
        {
            // Builds the control from its markup and sets fields for named elements, so nothing
            // may use them earlier.
            InitializeComponent();
        }
    }
}
