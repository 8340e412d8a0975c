/*
 * Code-behind for a grid view used under the Standard and Focus philosophies. It saves and
 * restores the column layouts of two grids and opens a print preview. The layout persister keeps
 * each grid under its own key, and both layouts are restored in the constructor right after the
 * controls are created.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Presentation.Common.Capabilities;

namespace ObroRio.EasyAccess.Presentation.TimeProfiles.Views.StandardAndFocus
{
    [PhilosophySpecific(Philosophy.Standard, Philosophy.Focus)]
    public sealed partial class ComponentTimeProfilesGridView : UserControl, ICanSaveMyLayout, ICanPrintPreviewGrid
    {
        private const string ViewName = "TimeProfiles.ComponentTimeProfilesGrid";
        private const string GrdComponentsName = "TimeProfiles.ComponentTimeProfilesGrid.GrdComponents";

        private readonly IGridLayoutPersister layoutPersister;
        private readonly IGridPrintPreview gridPrintPreview;
        //////////////////////////////////////////////////////////////////////////////////////
        /// Constructors
        /// /////////////////////////////////////////////////////////////////////////////////
        public ComponentTimeProfilesGridView(IGridLayoutPersister layoutPersister, IGridPrintPreview gridPrintPreview)
        {
            // Both services are checked before anything else, so a missing one fails at
            // construction rather than on the first save, load or print.
            if (layoutPersister == null) throw new ArgumentNullException("layoutPersister");
            if (gridPrintPreview == null) throw new ArgumentNullException("gridPrintPreview");

            InitializeComponent();

            this.layoutPersister = layoutPersister;
            this.gridPrintPreview = gridPrintPreview;

            // Must run after InitializeComponent and the field assignments, since it reads both
            // grids and the persister.
            LoadLayout();
        }
        //////////////////////////////////////////////////////////////////////////////////////
        /// Interface Implementations
        /// /////////////////////////////////////////////////////////////////////////////////
        //ICanSaveMyLayout
        public void SaveLayout()
        {
            layoutPersister.SaveLayout(ComponentTimeProfilesGrid, ViewName);
            layoutPersister.SaveLayout(GrdComponents, GrdComponentsName);
        }
        public void LoadLayout()
        {
            layoutPersister.LoadLayout(ComponentTimeProfilesGrid, ViewName);
            layoutPersister.LoadLayout(GrdComponents, GrdComponentsName);
        }

        //ICanPrintPreviewGrid 
        public void ShowPrintPreview()
        {
            // Only the main grid is previewed, and the window that contains this control's parent
            // owns the preview.
            gridPrintPreview.ShowPrintPreview(ComponentTimeProfilesGrid, Window.GetWindow(Parent));
        }
    }
}
