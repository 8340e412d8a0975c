/*
 * Code-behind for a grid screen that holds a main grid and a second grid of access profiles, both
 * declared in XAML. The constructor checks its two services, builds the controls and then restores
 * both grid layouts. SaveLayout writes the layouts back under the same two keys. ShowPrintPreview
 * sends only the main grid to the preview service.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Presentation.Common.Capabilities;

namespace ObroRio.EasyAccess.Presentation.TimeProfiles.Views.FocusPro
{
    /// <summary>
    /// Interaction logic for ComponentTimeProfilesGridView.xaml
    /// </summary>
    [PhilosophySpecific(Philosophy.FocusPro, Philosophy.Foreign)]
    public sealed partial class ComponentTimeProfilesGridView : UserControl, ICanSaveMyLayout, ICanPrintPreviewGrid
    {
        private const string ViewName = "TimeProfiles.ComponentTimeProfilesGrid";
        /// <summary>
        /// Built from ViewName, so it becomes
        /// TimeProfiles.ComponentTimeProfilesGrid.GrdAccessProfiles, and renaming ViewName changes
        /// both keys.
        /// </summary>
        private const string GrdAccessProfilesName = ViewName + ".GrdAccessProfiles";

        private readonly IGridLayoutPersister layoutPersister;
        private readonly IGridPrintPreview gridPrintPreview;

        public ComponentTimeProfilesGridView(IGridLayoutPersister layoutPersister, IGridPrintPreview gridPrintPreview)
        {
            if (layoutPersister == null)
            {
                throw new ArgumentNullException("layoutPersister");
            }

            if (gridPrintPreview == null)
            {
                throw new ArgumentNullException("gridPrintPreview");
            }

            InitializeComponent();

            this.layoutPersister = layoutPersister;
            this.gridPrintPreview = gridPrintPreview;
            // This must come after InitializeComponent and the field assignments, because
            // LoadLayout reads the named grids and layoutPersister.
            LoadLayout();
        }

        public void SaveLayout()
        {
            layoutPersister.SaveLayout(this.ComponentTimeProfilesGrid, ViewName);
            layoutPersister.SaveLayout(this.GrdAccessProfiles, GrdAccessProfilesName);
        }

        public void LoadLayout()
        {
            this.layoutPersister.LoadLayout(this.ComponentTimeProfilesGrid, ViewName);
            this.layoutPersister.LoadLayout(this.GrdAccessProfiles, GrdAccessProfilesName);
        }

        public void ShowPrintPreview()
        {
            // The owner window is looked up from the control's parent each time the preview is
            // shown.
            this.gridPrintPreview.ShowPrintPreview(this.ComponentTimeProfilesGrid, Window.GetWindow(this.Parent));
        }
    }
}
