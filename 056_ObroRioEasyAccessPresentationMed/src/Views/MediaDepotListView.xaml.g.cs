namespace ObroRio.EasyAccess.Presentation.Media.Views
{
    using ObroRio.EasyAccess.Presentation.Common.Capabilities;


    /// <summary>
    /// MediaDepotListView
    /// </summary>
    public sealed partial class MediaDepotListView : System.Windows.Controls.UserControl, ICanSaveMyLayout, System.Windows.Markup.IComponentConnector
    {
        
        private const string ViewName = "Media.MediaDepot";

        #pragma warning disable 649

        private readonly IGridLayoutPersister layoutPersister;

        internal DevExpress.Xpf.Grid.GridControl GrdMediaDepot;
        
        #pragma warning restore 649

        private bool _contentLoaded;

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
        
        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/ObroRio.EasyAccess.Presentation.Media;component/views/mediadepotlistview.xaml", System.UriKind.Relative);
            System.Windows.Application.LoadComponent(this, resourceLocater);
        }

        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
                this.GrdMediaDepot = ((DevExpress.Xpf.Grid.GridControl)(target));
                return;
            }
            this._contentLoaded = true;
        }
    }
}
