/*
 * Loads the entry points of a selected hierarchy, wraps each in a DragDropPackage for a
 * drag-enabled list box, and keeps their highlight and floor-plan flags in step with messages from
 * other views. The messenger registrations made in the constructor drive all updates. A hierarchy
 * selection clears the list and, unless the id is -1, starts an async load that rebuilds both the
 * item list and the package collection. Drop and delete messages flip IsAssignedToFloorPlan, and a
 * door-group selection recomputes highlighting. A drop onto a hierarchy saves the new HierarchyId
 * in a working scope, then reloads and restores the selection by index.
 */
#region using

using ObroRio.EasyAccess.Common.Core.Attributes;
using ObroRio.EasyAccess.Common.Core.LifeTimeScope;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Localization.Presentation;
using ObroRio.EasyAccess.Common.Localization.Presentation.Components;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using DevExpress.Xpf.Grid.DragDrop;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Entity;
using System.Linq;
using Utility.Logging;
using ObroRio.EasyAccess.Data.Model.Visualization;

#endregion

namespace ObroRio.EasyAccess.Presentation.Visualization.ViewModels
{
	public class EntryPointListViewModel : ViewModelBase
	{
		#region Private Fields

		private readonly IEditingScopeProvider scopeProvider;
		private readonly IUiServicesFacade uiServices;
		private readonly IComponentsManager componentsManager;
		private readonly SafeRelayCommand<ListBoxStartDragEventArgs> entryPointListBoxDDManagerStartDragCommand;
		/// <summary>
		/// Starts true and is only cleared when a load completes or fails, so with hierarchy id -1
		/// and no load it stays true.
		/// </summary>
		private bool isLocalBusy = true;
		private readonly ILogger logger;
		/// <summary>
		/// Set on every hierarchy selection; LoadData reads its Value, so a load must only start
		/// after InitializeViewModel has set it.
		/// </summary>
		private int? currentHierarchyId;
		/// <summary>
		/// While set, assignments to SelectedEntryPointDDP are ignored, so selection changes raised
		/// by swapping the collection send no selection message.
		/// </summary>
		private bool isInitializingEntryPoints;
		/// <summary>
		/// Position of the entry point moved to another hierarchy, recorded before a reload and
		/// consumed once by RestoreSelectedEntryPointIndex.
		/// </summary>
		private int? selectedEntryPointIndex;
		/// <summary>
		/// Together with messageHierarchyId, the last pair handled by UpdateEntryPointHierarchy;
		/// both start at 0.
		/// </summary>
		private int messageEntryPointId;
		private int messageHierarchyId;
		private DragDropPackage selectedEntryPointDDP;
		/// <summary>
		/// Holds the same item instances that entryPointDDPList wraps, rebuilt on each load.
		/// </summary>
		private List<EntryPointVisualizationItem> entryPointVisualizationItemList;
		private ObservableCollection<DragDropPackage> entryPointDDPList;

		#endregion

		#region Properties

		public DragDropPackage SelectedEntryPointDDP
		{
			get { return this.selectedEntryPointDDP; }

			set
			{
				// Assignments made during a rebuild are dropped, not deferred.
				if (!this.isInitializingEntryPoints)
				{
					if (this.selectedEntryPointDDP != value)
					{
						this.selectedEntryPointDDP = value;

						// A null selection reaches the message as entry point id 0.
						var selectedItem = this.selectedEntryPointDDP != null ? this.selectedEntryPointDDP.Item as EntryPointVisualizationItem : null;
						this.SendEntryPointSelectionChangedMessage(selectedItem);

						this.RaisePropertyChanged(() => this.SelectedEntryPointDDP);
						// Draggability depends on the selected item, so it is re-raised with the
						// selection.
						this.RaisePropertyChanged(() => this.IsSelectedEntryPointDraggable);
					}
				}
			}
		}
		
		public bool IsSelectedEntryPointDraggable
		{
			// True only when an item is selected and it is not yet placed on the floor plan.
			get { return this.selectedEntryPointDDP != null && !(this.selectedEntryPointDDP.Item as EntryPointVisualizationItem).IsAssignedToFloorPlan; }
		}

