/*
 * Backs a mass-edit screen for FocusPro electronic components: it loads the locking plan's
 * components, door groups and electronic media, then lets the user set shared values and add or
 * remove door groups and denied media across the items being edited. Each mass-edit flag registers
 * or drops a value in the base class's mass-edit store, and the matching nullable property reads
 * and writes that stored value. Door groups and media each use four lists per direction: chosen,
 * selection within chosen, available, and selection within available. The commands move selected
 * entries between these lists and then push the full chosen id set to every item in ItemsToEdit.
 * After LoadDataAsync, and after every assign or unassign, the available lists are rebuilt from
 * the union and intersection of the edited items' current door groups and denied media.
 */
using System;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using BatteryOffStatus = ObroRio.EasyAccess.Common.Localization.Model.ElectronicComponent.BatteryOffStatus;
using ValidationMode = ObroRio.EasyAccess.Common.Localization.Model.ElectronicComponent.ValidationMode;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Common.Services.Utils;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.ReadStore.Components.FocusPro;
using ObroRio.EasyAccess.Data.ReadStore.Components.Models.MassEdit.FocusPro;
using ObroRio.EasyAccess.Data.WriteStore;
using ObroRio.EasyAccess.Data.WriteStore.Components;
using ObroRio.EasyAccess.Data.WriteStore.Components.FocusPro;
using ObroRio.EasyAccess.Data.WriteStore.Modifications;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Utils;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using ObroRio.EasyAccess.Presentation.Components.MassEdit.ViewModels.Common;
using ObroRio.EasyAccess.Presentation.Components.Validators.FocusPro;
using ObroRio.EasyAccess.Presentation.Components.ViewModels;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using ObroRio.EasyAccess.Common.Core.Services;
using GalaSoft.MvvmLight.Messaging;
using Utility.Logging;
using System.ComponentModel;
using System.Collections.ObjectModel;

namespace ObroRio.EasyAccess.Presentation.Components.MassEdit.ViewModels.FocusPro
{

	/// <summary>
	/// FocusPro mass-edit view model whose item type is FocusProComponentItemViewModel; the base
	/// class owns ItemsToEdit, ItemsNotToEdit and the mass-edit value store used by the properties
	/// below.
	/// </summary>
	[PhilosophySpecific(Philosophy.FocusPro)]
	public class FocusProElectronicComponentsMassEditViewModel : ElectronicComponentsMassEditViewModel<FocusProComponentItemViewModel>
	{
		#region Members

		/// <summary>
		/// Supplies the components, door groups and media for a locking plan id, plus the
		/// battery-off state and validation mode key/value pairs for the lookup lists.
		/// </summary>
		private readonly IFocusProElectronicComponentMassEditQuery dataQuery;

		/// <summary>
		/// Passed into every MediumItemViewModel built in LoadDataAsync.
		/// </summary>
		private readonly IMediaManager mediaManager;
		/// <summary>
		/// Passed into every FocusProComponentItemViewModel built in LoadDataAsync.
		/// </summary>
		private readonly IFocusProElectronicComponentsMassEditValidator viewModelValidator;

		private readonly ILogger logger;

		/// <summary>
		/// The chosen list and the available list form a pair, and a door group sits in at most one
		/// of them because the commands remove from one and add to the other; the Selected lists
		/// hold only what the user has highlighted.
		/// </summary>
		private ObservableCollection<DoorGroup> doorGroupsToAdd;
		private ObservableCollection<DoorGroup> selectedDoorGroupsToAdd;
		private ObservableCollection<DoorGroup> availableDoorGroupsToAdd;
		private ObservableCollection<DoorGroup> selectedAvailableDoorGroupsToAdd;
		private ObservableCollection<DoorGroup> doorGroupsToRemove;
		private ObservableCollection<DoorGroup> selectedDoorGroupsToRemove;
		private ObservableCollection<DoorGroup> availableDoorGroupsToRemove;
		private ObservableCollection<DoorGroup> selectedAvailableDoorGroupsToRemove;

		/// <summary>
		/// Same four-list pattern as the door groups; the "to add" pair feeds SetMediaToDeny and
		/// the "to remove" pair feeds SetMediaToUndeny on each item.
		/// </summary>
		private BindingList<MediumItemViewModel> mediaToAdd;
		private BindingList<MediumItemViewModel> selectedMediaToAdd;
		private BindingList<MediumItemViewModel> availableMediaToAdd;
		private BindingList<MediumItemViewModel> selectedAvailableMediaToAdd;
		private BindingList<MediumItemViewModel> mediaToRemove;
		private BindingList<MediumItemViewModel> selectedMediaToRemove;
		private BindingList<MediumItemViewModel> availableMediaToRemove;
		private BindingList<MediumItemViewModel> selectedAvailableMediaToRemove;

		/// <summary>
		/// Null until LoadDataAsync assigns it, and ResetDoorGroupCollections enumerates it, so
		/// that reset must not run before the data load.
		/// </summary>
		private IEnumerable<DoorGroup> allDoorGroups;
		/// <summary>
		/// ResetMediaCollections filters this sequence with Except against mediaToAdd and
		/// mediaToRemove, whose entries were originally moved out of the lists built from it.
		/// </summary>
		private IEnumerable<MediumItemViewModel> allMedia;
		#endregion Members

