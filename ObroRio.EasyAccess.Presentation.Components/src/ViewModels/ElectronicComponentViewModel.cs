/*
 * Abstract view model that presents an ElectronicComponent entity for viewing and editing,
 * exposing raw fields, localized display strings and editable settings. Many setters first hand
 * the new value to a JobTriggeringHandler and then write it to the entity. Door group and denied
 * medium assignments are recorded in that handler in the same way, as reference additions and
 * removals. OnEndEdit packs the recorded modifications, the current locking plan id, the user
 * login and the unit of work into a ComponentAssignmentRequest and waits for the command bus to
 * process it. Validation runs through the base Validate and, for start and end dates, an
 * IDatesValidator. A name map sends model validation errors to the matching bound view-model
 * properties.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Localization.Model.ElectronicComponent;
using ObroRio.EasyAccess.Common.Localization.Presentation.Common;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Common.Services.Security.Data;
using ObroRio.EasyAccess.Common.Services.Utils;
using ObroRio.EasyAccess.Data.Model.Calendars;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.Model.GarbeRia;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;
using ObroRio.EasyAccess.Data.WriteStore;
using ObroRio.EasyAccess.Data.WriteStore.Components;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Filters;
using ObroRio.EasyAccess.Presentation.Common.Helpers;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.Utils;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using Utility.Logging;
using LocalizedEnums = ObroRio.EasyAccess.Common.Localization.Model.ElectronicComponent;

namespace ObroRio.EasyAccess.Presentation.Components.ViewModels
{
    /// <summary>
    /// Abstract base for the concrete component view models; the entity itself is held by
    /// EditableEntityViewModel and is replaced through SetEntity in SetEntityElectronicComponent.
    /// </summary>
    public abstract class ElectronicComponentViewModel : EditableEntityViewModel<ElectronicComponent>, IElectronicComponentViewModel, IDatesValidatingViewModel
    {
        #region Fields

        private readonly IComponentsManager componentsManager;
        private readonly IJobManager jobManager;
        private readonly IMediaManager mediaManager;
        private readonly ICurrentUserManager currentUserManager;
        private readonly IDatesValidator datesValidator;
        private readonly ILogger logger;
        private readonly ICommandBus commandBus;
        /// <summary>
        /// Read once in the constructor, so the CanExecute predicates of the assign/deny commands
        /// keep using this value for the lifetime of the instance.
        /// </summary>
        private readonly bool hasEditPermission;

        /// <summary>
        /// Assigned and unassigned hold the door groups shown on each side, and the two selected
        /// lists hold what the user picked; the assign and unassign commands move items between the
        /// first two and then empty the matching selection.
        /// </summary>
        private BindingList<DoorGroupItem> assignedDoorGroupList;
        private BindingList<DoorGroupItem> unassignedDoorGroupList;
        private BindingList<DoorGroupItem> selectedAssignedDoorGroupList;
        private BindingList<DoorGroupItem> selectedUnassignedDoorGroupList;

        /// <summary>
        /// Only the denied side is owned here; the available-media selection is bound in, and the
        /// deny and allow commands move its entries into or out of the denied list.
        /// </summary>
        private BindingList<MediumItemViewModel> deniedElectronicMediumList;
        private BindingList<MediumItemViewModel> selectedDeniedElectronicMediumList;
        private BindingList<MediumItemViewModel> selectedAvailableElectronicMediumList;

        /// <summary>
        /// Created lazily on first read if nothing was assigned; no logic here fills it.
        /// </summary>
        private BindingList<TransferViewModelItem> transfers;

        private BindingList<MediumItemViewModel> whiteListedMedia;

        private SafeRelayCommand unassignDoorGroupCommand;
        private SafeRelayCommand assignDoorGroupCommand;
        private SafeRelayCommand makeElectronicMediumDeniedCommand;
        private SafeRelayCommand makeElectronicMediumAvailableCommand;
        private SafeRelayCommand resetComponentBatteryStatusCommand;
        private ICommand linkClickedCommand;
        private SafeRelayCommand transactionCylinderCodeLinkClickedCommand;

        /// <summary>
        /// Not readonly: SetJobTriggeringHandler can swap it, and OnEndEdit sends whatever
        /// modifications the current instance holds at that moment.
        /// </summary>
        private JobTriggeringHandler jobTriggeringHandler = new JobTriggeringHandler();
        /// <summary>
        /// Maps view-model property names to entity property names, so validation results reported
        /// for an entity property can be shown on the bound view-model property; filled by
        /// InitializePropertyMapperForValidation.
        /// </summary>
        private readonly IDictionary<string, string> viewModelToModelPropertyNamesMap = new Dictionary<string, string>();

        #endregion

        #region Ctor
        /// <summary>
        /// The entity manipulator passed to the base class is taken from componentsManager, and the
        /// dependencies are stored for use by properties, commands and
        /// SetEntityElectronicComponent.
        /// </summary>
        protected ElectronicComponentViewModel(
            IComponentsManager componentsManager,
            IJobManager jobManager,
            IMediaManager mediaManager,
            ICurrentUserManager currentUserManager,
            IUnitOfWorkService unitOfWork,
            IUiServicesFacade uiServices,
            IDatesValidator datesValidator,
            ILogger logger,
            ICommandBus commandBus,
            ViewModelParameters viewModelParameters = null)
            : base(componentsManager.ElectronicComponentManipulator, unitOfWork, uiServices, viewModelParameters)
        {
            if (componentsManager == null)
            {
                throw new ArgumentNullException("componentsManager");
            }
            if (jobManager == null)
            {
                throw new ArgumentNullException("jobManager");
            }
            if (mediaManager == null)
            {
                throw new ArgumentNullException("mediaManager");
            }
            if (datesValidator == null)
            {
                throw new ArgumentNullException("datesValidator");
            }
            if (logger == null)
            {
                throw new ArgumentNullException("logger");
            }

            this.componentsManager = componentsManager;
            this.jobManager = jobManager;
            this.mediaManager = mediaManager;
            this.currentUserManager = currentUserManager;
            // The update permission is resolved here once rather than on each CanExecute
            // evaluation; the battery reset permission, by contrast, is queried every time.
            hasEditPermission = this.currentUserManager.CanExecute(ComponentsActions.ElectronicComponentsManagementUpdate);

            this.datesValidator = datesValidator;
            this.logger = logger;
            this.commandBus = commandBus;
            // All list fields start empty rather than null, so the Count > 0 checks in the command
            // predicates can run before any data has been loaded.
            assignedDoorGroupList = new BindingList<DoorGroupItem>();
            unassignedDoorGroupList = new BindingList<DoorGroupItem>();
            deniedElectronicMediumList = new BindingList<MediumItemViewModel>();
            selectedAssignedDoorGroupList = new BindingList<DoorGroupItem>();
            selectedUnassignedDoorGroupList = new BindingList<DoorGroupItem>();
            selectedAvailableElectronicMediumList = new BindingList<MediumItemViewModel>();
            selectedDeniedElectronicMediumList = new BindingList<MediumItemViewModel>();

            // Runs last so the map is ready before any validation result has to be routed back
            // through GetViewModelPropertyForModelProperty.
            InitializePropertyMapperForValidation();
        }

        #endregion

        #region public properties 

        /// <summary>
        /// This and the four properties below read from EntryPoint, whose setter raises no change
        /// notification.
        /// </summary>
        public string DoorNumber => EntryPoint?.DoorNumber;

        public string RoomDescription => EntryPoint?.RoomName;

        /// <summary>
        /// Property, building and floor names are read from fixed depth levels of the entry point
        /// hierarchy through HierarchyHelper.
        /// </summary>
        public string PropertyDescription => HierarchyHelper.GetHierarchyNameAtLevel(EntryPoint, HierarchyDepthIndex.PropertyName);

        public string Building => HierarchyHelper.GetHierarchyNameAtLevel(EntryPoint, HierarchyDepthIndex.BuildingName);

        public string Floor => HierarchyHelper.GetHierarchyNameAtLevel(EntryPoint, HierarchyDepthIndex.FloorName);

        #endregion

        #region protected fields and properties

        protected JobTriggeringHandler JobTriggeringHandler => jobTriggeringHandler;

        protected IComponentsManager ComponentsManager => componentsManager;

        protected IMediaManager MediaManager => mediaManager;

        protected ICurrentUserManager CurrentUserManager => currentUserManager;

        protected bool HasEditPermission => hasEditPermission;

        public EntryPoint EntryPoint { get; set; }

        public int CylinderCode => Entity.CylinderCode;

        public int Count => Entity.Count;

        public string ArticleNumber
        {
            get
            {
                return Entity.ArticleNumber;
            }
            set
            {
                Entity.ArticleNumber = value;
                RaisePropertyChanged(() => ArticleNumber);
            }
        }

        public string Description1 => Entity.Description1;

        public string Description2 => Entity.Description2;

        /// <summary>
        /// Localized display text computed on every read from the raw id and the matching enum
        /// resource manager; it is not cached.
        /// </summary>
        public string FunctionalStatus => componentsManager.GetComponentFunctionalStatusLocalization(
            Entity.FunctionalStatusId, global::ObroRio.EasyAccess.Common.Localization.Model.ElectronicComponent.ComponentFunctionalStatus.EnumNames.ResourceManager);

        /// <summary>
        /// Display name of the status id, editable by name; the getter returns an empty string when
        /// no status is set and CommonStrings.NotAvailable when the id has no localization.
        /// </summary>
        public string Status
        {
            get
            {
                if (!Entity.StatusId.HasValue)
                {
                    return string.Empty;
                }

                return componentsManager.GetComponentStatusLocalization(Entity.StatusId.Value)
                       ?? CommonStrings.NotAvailable;
            }
            set
            {
                // An empty or null name clears the status rather than being looked up.
                if (string.IsNullOrEmpty(value))
                {
                    Entity.StatusId = null;
                    RaisePropertyChanged(() => Status);
                    return;
                }

                // Names are compared case-insensitively in the current culture, so "active" and
                // "Active" resolve to the same id.
                var statusRecord = componentsManager.GetComponentStatusIdsAndNames()
                    .Where(g => string.Equals(g.Value, value, StringComparison.CurrentCultureIgnoreCase))
                    .FirstOrDefault();

                // FirstOrDefault on KeyValuePair yields the default pair (key 0, value null) when
                // nothing matches; in that case the user gets a message and StatusId keeps its old
                // value.
                if (statusRecord.Equals(default(KeyValuePair<int, string>)))
                {
                    ShowMessage(String.Format("Component status: Value {0} does not exist!", value));
                    return;
                }

                Entity.StatusId = statusRecord.Key;
                RaisePropertyChanged(() => Status);
            }
        }

        public string CylinderType => componentsManager.GetCylinderTypeLocalization(
            Entity.TypeId, LocalizedEnums.CylinderType.EnumNames.ResourceManager);

        public string CylinderModel => componentsManager.GetCylinderModelLocalization(
            Entity.ModelId, LocalizedEnums.CylinderModel.EnumNames.ResourceManager);

        public int? CylinderModelId => Entity.ModelId;

        public string CylinderMountingType => componentsManager.GetCylinderMountingTypeLocalization(
            Entity.MountingTypeId, LocalizedEnums.CylinderMountingType.EnumNames.ResourceManager);

        /// <summary>
        /// Setting this validates the entity and notifies only BatteryStatusId; the localized
        /// BatteryStatus text is re-read by the UI on its own.
        /// </summary>
        public int? BatteryStatusId
        {
            get
            {
                return Entity.BatteryStatusId;
            }
            set
            {
                Entity.BatteryStatusId = value;
                Validate();
                RaisePropertyChanged(() => BatteryStatusId);
            }
        }

        public string BatteryStatus => componentsManager.GetBatteryStatusLocalization(
            BatteryStatusId, LocalizedEnums.BatteryStatus.EnumNames.ResourceManager);

        /// <summary>
        /// Setter validates but raises no change notification for itself.
        /// </summary>
        public DateTime? BatteryStatusDate
        {
            get
            {
                return Entity.BatteryStatusDate;
            }
            set
            {
                Entity.BatteryStatusDate = value;
                Validate();
            }
        }

        public int LockingPlanNumber => Entity.LockingplanId;

        public int MutationNumber => Entity.MutationNumber;

        public bool IgnoreMutationNumber => Entity.IgnoreMutationNumber;

        public int? TransactionLimit => Entity.TransactionLimit;

        /// <summary>
        /// Localized software configuration, settable by display name; the name is matched
        /// invariant-culture, case-insensitive.
        /// </summary>
        public string SwConfig
        {
            get
            {
                return componentsManager.GetSoftwareConfigurationLocalization(
                    Entity.SwConfigId, global::ObroRio.EasyAccess.Common.Localization.Model.ElectronicComponent.SoftwareConfiguration.EnumNames.ResourceManager);
            }
            set
            {
                var key = componentsManager.GetSoftwareConfigurationsIdsAndNames().FirstOrDefault(
                    kvp => string.Equals(kvp.Value, value, StringComparison.InvariantCultureIgnoreCase)).
                        Key;

                // A missing name gives the default pair, whose Key is 0, so for example an unknown
                // name "X" ends here with an ArgumentException and SwConfigId stays unchanged.
                if (key == 0)
                {
                    throw new ArgumentException("Unexpected value!");
                }

                Entity.SwConfigId = key;
            }
        }

        public string Note
        {
            get
            {
                return Entity.Note;
            }
            set
            {
                // Returning on an unchanged value skips the validation and the notification below.
                if (Entity.Note == value)
                {
                    return;
                }
                Entity.Note = value;
                // Validates only the Note rule, pairing the view-model property with the entity
                // property it is stored in.
                Validate(() => Note, ec => ec.Note);
                RaisePropertyChanged(() => Note);
            }
        }

        public int CylinderCodeMax => Entity.KeyCodeMax;

        /// <summary>
        /// Getter is null-safe for both the entity and its StartDate; the setter needs both to
        /// exist.
        /// </summary>
        public bool? StartDateActive
        {
            get
            {
                return Entity?.StartDate?.IsActive;
            }
            set
            {
                // The handler is called before the assignment, while the entity still holds the
                // previous value; the same order is used by every setter that records a job
                // modification.
                jobTriggeringHandler.SetJobValueModification(Entity, ec => ec.StartDate.IsActive, value);
                Entity.StartDate.IsActive = value;
                RaisePropertyChanged(() => StartDateActive);
            }
        }

        /// <summary>
        /// Ignored while no entity is loaded; otherwise the change is recorded, written and then
        /// checked together with the end date by ValidateDates.
        /// </summary>
        public DateTime? StartDate
        {
            get
            {
                return Entity?.StartDate?.Date;
            }
            set
            {
                if (Entity != null)
                {
                    jobTriggeringHandler.SetJobValueModification(Entity, ec => ec.StartDate.Date, value);
                    Entity.StartDate.Date = value;
                    ValidateDates();
                }
            }
        }

        public bool StartDateEnabled => ComponentTimeProfileEnabled;

        /// <summary>
        /// True only when the date has no validation error and also has a value, so an empty but
        /// error-free date still counts as not valid.
        /// </summary>
        public bool IsStartDateValid =>
            IsPropertyValid(PropertyHelper.GetPropertyName<ElectronicComponentViewModel, DateTime?>(mvm => mvm.StartDate))
                ? StartDate.HasValue
                : false;

        public bool? EndDateActive
        {
            get
            {
                return Entity?.EndDate?.IsActive;
            }
            set
            {
                jobTriggeringHandler.SetJobValueModification(Entity, ec => ec.EndDate.IsActive, value);
                Entity.EndDate.IsActive = value;
                RaisePropertyChanged(() => EndDateActive);
            }
        }

        public DateTime? EndDate
        {
            get
            {
                return Entity?.EndDate?.Date;
            }
            set
            {
                // Unlike StartDate, this also checks that the entity has an EndDate object before
                // writing into it.
                if (Entity?.EndDate != null)
                {
                    jobTriggeringHandler.SetJobValueModification(Entity, ec => ec.EndDate.Date, value);
                    Entity.EndDate.Date = value;
                    ValidateDates();
                }
            }
        }

        public bool EndDateEnabled => ComponentTimeProfileEnabled;

        public bool IsEndDateValid =>
            IsPropertyValid(PropertyHelper.GetPropertyName<ElectronicComponentViewModel, DateTime?>(mvm => mvm.EndDate))
                ? EndDate.HasValue
                : false;

        /// <summary>
        /// After recording and writing the id it validates and notifies FreePassMode, the localized
        /// text derived from it, rather than the id property.
        /// </summary>
        public int FreePassModeId
        {
            get
            {
                return Entity.FreepassModeId;
            }
            set
            {
                jobTriggeringHandler.SetJobValueModification(Entity, ec => ec.FreepassModeId, value);
                Entity.FreepassModeId = value;
                Validate();
                RaisePropertyChanged(() => FreePassMode);
            }
        }

        /// <summary>
        /// Localized freepass mode read from the entity id on every call.
        /// </summary>
        public string FreePassMode =>
            componentsManager.GetFreepassModeLocalization(Entity.FreepassModeId,
                                                          global::ObroRio.EasyAccess.Common.Localization.Model.ElectronicComponent.FreepassMode.EnumNames.ResourceManager);

        public int BatteryOffStatusId
        {
            get
            {
                return Entity.BatteryOffStatusId;
            }
            set
            {
                jobTriggeringHandler.SetJobValueModification(Entity, em => em.BatteryOffStatusId, value);
                Entity.BatteryOffStatusId = value;
                Validate();
            }
        }

        public string BatteryOffStatus => componentsManager.GetBatteryOffStatusLocalization(
            Entity.BatteryOffStatusId, LocalizedEnums.BatteryOffStatus.EnumNames.ResourceManager);

        /// <summary>
        /// A missing validation mode id is reported as 1, while ValidationMode below passes the raw
        /// nullable id to the localization call.
        /// </summary>
        public int ValidationModeId => Entity.ValidationModeId ?? 1;

        public string ValidationMode => componentsManager.GetValidationModeLocalization(
            Entity.ValidationModeId, LocalizedEnums.ValidationMode.EnumNames.ResourceManager);

        public bool WriteTransactionOnMedium
        {
            get
            {
                return Entity.WriteTransactionOnMedium;
            }
            set
            {
                jobTriggeringHandler.SetJobValueModification(Entity, em => em.WriteTransactionOnMedium, value);
                Entity.WriteTransactionOnMedium = value;
                RaisePropertyChanged(() => WriteTransactionOnMedium);
            }
        }

        /// <summary>
        /// The Enabled flags here and below come straight from capability fields of the entity and
        /// gate whether the UI offers the matching setting.
        /// </summary>
        public bool WriteTransactionOnMediumEnabled => Entity.HasWriteTransactionOnMediumFunction;

        public bool ComponentTimeProfileEnabled => Entity.FreepassTimeProfileEnabled;

        public bool VisualSignaling
        {
            get
            {
                return Entity.VisualSignaling;
            }
            set
            {
                jobTriggeringHandler.SetJobValueModification(Entity, ec => ec.VisualSignaling, value);
                Entity.VisualSignaling = value;
            }
        }

        public bool VisualSignalingEnabled => Entity.HasVisualSignalingFunction;

        public bool SoundSignaling
        {
            get
            {
                return Entity.SoundSignaling;
            }
            set
            {
                jobTriggeringHandler.SetJobValueModification(Entity, ec => ec.SoundSignaling, value);
                Entity.SoundSignaling = value;
            }
        }

        public bool SoundSignalingEnabled => Entity.HasSoundSignalingFunction;

        public bool OperationModeLed
        {
            get
            {
                return Entity.OperationModeLed;
            }
            set
            {
                JobTriggeringHandler.SetJobValueModification(Entity, ec => ec.OperationModeLed, value);
                Entity.OperationModeLed = value;
            }
        }

        public bool OperationModeLedEnabled => Entity.HasOperationModelLedFunction;

        /// <summary>
        /// This and the three counters/flags below trigger full validation after writing, because
        /// the log options and their counts are checked together.
        /// </summary>
        public bool LogTransactions
        {
            get
            {
                return Entity.LogTransactions;
            }
            set
            {
                jobTriggeringHandler.SetJobValueModification(Entity, ec => ec.LogTransactions, value);
                Entity.LogTransactions = value;
                Validate();
                RaisePropertyChanged(() => LogTransactions);
            }
        }

        public bool CylinderCodeListOnMedium
        {
            get
            {
                return Entity.CylinderCodeListOnMedium;
            }
            set
            {
                jobTriggeringHandler.SetJobValueModification(Entity, em => em.CylinderCodeListOnMedium, value);
                Entity.CylinderCodeListOnMedium = value;
            }
        }

        public bool CylinderCodeListOnMediumEnabled => Entity.HasCylinderCodeListOnMediumFunction;

        public bool LogBatteryStatus
        {
            get
            {
                return Entity.LogBatteryStatus;
            }
            set
            {
                jobTriggeringHandler.SetJobValueModification(Entity, ec => ec.LogBatteryStatus, value);
                Entity.LogBatteryStatus = value;
                Validate();
                RaisePropertyChanged(() => LogBatteryStatus);
            }
        }

        public int NumberOfBatteryStatus
        {
            get
            {
                return Entity.LogBatteryStatusCount;
            }
            set
            {
                jobTriggeringHandler.SetJobValueModification(Entity, ec => ec.LogBatteryStatusCount, value);
                Entity.LogBatteryStatusCount = value;
                Validate();
                RaisePropertyChanged(() => NumberOfBatteryStatus);
            }
        }

        public bool HasLogBatteryStatusFunction => Entity.HasLogBatteryStatusFunction;

        public bool HasLogTransactionsFunction => Entity.HasLogTransactionsFunction;

        public int NumberOfTransactions
        {
            get
            {
                return Entity.LogTransactionsCount;
            }
            set
            {
                jobTriggeringHandler.SetJobValueModification(Entity, ec => ec.LogTransactionsCount, value);
                Entity.LogTransactionsCount = value;
                Validate();
                RaisePropertyChanged(() => NumberOfTransactions);
            }
        }

        public bool AllowAccessOnError
        {
            get
            {
                return Entity.AllowAccessOnError;
            }
            set
            {
                jobTriggeringHandler.SetJobValueModification(Entity, ec => ec.AllowAccessOnError, value);
                Entity.AllowAccessOnError = value;
            }
        }

        /// <summary>
        /// Decided by the firmware table from the software version and configuration, and
        /// recomputed on every read; changing SwConfig does not raise a notification for it.
        /// </summary>
        public bool AllowAccessOnErrorEnabled
        {
            get
            {
                return componentsManager.FirmwareTable.AllowAccessOnError(Entity.SwVersion, Entity.SwConfigId);
            }
        }

        public bool OfflineManaged
        {
            get
            {
                return Entity.OfflineManaged;
            }
            set
            {
                // Written straight to the entity, without recording a job modification.
                Entity.OfflineManaged = value;
            }
        }

        public string SwVersion => Entity.SwVersion;

        /// <summary>
        /// A stored 0 is shown as no number: 0 becomes null, while 5 stays 5.
        /// </summary>
        public int? UiuNumber => Entity.UiuNumber == 0 ? new Nullable<int>() : Entity.UiuNumber;

        public string BatchNumber => Entity.BatchNumber;

        /// <summary>
        /// Resolves the profile lazily from ComponentTimeProfileId against the current locking
        /// plan's profiles and caches it on the entity; if the id is absent or not found it returns
        /// null and the lookup is repeated on the next read.
        /// </summary>
        public ComponentTimeProfile TimeProfile
        {
            get
            {
                if (Entity.TimeProfile == null)
                {
                    if (Entity.ComponentTimeProfileId.HasValue)
                    {
                        Entity.TimeProfile = componentsManager.GetComponentTimeProfilesForCurrentLockingPlan()
                                                .FirstOrDefault(c => c.Id == Entity.ComponentTimeProfileId.Value);
                    }
                }

                return Entity.TimeProfile;
            }
        }

        /// <summary>
        /// Always false.
        /// </summary>
        public bool IsLoading => false;

        /// <summary>
        /// Reads Entity.TimeProfile directly, not the lazy TimeProfile getter, so it shows text
        /// only after the profile object has been resolved or assigned.
        /// </summary>
        public string ComponentTimeProfileDescription
        {
            get
            {
                if (Entity?.TimeProfile != null)
                {
                    return Entity.TimeProfile.Description;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Records the change, stores the id, then attaches the matching profile object or clears
        /// it when the id is null, and finally validates and refreshes the description, id and
        /// profile bindings.
        /// </summary>
        public int? ComponentTimeProfileId
        {
            get
            {
                return Entity.ComponentTimeProfileId;
            }
            set
            {
                jobTriggeringHandler.SetJobValueModification(Entity, ec => ec.ComponentTimeProfileId, value);
                Entity.ComponentTimeProfileId = value;

                // The lookup runs against the current locking plan's profiles; an id that is not
                // among them leaves Entity.TimeProfile unchanged.
                if (value.HasValue)
                {
                    var timeProfile = componentsManager.GetComponentTimeProfilesForCurrentLockingPlan()
                        .FirstOrDefault(c => c.Id == value.Value);

                    if (timeProfile != null)
                    {
                        Entity.TimeProfile = timeProfile;
                    }
                }
                else
                {
                    Entity.TimeProfile = null;
                }

                Validate();
                RaisePropertyChanged(() => ComponentTimeProfileDescription);
                RaisePropertyChanged(() => ComponentTimeProfileId);
                RaisePropertyChanged(() => TimeProfile);
            }
        }

        public bool CalendarFunctionEnabled => Entity.CalendarEnabled;

        /// <summary>
        /// Same lazy lookup as TimeProfile, using the current locking plan's calendars and caching
        /// the result on the entity.
        /// </summary>
        public Calendar Calendar
        {
            get
            {
                if (Entity.Calendar == null)
                {
                    if (Entity.CalendarId.HasValue)
                    {
                        Entity.Calendar = componentsManager.GetAllCalendarsForCurrentLockingPlan()
                                                .FirstOrDefault(c => c.Id == Entity.CalendarId.Value);
                    }
                }

                return Entity.Calendar;
            }
        }

        public UiuDevice UiuDevice => Entity.UiuDevice;

        /// <summary>
        /// Mirrors ComponentTimeProfileId: records the change, resolves or clears the calendar
        /// object, validates and refreshes the three calendar bindings.
        /// </summary>
        public int? CalendarId
        {
            get
            {
                return Entity.CalendarId;
            }
            set
            {
                jobTriggeringHandler.SetJobValueModification(Entity, em => em.CalendarId, value);
                Entity.CalendarId = value;

                if (value.HasValue)
                {
                    var calendar = componentsManager.GetAllCalendarsForCurrentLockingPlan()
                        .FirstOrDefault(c => c.Id == value.Value);

                    if (calendar != null)
                    {
                        Entity.Calendar = calendar;
                    }
                }
                else
                {
                    Entity.Calendar = null;
                }

                Validate();
                RaisePropertyChanged(() => CalendarDescription);
                RaisePropertyChanged(() => CalendarId);
                RaisePropertyChanged(() => Calendar);
            }
        }

        /// <summary>
        /// Like the time profile description, this uses only the already attached Entity.Calendar.
        /// </summary>
        public string CalendarDescription
        {
            get
            {
                if (Entity.Calendar != null)
                {
                    return Entity.Calendar.Description;
                }

                return string.Empty;
            }
        }

        public bool IsLockingPlanSeaNet => currentUserManager.IsCurrentLockingPlanSeaNet();

        /// <summary>
        /// Replaces the entity's collection as a whole, without recording job modifications;
        /// individual changes go through AddDeniedMedium and RemoveDeniedMedium.
        /// </summary>
        public ICollection<ElectronicMediumBase> DeniedMedia
        {
            get
            {
                return Entity.DeniedMedia;
            }
            set
            {
                Entity.DeniedMedia = value;
            }
        }

        public ICollection<DoorGroup> DoorGroups
        {
            get
            {
                return Entity.DoorGroups;
            }
            set
            {
                Entity.DoorGroups = value;
            }
        }

        /// <summary>
        /// Recreated empty if it was set to null, so bindings never see null; the setter always
        /// raises a notification.
        /// </summary>
        public BindingList<DoorGroupItem> AssignedDoorGroupList
        {
            get
            {
                return assignedDoorGroupList ?? (assignedDoorGroupList = new BindingList<DoorGroupItem>());
            }
            set
            {
                assignedDoorGroupList = value;
                RaisePropertyChanged(() => AssignedDoorGroupList);
            }
        }

        public BindingList<DoorGroupItem> UnassignedDoorGroupList
        {
            get { return unassignedDoorGroupList; }
            // These selection and list properties use Set, which updates the field and notifies
            // through the base class.
            set { Set(() => UnassignedDoorGroupList, ref unassignedDoorGroupList, value); }
        }

        public BindingList<DoorGroupItem> SelectedAssignedDoorGroupList
        {
            get { return selectedAssignedDoorGroupList; }
            set { Set(() => SelectedAssignedDoorGroupList, ref selectedAssignedDoorGroupList, value); }
        }

        public BindingList<DoorGroupItem> SelectedUnassignedDoorGroupList
        {
            get { return selectedUnassignedDoorGroupList; }
            set { Set(() => SelectedUnassignedDoorGroupList, ref selectedUnassignedDoorGroupList, value); }
        }

        /// <summary>
        /// Same null-to-empty guard as AssignedDoorGroupList, combined with Set for notification.
        /// </summary>
        public BindingList<MediumItemViewModel> DeniedElectronicMediumList
        {
            get
            {
                return deniedElectronicMediumList ?? (deniedElectronicMediumList = new BindingList<MediumItemViewModel>());
            }
            set
            {
                Set(() => DeniedElectronicMediumList, ref deniedElectronicMediumList, value);
            }
        }

        public BindingList<MediumItemViewModel> SelectedDeniedElectronicMediumList
        {
            get { return selectedDeniedElectronicMediumList; }
            set { Set(() => SelectedDeniedElectronicMediumList, ref selectedDeniedElectronicMediumList, value); }
        }

        public BindingList<MediumItemViewModel> SelectedAvailableElectronicMediumList
        {
            get { return selectedAvailableElectronicMediumList; }
            set { Set(() => SelectedAvailableElectronicMediumList, ref selectedAvailableElectronicMediumList, value); }
        }

        public BindingList<TransferViewModelItem> Transfers
        {
            get
            {
                return transfers ?? (transfers = new BindingList<TransferViewModelItem>());
            }
            set
            {
                transfers = value;
                RaisePropertyChanged(() => Transfers);
            }
        }

        public BindingList<MediumItemViewModel> WhiteListedMedia
        {
            get
            {
                return whiteListedMedia ?? (whiteListedMedia = new BindingList<MediumItemViewModel>());
            }
            set
            {
                whiteListedMedia = value;
                RaisePropertyChanged(() => WhiteListedMedia);
            }
        }

        #endregion

        #region ICommand properties

        /// <summary>
        /// Each command is created once on first read and then reused; it can run only when
        /// something is selected on the source side and the user had edit permission at
        /// construction.
        /// </summary>
        public ICommand UnassignDoorGroupCommand =>
            unassignDoorGroupCommand ?? (unassignDoorGroupCommand = new SafeRelayCommand(UnassignDoorGroup,
                () => SelectedAssignedDoorGroupList.Count > 0 && hasEditPermission));

        public ICommand AssignDoorGroupCommand =>
            assignDoorGroupCommand ?? (assignDoorGroupCommand = new SafeRelayCommand(AssignDoorGroup,
                () => SelectedUnassignedDoorGroupList.Count > 0 && hasEditPermission));

        public ICommand MakeElectronicMediumDeniedCommand
        {
            get
            {
                if (makeElectronicMediumDeniedCommand == null)
                {
                    makeElectronicMediumDeniedCommand = new SafeRelayCommand(MakeElectronicMediumDenied,
                        () => SelectedAvailableElectronicMediumList.Count > 0 && hasEditPermission);
                }

                return makeElectronicMediumDeniedCommand;
            }
        }

        public ICommand MakeElectronicMediumAvailableCommand
        {
            get
            {
                if (makeElectronicMediumAvailableCommand == null)
                {
                    makeElectronicMediumAvailableCommand = new SafeRelayCommand(MakeElectronicMediumAvailable,
                        () => SelectedDeniedElectronicMediumList.Count > 0 && hasEditPermission);
                }

                return makeElectronicMediumAvailableCommand;
            }
        }

        /// <summary>
        /// Enabled only while the battery is reported Low or Empty and the user may reset battery
        /// status; the permission is asked again on every CanExecute.
        /// </summary>
        public ICommand ResetComponentBatteryStatusCommand =>
            resetComponentBatteryStatusCommand ?? (resetComponentBatteryStatusCommand = new SafeRelayCommand(
                ResetBatteryStatus,
                () => (Entity.BatteryStatusId == Data.Model.Components.BatteryStatus.Low || Entity.BatteryStatusId == Data.Model.Components.BatteryStatus.Empty) &&
                      currentUserManager.CanExecute(ComponentsActions.BatteryStatusReset)));

        /// <summary>
        /// Repeats the command's condition because this internal method can also be called
        /// directly. It goes through the properties, so BatteryStatusId validates and notifies and
        /// BatteryStatusDate validates; no job modification is recorded for either.
        /// </summary>
        internal void ResetBatteryStatus()
        {
            if ((Entity.BatteryStatusId == Data.Model.Components.BatteryStatus.Low || Entity.BatteryStatusId == Data.Model.Components.BatteryStatus.Empty) &&
                currentUserManager.CanExecute(ComponentsActions.BatteryStatusReset))
            {
                BatteryStatusId = Data.Model.Components.BatteryStatus.Reset;
                BatteryStatusDate = DateTime.Now;
            }
        }

        /// <summary>
        /// Enabled once the entity has a non-zero Id; clicking asks the electronic components grid
        /// to open and focus that id.
        /// </summary>
        public ICommand LinkClickedCommand =>
            linkClickedCommand ?? (linkClickedCommand = new SafeRelayCommand(OnIdLinkClicked, () => Id != 0));

        private void OnIdLinkClicked()
        {
            MessengerInstance.Send(new OpenViewWithFocusMessage("ElectronicComponentsGrid", Id));
        }

        /// <summary>
        /// Also gated on a non-zero Id; the handler additionally ignores a cylinder code of 0.
        /// </summary>
        public ICommand TransactionCylinderCodeLinkClicked =>
            transactionCylinderCodeLinkClickedCommand ?? (transactionCylinderCodeLinkClickedCommand =
                new SafeRelayCommand(OnTransactionCylinderCodeLinkClicked, () => Id != 0));

        #endregion

        /// <summary>
        /// Runs the date validator over the whole view model, then refreshes both validity flags
        /// and both dates so the error state and values are re-read together.
        /// </summary>
        private void ValidateDates()
        {
            datesValidator.ValidateViewModel(this);
            RaisePropertyChanged(() => IsStartDateValid);
            RaisePropertyChanged(() => IsEndDateValid);
            RaisePropertyChanged(() => StartDate);
            RaisePropertyChanged(() => EndDate);
        }

        /// <summary>
        /// Clearing first keeps Dictionary.Add from throwing on duplicate keys if this runs again;
        /// each entry maps a view-model counter to the entity field it writes, for example
        /// NumberOfTransactions to LogTransactionsCount.
        /// </summary>
        private void InitializePropertyMapperForValidation()
        {
            viewModelToModelPropertyNamesMap.Clear();
            viewModelToModelPropertyNamesMap.Add(
                PropertyHelper.GetPropertyName<ElectronicComponentViewModel, int>(ecvm => ecvm.NumberOfBatteryStatus),
                PropertyHelper.GetPropertyName<ElectronicComponent, int>(em => em.LogBatteryStatusCount));
            viewModelToModelPropertyNamesMap.Add(
                PropertyHelper.GetPropertyName<ElectronicComponentViewModel, int>(ecvm => ecvm.NumberOfTransactions),
                PropertyHelper.GetPropertyName<ElectronicComponent, int>(em => em.LogTransactionsCount));
        }

        /// <summary>
        /// Passes the text unchanged to the UI message box service.
        /// </summary>
        private void ShowMessage(string messageCode)
        {
            UiServices.MessageBoxService.ShowMessage(messageCode);
        }

        /// <summary>
        /// Records the reference addition by the door group's Id and then adds the object to the
        /// entity; the bound assigned/unassigned lists are not touched here.
        /// </summary>
        public void AddDoorGroup(DoorGroup doorGroup)
        {
            jobTriggeringHandler.AddJobReferenceModification(
                Entity, ec => ec.DoorGroups, doorGroup.Id);

            Entity.DoorGroups.Add(doorGroup);
        }

        /// <summary>
        /// Counterpart of AddDoorGroup: records the removal by Id, then removes the object from the
        /// entity collection.
        /// </summary>
        public void RemoveDoorGroup(DoorGroup doorGroup)
        {
            jobTriggeringHandler.RemoveJobReferenceModification(
                Entity, ec => ec.DoorGroups, doorGroup.Id);

            Entity.DoorGroups.Remove(doorGroup);
        }

        /// <summary>
        /// Same pattern for denied media: record by medium Id, then add to the entity collection,
        /// leaving DeniedElectronicMediumList as it is.
        /// </summary>
        public void AddDeniedMedium(ElectronicMediumBase electronicMedium)
        {
            jobTriggeringHandler.AddJobReferenceModification(
                Entity, ec => ec.DeniedMedia, electronicMedium.Id);

            Entity.DeniedMedia.Add(electronicMedium);
        }

        /// <summary>
        /// Records the removal by Id, then removes the medium from the entity collection.
        /// </summary>
        public void RemoveDeniedMedium(ElectronicMediumBase electronicMedium)
        {
            jobTriggeringHandler.RemoveJobReferenceModification(
                Entity, ec => ec.DeniedMedia, electronicMedium.Id);

            Entity.DeniedMedia.Remove(electronicMedium);
        }

        /// <summary>
        /// Moves every selected assigned door group to the unassigned side, updating the bound
        /// lists, the entity collection and the job handler for each item.
        /// </summary>
        private void UnassignDoorGroup()
        {
            var bindingListsToPostpone = new List<BindingList<DoorGroupItem>> { assignedDoorGroupList, unassignedDoorGroupList };
            // Both bound lists are wrapped in a BindingListEventsPostponer for the whole loop,
            // which ends when the using block disposes it.
            using (new BindingListEventsPostponer<DoorGroupItem>(bindingListsToPostpone))
            {
                // the toList disconects the 2 list from the selected items
                foreach (var selectedDoorGroup in SelectedAssignedDoorGroupList.ToList())
                {
                    // Per item: leave the assigned list, drop the door group from the entity,
                    // appear in the unassigned list, then record the removal by the item's Id.
                    AssignedDoorGroupList.Remove(selectedDoorGroup);
                    Entity.DoorGroups.Remove(selectedDoorGroup.DoorGroup);
                    UnassignedDoorGroupList.Add(selectedDoorGroup);
                    jobTriggeringHandler.RemoveJobReferenceModification(
                    Entity, ec => ec.DoorGroups, selectedDoorGroup.Id);
                }
            }

            // The selection is emptied after the using block, so the next CanExecute check sees
            // Count 0 and disables the command.
            SelectedAssignedDoorGroupList.Clear();
        }

        /// <summary>
        /// Mirror of UnassignDoorGroup: each selected unassigned group moves to the assigned list,
        /// is added to the entity and is recorded as a reference addition.
        /// </summary>
        private void AssignDoorGroup()
        {
            var bindingListsToPostpone = new List<BindingList<DoorGroupItem>> { assignedDoorGroupList, unassignedDoorGroupList };

            using (new BindingListEventsPostponer<DoorGroupItem>(bindingListsToPostpone))
            {
                // the toList disconects the 2 list from the selected items
                foreach (var selectedDoorGroup in SelectedUnassignedDoorGroupList.ToList())
                {
                    // Uses the fields directly; they are the same instances the properties return
                    // once the lists are non-null.
                    unassignedDoorGroupList.Remove(selectedDoorGroup);
                    assignedDoorGroupList.Add(selectedDoorGroup);
                    Entity.DoorGroups.Add(selectedDoorGroup.DoorGroup);

                    jobTriggeringHandler.AddJobReferenceModification(
                        Entity, ec => ec.DoorGroups, selectedDoorGroup.Id);
                }
            }

            SelectedUnassignedDoorGroupList.Clear();
        }

        /// <summary>
        /// Adds each selected available medium to the entity's denied media and to the denied list,
        /// recording a reference addition per medium Id; only the denied list is wrapped in the
        /// postponer.
        /// </summary>
        private void MakeElectronicMediumDenied()
        {
            var bindingListsToPostpone = new List<BindingList<MediumItemViewModel>> { deniedElectronicMediumList };
            using (new BindingListEventsPostponer<MediumItemViewModel>(bindingListsToPostpone))
            {
                foreach (var selectedElectronicMedium in SelectedAvailableElectronicMediumList.ToList())
                {
                    Entity.DeniedMedia.Add(selectedElectronicMedium.ElectronicMedium);
                    deniedElectronicMediumList.Add(selectedElectronicMedium);

                    jobTriggeringHandler.AddJobReferenceModification(
                        Entity, ec => ec.DeniedMedia, selectedElectronicMedium.Id);
                }
            }

            // Clearing the bound selection disables the command until something new is selected.
            SelectedAvailableElectronicMediumList.Clear();
        }

        /// <summary>
        /// Reverse of MakeElectronicMediumDenied: each selected denied medium leaves the denied
        /// list and the entity collection, and its removal is recorded by Id.
        /// </summary>
        private void MakeElectronicMediumAvailable()
        {
            var bindingListsToPostpone = new List<BindingList<MediumItemViewModel>> { deniedElectronicMediumList };
            using (new BindingListEventsPostponer<MediumItemViewModel>(bindingListsToPostpone))
            {
                foreach (var selectedElectronicMedium in SelectedDeniedElectronicMediumList.ToList())
                {
                    deniedElectronicMediumList.Remove(selectedElectronicMedium);
                    Entity.DeniedMedia.Remove(selectedElectronicMedium.ElectronicMedium);

                    jobTriggeringHandler.RemoveJobReferenceModification(
                        Entity, ec => ec.DeniedMedia, selectedElectronicMedium.Id);
                }
            }

            SelectedDeniedElectronicMediumList.Clear();
        }

        /// <summary>
        /// Opens the transaction grid filtered by this component's cylinder code, with no medium
        /// given in the filter.
        /// </summary>
        private void OnTransactionCylinderCodeLinkClicked()
        {
            if (CylinderCode != 0)
            {
                MessengerInstance.Send(new OpenViewMessage("TransactionGrid",
                    new MediumComponentFilter(null, CylinderCode)));
            }
        }

        #region IElectronicComponentViewModel

        /// <summary>
        /// Callers must use the returned instance: for a null component it is a new
        /// NullElectronicComponentViewModel built from the same dependencies, which does not share
        /// this instance's job handler; otherwise the entity is replaced and this instance is
        /// returned.
        /// </summary>
        public IElectronicComponentViewModel SetEntityElectronicComponent(ElectronicComponent electronicComponent)
        {
            if (electronicComponent == null)
            {
                return new NullElectronicComponentViewModel(componentsManager, jobManager, mediaManager,
                    currentUserManager, UiServices, datesValidator, UnitOfWork, logger, commandBus);
            }
            SetEntity(electronicComponent);
            return this;
        }

        /// <summary>
        /// Swaps the handler outright; modifications recorded in the previous handler stay there
        /// and are not sent by OnEndEdit.
        /// </summary>
        public void SetJobTriggeringHandler(JobTriggeringHandler newJobTriggeringHandler)
        {
            jobTriggeringHandler = newJobTriggeringHandler;
        }

        #endregion

        #region Override base
        /// <summary>
        /// Sends every modification collected by the current job handler, together with locking
        /// plan id, user login and unit of work, and blocks on Wait until the command bus finishes;
        /// the handler is not cleared afterwards.
        /// </summary>
        protected override void OnEndEdit()
        {
            var request = new ComponentAssignmentRequest(
                currentUserManager.GetCurrentLockingplanId(),
                currentUserManager.GetCurrentUserLogin(),
                UnitOfWork.UnitOfWork,
                jobTriggeringHandler.JobModifications);
            commandBus.Send(request).Wait();
        }

        /// <summary>
        /// Reverse lookup on the map: a model name such as LogBatteryStatusCount returns
        /// NumberOfBatteryStatus, and a name not in the map falls back to the base implementation.
        /// </summary>
        protected override string GetViewModelPropertyForModelProperty(string modelProperty)
        {
            base.GetViewModelPropertyForModelProperty(modelProperty);

            var vmProperty = viewModelToModelPropertyNamesMap.
                Where(kvp => kvp.Value == modelProperty).
                Select(kvp => kvp.Key).
                FirstOrDefault();

            if (string.IsNullOrWhiteSpace(vmProperty))
            {
                return base.GetViewModelPropertyForModelProperty(modelProperty);
            }
            return vmProperty;
        }

        #endregion
    }
}