		public ObservableCollection<DragDropPackage> EntryPointDDPList
		{
			// Created lazily; InitializeEntryPoints replaces the instance rather than refilling
			// it, which is why it raises a change for this property.
			get { return this.entryPointDDPList ?? (this.entryPointDDPList = new ObservableCollection<DragDropPackage>()); }
		}

		public SafeRelayCommand<ListBoxStartDragEventArgs> EntryPointListBoxDDManagerStartDragCommand
		{
			get { return this.entryPointListBoxDDManagerStartDragCommand; }
		}

		public bool IsLocalBusy
		{
			get { return this.isLocalBusy; }
			private set
			{
				if (this.isLocalBusy != value)
				{
					this.isLocalBusy = value;
					this.RaisePropertyChanged(() => this.IsLocalBusy);
				}
			}
		}

		#endregion

		#region Constructors

		public EntryPointListViewModel(IComponentsManager componentsManager, IEntryPointsManager entrypointsManager, IEditingScopeProvider scopeProvider, IUiServicesFacade uiServices, ILogger logger)
		{
			if (componentsManager == null)
			{
				throw new ArgumentNullException("componentsManager");
			}

			if (entrypointsManager == null)
			{
				throw new ArgumentNullException("entrypointsManager");
			}

			if (scopeProvider == null)
			{
				throw new ArgumentNullException("scopeProvider");
			}

			if (uiServices == null)
			{
				throw new ArgumentNullException("uiServices");
			}

			this.componentsManager = componentsManager;
			this.scopeProvider = scopeProvider;
			this.uiServices = uiServices;
			this.logger = logger;

			this.MessengerInstance.Register<VisualizationHierarchySelectedMessage>(this, this.OnVisualizationHierarchySelected);
			this.MessengerInstance.Register<DoorGroupVisualizationItemSelectionChangedMessage>(this, this.DoorGroupVisualizationItemSelectionChanged);
			this.MessengerInstance.Register<EntryPointDroppedToHierarchyMessage>(this, this.OnEntryPointDroppedToHierarchy);
			this.MessengerInstance.Register<EntryPointDroppedToFloorPlanMessage>(this, this.EntryPointDroppedToFloorPlan);
			this.MessengerInstance.Register<EntryPointsDeletedFromFloorPlanMessage>(this, this.EntryPointsDeletedFromFloorPlan);

			// The handler swaps the dragged package before the drop target sees it.
			this.entryPointListBoxDDManagerStartDragCommand = new SafeRelayCommand<ListBoxStartDragEventArgs>(this.EntryPointListBoxDDManager_StartDrag, this.logger);
		}
		
		#endregion

		#region Private Methods

		private void InitializeViewModel(int hierarchyId)
		{
			this.currentHierarchyId = hierarchyId;
			this.EntryPointDDPList.Clear();

			// -1 means no hierarchy: the list stays empty and nothing is loaded.
			if (this.currentHierarchyId != -1)
			{
				this.LoadDetailsAsync();
			}
		}

		private void EntryPointsDeletedFromFloorPlan(EntryPointsDeletedFromFloorPlanMessage message)
		{
			//Deleted from FloorPlan, visible in EntryPoint List.
			this.UpdateEntryPointFloorPlanAssignment(message.EntryPointIdList, false);
		}

		private void EntryPointDroppedToFloorPlan(EntryPointDroppedToFloorPlanMessage message)
		{
			//Dropped to FloorPlan, no longer visible in EntryPoint List.
			this.UpdateEntryPointFloorPlanAssignment(new List<int> { message.EntryPointId }, true);
		}

		private void OnEntryPointDroppedToHierarchy(EntryPointDroppedToHierarchyMessage message)
		{
			this.UpdateEntryPointHierarchy(message.EntryPointId, message.HierarchyId);
		}

		private void DoorGroupVisualizationItemSelectionChanged(DoorGroupVisualizationItemSelectionChangedMessage message)
		{
			this.UpdateHiglightedEntryPoints(message.SelectedDoorGroupId);
		}