		#region Properties

		/// <summary>
		/// InitBatteryStatus and InitValidationMode assign these fields directly, so filling them
		/// raises no PropertyChanged for BatteryOffStatuses or ValidationModes.
		/// </summary>
		private ObservableCollection<BatteryOffStatusItem> batteryOffStatuses;
		private ObservableCollection<ValidationModeItem> valdationModes;

		#region Mass edit properties

		/// <summary>
		/// Each flag tells whether its property is included in the mass edit; clearing a flag
		/// removes the stored value so nothing is written for it.
		/// </summary>
		private bool batteryOffStatusMassEdit, validationModeMassEdit,
			visualSignalingMassEdit, soundSignalingMassEdit;

		/// <summary>
		/// Unlike the other flags, returns early when the value is unchanged, so a repeated true
		/// does not reset a chosen mode back to null.
		/// </summary>
		public bool ValidationModeMassEdit
		{
			get
			{
				return validationModeMassEdit;
			}

			set
			{
				if (validationModeMassEdit == value)
				{
					return;
				}

				validationModeMassEdit = value;
				RaisePropertyChanged(() => ValidationModeMassEdit);

				if (value)
				{
					// Registers the property with no value yet, so it is part of the edit before
					// the user picks a mode.
					SetMassEditValue<int>(c => c.ValidationModeId, null);
				}
				else
				{
					RemoveMassEditValue<int>(m => m.ValidationModeId);
				}

				// Raised after the store changes so a bound editor rereads either the reset null
				// or the removed value.
				RaisePropertyChanged(() => ValidationModeId);
			}
		}

		/// <summary>
		/// Reads and writes the mass-edit store entry keyed by the item's ValidationModeId, boxed
		/// as int and returned as int?.
		/// </summary>
		public int? ValidationModeId
		{
			get
			{
				return (int?)GetMassEditValue<int>(m => m.ValidationModeId);
			}

			set
			{
				SetMassEditValue<int>(m => m.ValidationModeId, value);
			}
		}

		/// <summary>
		/// Null stands for "no value"; the setter passes a null straight into the store.
		/// </summary>
		public bool? VisualSignaling
		{
			get
			{
				return (bool?)GetMassEditValue<bool>(m => m.VisualSignaling);
			}

			set
			{
				SetMassEditValue<bool>(m => m.VisualSignaling, value);
			}
		}

		/// <summary>
		/// Has no equality guard, so every set, even with an unchanged value, re-seeds or removes
		/// the stored value and raises both notifications.
		/// </summary>
		public bool VisualSignalingMassEdit
		{
			get
			{
				return visualSignalingMassEdit;
			}

			set
			{
				visualSignalingMassEdit = value;
				RaisePropertyChanged(() => VisualSignalingMassEdit);

				if (value == false)
				{
					RemoveMassEditValue<bool>(m => m.VisualSignaling);
					RaisePropertyChanged(() => VisualSignaling);
				}
				else
				{
					// Enabling seeds false instead of null, so the checkbox starts with a definite
					// value.
					SetMassEditValue<bool>(m => m.VisualSignaling, false);
					SetMassEditValue<bool?>(m => VisualSignaling, false);
					RaisePropertyChanged(() => VisualSignaling);
				}
			}
		}

		public bool? SoundSignaling
		{
			get
			{
				return (bool?)GetMassEditValue<bool>(m => m.SoundSignaling);
			}

			set
			{
				SetMassEditValue<bool>(m => m.SoundSignaling, value);
			}
		}

		/// <summary>
		/// Same flow as VisualSignalingMassEdit: enabling seeds false and disabling removes the
		/// value, with no equality guard.
		/// </summary>
		public bool SoundSignalingMassEdit
		{
			get
			{
				return soundSignalingMassEdit;
			}

			set
			{
				soundSignalingMassEdit = value;
				RaisePropertyChanged(() => SoundSignalingMassEdit);

				if (value == false)
				{
					RemoveMassEditValue<bool>(m => m.SoundSignaling);
					RaisePropertyChanged(() => SoundSignaling);
				}
				else
				{
					SetMassEditValue<bool>(m => m.SoundSignaling, false);
					RaisePropertyChanged(() => SoundSignaling);
				}
			}
		}

		public int? BatteryOffStatusId
		{
			get
			{
				return (int?)GetMassEditValue<int>(m => m.BatteryOffStatusId);
			}

			set
			{
				SetMassEditValue<int>(m => m.BatteryOffStatusId, value);
			}
		}

		/// <summary>
		/// Enabling registers nothing; a value exists only after BatteryOffStatusId is set, while
		/// disabling removes any value already stored.
		/// </summary>
		public bool BatteryOffStatusMassEdit
		{
			get
			{
				return batteryOffStatusMassEdit;
			}

			set
			{
				batteryOffStatusMassEdit = value;
				RaisePropertyChanged(() => BatteryOffStatusMassEdit);

				if (value == false)
				{
					RemoveMassEditValue<int>(m => m.BatteryOffStatusId);
					RaisePropertyChanged(() => BatteryOffStatusId);
				}
			}
		}

