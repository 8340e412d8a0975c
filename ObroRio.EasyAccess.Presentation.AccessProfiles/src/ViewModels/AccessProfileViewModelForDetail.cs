/*
 * Edits one access profile: its name, description, medium time profile, start and end dates, and
 * which door groups and electronic components it is assigned. LoadDataAsync sets IsBusy, which
 * disables every command, while LoadData fetches the profile and its lookup data, and OnDataLoaded
 * builds the assigned and unassigned lists. The assign and unassign commands move items between
 * those lists and re-estimate the profile's block size against the medium with the smallest free
 * capacity. Date and time-profile setters, and on save ResolveChangesTriggering, record changes in
 * jobTriggeringHandler. OnEndEdit then writes the assignments and sizes through the profile
 * manager and sends the recorded changes on the command bus, blocking until it replies.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows.Input;
using GalleTec.Utility.Core.Collections;
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Localization.Presentation.Common;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Common.Services.Security.Data;
using ObroRio.EasyAccess.Data.DataLayer.Comparers;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.Model.AccessProfiles;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;
using ObroRio.EasyAccess.Data.WriteStore;
using ObroRio.EasyAccess.Data.WriteStore.AccessProfiles;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Helpers;
using ObroRio.EasyAccess.Presentation.Common.Utils;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using Utility.Logging;
using Tuple = System.Tuple;

namespace ObroRio.EasyAccess.Presentation.AccessProfiles.ViewModels
{
	#region Class AccessProfileViewModelForDetail

	[PhilosophySpecific(Philosophy.FocusPro)]
	public class AccessProfileViewModelForDetail : CreateEntityViewModel<AccessProfile>, IResetEntity, IDatesValidatingViewModel
	{
		#region Fields

		private readonly IDatesValidator datesValidator;
		private readonly IAccessProfileManager profileManager;
		private readonly IEntryPointsManager entryPointsManager;
		private readonly IComponentsManager componentsManager;
		private readonly ICurrentUserManager currentUserManager;
		private readonly ICommandBus commandBus;
		private readonly ILogger logger;
		/// <summary>
		/// Collects the value and reference changes made in this editor; GenerateChanges sends its
		/// JobModifications with the save request.
		/// </summary>
		private readonly JobTriggeringHandler jobTriggeringHandler = new JobTriggeringHandler();

		/// <summary>
		/// Entity.BlockSize as loaded, before any edit; the baseline subtracted from the new or
		/// estimated size to get the change applied to media.
		/// </summary>
		private int originalAccessProfileSize;
		/// <summary>
		/// Occupancy of the medium with the least free space, from LoadData; null means no medium,
		/// and then the size and usage figures read 0.
		/// </summary>
		private MediumCapacity mediumSmallestFreeCapacity;
		private int estimatedAccessProfileSize;
		/// <summary>
		/// Lookup filled in LoadData and passed to each TimeProfileItem that TimeZoneItem creates.
		/// </summary>
		private IDictionary<int, string> timeZonesStatesIdsAndNames;

		private BindingList<DoorGroupItemWithDetails> assignedDoorGroups;
		private BindingList<DoorGroupItemWithDetails> unassignedDoorGroups;
		private BindingList<ElectronicComponentItem> assignedComponents;
		private BindingList<ElectronicComponentItem> unassignedComponents;		

		#endregion

		#region Constructors

		public AccessProfileViewModelForDetail(
			IAccessProfileManager profileManager, 
			IEntryPointsManager entryPointsManager,
			IComponentsManager componentsManager, 
			IUnitOfWorkService unitOfWork,
			IUiServicesFacade uiServices,
			ICurrentUserManager currentUserManager,
			IDatesValidator datesValidator,
			ICommandBus commandBus,
			ILogger logger,
			ViewModelParameters viewModelParameters = null)
			: base(profileManager.AccessProfileManipulator, unitOfWork, uiServices, viewModelParameters)
		{
			if (profileManager == null)
			{
				throw new ArgumentNullException("profileManager");
			}
			if (entryPointsManager == null)
			{
				throw new ArgumentNullException("entryPointsManager");
			}
			if (componentsManager == null)
			{
				throw new ArgumentNullException("componentsManager");
			}
			if (currentUserManager == null)
			{
				throw new ArgumentNullException("currentUserManager");
			}

			this.profileManager = profileManager;
			this.entryPointsManager = entryPointsManager;
			this.componentsManager = componentsManager;
			this.currentUserManager = currentUserManager;
			this.commandBus = commandBus;
			this.logger = logger;

			AssignDoorGroupCommand = new SafeRelayCommand(AssignDoorGroup, AssignDoorGroupCanExecute);
			UnassignDoorGroupCommand = new SafeRelayCommand(UnassignDoorGroup, UnassignDoorGroupCanExecute);
			assignedDoorGroups = new BindingList<DoorGroupItemWithDetails>();
			unassignedDoorGroups = new BindingList<DoorGroupItemWithDetails>();

			AssignComponentCommand = new SafeRelayCommand(AssignComponent, AssignComponentCanExecute);
			UnassignComponentCommand = new SafeRelayCommand(UnassignComponent, UnassignComponentCanExecute);
			assignedComponents = new BindingList<ElectronicComponentItem>();
			unassignedComponents = new BindingList<ElectronicComponentItem>();

			SelectedAssignedDoorGroups = new BindingList<DoorGroupItemWithDetails>();
			SelectedUnassignedDoorGroups = new BindingList<DoorGroupItemWithDetails>();
			SelectedAssignedComponents = new BindingList<ElectronicComponentItem>();
			SelectedUnassignedComponents = new BindingList<ElectronicComponentItem>();

			this.datesValidator = datesValidator;
		}

		#endregion

		#region Properties

		#region AccessProfile properties

		public string Name
		{
			get { return Entity.Name; }
			// An unchanged value returns early, so there is no validation and no change
			// notification.
			set
			{
				if (Entity.Name == value)
				{
					return;
				}

				Entity.Name = value;

				Validate(() => Name, p => p.Name);

				RaisePropertyChanged(() => Name);
			}
		}

		public string Description
		{
			get { return Entity.Description; }
			set
			{
				if (Entity.Description == value)
				{
					return;
				}

				Entity.Description = value;

				Validate(() => Description, p => p.Description);

				RaisePropertyChanged(() => Description);
			}
		}

		public int? MediumTimeProfileId
		{
			get { return Entity.MediumTimeProfileId; }
			set
			{
				// Only a real change is recorded with jobTriggeringHandler, and it is recorded
				// before Entity is updated, while Entity still holds the previous id.
				if (Entity.MediumTimeProfileId != value)
				{
					jobTriggeringHandler.SetJobValueModification(Entity, ec => ec.MediumTimeProfileId, value);

					Entity.MediumTimeProfileId = value;

					// The navigation property follows the id only after data has loaded; an id
					// missing from the list sets it to null through FirstOrDefault.
					IEnumerable<MediumTimeProfile> tps = AvailableMediumTimeProfiles;
					if (tps != null)
					{
						Entity.MediumTimeProfile = tps.FirstOrDefault(mt => mt.Id == value);
					}

					// The time profile's blocks are part of the estimate, so changing it
					// re-estimates the size and updates the usage percentage.
					CalculateAccessProfileSize();

					RaisePropertyChanged(() => MediumTimeProfileId);
					RaisePropertyChanged(() => MediumTimeProfileName);
					RaisePropertyChanged(() => TimeZoneItem);
				}
			}
		}

		public string MediumTimeProfileName
		{
			get
			{
				if (Entity.MediumTimeProfile != null)
				{
					return Entity.MediumTimeProfile.Name;
				}

				return String.Empty;
			}
		}

		/// <summary>
		/// A new TimeProfileItem is built on every read, so the view gets a fresh object after each
		/// PropertyChanged raised for this property; null when no time profile is set.
		/// </summary>
		public ITimeProfileItem TimeZoneItem
		{
			get
			{
				if (Entity?.MediumTimeProfile != null)
				{
					return new TimeProfileItem(
						Entity.MediumTimeProfile,
						timeZonesStatesIdsAndNames,
						logger
						);
				}

				return null;
			}
		}

		public int SmallestAssignedMediumSize
		{
			get { return mediumSmallestFreeCapacity?.BlockCount ?? 0; }
		}

		public int EstimatedAccessProfileSize
		{
			get { return estimatedAccessProfileSize; }
			// UsageOnSmallestMedium derives from this value, so both notifications are raised
			// together.
			private set
			{
				estimatedAccessProfileSize = value;
				RaisePropertyChanged(() => EstimatedAccessProfileSize);
				RaisePropertyChanged(() => UsageOnSmallestMedium);
			}
		}

		/// <summary>
		/// Percentage the smallest medium would be filled to with the estimated size in place of
		/// the original one, rounded to two decimals. Example: 40 occupied blocks, original 5,
		/// estimated 9, 200 blocks gives (40 - 5 + 9) * 100 / 200 = 22.00.
		/// </summary>
		public decimal UsageOnSmallestMedium
		{
			get
			{
				if (mediumSmallestFreeCapacity == null)
				{
					return decimal.Zero;
				}

				return Math.Round((decimal)(mediumSmallestFreeCapacity.OccupiedBlocks - originalAccessProfileSize + estimatedAccessProfileSize) * 100.0m / mediumSmallestFreeCapacity.BlockCount, 2);
			}
		}

		public decimal LowLevel
		{
			get { return 24.0m; }
		}

		public decimal MediumLevel
		{
			get { return 74.0m; }
		}

		public decimal HighLevel
		{
			get { return 100.0m; }
		}

		public int BlockSize
		{
			get { return Entity.BlockSize; }
		}

		public bool? StartDateActive
		{
			// A null IsActive reads as false, so the view always gets true or false.
			get { return Entity.StartDate.IsActive.HasValue && Entity.StartDate.IsActive.Value; }
			set
			{
				// The change is recorded before Entity is updated; both the general validation and
				// the date validation run because the active flag changes which dates count.
				jobTriggeringHandler.SetJobValueModification(Entity, ec => ec.StartDate.IsActive, value);

				Entity.StartDate.IsActive = value;
				
				Validate();
				ValidateDates();

				RaisePropertyChanged(() => StartDateActive);
			}
		}

		public DateTime? StartDate
		{
			get { return Entity.StartDate.Date; }
			set
			{
				jobTriggeringHandler.SetJobValueModification(Entity, ec => ec.StartDate.Date, value);

				Entity.StartDate.Date = value;

				ValidateDates();
				
				RaisePropertyChanged(() => StartDate);
			}
		}

		public bool? EndDateActive
		{
			get { return Entity.EndDate.IsActive.HasValue && Entity.EndDate.IsActive.Value; }
			set
			{
				jobTriggeringHandler.SetJobValueModification(Entity, ec => ec.EndDate.IsActive, value);

				Entity.EndDate.IsActive = value;

				Validate();
				ValidateDates();

				RaisePropertyChanged(() => EndDateActive);
			}
		}

		public DateTime? EndDate
		{
			get { return Entity.EndDate.Date; }
			set
			{
				// No notification is raised here directly; ValidateDates raises it for StartDate
				// and EndDate.
				jobTriggeringHandler.SetJobValueModification(Entity, ec => ec.EndDate.Date, value);

				Entity.EndDate.Date = value;

				ValidateDates();
			}
		}

		/// <summary>
		/// Null until OnDataLoaded runs; CalculateAccessProfileSize and the MediumTimeProfileId
		/// setter use null to tell that data has not loaded yet.
		/// </summary>
		public IEnumerable<MediumTimeProfile> AvailableMediumTimeProfiles { get; private set; }

		public BindingList<DoorGroupItemWithDetails> AssignedDoorGroups
		{
			get { return assignedDoorGroups; }
			private set
			{
				assignedDoorGroups = value;
				RaisePropertyChanged(() => AssignedDoorGroups);
			}
		}

		/// <summary>
		/// Selection collections bound to the view; the commands read them as their input and clear
		/// them after moving the items.
		/// </summary>
		public BindingList<DoorGroupItemWithDetails> SelectedAssignedDoorGroups { get; }

		public BindingList<DoorGroupItemWithDetails> UnassignedDoorGroups
		{
			get { return unassignedDoorGroups; }
			private set
			{
				unassignedDoorGroups = value;
				RaisePropertyChanged(() => UnassignedDoorGroups);
			}
		}
		public BindingList<DoorGroupItemWithDetails> SelectedUnassignedDoorGroups { get; }

		public BindingList<ElectronicComponentItem> AssignedComponents
		{
			get { return assignedComponents; }
			private set
			{
				assignedComponents = value;
				RaisePropertyChanged(() => AssignedComponents);
			}
		}
		public BindingList<ElectronicComponentItem> SelectedAssignedComponents { get; }

		public BindingList<ElectronicComponentItem> UnassignedComponents
		{
			get { return unassignedComponents; }
			private set
			{
				unassignedComponents = value;
				RaisePropertyChanged(() => UnassignedComponents);
			}
		}

		public BindingList<ElectronicComponentItem> SelectedUnassignedComponents { get; }

		public ICommand AssignDoorGroupCommand { get; }

		public ICommand UnassignDoorGroupCommand { get; }

		public ICommand AssignComponentCommand { get; }
		
		public ICommand UnassignComponentCommand { get; }

		#endregion

		#endregion

		#region ViewModelPlumbing methods

		/// <summary>
		/// Moves the selected assigned components to the unassigned list without touching door
		/// groups, so a component from an assigned door group that is moved here becomes a denied
		/// component on save.
		/// </summary>
		private void UnassignComponent()
		{
			// The moves work on a copy of the selection, and the selection is cleared only after
			// both lists have been updated.
			List<ElectronicComponentItem> unassignedComponents = SelectedAssignedComponents.ToList();

			using (new BindingListEventsPostponer<ElectronicComponentItem>(
				   AssignedComponents,
				   UnassignedComponents))
			{
				foreach (ElectronicComponentItem item in unassignedComponents)
				{
					UnassignedComponents.Add(item);
					AssignedComponents.Remove(item);
				}
			}

			SelectedAssignedComponents.Clear();
			CalculateAccessProfileSize();
		}

		/// <summary>
		/// Needs a non-empty selection, a non-busy view model and the current user's permission for
		/// the action checked here.
		/// </summary>
		private bool UnassignComponentCanExecute()
		{
			return CanExecute() &&
				   SelectedAssignedComponents.Count > 0 &&
				   currentUserManager.CanExecute(AccessProfilesActions.AssignAllowedComponents);
		}

		/// <summary>
		/// Moves the selected unassigned components to the assigned list; a component not covered
		/// by any assigned door group becomes an allowed component on save.
		/// </summary>
		private void AssignComponent()
		{
			List<ElectronicComponentItem> assignedComponents = SelectedUnassignedComponents.ToList();

			using (new BindingListEventsPostponer<ElectronicComponentItem>(
				AssignedComponents,
				UnassignedComponents))
			{
				foreach (ElectronicComponentItem item in assignedComponents)
				{
					UnassignedComponents.Remove(item);
					AssignedComponents.Add(item);
				}
			}

			SelectedUnassignedComponents.Clear();
			CalculateAccessProfileSize();
		}

		private bool AssignComponentCanExecute()
		{
			return CanExecute() &&
				SelectedUnassignedComponents.Count > 0 &&
				currentUserManager.CanExecute(AccessProfilesActions.AssignAllowedComponents);
		}

		/// <summary>
		/// Assigns the selected door groups and brings along any of their components that are still
		/// unassigned, including ones that were previously denied; components already assigned stay
		/// where they are.
		/// </summary>
		private void AssignDoorGroup()
		{
			List<DoorGroupItemWithDetails> assignedDoorGroups = SelectedUnassignedDoorGroups.ToList();
			// Example: selected groups cover {A, B, C} and only B and C are unassigned, so only B
			// and C move.
			List<ElectronicComponentItem> assignedComponents = SelectedUnassignedDoorGroups
				.SelectMany(dg => dg.ElectronicComponents)
				.Distinct()
				.Intersect(UnassignedComponents)
				.ToList();

			using (new BindingListEventsPostponer<DoorGroupItemWithDetails>(
				UnassignedDoorGroups,
				AssignedDoorGroups))
			using (new BindingListEventsPostponer<ElectronicComponentItem>(
				   AssignedComponents,
				   UnassignedComponents))
			{
				foreach (DoorGroupItemWithDetails item in assignedDoorGroups)
				{
					UnassignedDoorGroups.Remove(item);
					AssignedDoorGroups.Add(item);
				}

				foreach (ElectronicComponentItem item in assignedComponents)
				{
					UnassignedComponents.Remove(item);
					AssignedComponents.Add(item);
				}

				// The lists are rebuilt in code order inside the postponer scope so the view sees
				// one sorted result.
				SortList(AssignedDoorGroups, (c) => c.Code);
				SortList(AssignedComponents, (c) => c.CylinderCode);
			}

			SelectedUnassignedDoorGroups.Clear();
			CalculateAccessProfileSize();
		}

		private bool AssignDoorGroupCanExecute()
		{
			// Also requires the first selected item to be non-null, not only a non-empty
			// selection.
			return CanExecute() &&
				   SelectedUnassignedDoorGroups != null &&
				   SelectedUnassignedDoorGroups.Count > 0 &&
				   SelectedUnassignedDoorGroups[0] != null &&
				   currentUserManager.CanExecute(AccessProfilesActions.AssignDoorGroupToAccessProfile);
		}

		/// <summary>
		/// Unassigns the selected door groups and moves back only those of their components that no
		/// remaining assigned group still covers.
		/// </summary>
		private void UnassignDoorGroup()
		{
			List<DoorGroupItemWithDetails> unassignedDoorGroups = SelectedAssignedDoorGroups.ToList();
			// Example: G1 {A, B} and G2 {B, C} are assigned and G1 is unassigned; {A, B} minus
			// G2's {B, C} leaves {A}, which moves back if it is currently assigned. A is removed
			// even if it had also been added on its own, because the assigned list does not record
			// why an item is there.
			List<ElectronicComponentItem> unassignedComponents = SelectedAssignedDoorGroups
				.SelectMany(dg => dg.ElectronicComponents)
				.Distinct()
				.Except(
					AssignedDoorGroups
						.Except(unassignedDoorGroups)
						.SelectMany(dg => dg.ElectronicComponents).Distinct())
				.Intersect(AssignedComponents).ToList();

			using (new BindingListEventsPostponer<DoorGroupItemWithDetails>(
				UnassignedDoorGroups,
				AssignedDoorGroups))
			using (new BindingListEventsPostponer<ElectronicComponentItem>(
				   AssignedComponents,
				   UnassignedComponents))
			{
				foreach (DoorGroupItemWithDetails item in unassignedDoorGroups)
				{
					UnassignedDoorGroups.Add(item);
					AssignedDoorGroups.Remove(item);
				}

				foreach (ElectronicComponentItem item in unassignedComponents)
				{
					UnassignedComponents.Add(item);
					AssignedComponents.Remove(item);
				}

				SortList(UnassignedDoorGroups, (c) => c.Code);
				SortList(UnassignedComponents, (c) => c.CylinderCode);
			}
			
			SelectedAssignedDoorGroups.Clear();
			CalculateAccessProfileSize();
		}

		private bool UnassignDoorGroupCanExecute()
		{
			return CanExecute() &&
					  SelectedAssignedDoorGroups != null &&
					  SelectedAssignedDoorGroups.Count > 0 &&
					  currentUserManager.CanExecute(AccessProfilesActions.AssignDoorGroupToAccessProfile);
		}

		/// <summary>
		/// Sorts in place by clearing the list and re-adding the items in order, so the same
		/// BindingList instance stays bound to the view.
		/// </summary>
		private void SortList<TItem>(BindingList<TItem> list, Func<TItem, object> sortProperty)
		{
			List<TItem> sortedItems = list.OrderBy(sortProperty).ToList();
			list.Clear();
			foreach (TItem item in sortedItems)
			{
				list.Add(item);
			}
		}

		/// <summary>
		/// Save sequence: work out allowed and denied components, record the reference changes
		/// against the entity's still-unchanged lists, write the assignments, recompute every block
		/// size from the entity, adjust affected media by the size change, then send the recorded
		/// changes.
		/// </summary>
		protected override void OnEndEdit()
		{
			base.OnEndEdit();

			this.BusyService.SetCustomHeader(CommonStrings.Saving);

			Tuple<IList<ElectronicComponentItem>, IList<ElectronicComponentItem>> tuple = GetAllowedDeniedComponents();
			IList<ElectronicComponentItem> allowedComponents = tuple.Item1;
			IList<ElectronicComponentItem> deniedComponents = tuple.Item2;
			// Must run before SetAssigmentsOnAccessProfile, because it compares the new lists with
			// the assignments currently on Entity.
			ResolveChangesTriggering(allowedComponents, deniedComponents);

			profileManager.SetAssigmentsOnAccessProfile(
				Entity,
				AssignedDoorGroups.Select(doorGroup => doorGroup.DoorGroup),
				allowedComponents.Select(item => item.ElectronicComponent),
				deniedComponents.Select(item => item.ElectronicComponent));

			Entity.ComponentsSize = profileManager.CalculateAllowedDeniedComponentsBlockSize(Entity);
			Entity.DoorGroupsSize = profileManager.CalculateDoorGroupBlockSize(Entity.AllowedDoorGroups);
			Entity.TimeProfileSize = profileManager.CalculateMediumTimeProfileBlockSize(Entity.MediumTimeProfile);
			Entity.BlockSize = profileManager.CalculateAccessProfileBlockSize(Entity);

			// Example: loaded size 10, new size 13 gives a change of +3 blocks for the affected
			// media.
			int diff = Entity.BlockSize - originalAccessProfileSize;

			profileManager.SetInfluencedMediaSizes(Entity, diff);

			GenerateChanges();
		}

		/// <summary>
		/// The profile stores only the exceptions to its door groups. Allowed means assigned but
		/// not covered by any assigned door group, and denied means covered by an assigned door
		/// group but not assigned. Example: groups cover {A, B} and assigned components are {B, C},
		/// so allowed is {C} and denied is {A}.
		/// </summary>
		private Tuple<IList<ElectronicComponentItem>, IList<ElectronicComponentItem>> GetAllowedDeniedComponents()
		{
			IList<ElectronicComponentItem> components = AssignedDoorGroups.SelectMany(dg => dg.ElectronicComponents).Distinct().ToList();
			IList<ElectronicComponentItem> allowedComponents = AssignedComponents.Except(components).ToList();
			IList<ElectronicComponentItem> deniedComponents = components.Except(AssignedComponents).ToList();

			return new Tuple<IList<ElectronicComponentItem>, IList<ElectronicComponentItem>>(allowedComponents, deniedComponents);
		}

		/// <summary>
		/// Sends the assign-components request with the current locking plan, user login, unit of
		/// work and recorded modifications. It blocks the calling thread until the bus invokes the
		/// callback, then rethrows the failure's exception if the response is a
		/// CommandFailResponse.
		/// </summary>
		private void GenerateChanges()
		{
			using (AutoResetEvent waitEvent = new AutoResetEvent(false))
			{
				IResponse response = null;

				IRequest request = new AccessProfileAssignComponentsRequest(
					currentUserManager.GetCurrentLockingplanId(),
					currentUserManager.GetCurrentUserLogin(),
					UnitOfWork.UnitOfWork,
					jobTriggeringHandler.JobModifications);
				
				commandBus.Send(request, r =>
				{
					response = r;
					waitEvent.Set();
				});

				// WaitOne has no timeout, so the save does not continue until the bus answers.
				waitEvent.WaitOne();

				CommandFailResponse commandFailResponse = response as CommandFailResponse;
				if (commandFailResponse != null)
				{
					throw commandFailResponse.Exception;
				}
			}
		}

		/// <summary>
		/// The validator works on the whole view model, and both dates are re-notified so the view
		/// refreshes the error state of each date field.
		/// </summary>
		private void ValidateDates()
		{
			datesValidator.ValidateViewModel(this);

			RaisePropertyChanged(() => StartDate);
			RaisePropertyChanged(() => EndDate);
		}

		/// <summary>
		/// Turns the differences between the view lists and the entity's stored assignments into
		/// add and remove reference modifications for allowed door groups, allowed components and
		/// denied components. Entities are matched with EntityComparer rather than by reference.
		/// </summary>
		private void ResolveChangesTriggering(IList<ElectronicComponentItem> allowedComponents, IList<ElectronicComponentItem> deniedComponents)
		{
			EntityComparer<DoorGroup, int> dgEntityComparer = new EntityComparer<DoorGroup, int>();

			foreach (DoorGroup dg in AssignedDoorGroups
				.Select(item => item.DoorGroup)
				.Except(Entity.AllowedDoorGroups, dgEntityComparer))
			{
				jobTriggeringHandler.AddJobReferenceModification(Entity, ap => ap.AllowedDoorGroups, dg.Id);
			}

			// Removals are found among the unassigned items that Entity still lists as allowed.
			foreach (DoorGroup dg in UnassignedDoorGroups
				.Select(item => item.DoorGroup)
				.Intersect(Entity.AllowedDoorGroups, dgEntityComparer))
			{
				jobTriggeringHandler.RemoveJobReferenceModification(Entity, ap => ap.AllowedDoorGroups, dg.Id);
			}

			EntityComparer<ElectronicComponent, int> ecEntityComparer = new EntityComparer<ElectronicComponent, int>();

			foreach (ElectronicComponent ec in allowedComponents
				.Select(c => c.ElectronicComponent)
				.Except(Entity.AllowedComponents, ecEntityComparer))
			{
				jobTriggeringHandler.AddJobReferenceModification(Entity, ap => ap.AllowedComponents, ec.Id);
			}

			foreach (ElectronicComponent ec in Entity.AllowedComponents
				.Except(allowedComponents.Select(c => c.ElectronicComponent), ecEntityComparer))
			{
				jobTriggeringHandler.RemoveJobReferenceModification(Entity, ap => ap.AllowedComponents, ec.Id);
			}

			foreach (ElectronicComponent ec in deniedComponents
				.Select(c => c.ElectronicComponent)
				.Except(Entity.DeniedComponents, ecEntityComparer))
			{
				jobTriggeringHandler.AddJobReferenceModification(Entity, ap => ap.DeniedComponents, ec.Id);
			}

			foreach (ElectronicComponent ec in Entity.DeniedComponents
				.Except(deniedComponents.Select(c => c.ElectronicComponent), ecEntityComparer))
			{
				jobTriggeringHandler.RemoveJobReferenceModification(Entity, ap => ap.DeniedComponents, ec.Id);
			}
		}

		#endregion

		#region ViewModelCommon methods

		/// <summary>
		/// Checks size first, using the estimated change from the loaded size. Assignment
		/// validation then adds its errors to the same result, and all entity errors are copied to
		/// the error stack before the dates are checked.
		/// </summary>
		protected override void OnValidate()
		{
			base.OnValidate();

			int diff = EstimatedAccessProfileSize - originalAccessProfileSize;

			ValidationResult<AccessProfile> validationResult = profileManager.ValidateAccessProfileSize(Entity, diff);

			Tuple<IList<ElectronicComponentItem>, IList<ElectronicComponentItem>> tuple = GetAllowedDeniedComponents();
			IList<ElectronicComponentItem> allowedComponents = tuple.Item1;
			IList<ElectronicComponentItem> deniedComponents = tuple.Item2;
			profileManager.ValidateAccessProfileAssignments(
				AssignedDoorGroups.Select(doorGroup => doorGroup.DoorGroup),
				allowedComponents.Select(item => item.ElectronicComponent),
				deniedComponents.Select(item => item.ElectronicComponent),
				validationResult);

			foreach (string validationError in validationResult.EntityValidationErrors)
			{
				ErrorStack.EntityValidationErrors.Add(validationError);
			}

			ValidateDates();
		}

		private bool CanExecute()
		{
			return !IsBusy;
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Estimate made of one base block plus blocks for the time profile, the assigned door
		/// group count and the allowed plus denied component count. It does nothing until data has
		/// loaded.
		/// </summary>
		private void CalculateAccessProfileSize()
		{
			if (AvailableMediumTimeProfiles == null)
			{
				return;
			}

			int bockCount = 1;
			MediumTimeProfile profile = AvailableMediumTimeProfiles.FirstOrDefault(amt => amt.Id == MediumTimeProfileId);
			Tuple<IList<ElectronicComponentItem>, IList<ElectronicComponentItem>> tuple = GetAllowedDeniedComponents();
			IList<ElectronicComponentItem> allowedComponents = tuple.Item1;
			IList<ElectronicComponentItem> deniedComponents = tuple.Item2;

			bockCount = bockCount + profileManager.CalculateMediumTimeProfileBlockSize(profile);
			bockCount = bockCount + profileManager.CalculateDoorGroupBlockSize(AssignedDoorGroups.Count);
			// Only the exceptions count here, so a component covered by an assigned door group
			// adds no blocks unless it is denied.
			bockCount = bockCount + profileManager.CalculateAllowedDeniedComponentsBlockSize(allowedComponents.Count + deniedComponents.Count);

			EstimatedAccessProfileSize = bockCount;
		}

		#endregion

		#region Load Data

		/// <summary>
		/// First stage of LoadDataAsync, run through RunAsyncAndContinue. A saved profile (Id not
		/// 0) is reloaded with its assignments before the lists that depend on it are read; a new
		/// profile keeps its current entity.
		/// </summary>
		private Tuple<IEnumerable<ElectronicComponent>, IEnumerable<DoorGroup>, MediumCapacity, IList<EntryPoint>, IEnumerable<MediumTimeProfile>> LoadData()
		{
			timeZonesStatesIdsAndNames = profileManager.GetTimeZoneStatesIdsAndNames();

			if (Entity.Id != 0)
			{
				AccessProfile profile = profileManager.GetAccessProfileWithAssignedComponents(Entity.Id);
				SetEntity(profile);
			}

			IEnumerable<ElectronicComponent> electronicComponents = profileManager.GetElectronicComponentsForLockingPlan();

			IEnumerable<DoorGroup> doorGroups = profileManager.GetDoorGroupsForLockingPlan(true);
			MediumCapacity mediumSmallestFreeCapacity = profileManager.GetMediumCapacityWithSmallestFreeSpace(Entity);
			IEnumerable<MediumTimeProfile> profiles = profileManager.GetMediumTimeProfilesWithTimeZonesForLockingPlan();
			IList<EntryPoint> entryPoints = entryPointsManager.GetEntryPointsForCurrentLockingPlanWitHierarchy();

			return Tuple.Create(electronicComponents, doorGroups, mediumSmallestFreeCapacity, entryPoints, profiles);
		}

		/// <summary>
		/// Second stage of loading: rebuilds all four binding lists from the loaded data and
		/// captures the original size.
		/// </summary>
		private void OnDataLoaded(Tuple<IEnumerable<ElectronicComponent>, IEnumerable<DoorGroup>, MediumCapacity, IList<EntryPoint>, IEnumerable<MediumTimeProfile>> data)
		{
			IEnumerable<ElectronicComponent> allComponents = data.Item1;
			IEnumerable<DoorGroup> allDoorGroups = data.Item2;
			mediumSmallestFreeCapacity = data.Item3;
			List<EntryPoint> allEntryPoints = data.Item4.CastToList();
			AvailableMediumTimeProfiles = data.Item5;
			// Read after LoadData may have replaced the entity, so the baseline is the stored size
			// of the reloaded profile.
			originalAccessProfileSize = Entity.BlockSize;

			IEnumerable<DoorGroupItemWithDetails> assignedDoorGroups = Entity.AllowedDoorGroups.Select(doorGroup => new DoorGroupItemWithDetails(doorGroup, componentsManager, UiServices));
			IEnumerable<DoorGroupItemWithDetails> unassignedDoorGroups = allDoorGroups.Except(Entity.AllowedDoorGroups, new EntityComparer<DoorGroup, int>()).Select(doorGroup => new DoorGroupItemWithDetails(doorGroup, componentsManager, UiServices));

			AssignedDoorGroups = new BindingList<DoorGroupItemWithDetails>(assignedDoorGroups.ToList());
			UnassignedDoorGroups = new BindingList<DoorGroupItemWithDetails>(unassignedDoorGroups.ToList());

			// Left join, so a component with no entry point gets a null one. ToDictionary throws
			// if an Id appears twice, for example when two entry points name the same component.
			Dictionary<int, ElectronicComponentItem> allComponentItems =
				(from ec in allComponents
				 join ep in allEntryPoints on (int?)ec.Id equals ep.ElectronicComponentId into gj
				 from ep in gj.DefaultIfEmpty()
				 select new ElectronicComponentItem(ec, componentsManager, ep, false, false))
				.ToDictionary(c => c.Id);

			// Door group items take their components from the shared dictionary, so each component
			// is one instance across all groups and lists, which keeps the set operations in the
			// assign and unassign methods consistent. A component Id missing from the dictionary
			// throws KeyNotFoundException.
			foreach (DoorGroupItemWithDetails doorGroupItem in AssignedDoorGroups)
			{
				doorGroupItem.ElectronicComponents = new ObservableCollection<ElectronicComponentItem>(
					doorGroupItem.DoorGroup.ElectronicComponents.Select(ec => allComponentItems[ec.Id]));
			}

			foreach (DoorGroupItemWithDetails doorGroupItem in UnassignedDoorGroups)
			{
				doorGroupItem.ElectronicComponents = new ObservableCollection<ElectronicComponentItem>(
					doorGroupItem.DoorGroup.ElectronicComponents.Select(ec => allComponentItems[ec.Id]));
			}

			IEnumerable<ElectronicComponentItem> allowedComponents = Entity.AllowedComponents.Select(ec => allComponentItems[ec.Id]);
			IEnumerable<ElectronicComponentItem> deniedComponents = Entity.DeniedComponents.Select(ec => allComponentItems[ec.Id]);
			// The reverse of GetAllowedDeniedComponents: assigned = (door group components ∪
			// allowed) − denied. Example: groups cover {A, B}, allowed {C}, denied {A} gives {B,
			// C}.
			List<ElectronicComponentItem> assignedComponents = AssignedDoorGroups
				.SelectMany(dg => dg.ElectronicComponents)
				.Distinct()
				.Union(allowedComponents)
				.Except(deniedComponents)
				.ToList();

			AssignedComponents = new BindingList<ElectronicComponentItem>(assignedComponents);
			UnassignedComponents = new BindingList<ElectronicComponentItem>(allComponentItems.Values.Except(assignedComponents).ToList());

			// Starts from the stored size rather than an estimate, so usage matches the saved
			// state until the first edit.
			EstimatedAccessProfileSize = Entity.BlockSize;

			RaisePropertyChanged(() => AvailableMediumTimeProfiles);
			RaisePropertyChanged(() => TimeZoneItem);
		}

		#endregion

		/// <summary>
		/// IsBusy stays true until the load finishes or fails, which disables every command through
		/// CanExecute, and it is cleared before either callback runs.
		/// </summary>
		public void LoadDataAsync(
			Action dataLoadedCallback,
			Action<Exception> dataLoadFailedCallback
			)
		{
			IsBusy = true;

			UiServices.DispatcherService.RunAsyncAndContinue(
				LoadData,
				data =>
				{
					OnDataLoaded(data);
					IsBusy = false;

					dataLoadedCallback.Invoke();
				},
				e =>
				{
					IsBusy = false;

					dataLoadFailedCallback.Invoke(e);
				});
		}

		/// <summary>
		/// Goes through the property setters, so each default date is recorded as a job
		/// modification and validated.
		/// </summary>
		public void SetDefaultDates()
		{
			StartDate = new DateTime(2000, 01, 01);
			EndDate = new DateTime(2050, 12, 31);
		}

		/// <summary>
		/// Writes the current allowed door groups and the derived allowed and denied components
		/// into the entity's own collections without saving.
		/// </summary>
		public void UpdateEntityFromViewModel()
		{
			if (AssignedComponents == null || AssignedDoorGroups == null)
			{
				return;
			}

			Tuple<IList<ElectronicComponentItem>, IList<ElectronicComponentItem>> tuple = GetAllowedDeniedComponents();
			IList<ElectronicComponentItem> allowedComponents = tuple.Item1;
			IList<ElectronicComponentItem> deniedComponents = tuple.Item2;

			CollectionHelper.Synchronize(Entity.AllowedDoorGroups, AssignedDoorGroups.Select(dg => dg.DoorGroup));
			CollectionHelper.Synchronize(Entity.AllowedComponents, allowedComponents.Select(ec => ec.ElectronicComponent));
			CollectionHelper.Synchronize(Entity.DeniedComponents, deniedComponents.Select(ec => ec.ElectronicComponent));
		}

		#region IResetEntity

		/// <summary>
		/// Replaces the entity with a fresh copy loaded by id.
		/// </summary>
		public void ResetEntity(int id)
		{
			AccessProfile profile = profileManager.GetAccessProfile(id);
			SetEntity(profile);
		}

		#endregion
	}

	#endregion
}