		private void OnVisualizationHierarchySelected(VisualizationHierarchySelectedMessage message)
		{
			this.InitializeViewModel(message.HierarchyId);
		}

		// Called by the Messages EntryPointsDeletedFromFloorPlanMessage and EntryPointDroppedToFloorPlan
		private void UpdateEntryPointFloorPlanAssignment(IEnumerable<int> entryPointIdList, bool isAssignment)
		{
			// Ids not present in the list are ignored; IsAssignedToFloorPlan going false also
			// clears the item's MapPosition.
			foreach (var item in this.entryPointVisualizationItemList)
			{
				if (entryPointIdList.Contains(item.Id))
				{
					item.IsAssignedToFloorPlan = isAssignment;
				}
			}

			// The selected item's flag may have changed, which changes whether it can be dragged.
			this.RaisePropertyChanged(() => this.IsSelectedEntryPointDraggable);
		}

		/// <summary>
		/// An item is highlighted exactly when one of its door groups has the selected id; every
		/// other item is un-highlighted. For groups {3, 7} and selected id 7 the item is
		/// highlighted. The message is sent only when at least one item matched, so a selection
		/// matching nothing sends none.
		/// </summary>
		private void UpdateHiglightedEntryPoints(int selectedDoorGroupId)
		{
			IList<int> highlightedEntryPointIdList = new List<int>();

			foreach (var item in this.entryPointDDPList)
			{
				EntryPointVisualizationItem entryPointVisualizationItem = item.Item as EntryPointVisualizationItem;
				bool doesDoorGroupBelong = false;

				// Null door groups count as no match.
				if (entryPointVisualizationItem.DoorGroups != null)
				{
					foreach (DoorGroup doorGroup in entryPointVisualizationItem.DoorGroups)
					{
						if (doorGroup.Id == selectedDoorGroupId)
						{
							doesDoorGroupBelong = true;
							break;
						}
					}					
				}

				entryPointVisualizationItem.IsHighlighted = doesDoorGroupBelong;

				if (doesDoorGroupBelong)
				{
					highlightedEntryPointIdList.Add(entryPointVisualizationItem.Id);
				}
			}

			if (highlightedEntryPointIdList.Count > 0)
			{
				this.MessengerInstance.Send(new EntryPointVisualizationItemsHighlightedMessage(highlightedEntryPointIdList));
			}
		}

		private void UpdateEntryPointHierarchy(int entryPointId, int hierarchyId)
		{
			//avoid multiple execution
			if (this.messageEntryPointId == entryPointId && this.messageHierarchyId == hierarchyId)
			{
				return;
			}

			this.messageEntryPointId = entryPointId;
			this.messageHierarchyId = hierarchyId;

			var selectedDDP = this.entryPointDDPList.Where(ddp => (ddp.Item as EntryPointVisualizationItem).Id == this.messageEntryPointId).FirstOrDefault();
			var entryPoint = (selectedDDP.Item as EntryPointVisualizationItem).Entity;

			// Hierarchy id 0 clears the assignment: 0 gives null, 5 gives 5.
			entryPoint.HierarchyId = this.messageHierarchyId == 0 ? (int?)null : this.messageHierarchyId;

			// The unit of work is resolved inside the working scope, and the scope is released
			// only after SaveChanges; the whole entity is marked Modified.
			this.scopeProvider.BeginWorkingScope();
			IUnitOfWorkService unitOfWork = this.scopeProvider.Resolve<IUnitOfWorkService>();
			unitOfWork.SetEntityState(entryPoint, EntityState.Modified);
			unitOfWork.SaveChanges();
			this.scopeProvider.ReleaseWorkingScope();

			// The index is kept instead of the package because the reload creates new package
			// instances.
			this.selectedEntryPointIndex = this.entryPointDDPList.IndexOf(selectedDDP);
			this.LoadDetailsAsync();
		}

		#region Load
		
