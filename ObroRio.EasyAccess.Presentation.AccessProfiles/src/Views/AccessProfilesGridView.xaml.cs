/*
 * Code-behind for the access-profile list view that rejects missing services, restores the layouts
 * of its main grid and three other grids at construction, and saves them on request. Excel export
 * and print preview act only on the main AccessProfilesGrid. After a grid finishes sorting, its
 * focused row is cleared.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Presentation.Common.Capabilities;

namespace ObroRio.EasyAccess.Presentation.AccessProfiles.Views
{
	[PhilosophySpecific(Philosophy.FocusPro)]
	public sealed partial class AccessProfilesGridView : UserControl, ICanSaveMyLayout, ICanExportGrid, ICanPrintPreviewGrid
	{
		private const string ViewName = "AccessProfiles.AccessProfilesGrid";
		private const string DoorGroupsGridName = "AccessProfiles.AccessProfilesGrid.DoorGroupsGrid";
		private const string AllowedComponentsName = "AccessProfiles.AccessProfilesGrid.AllowedComponents";
		private const string AssignedMediaName = "AccessProfiles.AccessProfilesGrid.AssignedMedia";

		private readonly IGridLayoutPersister layoutPersister;
		private readonly IGridExporter gridExporter;
		private readonly IGridPrintPreview gridPrintPreview;

		public AccessProfilesGridView(IGridLayoutPersister layoutPersister, IGridExporter gridExporter, IGridPrintPreview gridPrintPreview)
		{
			// The services are checked before InitializeComponent, so a missing one fails
			// construction before any controls are built.
			if (layoutPersister == null)
			{
				throw new ArgumentNullException("layoutPersister");
			}

			if (gridExporter == null)
			{
				throw new ArgumentNullException("gridExporter");
			}

			if (gridPrintPreview == null)
			{
				throw new ArgumentNullException("gridPrintPreview");
			}

			InitializeComponent();

			this.layoutPersister = layoutPersister;
			this.gridExporter = gridExporter;
			this.gridPrintPreview = gridPrintPreview;

			LoadLayout();
		}

		public void LoadLayout()
		{
			// Each grid uses the same key here as in SaveLayout. The main grid's key is the view
			// name itself.
			this.layoutPersister.LoadLayout(this.AccessProfilesGrid, ViewName);
			this.layoutPersister.LoadLayout(this.DoorGroupsGrid, DoorGroupsGridName);
			this.layoutPersister.LoadLayout(this.AllowedComponents, AllowedComponentsName);
			this.layoutPersister.LoadLayout(this.AssignedMedia, AssignedMediaName);
		}

		public void SaveLayout()
		{
			this.layoutPersister.SaveLayout(this.AccessProfilesGrid, ViewName);
			this.layoutPersister.SaveLayout(this.DoorGroupsGrid, DoorGroupsGridName);
			this.layoutPersister.SaveLayout(this.AllowedComponents, AllowedComponentsName);
			this.layoutPersister.SaveLayout(this.AssignedMedia, AssignedMediaName);
		}

		[SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1650:ElementDocumentationMustBeSpelledCorrectly", Justification = "Reviewed. Suppression is OK here.")]
		public void ExportToXls()
		{
			this.gridExporter.ExportToXls(this.AccessProfilesGrid);
		}

		public void ShowPrintPreview()
		{
			// The preview is owned by the window that contains this view's parent element.
			this.gridPrintPreview.ShowPrintPreview(this.AccessProfilesGrid, Window.GetWindow(this.Parent));
		}

		/// <summary>
		/// Clearing FocusedRow after a sort leaves no row focused, instead of keeping focus on a
		/// record that may have moved to a new position.
		/// </summary>
		private void GridOnEndSorting(object sender, EventArgs e)
		{
			(sender as DevExpress.Xpf.Grid.GridControl).View.FocusedRow = null;
		}
	}
}
