/*
 * Code-behind for the Foreign-edition designation reorder view, which restores its item grid's
 * layout when built and stores it on demand. The grid's layout is stored under a single fixed key,
 * and InitializeComponent runs first so that grid exists before LoadLayout.
 */
using DevExpress.Xpf.Grid;

using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Presentation.Common.Capabilities;

namespace ObroRio.EasyAccess.Presentation.Media.Views.Foreign
{
    [PhilosophySpecific(Philosophy.Foreign)]
    public sealed partial class DesignationReorderView : ICanSaveMyLayout
    {
        #region Private fields

        /// <summary>
        /// Same key in SaveLayout and LoadLayout, so a saved layout is restored to this grid.
        /// </summary>
        private const string GrdDesignationReorderName = "Media.DesignationReorder.GrdItemsToReorder";
        private readonly IGridLayoutPersister layoutPersister;

        #endregion

        #region Construction

        public DesignationReorderView(IGridLayoutPersister layoutPersister)
        {
            InitializeComponent();
            this.layoutPersister = layoutPersister;
            LoadLayout();
        }

        #endregion

        #region Implementation of ICanSaveMyLayout

        public void SaveLayout()
        {
            layoutPersister.SaveLayout(GrdItemsToReorder, GrdDesignationReorderName);
        }

        public void LoadLayout()
        {
            layoutPersister.LoadLayout(GrdItemsToReorder, GrdDesignationReorderName);
        }

        #endregion
    }
}