		public ObservableCollection<BatteryOffStatusItem> BatteryOffStatuses
		{
			get
			{
				return batteryOffStatuses;
			}

			set
			{
				batteryOffStatuses = value;
				RaisePropertyChanged(() => BatteryOffStatuses);
			}
		}

		public ObservableCollection<ValidationModeItem> ValidationModes
		{
			get
			{
				return valdationModes;
			}

			set
			{
				valdationModes = value;
				RaisePropertyChanged(() => ValidationModes);
			}
		}

		#endregion Mass edit properties


		/// <summary>
		/// The setter swaps the whole collection and raises a change; the Undo and Add commands
		/// instead mutate the current instance in place.
		/// </summary>
		public ObservableCollection<DoorGroup> DoorGroupsToAdd
		{
			get
			{
				return doorGroupsToAdd;
			}

			set
			{
				doorGroupsToAdd = value;
				RaisePropertyChanged(() => DoorGroupsToAdd);
			}
		}

		public ObservableCollection<DoorGroup> SelectedDoorGroupsToAdd
		{
			get
			{
				return selectedDoorGroupsToAdd;
			}

			set
			{
				selectedDoorGroupsToAdd = value;
				RaisePropertyChanged(() => SelectedDoorGroupsToAdd);
			}
		}

		public ObservableCollection<DoorGroup> AvailableDoorGroupsToAdd
		{
			get
			{
				return availableDoorGroupsToAdd;
			}

			set
			{
				availableDoorGroupsToAdd = value;
				RaisePropertyChanged(() => AvailableDoorGroupsToAdd);
			}
		}

		public ObservableCollection<DoorGroup> SelectedAvailableDoorGroupsToAdd
		{
			get
			{
				return selectedAvailableDoorGroupsToAdd;
			}

			set
			{
				selectedAvailableDoorGroupsToAdd = value;
				RaisePropertyChanged(() => SelectedAvailableDoorGroupsToAdd);
			}
		}

		/// <summary>
		/// ResetDoorGroupCollections replaces this list through the setter on every reset,
		/// discarding any in-place changes made by the commands.
		/// </summary>
		public ObservableCollection<DoorGroup> AvailableDoorGroupsToRemove
		{
			get
			{
				return availableDoorGroupsToRemove;
			}

			set
			{
				availableDoorGroupsToRemove = value;
				RaisePropertyChanged(() => AvailableDoorGroupsToRemove);
			}
		}

		public ObservableCollection<DoorGroup> SelectedAvailableDoorGroupsToRemove
		{
			get
			{
				return selectedAvailableDoorGroupsToRemove;
			}

			set
			{
				selectedAvailableDoorGroupsToRemove = value;
				RaisePropertyChanged(() => SelectedAvailableDoorGroupsToRemove);
			}
		}

		public ObservableCollection<DoorGroup> DoorGroupsToRemove
		{
			get
			{
				return doorGroupsToRemove;
			}

			set
			{
				doorGroupsToRemove = value;
				RaisePropertyChanged(() => DoorGroupsToRemove);
			}
		}

		public ObservableCollection<DoorGroup> SelectedDoorGroupsToRemove
		{
			get
			{
				return selectedDoorGroupsToRemove;
			}

			set
			{
				selectedDoorGroupsToRemove = value;
				RaisePropertyChanged(() => SelectedDoorGroupsToRemove);
			}
		}

		public BindingList<MediumItemViewModel> MediaToAdd
		{
			get
			{
				return mediaToAdd;
			}

			set
			{
				mediaToAdd = value;
				RaisePropertyChanged(() => MediaToAdd);
			}
		}

		/// <summary>
		/// ResetMediaCollections replaces this list through the setter, so a bound grid receives a
		/// new list instance after each reset.
		/// </summary>
		public BindingList<MediumItemViewModel> AvailableMediaToAdd
		{
			get
			{
				return availableMediaToAdd;
			}

			set
			{
				availableMediaToAdd = value;
				RaisePropertyChanged(() => AvailableMediaToAdd);
			}
		}

		public BindingList<MediumItemViewModel> SelectedMediaToAdd
		{
			get
			{
				return selectedMediaToAdd;
			}

			set
			{
				selectedMediaToAdd = value;
				RaisePropertyChanged(() => SelectedMediaToAdd);
			}
		}

		public BindingList<MediumItemViewModel> SelectedAvailableMediaToAdd
		{
			get
			{
				return selectedAvailableMediaToAdd;
			}

			set
			{
				selectedAvailableMediaToAdd = value;
				RaisePropertyChanged(() => SelectedAvailableMediaToAdd);
			}
		}

		public BindingList<MediumItemViewModel> MediaToRemove
		{
			get
			{
				return mediaToRemove;
			}

			set
			{
				mediaToRemove = value;
				RaisePropertyChanged(() => MediaToRemove);
			}
		}

