namespace ObroRio.EasyAccess.Presentation.Media.Views
{
    using ObroRio.EasyAccess.Presentation.Common.Capabilities;

    /// <summary>
    /// MediaDepotListView
    /// </summary>
    public sealed partial class MediaDepotListView : System.Windows.Controls.UserControl, ICanSaveMyLayout
    {
        
        private const string ViewName = "Media.MediaDepot";

        #pragma warning disable 649

        private readonly IGridLayoutPersister layoutPersister;

        #pragma warning restore 649

        /// <summary>
        /// Initializes a new instance of the MediaDepotListView type.
        /// </summary>
        /// <param name="layoutPersister">The layout persister</param>
        public MediaDepotListView(IGridLayoutPersister layoutPersister) {
            this.InitializeComponent();
            this.layoutPersister = layoutPersister;
            this.LoadLayout();
        }

        /// <summary>
        /// Saves the user's layout preferences.
        /// </summary>
        public void SaveLayout() {
            this.layoutPersister.SaveLayout(this.GrdMediaDepot, ViewName);
        }

        /// <summary>
        /// Loads the user's layout preferences.
        /// </summary>
        public void LoadLayout() {
            this.layoutPersister.LoadLayout(this.GrdMediaDepot, ViewName);
        }

    }
}
