/*
 * Code-behind for the assign-components dialog, which keeps the column layouts of its assigned and
 * unassigned component grids through an injected IGridLayoutPersister. The layouts are restored
 * once, right after the grids are built, and SaveLayout writes both back under the same keys.
 */
using System.Windows;
using System.Windows.Controls;


using ObroRio.EasyAccess.Presentation.Common.Capabilities;
using ObroRio.EasyAccess.Common.Core.Philosophy;

namespace ObroRio.EasyAccess.Presentation.Calendar.Views
{
    /// <summary>
    /// Interaction logic for CalendarAssignElectronicComponentDetailView.xaml
    /// </summary>
    public sealed partial class CalendarAssignElectronicComponentDetailView : ICanSaveMyLayout
    {
        #region Constants
        /// <summary>
        /// Each grid must be saved and loaded under the same key, or a saved layout is not found
        /// again.
        /// </summary>
        private const string GrdAssignedElectronicComponentLeftName = "Components.CalendarAssignElectronicComponent.GrdAssignedElectronicComponent";
        private const string GrdUnAssignedElectronicComponentRightName = "Components.CalendarAssignElectronicComponent.GrdUnAssignedElectronicComponent";

        private readonly IGridLayoutPersister layoutPersister;
        #endregion

        public CalendarAssignElectronicComponentDetailView(IGridLayoutPersister layoutPersister)
        {
            // InitializeComponent creates the grid fields, so it must run before LoadLayout.
            InitializeComponent();

            this.layoutPersister = layoutPersister;
            LoadLayout();       
        }

        public void SaveLayout()
        {
            layoutPersister.SaveLayout(GrdAssignedElectronicComponent, GrdAssignedElectronicComponentLeftName);
            layoutPersister.SaveLayout(GrdUnAssignedElectronicComponent, GrdUnAssignedElectronicComponentRightName);
        }

        public void LoadLayout()
        {
            layoutPersister.LoadLayout(GrdAssignedElectronicComponent, GrdAssignedElectronicComponentLeftName);
            layoutPersister.LoadLayout(GrdUnAssignedElectronicComponent, GrdUnAssignedElectronicComponentRightName);
        }
    }
}