		public BindingList<MediumItemViewModel> AvailableMediaToRemove
		{
			get
			{
				return availableMediaToRemove;
			}

			set
			{
				availableMediaToRemove = value;
				RaisePropertyChanged(() => AvailableMediaToRemove);
			}
		}

		public BindingList<MediumItemViewModel> SelectedMediaToRemove
		{
			get
			{
				return selectedMediaToRemove;
			}

			set
			{
				selectedMediaToRemove = value;
				RaisePropertyChanged(() => SelectedMediaToRemove);
			}
		}

		public BindingList<MediumItemViewModel> SelectedAvailableMediaToRemove
		{
			get
			{
				return selectedAvailableMediaToRemove;
			}

			set
			{
				selectedAvailableMediaToRemove = value;
				RaisePropertyChanged(() => SelectedAvailableMediaToRemove);
			}
		}

		#region Assignable Selected Collections

		/// <summary>
		/// Each focused-row handle is set to -1 by the command that empties the matching selection
		/// list.
		/// </summary>
		private int selectedDoorGroupsToAddFocusedRowHandle;
		public int SelectedDoorGroupsToAddFocusedRowHandle
		{
			get { return selectedDoorGroupsToAddFocusedRowHandle; }
			set
			{
				selectedDoorGroupsToAddFocusedRowHandle = value;
				RaisePropertyChanged(() => SelectedDoorGroupsToAddFocusedRowHandle);
			}
		}

		private int selectedAvailableDoorGroupsToAddFocusedRowHandle;
		public int SelectedAvailableDoorGroupsToAddFocusedRowHandle
		{
			get { return selectedAvailableDoorGroupsToAddFocusedRowHandle; }
			set
			{
				selectedAvailableDoorGroupsToAddFocusedRowHandle = value;
				RaisePropertyChanged(() => SelectedAvailableDoorGroupsToAddFocusedRowHandle);
			}
		}

		private int selectedAvailableDoorGroupsToRemoveFocusedRowHandle;
		public int SelectedAvailableDoorGroupsToRemoveFocusedRowHandle
		{
			get { return selectedAvailableDoorGroupsToRemoveFocusedRowHandle; }
			set
			{
				selectedAvailableDoorGroupsToRemoveFocusedRowHandle = value;
				RaisePropertyChanged(() => SelectedAvailableDoorGroupsToRemoveFocusedRowHandle);
			}
		}

		private int selectedDoorGroupsToRemoveFocusedRowHandle;
		public int SelectedDoorGroupsToRemoveFocusedRowHandle
		{
			get { return selectedDoorGroupsToRemoveFocusedRowHandle; }
			set
			{
				selectedDoorGroupsToRemoveFocusedRowHandle = value;
				RaisePropertyChanged(() => SelectedDoorGroupsToRemoveFocusedRowHandle);
			}
		}

		private int selectedMediaToAddFocusedRowHandle;
		public int SelectedMediaToAddFocusedRowHandle
		{
			get { return selectedMediaToAddFocusedRowHandle; }
			set
			{
				selectedMediaToAddFocusedRowHandle = value;
				RaisePropertyChanged(() => SelectedMediaToAddFocusedRowHandle);
			}
		}

		private int selectedMediaToRemoveFocusedRowHandle;
		public int SelectedMediaToRemoveFocusedRowHandle
		{
			get { return selectedMediaToRemoveFocusedRowHandle; }
			set
			{
				selectedMediaToRemoveFocusedRowHandle = value;
				RaisePropertyChanged(() => SelectedMediaToRemoveFocusedRowHandle);
			}
		}

		private int selectedAvailableMediaToAddFocusedRowHandle;
		public int SelectedAvailableMediaToAddFocusedRowHandle
		{
			get { return selectedAvailableMediaToAddFocusedRowHandle; }
			set
			{
				selectedAvailableMediaToAddFocusedRowHandle = value;
				RaisePropertyChanged(() => SelectedAvailableMediaToAddFocusedRowHandle);
			}
		}

		private int selectedAvailableMediaToRemoveFocusedRowHandle;
		public int SelectedAvailableMediaToRemoveFocusedRowHandle
		{
			get { return selectedAvailableMediaToRemoveFocusedRowHandle; }
			set
			{
				selectedAvailableMediaToRemoveFocusedRowHandle = value;
				RaisePropertyChanged(() => SelectedAvailableMediaToRemoveFocusedRowHandle);
			}
		}
		#endregion Assignable Selected Collections

		#endregion Properties

		#region Commands

		/// <summary>
		/// Each command is wrapped in SafeRelayCommand together with the logger; none is given a
		/// can-execute check, so any of them runs even when its selection is empty.
		/// </summary>
		public ICommand DoorGroupsAddCommand { get; private set; }
		public ICommand UndoDoorGroupsToAddCommand { get; private set; }
		public ICommand UndoDoorGroupsToRemoveCommand { get; private set; }
		public ICommand DoorGroupsToRemoveCommand { get; private set; }

		public ICommand AddMediaToDenyCommand { get; private set; }
		public ICommand UndoAddMediaToDenyCommand { get; private set; }
		public ICommand AddMediaToUndenyCommand { get; private set; }
		public ICommand UndoAddMediaToUndenyCommand { get; private set; }
		#endregion Commands

