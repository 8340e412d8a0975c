/*
 * Code-behind for the access-profile detail view that stores the layouts of its four door-group
 * and component grids under fixed keys. It restores them at construction and saves them on
 * request. Once the view is loaded, it scrolls its scroller back to the top.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Presentation.Common.Capabilities;

namespace ObroRio.EasyAccess.Presentation.AccessProfiles.Views
{
	[PhilosophySpecific(Philosophy.FocusPro)]
	public sealed partial class AccessProfileDetailView : UserControl, ICanSaveMyLayout
	{
		/// <summary>
		/// Each grid is paired with one key, and SaveLayout and LoadLayout use it the same way, so
		/// changing a key stops previously saved layouts from loading.
		/// </summary>
		private const string SelectedAssignedDoorGroupsLeft = "AccessProfiles.AccessProfileDetail.GrdSelectedAssignedDoorGroups";

		private const string SelectedUnassignedDoorGroupsRight =
			"AccessProfiles.AccessProfileDetail.GrdSelectedUnassignedDoorGroups";

		private const string SelectedAssignedComponentsLeft =
			"AccessProfiles.AccessProfileDetail.GrdSelectedAssignedComponents";

		private const string SelectedUnassignedComponentsRight =
			"AccessProfiles.AccessProfileDetail.GrdSelectedUnassignedComponent";

		private readonly IGridLayoutPersister layoutPersister;

		public void SaveLayout()
		{
			this.layoutPersister.SaveLayout(this.GrdSelectedAssignedDoorGroups, SelectedAssignedDoorGroupsLeft);
			this.layoutPersister.SaveLayout(this.GrdSelectedUnassignedDoorGroups, SelectedUnassignedDoorGroupsRight);
			this.layoutPersister.SaveLayout(this.GrdSelectedAssignedComponents, SelectedAssignedComponentsLeft);
			this.layoutPersister.SaveLayout(this.GrdSelectedUnassignedComponents, SelectedUnassignedComponentsRight);
		}

		public void LoadLayout()
		{
			this.layoutPersister.LoadLayout(this.GrdSelectedAssignedDoorGroups, SelectedAssignedDoorGroupsLeft);
			this.layoutPersister.LoadLayout(this.GrdSelectedUnassignedDoorGroups, SelectedUnassignedDoorGroupsRight);
			this.layoutPersister.LoadLayout(this.GrdSelectedAssignedComponents, SelectedAssignedComponentsLeft);
			this.layoutPersister.LoadLayout(this.GrdSelectedUnassignedComponents, SelectedUnassignedComponentsRight);
		}

		public AccessProfileDetailView(IGridLayoutPersister layoutPersister)
		{
			InitializeComponent();
			this.layoutPersister = layoutPersister;
			// Layouts are restored here, after InitializeComponent creates the grids and the
			// persister is assigned, rather than in the Loaded handler.
			LoadLayout();
			this.Loaded += this.OnLoaded;
		}

		private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
			// WPF raises Loaded each time the control enters a visual tree, so the view returns to
			// the top whenever it is shown again.
			Scroller.ScrollToTop();
		}
	}
}
