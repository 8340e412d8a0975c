/*
 * Hosts the media selection grids and persists their layouts through an injected
 * IGridLayoutPersister. The stored layout is loaded in the constructor, and SaveLayout writes both
 * grids back under the same keys.
 */
namespace ObroRio.EasyAccess.Presentation.MediaBlockWizard.Views
{
    #region

    using System.Windows.Controls;

    using ObroRio.EasyAccess.Common.Core.Philosophy;
    using ObroRio.EasyAccess.Presentation.Common.Capabilities;
    using System.Diagnostics.CodeAnalysis;

    #endregion

    /// <summary> The media selection view. </summary>
    [PhilosophySpecific(Philosophy.FocusPro)]
    public sealed partial class MediaSelectionView : UserControl, ICanSaveMyLayout
    {
        /// <summary>
        /// Each grid has its own fixed key, and LoadLayout and SaveLayout pair each grid with the
        /// same key.
        /// </summary>
        private const string GrdSelectedMediumName = "MediaBlockWizard.MediaSelection.GrdSelectedMedium";
        private const string GrdAvailableMediumName = "MediaBlockWizard.MediaSelection.GrdAvailableMedium";
        
        private readonly IGridLayoutPersister layoutPersister;

        /// <summary> Initializes a new instance of the <see cref="MediaSelectionView"/> class. </summary>
        /// <param name="layoutPersister"> The layout Persister. </param>
        public MediaSelectionView(
            IGridLayoutPersister layoutPersister)
        {
            this.InitializeComponent();
            
            this.layoutPersister = layoutPersister;
            
            // Runs only after InitializeComponent has created the grids and the persister field is
            // set, because LoadLayout uses both.
            this.LoadLayout();
        }

        /// <summary> Saves layout. </summary>
        public void SaveLayout()
        {
            this.layoutPersister.SaveLayout(this.GrdSelectedMedium, GrdSelectedMediumName);
            this.layoutPersister.SaveLayout(this.GrdAvailableMedium, GrdAvailableMediumName);
        }

        /// <summary> Loads a layout. </summary>
        public void LoadLayout()
        {
            this.layoutPersister.LoadLayout(this.GrdSelectedMedium, GrdSelectedMediumName);
            this.layoutPersister.LoadLayout(this.GrdAvailableMedium, GrdAvailableMediumName);
        }
    }
}
