using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Presentation.Common.Capabilities;

namespace ObroRio.EasyAccess.Presentation.FreepassWizard.Views
{
    /// <summary>
    /// Interaction logic for CreateCalendarView.xaml. 
    /// </summary>
    [PhilosophySpecific(Philosophy.FocusPro)]
    public sealed partial class CreateCalendarView : ICanSaveMyLayout
    {
        /// <summary>
        /// This key is where the details grid layout is stored. Changing it drops the layout saved
        /// under the old key.
        /// </summary>
        private const string GrdDetailsName = "FreepassWizard.AssignComponent.GrdDetails";

        private readonly IGridLayoutPersister layoutPersister;

        /// <summary>
        /// Initializes a new instance of the <see cref="CreateCalendarView"/> class.
        /// </summary>
        /// <param name="layoutPersister">The layout persister.</param>
        public CreateCalendarView(IGridLayoutPersister layoutPersister)
        {
            // The grid must exist before LoadLayout uses it, so InitializeComponent runs first.
            InitializeComponent();
            this.layoutPersister = layoutPersister;
            LoadLayout();
        }

        /// <summary>
        /// Saves the layout.
        /// </summary>
        public void SaveLayout()
        {
            // Only the details grid has a layout here. The button and the date navigator are not
            // saved.
            layoutPersister.SaveLayout(GrdDetails, GrdDetailsName);
        }

        /// <summary>
        /// Loads the layout.
        /// </summary>
        public void LoadLayout()
        {
            layoutPersister.LoadLayout(GrdDetails, GrdDetailsName);
        }
    }
}
