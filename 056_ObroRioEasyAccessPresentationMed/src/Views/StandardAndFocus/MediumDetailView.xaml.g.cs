namespace ObroRio.EasyAccess.Presentation.Media.Views.StandardAndFocus
{
    using ObroRio.EasyAccess.Presentation.Common.Capabilities;


    /// <summary>
    /// MediumDetailView
    /// </summary>
    [ObroRio.EasyAccess.Common.Core.Philosophy.PhilosophySpecificAttribute(new ObroRio.EasyAccess.Common.Core.Philosophy.Philosophy[] {
            ObroRio.EasyAccess.Common.Core.Philosophy.Philosophy.Standard,
            ObroRio.EasyAccess.Common.Core.Philosophy.Philosophy.Focus})]
    public sealed partial class MediumDetailView : System.Windows.Controls.UserControl, ICanSaveMyLayout, System.Windows.Markup.IComponentConnector {
        
        private const string GridNameLeft = "Media.MediaDetail.StandardAndFocus.GrdAuthorizedComponents";

        private const string GridNameRight = "Media.MediaDetail.StandardAndFocus.GrdAvailableComponents";

        #pragma warning disable 649

        private readonly IGridLayoutPersister layoutPersister;

        internal DevExpress.Xpf.Core.DXTabControl TabControl;

        internal ObroRio.EasyAccess.Presentation.CustomControls.Switch HasCommunicationFunctionSwitch;

        internal ObroRio.EasyAccess.Presentation.CustomControls.Switch StartDateSwitch;

        internal ObroRio.EasyAccess.Presentation.CustomControls.Switch EndDateSwitch;

        internal ObroRio.EasyAccess.Presentation.CustomControls.Switch AutoUpdateEndDateSwitch;

        internal ObroRio.EasyAccess.Presentation.CustomControls.Switch CollectBatteryStatusSwitch;

        internal ObroRio.EasyAccess.Presentation.CustomControls.Switch CollectEventsSwitch;

        internal DevExpress.Xpf.Grid.GridControl GrdAuthorizedComponents;

        internal DevExpress.Xpf.Grid.GridControl GrdAvailableComponents;
        
        #pragma warning restore 649

        private bool _contentLoaded;

        /// <summary>
        /// Saves user interface layout of the editor.
        /// </summary>
        public void SaveLayout() {
            this.layoutPersister.SaveLayout(this.GrdAuthorizedComponents, GridNameLeft);
            this.layoutPersister.SaveLayout(this.GrdAvailableComponents, GridNameRight);
        }
        
        /// <summary>
        /// Loads user interface layout into the editor.
        /// </summary>
        public void LoadLayout() {
            this.layoutPersister.LoadLayout(this.GrdAuthorizedComponents, GridNameLeft);
            this.layoutPersister.LoadLayout(this.GrdAvailableComponents, GridNameRight);
        }
        
        /// <summary>
        /// Initializes a new instance of the MediumDetailView type.
        /// </summary>
        /// <param name="layoutPersister">The grid layout persister.</param>
        /// <exception cref="T:System.ArgumentNullException">
        /// <paramref name="layoutPersister"/> is null.
        /// </exception>
        public MediumDetailView(Presentation.Common.Capabilities.IGridLayoutPersister layoutPersister) {
            if ((layoutPersister == null)) {
                throw new System.ArgumentNullException("layoutPersister");
            }
            this.InitializeComponent();
            this.layoutPersister = layoutPersister;
            this.LoadLayout();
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
            System.Uri resourceLocater = new System.Uri("/ObroRio.EasyAccess.Presentation.Media;component/views/standardandfocus/medium" +
                    "detailview.xaml", System.UriKind.Relative);
            System.Windows.Application.LoadComponent(this, resourceLocater);
        }

        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
                this.TabControl = ((DevExpress.Xpf.Core.DXTabControl)(target));
                return;
            case 2:
                this.HasCommunicationFunctionSwitch = ((ObroRio.EasyAccess.Presentation.CustomControls.Switch)(target));
                return;
            case 3:
                this.StartDateSwitch = ((ObroRio.EasyAccess.Presentation.CustomControls.Switch)(target));
                return;
            case 4:
                this.EndDateSwitch = ((ObroRio.EasyAccess.Presentation.CustomControls.Switch)(target));
                return;
            case 5:
                this.AutoUpdateEndDateSwitch = ((ObroRio.EasyAccess.Presentation.CustomControls.Switch)(target));
                return;
            case 6:
                this.CollectBatteryStatusSwitch = ((ObroRio.EasyAccess.Presentation.CustomControls.Switch)(target));
                return;
            case 7:
                this.CollectEventsSwitch = ((ObroRio.EasyAccess.Presentation.CustomControls.Switch)(target));
                return;
            case 8:
                this.GrdAuthorizedComponents = ((DevExpress.Xpf.Grid.GridControl)(target));
                return;
            case 9:
                this.GrdAvailableComponents = ((DevExpress.Xpf.Grid.GridControl)(target));
                return;
            }
            this._contentLoaded = true;
        }
    }
}
