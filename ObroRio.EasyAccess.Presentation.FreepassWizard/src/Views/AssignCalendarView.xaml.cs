/*
 * Code-behind for the assign calendar step view that restores and stores the layout of its three
 * grids through an injected IGridLayoutPersister. The constructor loads the saved layouts as soon
 * as the XAML has built the grids, while SaveLayout is left to callers through ICanSaveMyLayout.
 */
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Presentation.Common.Capabilities;

namespace ObroRio.EasyAccess.Presentation.FreepassWizard.Views
{
    /// <summary>
    /// Interaction logic for AssignCalendarView.xaml. 
    /// </summary>
    [PhilosophySpecific(Philosophy.FocusPro)]
    public sealed partial class AssignCalendarView : ICanSaveMyLayout
    {
        /// <summary>
        /// Each grid has its own key, prefixed with wizard and view name, so its layout is stored
        /// apart from grids with the same name in other views.
        /// </summary>
        private const string GrdAvailableCalendarsName = "FreepassWizard.AssignCalendar.GrdAvailableCalendars";
        private const string GrdDetailsName = "FreepassWizard.AssignCalendar.GrdDetails";
        private const string GrdAssignedComponentsName = "FreepassWizard.AssignCalendar.GrdAssignedComponents";

        private readonly IGridLayoutPersister layoutPersister;

        /// <summary>
        /// Initializes a new instance of the <see cref="AssignCalendarView"/> class.
        /// </summary>
        /// <param name="layoutPersister">The layout persister.</param>
        public AssignCalendarView(IGridLayoutPersister layoutPersister)
        {
            // InitializeComponent must run first, since the grid fields it creates from XAML are
            // null before it and LoadLayout uses them.
            InitializeComponent();
            this.layoutPersister = layoutPersister;
            LoadLayout();
        }

        /// <summary>
        /// Saves the layout.
        /// </summary>
        public void SaveLayout()
        {
            layoutPersister.SaveLayout(GrdAvailableCalendars, GrdAvailableCalendarsName);
            layoutPersister.SaveLayout(GrdDetails, GrdDetailsName);
            layoutPersister.SaveLayout(GrdAssignedComponents, GrdAssignedComponentsName);
        }

        /// <summary>
        /// Loads the layout.
        /// </summary>
        public void LoadLayout()
        {
            layoutPersister.LoadLayout(GrdAvailableCalendars, GrdAvailableCalendarsName);
            layoutPersister.LoadLayout(GrdDetails, GrdDetailsName);
            layoutPersister.LoadLayout(GrdAssignedComponents, GrdAssignedComponentsName);
        }
    }
}
