/*
 * Code-behind for the media-assignment view that restores the layouts of its two grids when it is
 * constructed and saves them on request, with each grid stored under its own fixed key.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;

using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Presentation.Common.Capabilities;

namespace ObroRio.EasyAccess.Presentation.AccessProfiles.Views
{
	[PhilosophySpecific(Philosophy.FocusPro)]
	public sealed partial class AccessProfileAssignMediaDetailView : UserControl, ICanSaveMyLayout
	{
		/// <summary>
		/// These are the keys under which each grid's layout is stored. Save and load use the same
		/// key for each grid.
		/// </summary>
		private const string GrdItemsToAssignLeft = "AccessProfiles.AccessProfileAssignMedia.GrdItemsToAssign";

		private const string GrdItemsToUnassignRight =
			"AccessProfiles.AccessProfileAssignMedia.GrdItemsToUnassign";

		private readonly IGridLayoutPersister layoutPersister;

		public AccessProfileAssignMediaDetailView(IGridLayoutPersister layoutPersister)
		{
			InitializeComponent();
			this.layoutPersister = layoutPersister;
			// LoadLayout runs only after InitializeComponent has created the grids and the
			// persister field is set, because it uses both.
			LoadLayout();
		}

		public void SaveLayout()
		{
			this.layoutPersister.SaveLayout(this.GrdItemsToAssign, GrdItemsToAssignLeft);
			this.layoutPersister.SaveLayout(this.GrdItemsToUnassign, GrdItemsToUnassignRight);
		}

		public void LoadLayout()
		{
			this.layoutPersister.LoadLayout(this.GrdItemsToAssign, GrdItemsToAssignLeft);
			this.layoutPersister.LoadLayout(this.GrdItemsToUnassign, GrdItemsToUnassignRight);
		}
	}
}
