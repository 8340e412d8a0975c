/*
 * Code-behind for the kill media list. The constructor loads and SaveLayout stores the layouts of
 * two grids through an injected persister. When the view is loaded inside a ModalDialog on a
 * narrow primary screen, it shrinks that dialog.
 */
using ObroRio.EasyAccess.Presentation.Common.Capabilities;
using System.Windows;
using System.Windows.Controls;
using ObroRio.EasyAccess.Presentation.CustomControls;

namespace ObroRio.EasyAccess.Presentation.Devices.Views
{
    public sealed partial class KillMediaListView : UserControl, ICanSaveMyLayout
    {

        #region Constants

        /// <summary>
        /// The keys use Devices.KillMedia rather than the view's class name. Changing either string
        /// means layouts saved under the old key are no longer requested.
        /// </summary>
        private const string GrdItemsToAssignName = "Devices.KillMedia.GrdItemsToAssign";
        private const string GrdItemsToUnassignName = "Devices.KillMedia.GrdItemsToUnassign";
        #endregion

        #region Fields

        private readonly IGridLayoutPersister layoutPersister;
        #endregion

        #region Ctor
        public KillMediaListView(IGridLayoutPersister layoutPersister)
        {
            this.InitializeComponent();
            this.layoutPersister = layoutPersister;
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
        #endregion
        /// <summary>
        /// PrimaryScreenWidth is in device-independent units. At a width of 1024 the dialog is set
        /// to 900 wide, while at 1280 its width is left alone. If the parent is not a ModalDialog,
        /// the as-cast yields null and nothing changes.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            var modalDialog= this.Parent as ModalDialog;
            if (SystemParameters.PrimaryScreenWidth < 1200 && modalDialog != null)
            {
                modalDialog.Width = 900;
            }
        }
    }
}
