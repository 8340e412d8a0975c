/*
 * Code-behind that only loads the XAML of the locking plan deletion view.
 */
using System.Windows.Controls;

namespace ObroRio.EasyAccess.Presentation.Export.Views
{
    public partial class LockingPlanDeletionView : UserControl
    {
        public LockingPlanDeletionView()
        {
            this.InitializeComponent();
        }
    }
}