		#region Constructor

		/// <summary>
		/// All sixteen picker collections start empty here, so the commands and the Except calls in
		/// the resets can run before any data has been chosen.
		/// </summary>
		public FocusProElectronicComponentsMassEditViewModel(IFocusProElectronicComponentMassEditQuery dataQuery,
			ICurrentUserManager userManager,
			IComponentsManager componentsManager,
			IMediaManager mediaManager,
			IUiServicesFacade uiServicesFacade, 
			ICommandBus commandBus,
			IInfoBarService infoBarService, 
			IPreventExitService preventExitService,
			IMessenger messenger,
			IFocusProElectronicComponentsMassEditValidator viewModelValidator,
			ILogger logger)

			: base(dataQuery, userManager, componentsManager, uiServicesFacade, commandBus, infoBarService, preventExitService, messenger)
		{
			this.dataQuery = dataQuery;
			this.mediaManager = mediaManager;
			this.viewModelValidator = viewModelValidator;
			this.logger = logger;

			DoorGroupsAddCommand = new SafeRelayCommand(AddToDoorGroupsToAddCommandExecute, logger);
			UndoDoorGroupsToAddCommand = new SafeRelayCommand(UndoDoorGroupsToAddCommandExecute, logger);
			UndoDoorGroupsToRemoveCommand = new SafeRelayCommand(UndoDoorGroupsToRemoveCommandExecute, logger);
			DoorGroupsToRemoveCommand = new SafeRelayCommand(AddToDoorGroupsToRemoveCommandExecute, logger);

			AddMediaToDenyCommand = new SafeRelayCommand(AddToMediaToDenyCommandExecute, logger);
			UndoAddMediaToDenyCommand = new SafeRelayCommand(UndoMediaToDenyCommandExecute, logger);
			AddMediaToUndenyCommand = new SafeRelayCommand(AddToMediaToUndenyCommandExecute, logger);
			UndoAddMediaToUndenyCommand = new SafeRelayCommand(UndoMediaToUndenyCommandExecute, logger);

			doorGroupsToAdd = new ObservableCollection<DoorGroup>();
			selectedDoorGroupsToAdd = new ObservableCollection<DoorGroup>();
			selectedAvailableDoorGroupsToAdd = new ObservableCollection<DoorGroup>();
			availableDoorGroupsToAdd = new ObservableCollection<DoorGroup>();
			selectedAvailableDoorGroupsToAdd = new ObservableCollection<DoorGroup>();

			doorGroupsToRemove = new ObservableCollection<DoorGroup>();
			selectedDoorGroupsToRemove = new ObservableCollection<DoorGroup>();
			availableDoorGroupsToRemove = new ObservableCollection<DoorGroup>();
			selectedAvailableDoorGroupsToRemove = new ObservableCollection<DoorGroup>();

			mediaToAdd = new BindingList<MediumItemViewModel>();
			selectedMediaToAdd = new BindingList<MediumItemViewModel>();
			availableMediaToAdd = new BindingList<MediumItemViewModel>();
			selectedAvailableMediaToAdd = new BindingList<MediumItemViewModel>();

			mediaToRemove = new BindingList<MediumItemViewModel>();
			selectedMediaToRemove = new BindingList<MediumItemViewModel>();
			availableMediaToRemove = new BindingList<MediumItemViewModel>();
			selectedAvailableMediaToRemove = new BindingList<MediumItemViewModel>();
		}

		#endregion Constructor

		#region Assigning

		/// <summary>
		/// Pushes the current door group and media choices only to the newly assigned items, then
		/// rebuilds the available lists because the union and intersection are taken over
		/// ItemsToEdit.
		/// </summary>
		protected override void OnAssigned(FocusProComponentItemViewModel[] assignedItems)
		{
			base.OnAssigned(assignedItems);
			SetDoorGroupsToAddOnItems(assignedItems);
			SetDoorGroupsToRemoveFromItems(assignedItems);
			SetDeniedMediaToAddOnItems(assignedItems);
			SetDeniedMediaToRemoveFromItems(assignedItems);
			ResetAssignableCollections();
		}

		/// <summary>
		/// Only the available lists are rebuilt here; no door group or media choice is cleared on
		/// the unassigned items.
		/// </summary>
		protected override void OnUnassigned(FocusProComponentItemViewModel[] unassignedItems)
		{
			base.OnUnassigned(unassignedItems);
			ResetAssignableCollections();
		}

		#endregion Assigning

		#region per Door

		/// <summary>
		/// Iterates a copy of the selection, moving each group from available to chosen, then sends
		/// the full chosen id set to every edited item; with chosen {1} and selection {2,5}, each
		/// item receives [1,2,5].
		/// </summary>
		private void AddToDoorGroupsToAddCommandExecute()
		{
			foreach (DoorGroup doorGroup in selectedAvailableDoorGroupsToAdd.ToList())
			{
				doorGroupsToAdd.Add(doorGroup);
				availableDoorGroupsToAdd.Remove(doorGroup);
			}

			SetDoorGroupsToAddOnItems(ItemsToEdit);
			SelectedAvailableDoorGroupsToAdd.Clear();
			SelectedAvailableDoorGroupsToAddFocusedRowHandle = -1;
		}

