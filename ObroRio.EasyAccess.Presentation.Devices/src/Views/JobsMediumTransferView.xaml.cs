/*
 * Code-behind for the medium transfer view. The constructor loads the layouts of its two grids,
 * the items to assign and the items to unassign, through an injected persister. SaveLayout stores
 * them under keys starting with Devices.JobsMediumTransfer. The view also gives its busy indicator
 * a template taken from its own resources.
 */
using System.Windows;
using System.Windows.Controls;
using ObroRio.EasyAccess.Presentation.Common.Capabilities;
using ObroRio.EasyAccess.Presentation.CustomControls;

namespace ObroRio.EasyAccess.Presentation.Devices.Views
{
    public sealed partial class JobsMediumTransferView : UserControl, IBusyIndicatorCustomTemplate, ICanSaveMyLayout
    {

        #region Constants
        private const string GrdItemsToAssignName = "Devices.JobsMediumTransfer.GrdItemsToAssign";
        private const string GrdItemsToUnassignName = "Devices.JobsMediumTransfer.GrdItemsToUnassign";
        #endregion

        #region Fields

        private readonly IGridLayoutPersister layoutPersister;
        #endregion
        #region Ctor
        public JobsMediumTransferView(IGridLayoutPersister layoutPersister)
        {
            InitializeComponent();
            // The persister is not null-checked, so a null argument fails one line later in
            // LoadLayout with a NullReferenceException.
            this.layoutPersister = layoutPersister;
            LoadLayout();
        }

        #endregion
        #region Interface Implementation

        public void SaveLayout()
        {
            this.layoutPersister.SaveLayout(this.GrdItemsToAssign, GrdItemsToAssignName);
            this.layoutPersister.SaveLayout(this.GrdItemsToUnassign, GrdItemsToUnassignName);
        }

        public void LoadLayout()
        {
            this.layoutPersister.LoadLayout(this.GrdItemsToAssign, GrdItemsToAssignName);
            this.layoutPersister.LoadLayout(this.GrdItemsToUnassign, GrdItemsToUnassignName);
        }

        public DataTemplate BusyIndicatorCustomTemplate
        {
            get
            {
                // The key is looked up in this control's resources on every get. A missing key
                // gives null, and an entry that is not a DataTemplate makes the cast throw
                // InvalidCastException.
                return (DataTemplate)this.Resources["JobsTransferProgressTemplate"];
            }
        }
        #endregion
    }
}
