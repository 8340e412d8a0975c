namespace ObroRio.EasyAccess.Presentation.MediaBlockWizard.Views
{
    #region

    using System.Windows.Controls;

    using ObroRio.EasyAccess.Common.Core.Philosophy;
    using ObroRio.EasyAccess.Presentation.Common.Capabilities;
    using System.Diagnostics.CodeAnalysis;

    #endregion

    /// <summary> The blocked media summary view. </summary>
    [PhilosophySpecific(Philosophy.FocusPro)]
    public sealed partial class BlockedMediaSummaryView : UserControl, ICanSaveMyLayout
    {
        /// <summary>
        /// This string keys the saved layout; renaming it makes the grid start again with its
        /// default columns.
        /// </summary>
        private const string GrdRevertJobsName = "MediaBlockWizard.BlockedMediaSummaryt.GrdSelectedMedium";
        /// <summary>
        /// The stored key is not prefixed with this wizard's name, so it is shared with any other
        /// grid saving under the same string.
        /// </summary>
        private const string GrdAffectedElecomsName = "Jobs.JobsRevert.GrdAffectedElecoms";

        private readonly IGridLayoutPersister layoutPersister;
        
        /// <summary> Initializes a new instance of the <see cref="BlockedMediaSummaryView"/> class. </summary>
        /// <param name="layoutPersister"> The layout Persister. </param>
        public BlockedMediaSummaryView(IGridLayoutPersister layoutPersister)
        {
            // The grids must exist before the layout is loaded, so this call comes first.
            this.InitializeComponent();

            this.layoutPersister = layoutPersister;

            // Layout is loaded while constructing the view, before it is shown.
            this.LoadLayout();
        }

        /// <summary> Saves layout. </summary>
        public void SaveLayout()
        {
            // Each grid is saved under its own key; swapping the keys would give one grid the
            // other's columns.
            this.layoutPersister.SaveLayout(this.GrdSelectedMedium, GrdRevertJobsName);
            this.layoutPersister.SaveLayout(this.GrdAffectedElecoms, GrdAffectedElecomsName);
        }

        /// <summary> Loads a layout. </summary>
        public void LoadLayout()
        {
            this.layoutPersister.LoadLayout(this.GrdSelectedMedium, GrdRevertJobsName);
            this.layoutPersister.LoadLayout(this.GrdAffectedElecoms, GrdAffectedElecomsName);
        }
    }
}