		protected void LoadDetailsAsync()
		{
			this.IsLocalBusy = true;

			// LoadData runs through RunAsyncAndContinue; the continuation clears busy and rebuilds
			// the list, and failures go to OnLoadDetailFailed.
			this.uiServices.DispatcherService.RunAsyncAndContinue(
				this.LoadData,
				data =>
				{
					this.IsLocalBusy = false;
					this.InitializeEntryPoints(data);
				},
				this.OnLoadDetailFailed);
		}

		private void InitializeEntryPoints(IEnumerable<Tuple<EntryPoint, EntryPointMapPosition>> tupleList)
		{
			this.isInitializingEntryPoints = true;

			IList<DragDropPackage> ddpList = new List<DragDropPackage>();
			this.entryPointVisualizationItemList = new List<EntryPointVisualizationItem>();

			foreach (var tuple in tupleList)
			{
				var entryPoint = tuple.Item1;
				var entryPointMapPosition = tuple.Item2;
				var item = new EntryPointVisualizationItem(entryPoint, entryPointMapPosition);
				this.entryPointVisualizationItemList.Add(item);
				ddpList.Add(new DragDropPackage(item));				
			}

			// A new collection replaces the old one, so the list rebinds through the property
			// change.
			this.entryPointDDPList = new ObservableCollection<DragDropPackage>(ddpList);
			this.RaisePropertyChanged(() => this.EntryPointDDPList);
			this.isInitializingEntryPoints = false;

			// Runs after the flag is cleared so the restored selection is broadcast.
			this.RestoreSelectedEntryPointIndex();
		}

		private void RestoreSelectedEntryPointIndex()
		{
			// Out-of-range indexes are skipped: index 4 with three items selects nothing. The
			// index is cleared either way.
			if (this.selectedEntryPointIndex != null && this.selectedEntryPointIndex < this.entryPointDDPList.Count)
			{
				var ddp = this.entryPointDDPList[(int)this.selectedEntryPointIndex];
				this.SelectedEntryPointDDP = ddp;
			}

			this.selectedEntryPointIndex = null;
		}

		private IEnumerable<Tuple<EntryPoint, EntryPointMapPosition>> LoadData()
		{
			return this.componentsManager.GetRelativeEntryPointsWithMapPositionForHierarchy(this.currentHierarchyId.Value, true, true);
		}

		private void OnLoadDetailFailed(Exception e)
		{
			this.IsLocalBusy = false;
			// Only an info bar error is shown; the exception itself is not used here.
			this.MessengerInstance.Send(OpenInfoBarMessage.CreateError(ComponentsStrings.EntryPointsLoadFailed));
		}

		#endregion

		private void SendEntryPointSelectionChangedMessage(EntryPointVisualizationItem item)
		{
			// With no item selected, the message carries id 0 and no electronic component.
			int entryPointId = 0;
			int? electronicComponentId = null;

			if (item != null)
			{
				entryPointId = item.Id;
				electronicComponentId = item.ElectronicComponentId;
			}

			this.MessengerInstance.Send(new EntryPointVisualizationItemSelectionChangedMessage(entryPointId, electronicComponentId));
		}
		
		/// <summary>
		/// Replaces the dragged package with one wrapping a new item built from the same entity, so
		/// the drop target gets an item not shared with the list. Only the first dragged row is
		/// kept.
		/// </summary>
		private void EntryPointListBoxDDManager_StartDrag(ListBoxStartDragEventArgs e)
		{
			IList draggingItems = e.Manager.DraggingRows;

			if (draggingItems != null && draggingItems.Count > 0)
			{
				var DDP = draggingItems[0] as DragDropPackage;

				if (DDP != null)
				{
					var item = DDP.Item as EntryPointVisualizationItem;
					// Built without a map position, so the copy starts unassigned to the floor
					// plan.
					var clonedItem = new EntryPointVisualizationItem(item.Entity);
					var newDDP = new DragDropPackage(clonedItem);
					draggingItems.Clear();
					draggingItems.Add(newDDP);
				}
			}
		}

		#endregion
	}

	/// <summary>
	/// Wraps any object for the list box; Item is set only by the constructor.
	/// </summary>
	public class DragDropPackage
	{
		public object Item { get; private set; }
		
		public DragDropPackage(object item)
		{
			this.Item = item;
		}
	}
}
