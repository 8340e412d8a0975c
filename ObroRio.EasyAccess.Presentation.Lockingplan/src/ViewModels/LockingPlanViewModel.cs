/*
 * Backs the view that shows and edits the current locking plan: each bound property reads from or
 * writes to the Entity held by the CreateEntityViewModel base, and most setters ignore input
 * unless the base is in edit mode. LoadCurrentLockingPlan or ResetEntity sets the entity and then
 * builds up to four holiday-type view models, chosen by the plan's media philosophy. Setters raise
 * change flags for conservation times, sync intervals and summertime. Callers read and clear the
 * first two groups through public members, and Validate uses the summertime flag to ask for
 * confirmation. OnCancelEdit rolls back pending edits, including holiday types.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections.ObjectModel;
using System.Windows;
using ObroRio.EasyAccess.Data.DataLayer;
using ObroRio.EasyAccess.Data.Model.LockingPlans;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Utils;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using ObroRio.EasyAccess.Presentation.Common.Helpers;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Core.Firmware;
using ObroRio.EasyAccess.Common.Localization.Presentation.LockingPlan.View;
using ObroRio.EasyAccess.Common.Localization.Presentation.Common;
using ObroRio.EasyAccess.Common.Localization.Presentation.MainWindow.Backstage;
using ObroRio.EasyAccess.Data.Model.Calendars;
using ObroRio.EasyAccess.Common.Services.SeaNet;
using System.Collections.Generic;
using System.Globalization;
using ObroRio.EasyAccess.Common.Localization.Model.LockingPlans;

namespace ObroRio.EasyAccess.Presentation.Lockingplan.ViewModels
{
	/// <summary>
	/// Implements IResetEntity so a locking plan can be reloaded by id through ResetEntity.
	/// </summary>
	public class LockingPlanViewModel : CreateEntityViewModel<Data.Model.LockingPlans.Lockingplan>, IResetEntity
	{
		#region Fields

		private readonly ILockingplanManager lockinPlanManager;
		private readonly IComponentsManager componentsManager;
		private readonly IUserManager userManager;
		private readonly IMessageBoxService messageBoxService;
		private readonly IJobManager jobManager;
		private readonly ICalendarManager calendarManager;
		private readonly IVntManager vntManager;
		private readonly IUiuManager uiuManager;
		private readonly IComponentsFirmware firmwareTable;

		/// <summary>
		/// Maps each offered sync interval to its display label. It is filled in the constructor,
		/// so the interval properties can be read only after construction.
		/// </summary>
		private Dictionary<TimeSpan, string> synchroIntervals;

		/// <summary>
		/// Dirty flags set by the matching setters. They stay true until
		/// ResetConservationTimeChanged, ResetSynchroIntervalChanged or OnCancelEdit clears them.
		/// </summary>
		private bool jobsConservationTimeChanged;
		private bool eventsConservationTimeChanged;
		private bool synchroIntervalUiuchanged;
		private bool synchroIntervalVntChanged;
		private bool isSummertimeChanged;

		/// <summary>
		/// Up to four holiday-type editors. SetHolidayTypes fills only those that the plan's media
		/// philosophy supports, and the rest keep their previous value, which may be null.
		/// </summary>
		private CalendarHolidayTypeViewModel calendarHolidayTypeViewModel1;
		private CalendarHolidayTypeViewModel calendarHolidayTypeViewModel2;
		private CalendarHolidayTypeViewModel calendarHolidayTypeViewModel3;
		private CalendarHolidayTypeViewModel calendarHolidayTypeViewModel4;

		private readonly JobTriggeringHandler jobTriggeringHandler = new JobTriggeringHandler();
		#endregion

		#region Properties

		public CalendarHolidayTypeViewModel CalendarHolidayTypeViewModel1
		{
			get => calendarHolidayTypeViewModel1;
			set
			{
				calendarHolidayTypeViewModel1 = value;
				RaisePropertyChanged(() => CalendarHolidayTypeViewModel1);
			}
		}

		public CalendarHolidayTypeViewModel CalendarHolidayTypeViewModel2
		{
			get => calendarHolidayTypeViewModel2;
			set
			{
				calendarHolidayTypeViewModel2 = value;
				RaisePropertyChanged(() => CalendarHolidayTypeViewModel2);
			}
		}
		public CalendarHolidayTypeViewModel CalendarHolidayTypeViewModel3
		{
			get => calendarHolidayTypeViewModel3;
			set
			{
				calendarHolidayTypeViewModel3 = value;
				RaisePropertyChanged(() => CalendarHolidayTypeViewModel3);
			}
		}
		public CalendarHolidayTypeViewModel CalendarHolidayTypeViewModel4
		{
			get => calendarHolidayTypeViewModel4;
			set
			{
				calendarHolidayTypeViewModel4 = value;
				RaisePropertyChanged(() => CalendarHolidayTypeViewModel4);
			}
		}
		public bool IsNewLockingplan { get; set; }

		/// <summary>
		/// True only when the jobs setting was touched and retention is still enabled, so turning
		/// retention off hides the hint even though the flag stays set.
		/// </summary>
		public bool DisplayJobsConservationTimeChanged => jobsConservationTimeChanged && JobsConservationTimeOn;
		public bool DisplayEventsConservationTimeChanged => eventsConservationTimeChanged && EventsConservationTimeOn;
		public bool SynchroIntervalUiuChanged => synchroIntervalUiuchanged;
		public bool SynchroIntervalVntChanged => synchroIntervalVntChanged;

		/// <summary>
		/// Unlike most setters here, this one works outside edit mode. It also skips unchanged
		/// values, so validation runs only on a real change.
		/// </summary>
		public string LockingplanNumber
		{
			get => Entity.LockingplanNumber;
			set
			{
				if (Entity.LockingplanNumber == value)
				{
					return;
				}
				Entity.LockingplanNumber = value;
				Validate(() => LockingplanNumber, p => p.LockingplanNumber);
				RaisePropertyChanged(() => LockingplanNumber);
			}
		}
		public string LockingplanNumberView
		{
			get
			{
				// Plans that are not imported get an "F" prefix, so a number of 123 shows as
				// "F123" for a foreign plan and as "123" for an imported one.
				var foreignIndication = Entity.Imported ? "" : "F";
				return $"{foreignIndication}{Entity.LockingplanNumber}";
			}
		}

		public string LockingplanName
		{
			get => Entity.Name;
			set
			{
				if (!IsInEditMode)
				{
					return;
				}

				Entity.Name = value;
				RaisePropertyChanged(() => LockingplanName);
			}
		}

		public string MediaPhilosophy => lockinPlanManager.GetMediaPhilosophyLocalization(Entity.PhilosophyId, global::ObroRio.EasyAccess.Common.Localization.Model.LockingPlans.MediaPhilosophy.EnumNames.ResourceManager);

		/// <summary>
		/// Null system id gives an empty string, an id missing from the lookup gives the
		/// not-available text, and otherwise the mapped name is returned.
		/// </summary>
		public string MechanicalSystem
		{
			get
			{
				if (Entity.SystemId == null)
				{
					return string.Empty;
				}
				else if (lockinPlanManager.GetMechanicalSystemIdsAndNames(false).TryGetValue((int)Entity.SystemId, out string systemName))
				{
					return systemName;
				}
				else
				{
					return CommonStrings.NotAvailable;
				}
			}
		}
		public int? MechanicalSystemId => Entity.SystemId;

		public string PlanningDescription
		{
			get => Entity.PlanningDescription;
			set
			{
				if (!IsInEditMode)
				{
					return;
				}

				Entity.PlanningDescription = value;
				RaisePropertyChanged(() => PlanningDescription);
			}
		}

		public string PlanningType
		{
			get
			{
				if (Entity.PlanningTypeId == null)
				{
					return string.Empty;
				}

				// Uses the dictionary indexer, so a planning type id missing from the lookup
				// throws KeyNotFoundException instead of falling back like MechanicalSystem does.
				var resourceValue = lockinPlanManager.GetPlanningTypeIdsAndNames(false)[(int)Entity.PlanningTypeId];
				return LocalizeKeyCode(resourceValue, global::ObroRio.EasyAccess.Common.Localization.Model.LockingPlans.PlanningType.EnumNames.ResourceManager);
			}
		}

		public int? PlanningTypeId => Entity.PlanningTypeId;

		public DateTime? Created
		{
			get => Entity.Created;
			set
			{
				if (!IsInEditMode)
				{
					return;
				}

				Entity.Created = value;
				RaisePropertyChanged(() => Created);
			}
		}

		public string CreatedBy
		{
			get => Entity.CreatedBy;
			set
			{
				if (!IsInEditMode)
				{
					return;
				}
				Entity.CreatedBy = value;
				RaisePropertyChanged(() => CreatedBy);
			}
		}

		public bool FourEyesRuleEditEnabled { get; private set; }

		public bool FourEyesRuleEnabled
		{
			get => Entity.FourEyesRuleEnabled;
			set
			{
				if (!IsInEditMode)
				{
					return;
				}

				Entity.FourEyesRuleEnabled = value;
				RaisePropertyChanged(() => FourEyesRuleEnabled);
			}
		}

		public string OnlineType
		{
			get
			{
				if (!Entity.Vinet)
				{
					return BackstageStrings.LockingPlanStandAlone;
				}
				else
				{
					return BackstageStrings.LockingPlanSEAnet;
				}
			}
		}

		public bool FourEyesRuleForTransactionEditEnabled { get; private set; }

		public bool FourEyesRuleForTransaction
		{
			get => Entity.FourEyesRuleForTransaction;
			set
			{
				if (!IsInEditMode)
				{
					return;
				}

				Entity.FourEyesRuleForTransaction = value;
				RaisePropertyChanged(() => FourEyesRuleForTransaction);
			}
		}

		/// <summary>
		/// Sets the summertime flag only when the value really changes in edit mode. Validate later
		/// uses that flag to decide whether to ask for confirmation.
		/// </summary>
		public bool Summertime
		{
			get => Entity.Summertime;
			set
			{
				if (IsInEditMode && Entity.Summertime != value)
				{
					Entity.Summertime = value;
					isSummertimeChanged = true;
					RaisePropertyChanged(() => Summertime);
				}
			}
		}

		public string SummertimeStart => GetSummerTime(true);

		public string SummertimeEnd => GetSummerTime(false);
		/// <summary>
		/// Gives the start or end date of daylight saving time for the current year in the Central
		/// European zone, formatted as dd.MM.yyyy, or "N/A" if no rule applies or lookup fails.
		/// </summary>
		private string GetSummerTime(bool startTime)
		{
			try
			{
				// The Windows time zone id. If it cannot be found, FindSystemTimeZoneById throws,
				// and the catch below turns that into "N/A".
				var centralEuropean = TimeZoneInfo.FindSystemTimeZoneById("Central European Standard Time");
				if (centralEuropean.SupportsDaylightSavingTime)
				{
					var currentDate = DateTime.Now;
					foreach (var adjustment in centralEuropean.GetAdjustmentRules())
					{
						// Only the years of the rule's range are compared, so the first rule whose
						// range spans the current year is used.
						if (adjustment.DateStart.Year <= currentDate.Year && adjustment.DateEnd.Year >= currentDate.Year)
						{
							if (startTime)
							{
								if (adjustment.DaylightTransitionStart.IsFixedDateRule)
									return $"{adjustment.DaylightTransitionStart.Day:D2}.{adjustment.DaylightTransitionStart.Month:D2}.{currentDate.Year}";
							}
							else
							{
								if (adjustment.DaylightTransitionEnd.IsFixedDateRule)
									return $"{adjustment.DaylightTransitionEnd.Day:D2}.{adjustment.DaylightTransitionEnd.Month:D2}.{currentDate.Year}";
							}

							// For a floating rule such as the last Sunday of March, this computes
							// the day of the month from the rule's week number, target weekday and
							// the weekday of the 1st.
							var t = startTime ? adjustment.DaylightTransitionStart : adjustment.DaylightTransitionEnd;
							System.Globalization.Calendar calendar = CultureInfo.CurrentCulture.Calendar;
							// Gives the first day of the rule's week: Week 1 gives day 1 and Week
							// 5 gives day 29.
							var week = t.Week * 7 - 6;
							var greg = (int)calendar.GetDayOfWeek(new DateTime(currentDate.Year, t.Month, 1));
							int sundayDayOfMonth;
							var goal = (int)t.DayOfWeek;
							// Moves forward to the target weekday. For March 2024 the 1st is
							// Friday (5) and the goal is Sunday (0), so with Week 5 the result is
							// 29 + 7 - 5 + 0 = 31.
							if (greg <= goal)
								sundayDayOfMonth = week + (goal - greg);
							else
								sundayDayOfMonth = week + (7 - greg + goal);
							// Week 5 means "last", so a result past the month's end goes back one
							// week. If the 1st were Sunday, Week 5 would give day 29 and stay
							// within a 31-day month.
							if (sundayDayOfMonth > calendar.GetDaysInMonth(currentDate.Year, t.Month))
								sundayDayOfMonth -= 7;
							return $"{sundayDayOfMonth:D2}.{t.Month:D2}.{currentDate.Year}";
						}
					}
				}
			}
			catch { }
			//For each call of the property we have a possibility to throw an exception. We do not show anything to the user because it will increase the stress level
			return $"N/A";
		}

		/// <summary>
		/// Changing the toggle also marks the jobs retention as changed, even if the same value is
		/// written again.
		/// </summary>
		public bool JobsConservationTimeOn
		{
			get => Entity.JobsConservationTimeEnabled;
			set
			{
				if (!IsInEditMode)
				{
					return;
				}

				Entity.JobsConservationTimeEnabled = value;
				RaisePropertyChanged(() => JobsConservationTimeOn);

				jobsConservationTimeChanged = true;
			}
		}
		/// <summary>
		/// The UI passes a decimal, but the entity stores an int, so the fraction is dropped: 2.9
		/// becomes 2.
		/// </summary>
		public decimal JobsConservationTime
		{
			get => Entity.JobsConservationTime;
			set
			{
				if (!IsInEditMode)
				{
					return;
				}

				Entity.JobsConservationTime = (int)value;
				RaisePropertyChanged(() => JobsConservationTime);

				jobsConservationTimeChanged = true;
			}
		}

		public bool EventsConservationTimeOn
		{
			get => Entity.EventsConservationTimeEnabled;
			set
			{
				if (!IsInEditMode)
				{
					return;
				}

				Entity.EventsConservationTimeEnabled = value;
				RaisePropertyChanged(() => EventsConservationTimeOn);

				eventsConservationTimeChanged = true;
			}
		}
		/// <summary>
		/// Same truncating conversion as JobsConservationTime. The value 7.5 is stored as 7.
		/// </summary>
		public decimal EventsConservationTime
		{
			get => Entity.EventsConservationTime;
			set
			{
				if (!IsInEditMode)
				{
					return;
				}

				Entity.EventsConservationTime = (int)value;
				RaisePropertyChanged(() => EventsConservationTime);

				eventsConservationTimeChanged = true;
			}
		}

		/// <summary>
		/// These address setters write into Entity.Address and the partner address objects. They
		/// rely on those objects being present on every loaded entity.
		/// </summary>
		public string PlanAddressName
		{
			get => Entity.Address.Name;
			set
			{
				if (!IsInEditMode)
				{
					return;
				}

				Entity.Address.Name = value;
				RaisePropertyChanged(() => PlanAddressName);
			}
		}

		public string PlanStreet
		{
			get => Entity.Address.Street;
			set
			{
				if (!IsInEditMode)
				{
					return;
				}

				Entity.Address.Street = value;
				RaisePropertyChanged(() => PlanStreet);
			}
		}

		public string PlanZip
		{
			get => Entity.Address.Zip;
			set
			{
				if (!IsInEditMode)
				{
					return;
				}
				Entity.Address.Zip = value;
				RaisePropertyChanged(() => PlanZip);
			}
		}

		public string PlanCity
		{
			get => Entity.Address.City;
			set
			{
				if (!IsInEditMode)
				{
					return;
				}
				Entity.Address.City = value;
				RaisePropertyChanged(() => PlanCity);
			}
		}

		public string PlanCountry
		{
			get => Entity.Address.Country;
			set
			{
				if (!IsInEditMode)
				{
					return;
				}
				Entity.Address.Country = value;
				RaisePropertyChanged(() => PlanCountry);
			}
		}

		public string PartnerAddressName1
		{
			get => Entity.PartnerAddress.Name;
			set
			{
				if (!IsInEditMode)
				{
					return;
				}
				Entity.PartnerAddress.Name = value;
				RaisePropertyChanged(() => PartnerAddressName1);
			}
		}

		public string PartnerAddressName2
		{
			get => Entity.PartnerAddress.Name2;
			set
			{
				if (!IsInEditMode)
				{
					return;
				}
				Entity.PartnerAddress.Name2 = value;
				RaisePropertyChanged(() => PartnerAddressName2);
			}
		}

		public string PartnerStreet1
		{
			get => Entity.PartnerAddress.Street;
			set
			{
				if (!IsInEditMode)
				{
					return;
				}
				Entity.PartnerAddress.Street = value;
				RaisePropertyChanged(() => PartnerStreet1);
			}
		}

		public string PartnerStreet2
		{
			get => Entity.PartnerAddress.Street2;
			set
			{
				if (!IsInEditMode)
				{
					return;
				}
				Entity.PartnerAddress.Street2 = value;
				RaisePropertyChanged(() => PartnerStreet2);
			}
		}

		public string PartnerZip1
		{
			get => Entity.PartnerAddress.Zip;
			set
			{
				if (!IsInEditMode)
				{
					return;
				}
				Entity.PartnerAddress.Zip = value;
				RaisePropertyChanged(() => PartnerZip1);
			}
		}

		public string PartnerCity1
		{
			get => Entity.PartnerAddress.City;
			set
			{
				if (!IsInEditMode)
				{
					return;
				}
				Entity.PartnerAddress.City = value;
				RaisePropertyChanged(() => PartnerCity1);
			}
		}

		public string PartnerPhone1
		{
			get => Entity.PartnerPhone.Work;
			set
			{
				if (!IsInEditMode)
				{
					return;
				}
				Entity.PartnerPhone.Work = value;
				RaisePropertyChanged(() => PartnerPhone1);
			}
		}

		/// <summary>
		/// Note can be changed outside edit mode. The value is written first, then a
		/// BeginEdit/EndEdit pair is run around it, so the base class goes through its edit cycle
		/// for this single change.
		/// </summary>
		public string Note
		{
			get => Entity.Note;
			set
			{
				Entity.Note = value;
				if (!IsInEditMode)
				{
					BeginEdit();
					EndEdit();
				}
				else
				{
					RaisePropertyChanged(() => Note);
				}
			}
		}

		/// <summary>
		/// Same Imported test that adds the "F" prefix in LockingplanNumberView.
		/// </summary>
		public bool IsForeignLockingPlan => !Entity.Imported;

		/// <summary>
		/// Raises the UIU change flag on every accepted write, also when the label setter
		/// SynchroIntervalForUiu passes the same interval back.
		/// </summary>
		public TimeSpan SynchroIntervalUiu
		{
			get => Entity.SynchroIntervalUiu;
			set
			{
				if (!IsInEditMode)
				{
					return;
				}
				Entity.SynchroIntervalUiu = value;
				RaisePropertyChanged(() => SynchroIntervalUiu);
				synchroIntervalUiuchanged = true;
			}
		}

		public TimeSpan SynchroIntervalVnt
		{
			get => Entity.SynchroIntervalVnt;
			set
			{
				if (!IsInEditMode)
				{
					return;
				}
				Entity.SynchroIntervalVnt = value;
				RaisePropertyChanged(() => SynchroIntervalVnt);
				synchroIntervalVntChanged = true;
			}
		}

		/// <summary>
		/// Labels for the sync interval selectors, built from the values of synchroIntervals.
		/// </summary>
		public ObservableCollection<string> SynchroIntervals { get; private set; }

		/// <summary>
		/// True when the user lacks the permission checked in the constructor. The value is read
		/// once, so permission changes do not apply until a new instance is made.
		/// </summary>
		public bool SynchroIntervalReadOnly { get; private set; }

		/// <summary>
		/// Converts between the stored TimeSpan and its label. The getter throws if the stored
		/// interval is not one of the table's keys.
		/// </summary>
		public string SynchroIntervalForUiu
		{
			get
			{
				return GetIntervalForUiu();
			}
			set
			{
				SynchroIntervalUiu = GetIntervalValue(value);
			}
		}

		public string SynchroIntervalForVnt
		{
			get
			{
				return GetIntervalForVnt();
			}
			set
			{
				SynchroIntervalVnt = GetIntervalValue(value);
			}
		}

		public bool IsVinet => Entity.Vinet;

		/// <summary>
		/// Both queries call the managers on every read and are not cached.
		/// </summary>
		public bool HasVntDevice => vntManager.ExistsAnyVntDevice();
		public bool HasUiuDevice => uiuManager.ExistsAnyUiuDevice();

		public string ForeignMechanicalSystem
		{
			get => Entity.ForeignSystem;
			set
			{
				if (Entity.ForeignSystem != value)
				{
					Entity.ForeignSystem = value;
					RaisePropertyChanged(() => ForeignMechanicalSystem);
				}
			}
		}

		public string ForeignPlanningType
		{
			get => Entity.ForeignPlanningType;
			set
			{
				if (Entity.ForeignPlanningType != value)
				{
					Entity.ForeignPlanningType = value;
					RaisePropertyChanged(() => ForeignPlanningType);
				}
			}
		}

		#endregion

		#region Constructoreres

		/// <summary>
		/// Several dependencies are null-checked before being stored. The base constructor receives
		/// the locking plan manager's manipulator.
		/// </summary>
		public LockingPlanViewModel(IMessageBoxService messageBoxService, ILockingplanManager lockinPlanManager,
									IComponentsManager componentsManager, IJobManager jobManager, IUserManager userManager,
									IUnitOfWorkService unitOfWork, IUiServicesFacade uiServices, ICalendarManager calendarManager,
									IVntManager vntManager, IUiuManager uiuManager, ICurrentUserManager currentUserManager,
									IComponentsFirmware firmwareTable)
			: base(lockinPlanManager.LockingplanManipulator, unitOfWork, uiServices)
		{
			if (lockinPlanManager == null)
			{
				throw new ArgumentNullException(nameof(lockinPlanManager));
			}
			if (componentsManager == null)
			{
				throw new ArgumentNullException(nameof(componentsManager));
			}
			if (jobManager == null)
			{
				throw new ArgumentNullException(nameof(jobManager));
			}
			if (userManager == null)
			{
				throw new ArgumentNullException(nameof(userManager));
			}
			if (vntManager == null)
			{
				throw new ArgumentNullException(nameof(vntManager));
			}
			if (uiuManager == null)
			{
				throw new ArgumentNullException(nameof(uiuManager));
			}
			if (calendarManager == null)
			{
				throw new ArgumentNullException(nameof(calendarManager));
			}

			this.lockinPlanManager = lockinPlanManager;
			this.componentsManager = componentsManager;
			this.jobManager = jobManager;
			this.userManager = userManager;
			this.messageBoxService = messageBoxService;

			// Fills the interval table and label list that the interval properties depend on.
			InitializeSynchroIntervals();

			this.calendarManager = calendarManager;
			this.vntManager = vntManager;
			this.uiuManager = uiuManager;
			this.firmwareTable = firmwareTable; 

			// Permission flags are taken from the current user once, at construction.
			FourEyesRuleEditEnabled = currentUserManager.CanExecute(15002);
			FourEyesRuleForTransactionEditEnabled = currentUserManager.CanExecute(15003);
			SynchroIntervalReadOnly = !currentUserManager.CanExecute(13003);
		}

		#endregion

		#region Methods

		/// <summary>
		/// Loads the current plan, builds holiday editors only if any holiday types exist, and then
		/// raises a change with an empty name, which tells WPF bindings to refresh every property.
		/// </summary>
		public void LoadCurrentLockingPlan()
		{
			var entity = lockinPlanManager.GetCurrentLockingplanDetails();

			SetEntity(entity);

			if (calendarManager.GetAllCalendarHolidayTypes().Any())
			{
				SetHolidayTypes();
			}

			RaisePropertyChanged(string.Empty);
		}

		private CalendarHolidayTypeViewModel CreateEmptyCalendarHolidayTypeViewModel()
		{
			return new CalendarHolidayTypeViewModel(calendarManager, UnitOfWork, UiServices);
		}

		/// <summary>
		/// The six listed philosophies get holiday type 1, and the two FocusPro variants also get
		/// types 2 to 4. Other philosophies leave all four editors untouched.
		/// </summary>
		private void SetHolidayTypes()
		{
			if (Entity.PhilosophyId == Data.Model.LockingPlans.MediaPhilosophy.EasyStandard ||
				Entity.PhilosophyId == Data.Model.LockingPlans.MediaPhilosophy.VisionStandard ||
				Entity.PhilosophyId == Data.Model.LockingPlans.MediaPhilosophy.EasyFocus ||
				Entity.PhilosophyId == Data.Model.LockingPlans.MediaPhilosophy.VisionFocus ||
				Entity.PhilosophyId == Data.Model.LockingPlans.MediaPhilosophy.FocusProSmall ||
				Entity.PhilosophyId == Data.Model.LockingPlans.MediaPhilosophy.FocusProBig)
			{
				CalendarHolidayTypeViewModel1 = SetCalendarHolidayTypeViewModel(HolidayType.Holiday1);

				if (Entity.PhilosophyId == Data.Model.LockingPlans.MediaPhilosophy.FocusProSmall
					|| Entity.PhilosophyId == Data.Model.LockingPlans.MediaPhilosophy.FocusProBig)
				{
					CalendarHolidayTypeViewModel2 = SetCalendarHolidayTypeViewModel(HolidayType.Holiday2);
					CalendarHolidayTypeViewModel3 = SetCalendarHolidayTypeViewModel(HolidayType.Holiday3);
					CalendarHolidayTypeViewModel4 = SetCalendarHolidayTypeViewModel(HolidayType.Holiday4);
				}
			}
		}

		/// <summary>
		/// Reuses the stored holiday type if there is one. Otherwise it creates a new entity tagged
		/// with the requested id, so the editor always has an Entity.
		/// </summary>
		private CalendarHolidayTypeViewModel SetCalendarHolidayTypeViewModel(int holidayTypeId)
		{
			var vm = CreateEmptyCalendarHolidayTypeViewModel();
			var entity = calendarManager.GetCalendarHolidayType(holidayTypeId);

			if (entity != null)
			{
				vm.SetEntity(entity);
			}
			else
			{
				vm.CreateEntity();
				vm.Entity.HolidayTypeId = holidayTypeId;
			}

			return vm;
		}
		public void ResetConservationTimeChanged()
		{
			jobsConservationTimeChanged = false;
			eventsConservationTimeChanged = false;
		}
		public void ResetSynchroIntervalChanged()
		{
			synchroIntervalUiuchanged = false;
			synchroIntervalVntChanged = false;
		}



		/// <summary>
		/// Restores state after the base cancel: pending job triggers and the summertime flag are
		/// cleared, a new entity's State is nulled, and each existing holiday-type entity is
		/// reverted through the calendar manipulator.
		/// </summary>
		protected override void OnCancelEdit()
		{
			base.OnCancelEdit();

			jobTriggeringHandler.Clear();
			isSummertimeChanged = false;

			// IsNew is read before it is reset, so the State reset applies only to an entity
			// created in this edit session.
			if (IsNew)
			{
				Entity.State = null;
			}
			IsNew = false;

			if (CalendarHolidayTypeViewModel1 != null)
			{
				RevertHolidayType(CalendarHolidayTypeViewModel1.Entity);
			}
			if (CalendarHolidayTypeViewModel2 != null)
			{
				RevertHolidayType(CalendarHolidayTypeViewModel2.Entity);
			}
			if (CalendarHolidayTypeViewModel3 != null)
			{
				RevertHolidayType(CalendarHolidayTypeViewModel3.Entity);
			}
			if (CalendarHolidayTypeViewModel4 != null)
			{
				RevertHolidayType(CalendarHolidayTypeViewModel4.Entity);
			}
		}

		/// <summary>
		/// Null entities are skipped, so an editor without an entity does not reach the
		/// manipulator.
		/// </summary>
		private void RevertHolidayType(CalendarHolidayType entity)
		{
			if (entity != null)
			{
				calendarManager.CalendarHolidayTypeManipulator.RevertChanges(entity);
			}
		}

		/// <summary>
		/// Runs both four-eyes checks, shows all failures in one message box and stops. Only after
		/// they pass does it ask about summertime, and then it defers to the base validation.
		/// </summary>
		public override bool Validate()
		{
			var valid = true;
			var validationErrorMessages = new StringBuilder();

			if (FourEyesRuleEnabled && !IsValidFor4EyesRule())
			{
				validationErrorMessages.AppendLine(ErrorMessages.LockingplanInvalidForFourEyesRule);
				valid = false;
			}

			if (FourEyesRuleForTransaction && !IsValidFor4EyesRuleForTansaction())
			{
				validationErrorMessages.AppendLine(ErrorMessages.LockingplanInvalidForFourEyesRuleForTransaction);
				valid = false;
			}

			if (!valid)
			{
				messageBoxService.ShowMessage(validationErrorMessages.ToString(), LockingPlanStrings.InvalidFourEyesRuleTitle, MessageBoxButton.OK);
				return false;
			}

			// Asks for confirmation only if summertime was toggled and some electronic components
			// in the plan are configured for the opposite setting. Answering anything but Yes
			// cancels validation.
			if (isSummertimeChanged && componentsManager.GetElectronicComponentsInCurrentLockingPlanForSummerTimeCount(!Summertime) > 0)
			{
				if (UiServices.MessageBoxService.ShowMessage(LockingPlanStrings.SummerTimeConfirmation, LockingPlanStrings.SummerTimeConfirmationHeader, MessageBoxButton.YesNo) != MessageBoxResult.Yes)
				{
					return false;
				}
			}

			return base.Validate();
		}


		private bool IsValidFor4EyesRuleForTansaction()
		{
			return userManager.IsValidForFourEyesRuleForTransaction(Entity);
		}

		private bool IsValidFor4EyesRule()
		{
			return userManager.IsValidForFourEyesRule(Entity);
		}

		#region SynchroIntervals

		/// <summary>
		/// Builds the interval table, from off at zero up to 24 hours. The 24:00 entry is 0.001 s
		/// short of a full day, so its TimeSpan stays below one day.
		/// </summary>
		private void InitializeSynchroIntervals()
		{
			synchroIntervals = new Dictionary<TimeSpan, string>
			{
				 { TimeSpan.FromSeconds(0), CommonStrings.TurnedOff },
				 { TimeSpan.FromSeconds(60), "00:01" },
				 { TimeSpan.FromSeconds(120), "00:02" },
				 { TimeSpan.FromSeconds(180), "00:03" },
				 { TimeSpan.FromSeconds(240), "00:04" },
				 { TimeSpan.FromSeconds(300), "00:05" },
				 { TimeSpan.FromSeconds(600), "00:10" },
				 { TimeSpan.FromSeconds(900), "00:15" },
				 { TimeSpan.FromSeconds(1800), "00:30" },
				 { TimeSpan.FromSeconds(3600), "1:00" },
				 { TimeSpan.FromSeconds(7200), "2:00" },
				 { TimeSpan.FromSeconds(10800), "3:00" },
				 { TimeSpan.FromSeconds(14400), "4:00" },
				 { TimeSpan.FromSeconds(18000), "5:00" },
				 { TimeSpan.FromSeconds(21600), "6:00" },
				 { TimeSpan.FromSeconds(43200), "12:00" },
				 { TimeSpan.FromSeconds(86400-0.001), "24:00" }
			};

			SynchroIntervals = new ObservableCollection<string>(synchroIntervals.Values);
		}

		/// <summary>
		/// Single throws InvalidOperationException when no label matches, so only labels from
		/// SynchroIntervals can be passed in.
		/// </summary>
		private TimeSpan GetIntervalValue(string interval)
		{
			return synchroIntervals.Single(s => s.Value == interval).Key;
		}

		private string GetIntervalForUiu()
		{
			return synchroIntervals.Single(s => s.Key == SynchroIntervalUiu).Value;
		}

		private string GetIntervalForVnt()
		{
			return synchroIntervals.Single(s => s.Key == SynchroIntervalVnt).Value;
		}

		#endregion

		/// <summary>
		/// Reloads a plan by id. Unlike LoadCurrentLockingPlan, it always rebuilds the holiday
		/// editors and raises no property change itself.
		/// </summary>
		public void ResetEntity(int id)
		{
			var entity = lockinPlanManager.GetLockingplanById(id);
			SetEntity(entity);
			SetHolidayTypes();
		}

		#endregion
	}
}
