/*
 * Hosts the designation reorder grid and keeps its column layout between sessions through the
 * injected IGridLayoutPersister, stored under one fixed key.
 */
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Presentation.Common.Capabilities;
using System.Windows.Controls;

namespace ObroRio.EasyAccess.Presentation.Media.Views
{
    [PhilosophySpecific(Philosophy.FocusPro, Philosophy.Standard, Philosophy.Focus)]
    public sealed partial class DesignationReorderView : UserControl, ICanSaveMyLayout
    {
        #region Fields

        /// <summary>
        /// Both SaveLayout and LoadLayout use this key, so a layout is read back only from the key
        /// it was written under.
        /// </summary>
        private const string GrdDesignationReorderName = "Media.DesignationReorder.GrdItemsToReorder"; 

        private readonly IGridLayoutPersister layoutPersister;

        #endregion Fields

        public DesignationReorderView(IGridLayoutPersister layoutPersister)
        {
            // InitializeComponent assigns the GrdItemsToReorder field from XAML, so it must run
            // before LoadLayout passes that grid on.
            this.InitializeComponent();
            this.layoutPersister = layoutPersister;
            this.LoadLayout();
        }

        public void SaveLayout()
        {
            layoutPersister.SaveLayout(GrdItemsToReorder, GrdDesignationReorderName);
        }

        public void LoadLayout()
        {
            layoutPersister.LoadLayout(GrdItemsToReorder, GrdDesignationReorderName);
        }
    }
}