		/// <summary>
		/// Returns the selected groups to the end of the available list, so the original order of
		/// that list is not restored.
		/// </summary>
		private void UndoDoorGroupsToAddCommandExecute()
		{
			foreach (DoorGroup doorGroup in selectedDoorGroupsToAdd.ToList())
			{
				doorGroupsToAdd.Remove(doorGroup);
				availableDoorGroupsToAdd.Add(doorGroup);
			}

			SetDoorGroupsToAddOnItems(ItemsToEdit);
			SelectedDoorGroupsToAdd.Clear();
			SelectedDoorGroupsToAddFocusedRowHandle = -1;
		}

		/// <summary>
		/// Mirrors AddToDoorGroupsToAddCommandExecute for removal, then sends the full removal id
		/// set to every edited item.
		/// </summary>
		private void AddToDoorGroupsToRemoveCommandExecute()
		{
			foreach (DoorGroup doorGroup in selectedAvailableDoorGroupsToRemove.ToList())
			{
				availableDoorGroupsToRemove.Remove(doorGroup);
				doorGroupsToRemove.Add(doorGroup);
			}

			SetDoorGroupsToRemoveFromItems(ItemsToEdit);
			SelectedAvailableDoorGroupsToRemove.Clear();
			SelectedAvailableDoorGroupsToRemoveFocusedRowHandle = -1;
		}

		/// <summary>
		/// Moves the selected groups back to available for removal and resends the shrunken id set,
		/// so items stop receiving the undone groups.
		/// </summary>
		private void UndoDoorGroupsToRemoveCommandExecute()
		{
			foreach (DoorGroup doorGroup in selectedDoorGroupsToRemove.ToList())
			{
				availableDoorGroupsToRemove.Add(doorGroup);
				doorGroupsToRemove.Remove(doorGroup);
			}

			SetDoorGroupsToRemoveFromItems(ItemsToEdit);
			SelectedDoorGroupsToRemove.Clear();
			SelectedDoorGroupsToRemoveFocusedRowHandle = -1;
		}

		/// <summary>
		/// Builds the id array once and hands the same array to each item; an empty chosen list
		/// sends an empty array, which replaces anything sent before.
		/// </summary>
		private void SetDoorGroupsToAddOnItems(IEnumerable<FocusProComponentItemViewModel> items)
		{
			int[] doorGroupIds = doorGroupsToAdd.Select(dg => dg.Id).ToArray();
			foreach (FocusProComponentItemViewModel item in items)
			{
				item.SetDoorGroupsToAdd(doorGroupIds);
			}
		}

		/// <summary>
		/// The removal counterpart: the ids of doorGroupsToRemove are passed to each item's
		/// SetDoorGroupsToRemove.
		/// </summary>
		private void SetDoorGroupsToRemoveFromItems(IEnumerable<FocusProComponentItemViewModel> items)
		{
			int[] doorGroupIds = doorGroupsToRemove.Select(dg => dg.Id).ToArray();
			foreach (FocusProComponentItemViewModel item in items)
			{
				item.SetDoorGroupsToRemove(doorGroupIds);
			}
		}

		#endregion per Door

		#region per Medium

		/// <summary>
		/// Both media lists are wrapped in one BindingListEventsPostponer; it is disposed at the
		/// end of the using block, before the ids are pushed and the selection is cleared.
		/// </summary>
		private void AddToMediaToDenyCommandExecute()
		{
			using (new BindingListEventsPostponer<MediumItemViewModel>(new[] { availableMediaToAdd, mediaToAdd }))
			{
				foreach (MediumItemViewModel medium in selectedAvailableMediaToAdd.ToList())
				{
					availableMediaToAdd.Remove(medium);
					mediaToAdd.Add(medium);
				}
			}

			SetDeniedMediaToAddOnItems(ItemsToEdit);
			SelectedAvailableMediaToAdd.Clear();
			SelectedAvailableMediaToAddFocusedRowHandle = -1;
		}

		/// <summary>
		/// The selection is copied before the postponer is created, and the loop works from that
		/// copy while both lists are being changed.
		/// </summary>
		private void UndoMediaToDenyCommandExecute()
		{
			var removedItems = SelectedMediaToAdd.ToList();
			using (new BindingListEventsPostponer<MediumItemViewModel>(new[] { availableMediaToAdd, mediaToAdd }))
			{

				foreach (MediumItemViewModel medium in removedItems)
				{
					mediaToAdd.Remove(medium);
					availableMediaToAdd.Add(medium);
				}
			}

			SetDeniedMediaToAddOnItems(ItemsToEdit);
			SelectedMediaToAdd.Clear();
			SelectedMediaToAddFocusedRowHandle = -1;
		}

