/*
 * Code-behind for the SEP transfer view, which carries a PhilosophySpecific attribute listing
 * FocusPro, Standard and Focus. The constructor loads the layouts of its two grids, the items to
 * assign and the items to unassign, through an injected persister. SaveLayout stores them under
 * keys starting with Devices.JobsSepTransfer. The busy indicator gets a template from this view's
 * resources.
 */
using System.Windows;
using System.Windows.Controls;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Presentation.Common.Capabilities;
using ObroRio.EasyAccess.Presentation.CustomControls;

namespace ObroRio.EasyAccess.Presentation.Devices.Views
{
    [PhilosophySpecific(Philosophy.FocusPro, Philosophy.Standard, Philosophy.Focus)]
    public sealed partial class JobsSepTransferView : UserControl, IBusyIndicatorCustomTemplate, ICanSaveMyLayout
    {

        #region Constants
        /// <summary>
        /// These keys differ from the medium transfer view's keys only by their middle part, so the
        /// two views keep separate saved layouts even though their grids share names.
        /// </summary>
        private const string GrdItemsToAssignName = "Devices.JobsSepTransfer.GrdItemsToAssign";
        private const string GrdItemsToUnassignName = "Devices.JobsSepTransfer.GrdItemsToUnassign";

        #endregion

        #region Fields

        private readonly IGridLayoutPersister layoutPersister;
        #endregion

        #region Ctor
        public JobsSepTransferView(IGridLayoutPersister layoutPersister)
        {
            this.InitializeComponent();
            this.layoutPersister = layoutPersister;
            // LoadLayout must come after InitializeComponent, which creates the grids it reads. A
            // null persister fails here with a NullReferenceException.
            this.LoadLayout();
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
                // The medium transfer view reads the same resource key, so each of the two XAML
                // files must define its own JobsTransferProgressTemplate.
                return (DataTemplate)this.Resources["JobsTransferProgressTemplate"];
            }
        }
        #endregion

    }
}
