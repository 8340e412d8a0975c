namespace ObroRio.EasyAccess.Presentation.Media.Views.StandardAndFocus
{
    using ObroRio.EasyAccess.Presentation.Common.Capabilities;

    /// <summary>
    /// MediumDetailView
    /// </summary>
    [ObroRio.EasyAccess.Common.Core.Philosophy.PhilosophySpecificAttribute(new ObroRio.EasyAccess.Common.Core.Philosophy.Philosophy[] {
            ObroRio.EasyAccess.Common.Core.Philosophy.Philosophy.Standard,
            ObroRio.EasyAccess.Common.Core.Philosophy.Philosophy.Focus})]
    public sealed partial class MediumDetailView : System.Windows.Controls.UserControl, ICanSaveMyLayout {
        
        private const string GridNameLeft = "Media.MediaDetail.StandardAndFocus.GrdAuthorizedComponents";

        private const string GridNameRight = "Media.MediaDetail.StandardAndFocus.GrdAvailableComponents";

        #pragma warning disable 649

        private readonly IGridLayoutPersister layoutPersister;

        #pragma warning restore 649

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

    }
}