		/// <summary>
		/// Moves the selected available media into mediaToRemove, then resends the full undeny id
		/// set to every edited item.
		/// </summary>
		private void AddToMediaToUndenyCommandExecute()
		{
			var addItems = SelectedAvailableMediaToRemove.ToList();
			using (new BindingListEventsPostponer<MediumItemViewModel>(new[] { availableMediaToRemove, mediaToRemove }))
			{	
				foreach (MediumItemViewModel medium in addItems)
				{
					availableMediaToRemove.Remove(medium);
					mediaToRemove.Add(medium);
				}
			}

			SetDeniedMediaToRemoveFromItems(ItemsToEdit);
			SelectedAvailableMediaToRemove.Clear();
			SelectedAvailableMediaToRemoveFocusedRowHandle = -1;
		}

		/// <summary>
		/// Returns the selected media to the available-to-remove list and resends the remaining
		/// undeny ids.
		/// </summary>
		private void UndoMediaToUndenyCommandExecute()
		{
			var removeItems = SelectedMediaToRemove.ToList();
			using (new BindingListEventsPostponer<MediumItemViewModel>(new[] { availableMediaToRemove, mediaToRemove }))
			{
				
				foreach (MediumItemViewModel medium in removeItems)
				{
					mediaToRemove.Remove(medium);
					availableMediaToRemove.Add(medium);
				}
			}

			SetDeniedMediaToRemoveFromItems(ItemsToEdit);
			selectedMediaToRemove.Clear();
			SelectedMediaToRemoveFocusedRowHandle = -1;
		}

		/// <summary>
		/// The "to add" media are denied on the items: every item receives the full id array of
		/// mediaToAdd through SetMediaToDeny.
		/// </summary>
		private void SetDeniedMediaToAddOnItems(IEnumerable<FocusProComponentItemViewModel> items)
		{
			int[] mediaIds = mediaToAdd.Select(m => m.Id).ToArray();
			foreach (FocusProComponentItemViewModel item in items)
			{
				item.SetMediaToDeny(mediaIds);
			}
		}

		/// <summary>
		/// The "to remove" media are undenied on the items through SetMediaToUndeny, with the same
		/// whole-set semantics.
		/// </summary>
		private void SetDeniedMediaToRemoveFromItems(IEnumerable<FocusProComponentItemViewModel> items)
		{
			int[] mediaIds = mediaToRemove.Select(m => m.Id).ToArray();
			foreach (FocusProComponentItemViewModel item in items)
			{
				item.SetMediaToUndeny(mediaIds);
			}
		}
		#endregion per Medium

		#region Save
		/// <summary>
		/// Wraps the locking plan id, user name and modified entity packages supplied by the caller
		/// in the FocusPro-specific request type.
		/// </summary>
		protected override ComponentMassEditRequest CreateRequest(int lockingplanId, string username, IEnumerable<IEntityModificationsPackage> modifiedEntities)
		{
			return new FocusProMassEditRequest(lockingplanId, username, modifiedEntities);
		}

		#endregion Save

		#region Helper methods

		/// <summary>
		/// Called from LoadDataAsync before the assignable collections are reset, so the lookup
		/// lists are filled once per data load.
		/// </summary>
		private void InitObservableCollections()
		{
			InitCalendars();
			InitComponentTimeProfile();
			InitFreepassMode();
			InitBatteryStatus();
			InitValidationMode();
		}

		/// <summary>
		/// Each key/value pair from the query becomes an item whose Id is the key and whose Name is
		/// the value looked up as a localized resource key; the deferred query is enumerated when
		/// the collection is built.
		/// </summary>
		private void InitBatteryStatus()
		{
			var batteryOffStatusesItems = (from batteryOffStatus in dataQuery.GetBatteryOffStates()
							 select new BatteryOffStatusItem
							 {
							      	Id = batteryOffStatus.Key, 
									Name = global::ObroRio.EasyAccess.Common.Localization.Model.ElectronicComponent.BatteryOffStatus.EnumNames.ResourceManager.LocalizeKeyCode(batteryOffStatus.Value)
							 });

            batteryOffStatuses = new ObservableCollection<BatteryOffStatusItem>(batteryOffStatusesItems);
		}

		/// <summary>
		/// Same mapping as InitBatteryStatus, but for validation modes; the result is written to
		/// the field, so no PropertyChanged is raised.
		/// </summary>
		private void InitValidationMode()
		{
			IEnumerable<ValidationModeItem> validationModes = from validationMode in dataQuery.GetValidationModes()
						       select new ValidationModeItem
						       {
								Id = validationMode.Key,
								Name = global::ObroRio.EasyAccess.Common.Localization.Model.ElectronicComponent.ValidationMode.EnumNames.ResourceManager.LocalizeKeyCode(validationMode.Value)
						       };

		    valdationModes = new ObservableCollection<ValidationModeItem>(validationModes);
		}

		#endregion Helper methods


