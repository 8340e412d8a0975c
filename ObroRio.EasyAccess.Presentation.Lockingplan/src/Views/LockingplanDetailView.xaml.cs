/*
 * WPF user control for the locking plan detail screen; all its visual content comes from XAML.
 */
using System.Windows.Controls;

namespace ObroRio.EasyAccess.Presentation.Lockingplan.Views
{
    /// <summary>
    /// Interaction logic for LockingplanDetailView.xaml
    /// </summary>
    public partial class LockingplanDetailView : UserControl
    {
        public LockingplanDetailView()
        {
            // Builds the elements declared in XAML; skipping it leaves the control blank.
            InitializeComponent();
        }
    }
}
