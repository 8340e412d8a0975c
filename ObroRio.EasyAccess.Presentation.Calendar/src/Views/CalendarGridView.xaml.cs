/*
 * Code-behind for the calendar grid view, marked for all four listed philosophies. It keeps the
 * layouts of three grids (the calendar grid, its dates grid and its assigned-components grid),
 * each under its own key, through an IGridLayoutPersister. It also opens a print preview of the
 * calendar grid through IGridPrintPreview. The constructor rejects null services, builds the
 * controls, stores the services and then restores the saved layouts.
 */
using System;
using System.Windows;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Presentation.Common.Capabilities;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;

namespace ObroRio.EasyAccess.Presentation.Calendar.Views
{
    [PhilosophySpecific(Philosophy.Standard, Philosophy.Focus, Philosophy.FocusPro, Philosophy.Foreign)]
    public sealed partial class CalendarGridView : ICanSaveMyLayout, ICanPrintPreviewGrid
    {
        #region Constants

        /// <summary>
        /// These are layout storage keys; save and load use the same key for each grid, so changing
        /// a key means a previously saved layout is no longer found.
        /// </summary>
        private const string ViewName = "Calendar.CalendarGrid";
        private const string CalendarDatesName = "Calendar.CalendarGrid.CalendarDates";
        private const string GrdAssignedComponentsName = "Calendar.CalendarGrid.GrdAssignedComponents";

        private readonly IGridLayoutPersister layoutPersister;
        private readonly IGridPrintPreview gridPrintPreview;

        #endregion

        #region ICanSaveMyLayout

        public void SaveLayout()
        {
            layoutPersister.SaveLayout(CalendarGrid, ViewName);
            layoutPersister.SaveLayout(GrdCalendarDates, CalendarDatesName);
            layoutPersister.SaveLayout(GrdAssignedComponents, GrdAssignedComponentsName);
        }

        public void LoadLayout()
        {
            layoutPersister.LoadLayout(CalendarGrid, ViewName);
            layoutPersister.LoadLayout(GrdCalendarDates, CalendarDatesName);
            layoutPersister.LoadLayout(GrdAssignedComponents, GrdAssignedComponentsName);
        }

        #endregion

        #region Constructor

        public CalendarGridView(IGridLayoutPersister layoutPersister, IGridPrintPreview gridPrintPreview)
        {
            if (layoutPersister == null)
            {
                throw new ArgumentNullException("layoutPersister");
            }

            if (gridPrintPreview == null)
            {
                throw new ArgumentNullException("gridPrintPreview");
            }

            // The grid fields exist only after this call, so LoadLayout must come after it.
            InitializeComponent();

            this.layoutPersister = layoutPersister;
            this.gridPrintPreview = gridPrintPreview;

            LoadLayout();
        }

        #endregion

        #region ICanPrintPreview

        public void ShowPrintPreview()
        {
            // Only the main calendar grid is previewed, and the window that holds this view's
            // parent is passed along with it.
            gridPrintPreview.ShowPrintPreview(CalendarGrid, Window.GetWindow(Parent));
        }
        #endregion
    }
}
