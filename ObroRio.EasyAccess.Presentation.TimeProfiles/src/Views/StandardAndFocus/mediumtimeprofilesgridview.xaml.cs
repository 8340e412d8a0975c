/*
 * Code-behind for the Standard and Focus variant of the medium time profile grid screen, with a
 * main grid and a media grid declared in XAML. The constructor checks its two services, builds the
 * controls and restores both layouts. SaveLayout writes the layouts back under the same keys.
 * ShowPrintPreview previews only the main grid, using the parent's window as owner.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Presentation.Common.Capabilities;

namespace ObroRio.EasyAccess.Presentation.TimeProfiles.Views.StandardAndFocus
{
    /// <summary>
    /// Interaction logic for MediumTimeProfilesGridView.xaml
    /// </summary>
    [PhilosophySpecific(Philosophy.Standard, Philosophy.Focus)]
    public sealed partial class MediumTimeProfilesGridView : UserControl, ICanSaveMyLayout, ICanPrintPreviewGrid
    {
        /// <summary>
        /// This key is shared with the FocusPro MediumTimeProfilesGridView, so both variants keep
        /// the main grid layout under TimeProfiles.MediumTimeProfilesGrid.
        /// </summary>
        private const string ViewName = "TimeProfiles.MediumTimeProfilesGrid";
        /// <summary>
        /// This is spelled out in full but equals ViewName plus .GrdMedia, so it does not follow
        /// ViewName if that constant changes.
        /// </summary>
        private const string GrdMediaName = "TimeProfiles.MediumTimeProfilesGrid.GrdMedia";

        private readonly IGridLayoutPersister layoutPersister;
        private readonly IGridPrintPreview gridPrintPreview;


        public MediumTimeProfilesGridView(IGridLayoutPersister layoutPersister, IGridPrintPreview gridPrintPreview)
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
            // LoadLayout must follow InitializeComponent and the field assignments, or it would
            // reach grids and a persister that do not yet exist.
            LoadLayout();
        }

        public void SaveLayout()
        {
            layoutPersister.SaveLayout(this.MediumTimeProfilesGrid, ViewName);
            layoutPersister.SaveLayout(this.GrdMedia, GrdMediaName);
        }

        public void LoadLayout()
        {
            this.layoutPersister.LoadLayout(this.MediumTimeProfilesGrid, ViewName);
            this.layoutPersister.LoadLayout(this.GrdMedia, GrdMediaName);
        }
        public void ShowPrintPreview()
        {
            this.gridPrintPreview.ShowPrintPreview(this.MediumTimeProfilesGrid, Window.GetWindow(this.Parent));
        }
    }
}