		/// <summary>
		/// Every loaded component starts in ItemsNotToEdit, wrapped in an item view model that has
		/// been given its mechatronic data. The door groups and media are loaded before the resets
		/// because those resets enumerate allDoorGroups and allMedia.
		/// </summary>
		protected override void LoadDataAsync()
		{
			IEnumerable<FocusProMechatronicComponent> componentsFromDb = dataQuery.GetAllElectronicComponentsWithDetails(UserManager.GetCurrentLockingplanId());

			ItemsNotToEdit = new BindingList<FocusProComponentItemViewModel>(componentsFromDb
			                                                              	.Select(ec =>
			                                                              	        {
			                                                              	        	var viewModel = new FocusProComponentItemViewModel(viewModelValidator, ComponentsManager.ElectronicComponentManipulator);
			                                                              	        	viewModel.SetMechatronic(ec);
			                                                              	        	return viewModel;
			                                                              	        })
			                                                              	.ToList());

			allDoorGroups = dataQuery.GetDoorGroupsInCurrentLockingPlan(UserManager.GetCurrentLockingplanId());
			// The list is built once, so every enumeration returns the same MediumItemViewModel
			// instances.
			allMedia = dataQuery.GetElectronicMediaForDialogList(UserManager.GetCurrentLockingplanId()).Select((Func<ElectronicMediumBase, MediumItemViewModel>)(m => new MediumItemViewModel(m, mediaManager))).ToList();

			InitObservableCollections();
			ResetAssignableCollections();
			ResetSelectedComponentCollections();
		}

		#region Assignment

		private void ResetAssignableCollections()
		{
			ResetDoorGroupCollections();
			ResetMediaCollections();
		}

		/// <summary>
		/// "Any" is the union of each edited item's DoorGroups and "all" is their intersection,
		/// seeded with every group id. Groups can be added if they are not already chosen and not
		/// yet on every item, and removed if they are on at least one item. For example, with items
		/// {1,2} and {2,3} and groups {1,2,3,4}: all is {2} and any is {1,2,3}, so the add list is
		/// {1,3,4} and the remove list is {1,2,3}.
		/// </summary>
		private void ResetDoorGroupCollections()
		{
			var doorGroupInAnyElectronicComponent = new List<int>();
			List<int> doorGroupInAllElectronicComponent = allDoorGroups.Select(dg => dg.Id).ToList();

			// With no items to edit, "all" keeps every id and "any" stays empty, so both available
			// lists come out empty.
			foreach (FocusProComponentItemViewModel focusProComponent in ItemsToEdit)
			{
				int[] dismissalDoorGroups = focusProComponent.DoorGroups;
				doorGroupInAnyElectronicComponent = doorGroupInAnyElectronicComponent.Union(dismissalDoorGroups).ToList();
				doorGroupInAllElectronicComponent = doorGroupInAllElectronicComponent.Intersect(dismissalDoorGroups).ToList();
			}

			// Except drops groups already in doorGroupsToAdd, so an entry never appears in both
			// the chosen and the available list after a reset.
			DoorGroup[] groupsToAdd = allDoorGroups.Except(doorGroupsToAdd).Where(dg => doorGroupInAllElectronicComponent.All(i => i != dg.Id)).ToArray();
			AvailableDoorGroupsToAdd = new ObservableCollection<DoorGroup>(groupsToAdd.ToList());
			DoorGroup[] groupsToRemove = allDoorGroups.Except(doorGroupsToRemove).Where(dg => doorGroupInAnyElectronicComponent.Any(i => i == dg.Id)).ToArray();
			AvailableDoorGroupsToRemove = new ObservableCollection<DoorGroup>(groupsToRemove.ToList());
		}

		/// <summary>
		/// Same union/intersection rule as ResetDoorGroupCollections, applied to each item's
		/// DeniedMedia: media denied on every item cannot be denied again, and only media denied on
		/// at least one item can be undenied.
		/// </summary>
		private void ResetMediaCollections()
		{
			List<int> electronicMediaInAllElectronicComponents = allMedia.Select(me => me.Id).ToList();
			var electronicMediaInAnyElectronicComponents = new List<int>();
			foreach (FocusProComponentItemViewModel focusProComponent in ItemsToEdit)
			{
				int[] dismissalMedia = focusProComponent.DeniedMedia;

				electronicMediaInAllElectronicComponents = electronicMediaInAllElectronicComponents.Intersect(dismissalMedia).ToList();
				electronicMediaInAnyElectronicComponents = electronicMediaInAnyElectronicComponents.Union(dismissalMedia).ToList();
			}

			// For example, with denied sets {7} and {7,8}, "all" is {7}, so every medium except 7
			// (and any already in mediaToAdd) can be added; "any" is {7,8}, so only 7 and 8 can be
			// removed.
			List<MediumItemViewModel> mediaForAdding = allMedia.Except(mediaToAdd).Where(mv => electronicMediaInAllElectronicComponents.All(m => m != mv.Id)).ToList();
			AvailableMediaToAdd = new BindingList<MediumItemViewModel>(mediaForAdding);

			List<MediumItemViewModel> mediaForRemoving = allMedia.Except(mediaToRemove).Where(mv => electronicMediaInAnyElectronicComponents.Any(i => i == mv.Id)).ToList();
			AvailableMediaToRemove = new BindingList<MediumItemViewModel>(mediaForRemoving);
		}
		#endregion Assignment
	}
}
