/*
 * Base view model that edits or creates a time profile and shows its time zones as rows of
 * TimeZoneViewModel objects. Name and Description write straight through to the entity, validate
 * and then notify the UI. Whenever the entity is set or reloaded, the time zone collection is
 * rebuilt from the entity's zones: Undefined zones are left out and the rest are sorted. Each row
 * shares one day-checked command, which keeps a day checked in only one zone and keeps one "to be
 * defined" zone available. Grid row expand, refresh and collapse load details in the background
 * through the dispatcher service, with IsBusy guarding against overlapping requests.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Localization.Presentation.Time.TimeProfiles;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.DataLayer.Facades;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Helpers;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using DevExpress.Xpf.Grid;
using TimeZone = ObroRio.EasyAccess.Data.Model.TimeProfiles.TimeZone;

namespace ObroRio.EasyAccess.Presentation.TimeProfiles.ViewModels
{
	/// <summary>
	/// This is the abstract base class for the creation and editing of a <see cref="TimeProfile"/> entity. It contains
	/// all necessary logic for creating a <see cref="TimeProfile"/> with the <see cref="CreateEntityViewModel{TEntity}" />
	/// as well as for editing a <see cref="TimeProfile"/> with <see cref="EditEntityViewModel{TEntity}" />.
	/// </summary>
	public abstract class TimeProfileViewModel<TTimeProfile> : CreateEntityViewModel<TTimeProfile>, IEntityViewModelWithDetails<TTimeProfile>, IResetEntity
		where TTimeProfile : TimeProfile
	{
		/// <summary>
		/// Used to reload the profile with its details, and handed to every TimeZoneViewModel this
		/// class creates.
		/// </summary>
		private readonly ITimeProfileManager timeProfileManager;

		/// <summary>
		/// One command instance is shared by every TimeZoneViewModel row, so a day change in any
		/// row runs DayCheckedCommandExecute here.
		/// </summary>
		private readonly SafeRelayCommand<Tuple<TimeZone, Day>> dayCheckedCommand;

		private readonly IJobManager jobManager;
		/// <summary>
		/// Exposed through JobModifications.
		/// </summary>
		private readonly JobTriggeringHandler jobTriggeringHandler = new JobTriggeringHandler();

		private readonly ICurrentUserManager currentUserManager;
		private TimeZoneViewModel focusedTimeZone;

		/// <summary>
		/// Set true after a detail load finishes, whether it succeeds or fails, and false on
		/// collapse. RefreshExpandedDetails reloads only while this is true.
		/// </summary>
		public bool IsExpanded { get; protected set; }

		/// <summary>
		/// Gets or sets the name of the time profile.
		/// </summary>
		/// <value>
		/// The name of the time profile.
		/// </value>
		public string Name
		{
			get { return Entity.Name; }
			set
			{
				Entity.Name = value;
				// Validation runs before the change notification, so bound error state already
				// reflects the new value when the UI re-reads it.
				Validate(() => Name, x => x.Name);
				RaisePropertyChanged(() => Name);
			}
		}

		/// <summary>
		/// Gets or sets the description of the time profile.
		/// </summary>
		/// <value>
		/// The description of the time profile.
		/// </value>
		public string Description
		{
			get { return Entity.Description; }
			set
			{
				Entity.Description = value;
				Validate(() => Description, x => x.Description);
				RaisePropertyChanged(() => Description);
			}
		}

		/// <summary>
		/// Gets or sets the TimeProfile time zone that has the focus in the UI.
		/// </summary>
		/// <value>
		/// The focused TimeProfile time zone.
		/// </value>
		public TimeZoneViewModel FocusedTimeZone
		{
			get { return focusedTimeZone; }
			set
			{
				focusedTimeZone = value;
				RaisePropertyChanged(() => FocusedTimeZone);
			}
		}

		/// <summary>
		/// Gets the time zone view models.
		/// </summary>
		/// <value>
		/// The time zone view models.
		/// </value>
		public ObservableCollection<TimeZoneViewModel> TimeZones { get; private set; }

		public ICollection<IJobModification> JobModifications
		{
			get { return jobTriggeringHandler.JobModifications; }
		}

		protected ICurrentUserManager CurrentUserManager
		{
			get { return currentUserManager; }
		}

		protected TimeProfileViewModel(
			ITimeProfileManager timeProfileManager,
			IEntityManipulator<TTimeProfile, int> manipulator,
			IJobManager jobManager,
			IUnitOfWorkService unitOfWork,
			IUiServicesFacade uiServices,
			ViewModelParameters viewModelParameters,
			ICurrentUserManager currentUserManager)
			: base(manipulator, unitOfWork, uiServices, viewModelParameters)
		{
			if (timeProfileManager == null)
			{
				throw new ArgumentNullException("timeProfileManager");
			}

			if (uiServices == null)
			{
				throw new ArgumentNullException("uiServices");
			}

			if (jobManager == null)
			{
				throw new ArgumentNullException("jobManager");
			}

			this.timeProfileManager = timeProfileManager;
			this.jobManager = jobManager;
			this.currentUserManager = currentUserManager;

			// The command is built from instance methods, so it is created here and then passed to
			// each TimeZoneViewModel as the rows are built.
			dayCheckedCommand = new SafeRelayCommand<Tuple<TimeZone, Day>>(DayCheckedCommandExecute, DayCheckedCommandCanExecute);
		}

		/// <summary>
		/// Executes the day checked command.
		/// </summary>
		/// <param name="timeZoneDay">The time zone that was worked on and the day that got changed.</param>
		private void DayCheckedCommandExecute(Tuple<TimeZone, Day> timeZoneDay)
		{
			//Uncheck all other time zones
			foreach (TimeZoneViewModel timeZoneVm in TimeZones)
			{
				// Rows are matched by Id. Unsaved zones all have Id 0, so an Id match alone cannot
				// tell them apart. For example, with two new zones both at Id 0, both match by Id,
				// and Equals then picks out the zone that was actually edited.
				var isTimeZone = timeZoneVm.Entity.Id == timeZoneDay.Item1.Id;
				if (isTimeZone && timeZoneVm.Entity.Id == 0)
				{
					isTimeZone = timeZoneVm.Entity.Equals(timeZoneDay.Item1);
				}

				// Any other zone that has this day checked loses it, so afterwards the day stays
				// checked only in the zone that was edited.
				if (!isTimeZone && timeZoneVm.IsDayChecked(timeZoneDay.Item2))
				{
					timeZoneVm.UncheckDay(timeZoneDay.Item2);
				}

				// Every row is reset and redrawn, including the edited one, because any row's
				// state may have changed.
				timeZoneVm.ResetTimeZoneState();
				timeZoneVm.RefreshView();
			}

			ResetToBeDefinedTimeZones();
		}

		/// <summary>
		/// Determines whether the day checked command can be executed.
		/// </summary>
		/// <param name="timeZoneDay">The time zone that was worked on and the day that got changed.</param>
		/// <returns>True if the day checked command can be exceuted; otherwise, fase.</returns>
		private bool DayCheckedCommandCanExecute(Tuple<TimeZone, Day> timeZoneDay)
		{
			// Always true, so the command is always enabled.
			return true;
		}

		protected override void OnSetEntity(TTimeProfile newEntity)
		{
			base.OnSetEntity(newEntity);

			// The rows are rebuilt for each new entity. If newEntity.TimeZones is null, TimeZones
			// becomes null.
			SetTimeZonesCollection(newEntity.TimeZones);
		}

		protected override void OnValidate()
		{
			base.OnValidate();

			foreach (TimeZoneViewModel timeZoneViewModel in TimeZones)
			{
				timeZoneViewModel.Validate();
			}
		}

		/// <summary>
		/// Counts the entity's ToBeDefined zones. With 0, the first Undefined zone is turned into a
		/// new placeholder. With 1, the placeholder is cleared and moved to the end. With 2, the
		/// first one found is returned to Undefined and removed. More than 2 throws.
		/// </summary>
		private void ResetToBeDefinedTimeZones()
		{
			switch (Entity.TimeZones.Count(tz => tz.TimeZoneStateId == TimeZoneState.ToBeDefined))
			{
				case 0:
					InsertNewToBeDefinedTimeZone();
					break;
				case 1:
					RemoveAndAddFirstToBeDefinedTimeZone();
					break;
				case 2:
					RemoveFirstToBeDefinedTimeZone();
					break;
				default:
					throw new Exception("Too many opened time zones");
			}
		}

		private void InsertNewToBeDefinedTimeZone()
		{
			// A new placeholder reuses an Undefined zone already on the entity. If none is left,
			// nothing is added.
			var timeZone = Entity.TimeZones.FirstOrDefault(x => x.TimeZoneStateId == TimeZoneState.Undefined);
			if (timeZone == null)
			{
				return;
			}

			// The placeholder covers the whole day in Time1. Time2 and Time3 are empty because
			// their start equals their end.
			timeZone.Time1 = new TimeRange
				                 {
					                 StartTime = TimeRange.MinimumTime,
					                 EndTime = TimeRange.MaximumTime,
				                 };
			timeZone.Time2 = new TimeRange
				                 {
					                 StartTime = TimeRange.MinimumTime,
					                 EndTime = TimeRange.MinimumTime,
				                 };
			timeZone.Time3 = new TimeRange
				                 {
					                 StartTime = TimeRange.MinimumTime,
					                 EndTime = TimeRange.MinimumTime,
				                 };
			timeZone.TimeZoneStateId = TimeZoneState.ToBeDefined;

			var beTimeZoneHandler = new TimeZoneViewModel(Entity, timeZone, timeProfileManager, dayCheckedCommand, UiServices, currentUserManager);
			// Inserting at Count appends, so the placeholder is the last row.
			TimeZones.Insert(TimeZones.Count, beTimeZoneHandler);
		}

		private void RemoveFirstToBeDefinedTimeZone()
		{
			// Searches the rows in display order, so the first matching row in the list is the one
			// reverted.
			TimeZoneViewModel timeZone = TimeZones.FirstOrDefault(tz => tz.Entity.TimeZoneStateId == TimeZoneState.ToBeDefined);
			if (timeZone != null)
			{
				timeZone.Entity.Time1 = new TimeRange
				{
					StartTime = TimeRange.MinimumTime,
					EndTime = TimeRange.MinimumTime,
				};
				timeZone.Entity.Time2 = new TimeRange
				{
					StartTime = TimeRange.MinimumTime,
					EndTime = TimeRange.MinimumTime,
				};
				timeZone.Entity.Time3 = new TimeRange
				{
					StartTime = TimeRange.MinimumTime,
					EndTime = TimeRange.MinimumTime,
				};
				// Once back to Undefined with empty ranges, the zone is left out by
				// SetTimeZonesCollection and can be reused by InsertNewToBeDefinedTimeZone.
				timeZone.Entity.TimeZoneStateId = TimeZoneState.Undefined;
				TimeZones.Remove(timeZone);
			}
		}

		/// <summary>
		/// Clears the ranges the same way as a new placeholder but keeps the ToBeDefined state.
		/// Remove followed by Add moves the row to the end of the collection.
		/// </summary>
		private void RemoveAndAddFirstToBeDefinedTimeZone()
		{
			TimeZoneViewModel timeZone = TimeZones.FirstOrDefault(tz => tz.Entity.TimeZoneStateId == TimeZoneState.ToBeDefined);
			if (timeZone != null)
			{
				timeZone.Entity.Time1 = new TimeRange
				{
					StartTime = TimeRange.MinimumTime,
					EndTime = TimeRange.MaximumTime,
				};
				timeZone.Entity.Time2 = new TimeRange
				{
					StartTime = TimeRange.MinimumTime,
					EndTime = TimeRange.MinimumTime,
				};
				timeZone.Entity.Time3 = new TimeRange
				{
					StartTime = TimeRange.MinimumTime,
					EndTime = TimeRange.MinimumTime,
				};
				TimeZones.Remove(timeZone);
				TimeZones.Add(timeZone);
			}
		}

		private void LoadTimeZonesOnlyAsync()
		{
			// IsBusy stays true until the continuation or the failure handler clears it, which
			// makes ExpandDetails and CollapseDetails refuse in the meantime.
			IsBusy = true;

			UiServices.DispatcherService.RunAsyncAndContinue(
				LoadTimeZones,
				() =>
				{
					OnLoadAllDetailsFinished();

					IsExpanded = true;
					IsBusy = false;

					// TimeZones has a private setter that raises no notification, so the replaced
					// collection is announced here.
					RaisePropertyChanged(() => TimeZones);
				},
				OnLoadDetailFailed,
				null
			);
		}

		/// <summary>
		/// Loads the full profile for read-only display and passes doneCallback on to the
		/// dispatcher service.
		/// </summary>
		private void LoadDetailForReadOnlyAsync(Action doneCallback = null)
		{
			IsBusy = true;

			UiServices.DispatcherService.RunAsyncAndContinue(
				LoadMissingDetails,
				LoadAllDetailsFinished,
				OnLoadDetailFailed,
				doneCallback
			);
		}

		private void LoadAllDetailsFinished()
		{
			// The flags are cleared first, then the two virtual hooks run.
			IsExpanded = true;
			IsBusy = false;

			LoadMissingDetailsFinished();
			OnLoadAllDetailsFinished();
		}

		protected virtual void LoadMissingDetailsFinished()
		{
			RaisePropertyChanged(() => TimeZones);
		}

		protected virtual void OnLoadAllDetailsFinished()
		{
		}

		protected virtual void LoadMissingDetails()
		{
			// The cast throws if the manager returns a profile that is not a TTimeProfile.
			var timeProfile = (TTimeProfile) timeProfileManager.GetTimeProfileIncludingDetails(Id);

			SetEntity(timeProfile);

			// Rebuilds the rows from the freshly loaded entity. PrepareReadOnlyView then removes
			// the placeholder row and locks the remaining rows.
			LoadTimeZones();

			PrepareReadOnlyView();
			OnLoadMissingDetails();
		}

		protected virtual void OnLoadMissingDetails()
		{
		}

		protected void LoadTimeZones()
		{
			// If the entity has no zones, the current collection is kept. Passing null to
			// SetTimeZonesCollection would null it instead.
			if (Entity.TimeZones != null)
			{
				SetTimeZonesCollection(Entity.TimeZones);
			}
		}
			
		private void SetTimeZonesCollection(IEnumerable<TimeZone> timeZones)
		{
			if (timeZones == null)
			{
				TimeZones = null;
				initialTimeZones = new List<TimeZone>();
				return;
			}

			// Sorted by the state's SortIndex, then by Id. For example, two zones with the same
			// state and Ids 7 and 3 list 3 first. This lazy query is enumerated twice, once for
			// the copies and once for the rows.
			var sortedTimeZones = timeZones.Where(tz => tz.TimeZoneStateId != TimeZoneState.Undefined)
											  .OrderBy(tz => TimeZoneState.SortIndex(tz.TimeZoneStateId))
											  .ThenBy(tz => tz.Id);

			// Stores detached copies, so later edits to the entity's zones leave this snapshot
			// unchanged.
			initialTimeZones = sortedTimeZones.Select(DuplicateTimeZone).ToList();
			List<TimeZoneViewModel> timeZonesList = sortedTimeZones.Select(t => new TimeZoneViewModel(Entity, t, timeProfileManager, dayCheckedCommand, UiServices, currentUserManager)).ToList();
			TimeZones = new ObservableCollection<TimeZoneViewModel>(timeZonesList);
		}

		/// <summary>
		/// Copies of the zones taken at the last rebuild, or an empty list when there were no
		/// zones.
		/// </summary>
		private List<TimeZone> initialTimeZones;

		private TimeZone DuplicateTimeZone(TimeZone timeZone)
		{
			// Only the state, the three ranges and the per-day flags are copied. The copy keeps
			// the default Id and new TimeRange objects.
			var timeZoneDuplicate = new TimeZone
			                        {
										TimeZoneStateId = timeZone.TimeZoneStateId,
										Time1 = new TimeRange { StartTime = timeZone.Time1.StartTime, EndTime = timeZone.Time1.EndTime },
										Time2 = new TimeRange { StartTime = timeZone.Time2.StartTime, EndTime = timeZone.Time2.EndTime },
										Time3 = new TimeRange { StartTime = timeZone.Time3.StartTime, EndTime = timeZone.Time3.EndTime },
			                        };

			foreach (Day day in TimeZoneHelper.Days)
			{
				TimeZoneHelper.SetActive(timeZoneDuplicate, day, TimeZoneHelper.IsActive(timeZone, day));
			}

			return timeZoneDuplicate;
		}

		private void OnLoadDetailFailed(Exception e)
		{
			IsBusy = false;
			// IsExpanded is still set true, so the row counts as expanded even after a failed
			// load. The exception itself is not used, and a generic error info bar is shown
			// instead.
			IsExpanded = true;

			MessengerInstance.Send(OpenInfoBarMessage.CreateError(TimeProfilesStrings.TimeProfilesLoadFailedInfoBarMessage));
		}

		internal void PrepareReadOnlyView()
		{
			if (TimeZones != null)
			{
				// ToList takes a snapshot, because removing items from the collection while
				// iterating it directly would throw.
				foreach (TimeZoneViewModel timeZone in TimeZones.Where(tz => tz.Entity.TimeZoneStateId == TimeZoneState.ToBeDefined).ToList())
				{
					TimeZones.Remove(timeZone);
				}

				foreach (TimeZoneViewModel timeZoneViewModel in TimeZones)
				{
					timeZoneViewModel.IsReadOnly = true;
				}
			}
		}

		public void RefreshExpandedDetails(Action doneCallback = null)
		{
			if (!IsExpanded)
			{
				// A row that is not expanded is not reloaded. The refusal goes through
				// ExpandHelper with no grid event args.
				ExpandHelper.RefuseExpandAction(null, doneCallback);
				return;
			}

			LoadDetailForReadOnlyAsync(doneCallback);
		}

		public void LoadDetails()
		{
			// Loads only the time zones from the current entity, without refetching the profile or
			// calling PrepareReadOnlyView. The placeholder row therefore stays and the rows remain
			// editable.
			LoadTimeZonesOnlyAsync();
		}

		public void ExpandDetails(RowAllowEventArgs args = null, Action doneCallback = null)
		{
			if (IsBusy)
			{
				ExpandHelper.RefuseExpandAction(args, doneCallback);
				return;
			}

			// args may be null when expansion is triggered from code rather than from the grid.
			if (args != null)
			{
				args.Allow = true;
				args.Handled = true;
			}

			LoadDetailForReadOnlyAsync(doneCallback);
		}

		public void CollapseDetails(RowAllowEventArgs args)
		{
			if (IsBusy)
			{
				ExpandHelper.RefuseExpandAction(args, null);
				return;
			}

			// Dropping the collection releases the rows. Expanding again reloads them from the
			// manager. args must be non-null here.
			TimeZones = null;
			RaisePropertyChanged(() => TimeZones);

			IsExpanded = false;

			args.Allow = true;
			args.Handled = true;
		}

		public void ResetEntity(int id)
		{
			// Refetches the profile by id and replaces the current entity, so unsaved in-memory
			// edits are discarded and the rows are rebuilt.
			SetEntity((TTimeProfile) timeProfileManager.GetTimeProfileIncludingDetails(id));
		}
	}
}
