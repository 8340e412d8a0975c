/*
 * WPF user control for the locking plan settings screen; its layout is declared entirely in XAML.
 */
using System.Windows.Controls;

namespace ObroRio.EasyAccess.Presentation.Lockingplan.Views
{
    /// <summary>
    /// Interaction logic for LockingPlanSettingsView.xaml
    /// </summary>
    public partial class LockingPlanSettingsView : UserControl
    {
        public LockingPlanSettingsView()
        {
            // Loads that XAML markup; without this call the control shows nothing.
            InitializeComponent();
        }
    }
}
