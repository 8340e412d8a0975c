/*
 * Backs the detail view of one electronic component: properties read from and write to the wrapped
 * ElectronicComponent entity and turn its ids into localized text through the components manager.
 * Setters for device settings first hand the entity, a member selector and the new value to the
 * job triggering handler, then write the entity. Derived classes fill the lookup collections
 * through the protected setters, using the Load helpers, and AssignedEntryPointId ignores writes
 * until EntryPoints is set. When editing ends, the entry point link is adjusted and the manager
 * ends the edit. Jobs are deleted if the status has just become the destroyed status, and the
 * collected job modifications are sent over the command bus, where a failing response becomes an
 * exception.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ObroRio.EasyAccess.Common.Core.Firmware;
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Localization.Model.ElectronicComponent;
using ObroRio.EasyAccess.Common.Localization.Presentation.Common;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Common.Services.Security.Data;
using ObroRio.EasyAccess.Common.Services.Utils;
using ObroRio.EasyAccess.Data.Model;
using ObroRio.EasyAccess.Data.Model.Calendars;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.GarbeRia;
using ObroRio.EasyAccess.Data.Model.Security;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;
using ObroRio.EasyAccess.Data.WriteStore;
using ObroRio.EasyAccess.Data.WriteStore.Components;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Helpers;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Components.ViewModels
{
    /// <summary>
    /// Abstract base for the detail view model. It implements IDatesValidatingViewModel so that
    /// ValidateDates can hand this instance to the dates validator, and IResetEntity so that the
    /// component can be reloaded by id.
    /// </summary>
    public abstract class ElectronicComponentViewModelForDetailBase : EditableEntityViewModel<ElectronicComponent>, IDatesValidatingViewModel, IResetEntity
    {
        /// <summary>
        /// Maps view model property names to entity property names: NumberOfBatteryStatus to
        /// LogBatteryStatusCount and NumberOfTransactions to LogTransactionsCount.
        /// InitializePropertyMapperForValidation fills it from the constructor.
        /// </summary>
        private readonly IDictionary<string, string> viewModelToModelPropertyNamesMap = new Dictionary<string, string>();
        /// <summary>
        /// Collects job value modifications from the setters for the life of the view model.
        /// GenerateChanges passes its JobModifications into the mutation request.
        /// </summary>
        private readonly JobTriggeringHandler jobTriggeringHandler = new JobTriggeringHandler();
        /// <summary>
        /// Returned by AssignedEntryPoint when no entry point matches, so DoorNumber and
        /// RoomDescription read from an item built on an empty EntryPoint instead of from null.
        /// </summary>
        private readonly EntryPointWithMechanicalComponentViewModelItem nullEntryPointViewModel = new EntryPointWithMechanicalComponentViewModelItem(new EntryPoint());

        private readonly IComponentsManager componentsManager;
        private readonly IEntryPointsManager entryPointsManager;
        private readonly IJobManager jobManager;
        private readonly IMediaManager mediaManager;
        private readonly ICurrentUserManager currentUserManager;
        private readonly IDatesValidator datesValidator;
        private readonly IComponentsFirmware componentsFirmware;
        private readonly ILogger logger;
        private readonly ICommandBus commandBus;
        /// <summary>
        /// Computed once in the constructor from the current user's right to update electronic
        /// components, so a later change of rights does not affect this instance.
        /// </summary>
        private readonly bool hasEditPermission;

        /// <summary>
        /// Lookup collections for the view's choices. Each one is replaced as a whole through its
        /// protected property setter, which raises a change notification.
        /// </summary>
        private ObservableCollection<CalendarItemViewModel> calendars;
        private ObservableCollection<FreepassModeItem> freepassModeItems;
        private ObservableCollection<ComponentTimeProfile> timeProfiles;
        private ObservableCollection<BatteryOffStatusItem> batteryOffStatusItems;
        private ObservableCollection<string> modes;
        private ObservableCollection<string> componentStatuses;
        private ObservableCollection<EntryPointWithMechanicalComponentViewModelItem> entryPoints;
        /// <summary>
        /// Id of the entry point chosen in the view, or null for none.
        /// SetEntryPointComponentsRelations compares it with the entry point that currently holds
        /// the component.
        /// </summary>
        private int? assignedEntryPointId;
        /// <summary>
        /// Status id captured in OnSetEntity. OnEndEdit compares it with the saved status to detect
        /// a status change.
        /// </summary>
        private int? componentStatusOnLoad;
        /// <summary>
        /// Created on first read of ResetComponentBatteryStatusCommand and reused afterwards.
        /// </summary>
        private SafeRelayCommand resetComponentBatteryStatusCommand;

        /// <summary>
        /// Battery status ids used by the reset command. They are cast to int and compared with
        /// Entity.BatteryStatusId.
        /// </summary>
        private enum BatteryStatusValue
        {
            Low = 1,
            Fail = 2,
            DetailsCouldNotBeRead = 4
        }

        /// <summary>
        /// Implemented by derived classes. The Load helpers below each return a new collection that
        /// can be assigned to the matching protected collection setter.
        /// </summary>
        public abstract void LoadDataAsync();

        /// <summary>
        /// AssignedEntryPoint falls back to the item built on an empty EntryPoint, so with nothing
        /// assigned this returns that item's DoorNumber.
        /// </summary>
        public string DoorNumber => AssignedEntryPoint != null ? AssignedEntryPoint.DoorNumber : string.Empty;

        public string RoomDescription => AssignedEntryPoint != null ? AssignedEntryPoint.RoomName : string.Empty;

        protected JobTriggeringHandler JobTriggeringHandler => this.jobTriggeringHandler;

        protected IComponentsManager ComponentsManager => this.componentsManager;

        protected IMediaManager MediaManager => this.mediaManager;

        protected ICurrentUserManager CurrentUserManager => this.currentUserManager;

        protected bool HasEditPermission => this.hasEditPermission;

        public int? AssignedEntryPointId
        {
            get { return this.assignedEntryPointId; }
            // Writes are dropped while EntryPoints is null, so entry points must be loaded before
            // an assigned id is set, or the value is lost without notice.
            set
            {
                if (this.EntryPoints == null)
                {
                    return;
                }

                this.assignedEntryPointId = value;
                this.RaisePropertyChanged(() => this.AssignedEntryPointId);
                // AssignedEntryPoint is computed from this id, so it is announced as changed too.
                this.RaisePropertyChanged(() => this.AssignedEntryPoint);
            }
        }

        public EntryPointWithMechanicalComponentViewModelItem AssignedEntryPoint
        {
            get
            {
                // Looks the item up by id. A null id, or an id missing from the list, yields the
                // fallback item: with ids 3 and 5 loaded, asking for 7 returns
                // nullEntryPointViewModel.
                return this.EntryPoints?.FirstOrDefault(e => e.Id == this.AssignedEntryPointId) ?? this.nullEntryPointViewModel;
            }
        }

        public int CylinderCode => this.Entity.CylinderCode;

        public int Count => this.Entity.Count;

        public string ArticleNumber
        {
            get { return this.Entity.ArticleNumber; }
            set
            {
                this.Entity.ArticleNumber = value;
                this.RaisePropertyChanged(() => this.ArticleNumber);
            }
        }

        public string Description1 => this.Entity.Description1;

        public string Description2 => this.Entity.Description2;

        public string FunctionalStatus => this.componentsManager.GetComponentFunctionalStatusLocalization(this.Entity.FunctionalStatusId, global::ObroRio.EasyAccess.Common.Localization.Model.ElectronicComponent.ComponentFunctionalStatus.EnumNames.ResourceManager);

        public string Status
        {
            get
            {
                // A null status id shows as an empty string. An id the manager cannot localize
                // shows the common "not available" text.
                return this.Entity.StatusId != null
                    ? this.componentsManager.GetComponentStatusLocalization((int)this.Entity.StatusId) ?? ObroRio.EasyAccess.Common.Localization.Presentation.Common.CommonStrings.NotAvailable
                    : string.Empty;
            }

            set
            {
                //set value to status that has display the same value
                if(string.IsNullOrEmpty(value))
                {
                    // An empty or null value clears the status without looking up any name.
                    this.Entity.StatusId = null;
                    this.RaisePropertyChanged(() => this.Status);
                    return;
                }

                // Names from GetComponentStatusIdsAndNames(false) are compared after ToLower on
                // both sides, so "Active" matches "active". If names repeat, the first match wins.
                var valueToSet = this.componentsManager.GetComponentStatusIdsAndNames(false)
                                               .Where(g => g.Value.ToLower() == value.ToLower())
                                               .FirstOrDefault();
                // When nothing matches, FirstOrDefault on key-value pairs yields the default pair
                // (key 0, value null). Equality with that pair therefore means an unknown name:
                // the user gets a message and StatusId stays unchanged.
                if (valueToSet.Equals(default(KeyValuePair<int, string>)))
                {
                    this.ShowMessage($"Component status: Value {value} does not exist!");
                    return;
                }

                this.Entity.StatusId = valueToSet.Key;
                this.RaisePropertyChanged(() => this.Status);
            }
        }

        /// <summary>
        /// The summer time properties write straight to the entity, with no job modification,
        /// validation or change notification.
        /// </summary>
        public bool SummerTime
        {
            get { return this.Entity.SummerTime; }
            set { this.Entity.SummerTime = value; }
        }

        public string CylinderType => this.componentsManager.GetCylinderTypeLocalization(this.Entity.TypeId, ObroRio.EasyAccess.Common.Localization.Model.ElectronicComponent.CylinderType.EnumNames.ResourceManager);

        public string CylinderModel => this.componentsManager.GetCylinderModelLocalization(this.Entity.ModelId, ObroRio.EasyAccess.Common.Localization.Model.ElectronicComponent.CylinderModel.EnumNames.ResourceManager);

        public int? CylinderModelId => this.Entity.ModelId;

        public string CylinderMountingType => this.componentsManager.GetCylinderMountingTypeLocalization(this.Entity.MountingTypeId, ObroRio.EasyAccess.Common.Localization.Model.ElectronicComponent.CylinderMountingType.EnumNames.ResourceManager);

        /// <summary>
        /// Battery status as it was when the entity was set. OnSetEntity captures it, so later
        /// edits through BatteryStatusId leave it unchanged.
        /// </summary>
        public int? BatteryStatusOnLoadId { get; private set; }

        public int? BatteryStatusId
        {
            get { return this.Entity.BatteryStatusId; }
            set
            {
                this.Entity.BatteryStatusId = value;
                // Validation runs on the new value before the change is announced.
                this.Validate();
                this.RaisePropertyChanged(() => this.BatteryStatusId);
            }
        }

        public string BatteryStatus => this.componentsManager.GetBatteryStatusLocalization(this.BatteryStatusId, ObroRio.EasyAccess.Common.Localization.Model.ElectronicComponent.BatteryStatus.EnumNames.ResourceManager);

        public DateTime? BatteryStatusDate
        {
            get { return this.Entity.BatteryStatusDate; }
            set
            {
                this.Entity.BatteryStatusDate = value;
                this.Validate();
            }
        }

        public int LockingPlanNumber => this.Entity.LockingplanId;

        public int? TransactionLimit => this.Entity.TransactionLimit;

        public DateTime? SummerTimeStart
        {
            get { return this.Entity.SummerTimeStart; }
            set { this.Entity.SummerTimeStart = value; }
        }

        public DateTime? SummerTimeEnd
        {
            get { return this.Entity.SummerTimeEnd; }
            set { this.Entity.SummerTimeEnd = value; }
        }

        public string SwConfig
        {
            get { return this.componentsManager.GetSoftwareConfigurationLocalization(this.Entity.SwConfigId, global::ObroRio.EasyAccess.Common.Localization.Model.ElectronicComponent.SoftwareConfiguration.EnumNames.ResourceManager); }
            set
            {
                // Names are compared case-insensitively with the invariant culture. When no name
                // matches, FirstOrDefault yields a pair with key 0, so 0 stands for "not found".
                var swConfigId = this.componentsManager.GetSoftwareConfigurationsIdsAndNames()
                                                   .FirstOrDefault(kvp => string.Equals(kvp.Value, value, StringComparison.InvariantCultureIgnoreCase))
                                                   .Key;
                if (swConfigId == 0)
                {
                    // An unknown name throws before the entity is touched, so SwConfigId keeps its
                    // previous value.
                    throw new ArgumentException("Unexpected value!");
                }

                this.Entity.SwConfigId = swConfigId;
            }
        }

        public string Note
        {
            get { return this.Entity.Note; }
            set
            {
                // Equal text returns early, so writing the same note again neither validates nor
                // notifies.
                if (this.Entity.Note == value)
                {
                    return;
                }

                this.Entity.Note = value;
                // Validates only the Note property, passing both the view model property and its
                // entity counterpart.
                this.Validate(() => this.Note, ec => ec.Note);
                this.RaisePropertyChanged(() => this.Note);
            }
        }

        public int CylinderCodeMax => this.Entity.KeyCodeMax;

        public bool? StartDateActive
        {
            get
            {
                // The null-conditional reads return null when the entity or its StartDate object
                // is missing.
                return this.Entity?.StartDate?.IsActive;
            }
            set
            {
                // The change goes to the job triggering handler before the entity is written.
                // ValidateDates then revalidates and notifies both dates and their validity flags.
                this.jobTriggeringHandler.SetJobValueModification(this.Entity, ec => ec.StartDate.IsActive, value);
                this.Entity.StartDate.IsActive = value;
                this.RaisePropertyChanged(() => this.StartDateActive);
                this.ValidateDates();
            }
        }

        public DateTime? StartDate
        {
            get
            {
                return this.Entity?.StartDate?.Date;
            }
            set
            {
                // The type pattern also rules out a null Entity, in which case the value is
                // discarded.
                if (this.Entity is ElectronicComponent electronicComponent)
                {
                    this.jobTriggeringHandler.SetJobValueModification(this.Entity, ec => ec.StartDate.Date, value);
                    this.Entity.StartDate.Date = value;
                    this.ValidateDates();
                    this.RaisePropertyChanged(() => this.StartDate);
                }
            }
        }

        /// <summary>
        /// Start and end dates are editable only when the entity has FreepassTimeProfileEnabled.
        /// </summary>
        public bool StartDateEnabled => this.ComponentTimeProfileEnabled;

        public bool IsStartDateValid
        {
            get
            {
                // Valid means no validation error is recorded under the StartDate name and a date
                // is present. For example, no error with a null date gives false.
                if (this.IsPropertyValid(PropertyHelper.GetPropertyName<ElectronicComponentViewModel, DateTime?>(mvm => mvm.StartDate)))
                {
                    return this.StartDate.HasValue;
                }

                return false;
            }
        }

        public bool? EndDateActive
        {
            get
            {
                return this.Entity?.EndDate?.IsActive;
            }
            set
            {
                this.jobTriggeringHandler.SetJobValueModification(this.Entity, ec => ec.EndDate.IsActive, value);
                this.Entity.EndDate.IsActive = value;
                this.RaisePropertyChanged(() => this.EndDateActive);
                this.ValidateDates();
            }
        }

        public DateTime? EndDate
        {
            get
            {
                return this.Entity?.EndDate?.Date;
            }
            set
            {
                // The pattern binds Entity?.EndDate and continues only when it is not null, so the
                // value is discarded with no entity or no end date object.
                if (this.Entity?.EndDate is var date && date != null)
                {
                    this.jobTriggeringHandler.SetJobValueModification(this.Entity, ec => ec.EndDate.Date, value);
                    this.Entity.EndDate.Date = value;
                    // No separate notification is needed here: ValidateDates raises EndDate along
                    // with the other date properties.
                    this.ValidateDates();
                }
            }
        }

        public bool EndDateEnabled => this.ComponentTimeProfileEnabled;

        public bool IsEndDateValid
        {
            get
            {
                // Same rule as IsStartDateValid: no error recorded under the EndDate name and a
                // date present.
                if (this.IsPropertyValid(PropertyHelper.GetPropertyName<ElectronicComponentViewModel, DateTime?>(mvm => mvm.EndDate)))
                {
                    return this.EndDate.HasValue;
                }

                return false;
            }
        }

        public int FreePassModeId
        {
            get
            {
                return this.Entity.FreepassModeId;
            }

            set
            {
                // After recording and writing the id, the setter announces FreePassMode, the
                // localized text bound for display, rather than the id.
                this.jobTriggeringHandler.SetJobValueModification(this.Entity, ec => ec.FreepassModeId, value);
                this.Entity.FreepassModeId = value;
                this.Validate();
                this.RaisePropertyChanged(() => this.FreePassMode);
            }
        }

        public string FreePassMode => this.componentsManager.GetFreepassModeLocalization(this.Entity.FreepassModeId, ObroRio.EasyAccess.Common.Localization.Model.ElectronicComponent.FreepassMode.EnumNames.ResourceManager);

        public int BatteryOffStatusId
        {
            get
            {
                return this.Entity.BatteryOffStatusId;
            }
            set
            {
                // The battery off status id is recorded and validated but not announced.
                // BatteryOffStatus reads its text from the entity on each access.
                this.jobTriggeringHandler.SetJobValueModification(this.Entity, em => em.BatteryOffStatusId, value);
                this.Entity.BatteryOffStatusId = value;
                this.Validate();
            }
        }

        public string BatteryOffStatus => this.componentsManager.GetBatteryOffStatusLocalization(this.Entity.BatteryOffStatusId, ObroRio.EasyAccess.Common.Localization.Model.ElectronicComponent.BatteryOffStatus.EnumNames.ResourceManager);

        public bool BatteryOffStatusEnabled => this.Entity.BatteryOffStatusEnabled;

        public bool WriteTransactionOnMedium
        {
            get
            {
                return this.Entity.WriteTransactionOnMedium;
            }

            set
            {
                // Recorded as a job modification before the entity is written, as with the other
                // device settings below.
                this.jobTriggeringHandler.SetJobValueModification(this.Entity, em => em.WriteTransactionOnMedium, value);
                this.Entity.WriteTransactionOnMedium = value;
                this.RaisePropertyChanged(() => this.WriteTransactionOnMedium);
            }
        }

        public bool WriteTransactionOnMediumEnabled => this.Entity.HasWriteTransactionOnMediumFunction;

        public bool ComponentTimeProfileEnabled => this.Entity.FreepassTimeProfileEnabled;

        public bool VisualSignaling
        {
            get
            {
                return this.Entity.VisualSignaling;
            }

            set
            {
                // The signaling and LED options record the change and write the entity, but raise
                // no notification and run no validation.
                this.jobTriggeringHandler.SetJobValueModification(this.Entity, ec => ec.VisualSignaling, value);
                this.Entity.VisualSignaling = value;
            }
        }

        public bool VisualSignalingEnabled => this.Entity.HasVisualSignalingFunction;

        public bool SoundSignaling
        {
            get
            {
                return this.Entity.SoundSignaling;
            }

            set
            {
                this.jobTriggeringHandler.SetJobValueModification(this.Entity, ec => ec.SoundSignaling, value);
                this.Entity.SoundSignaling = value;
            }
        }

        public bool SoundSignalingEnabled => this.Entity.HasSoundSignalingFunction;

        public bool OperationModeLed
        {
            get
            {
                return this.Entity.OperationModeLed;
            }
            set
            {
                this.JobTriggeringHandler.SetJobValueModification(this.Entity, ec => ec.OperationModeLed, value);
                this.Entity.OperationModeLed = value;
            }
        }

        public bool OperationModeLedEnabled => this.Entity.HasOperationModelLedFunction;

        public bool LogTransactions
        {
            get
            {
                return this.Entity.LogTransactions;
            }
            set
            {
                // The logging switches and their counts run Validate after every write, so any
                // rules among them are rechecked on each change.
                this.jobTriggeringHandler.SetJobValueModification(this.Entity, ec => ec.LogTransactions, value);
                this.Entity.LogTransactions = value;
                this.Validate();
                this.RaisePropertyChanged(() => this.LogTransactions);
            }
        }

        public bool CylinderCodeListOnMedium
        {
            get
            {
                return this.Entity.CylinderCodeListOnMedium;
            }

            set
            {
                this.jobTriggeringHandler.SetJobValueModification(this.Entity, em => em.CylinderCodeListOnMedium, value);
                this.Entity.CylinderCodeListOnMedium = value;
            }
        }

        public bool CylinderCodeListOnMediumEnabled => this.Entity.HasCylinderCodeListOnMediumFunction;

        public bool LogBatteryStatus
        {
            get
            {
                return this.Entity.LogBatteryStatus;
            }
            set
            {
                this.jobTriggeringHandler.SetJobValueModification(this.Entity, ec => ec.LogBatteryStatus, value);
                this.Entity.LogBatteryStatus = value;
                this.Validate();
                this.RaisePropertyChanged(() => this.LogBatteryStatus);
            }
        }

        public int NumberOfBatteryStatus
        {
            get
            {
                return this.Entity.LogBatteryStatusCount;
            }
            set
            {
                // Stored as LogBatteryStatusCount. The name map built in the constructor links the
                // two names.
                this.jobTriggeringHandler.SetJobValueModification(this.Entity, ec => ec.LogBatteryStatusCount, value);
                this.Entity.LogBatteryStatusCount = value;
                this.Validate();
                this.RaisePropertyChanged(() => this.NumberOfBatteryStatus);
            }
        }

        public bool HasLogBatteryStatusFunction => this.Entity.HasLogBatteryStatusFunction;

        public bool HasLogTransactionsFunction => this.Entity.HasLogTransactionsFunction;

        public int NumberOfTransactions
        {
            get
            {
                return this.Entity.LogTransactionsCount;
            }
            set
            {
                // Stored as LogTransactionsCount, which the name map links to this property's
                // name.
                this.jobTriggeringHandler.SetJobValueModification(this.Entity, ec => ec.LogTransactionsCount, value);
                this.Entity.LogTransactionsCount = value;
                this.Validate();
                this.RaisePropertyChanged(() => this.NumberOfTransactions);
            }
        }

        public bool AllowAccessOnError
        {
            get
            {
                return this.Entity.AllowAccessOnError;
            }
            set
            {
                this.jobTriggeringHandler.SetJobValueModification(this.Entity, ec => ec.AllowAccessOnError, value);
                this.Entity.AllowAccessOnError = value;
            }
        }

        /// <summary>
        /// The firmware helper decides availability from the software version and configuration id,
        /// so the result can differ after SwConfig is changed.
        /// </summary>
        public bool AllowAccessOnErrorEnabled => this.componentsFirmware.AllowAccessOnError(this.Entity.SwVersion, this.Entity.SwConfigId);

        public bool OfflineManaged
        {
            get
            {
                return this.Entity.OfflineManaged;
            }
            set
            {
                this.Entity.OfflineManaged = value;
            }
        }

        public string SwVersion
        {
            get
            {
                return this.Entity.SwVersion;
            }
        }

        public int? UiuNumber
        {
            get
            {
                // A stored 0 is shown as no value: 0 becomes null, and 12 stays 12.
                return this.Entity.UiuNumber == 0 ? default(int?) : this.Entity.UiuNumber;
            }
        }

        public string BatchNumber
        {
            get
            {
                return this.Entity.BatchNumber;
            }
        }

        public ComponentTimeProfile TimeProfile
        {
            get
            {
                // Loaded on demand: when the profile object is missing but an id is set, it is
                // looked up among the current locking plan's profiles and kept on the entity. If
                // the id has no match, TimeProfile stays null and the lookup repeats on the next
                // read.
                if (this.Entity.TimeProfile == null)
                {
                    if (this.Entity.ComponentTimeProfileId.HasValue)
                    {
                        this.Entity.TimeProfile = this.componentsManager.GetComponentTimeProfilesForCurrentLockingPlan(false).FirstOrDefault(c => c.Id == this.Entity.ComponentTimeProfileId.Value);
                    }
                }

                return this.Entity.TimeProfile;
            }
        }

        public bool IsLoading => false;

        public string ComponentTimeProfileDescription => this.Entity?.TimeProfile != null ? this.Entity.TimeProfile.Description : string.Empty;

        public int? ComponentTimeProfileId
        {
            get { return this.Entity.ComponentTimeProfileId; }
            set
            {
                // The id change is recorded as a job modification first. When a matching profile
                // is found, it is placed on the entity so that the description and TimeProfile
                // read it, and a null id clears the profile.
                this.jobTriggeringHandler.SetJobValueModification(this.Entity, ec => ec.ComponentTimeProfileId, value);
                this.Entity.ComponentTimeProfileId = value;
                if (value.HasValue)
                {
                    var timeProfile = this.componentsManager.GetComponentTimeProfilesForCurrentLockingPlan(false).FirstOrDefault(c => c.Id == value.Value);
                    if (timeProfile != null)
                    {
                        this.Entity.TimeProfile = timeProfile;
                    }
                }
                else
                {
                    this.Entity.TimeProfile = null;
                }

                // The description, id and profile all read from the same entity fields, so all
                // three are announced.
                this.Validate();
                this.RaisePropertyChanged(() => this.ComponentTimeProfileDescription);
                this.RaisePropertyChanged(() => this.ComponentTimeProfileId);
                this.RaisePropertyChanged(() => this.TimeProfile);
            }
        }

        public bool CalendarFunctionEnabled => this.Entity.CalendarEnabled;

        public Calendar Calendar
        {
            get
            {
                // Loaded on demand in the same way as TimeProfile, from the current locking plan's
                // calendars. An unmatched id leaves Calendar null, and the lookup is repeated on
                // every read.
                if (this.Entity.Calendar == null)
                {
                    if (this.Entity.CalendarId.HasValue)
                    {
                        this.Entity.Calendar = this.componentsManager.GetAllCalendarsForCurrentLockingPlan(false).FirstOrDefault(c => c.Id == this.Entity.CalendarId.Value);
                    }
                }

                return this.Entity.Calendar;
            }
        }

        public UiuDevice UiuDevice => this.Entity.UiuDevice;

        public int? CalendarId
        {
            get { return this.Entity.CalendarId; }
            set
            {
                // Same sequence as ComponentTimeProfileId: record the job change, write the id,
                // attach the matching calendar or clear it for null, then validate and announce
                // the description, id and calendar.
                this.jobTriggeringHandler.SetJobValueModification(this.Entity, em => em.CalendarId, value);
                this.Entity.CalendarId = value;
                if (value.HasValue)
                {
                    var calendar = this.componentsManager.GetAllCalendarsForCurrentLockingPlan(false).FirstOrDefault(c => c.Id == value.Value);
                    if (calendar != null)
                    {
                        this.Entity.Calendar = calendar;
                    }
                }
                else
                {
                    this.Entity.Calendar = null;
                }

                this.Validate();
                this.RaisePropertyChanged(() => this.CalendarDescription);
                this.RaisePropertyChanged(() => this.CalendarId);
                this.RaisePropertyChanged(() => this.Calendar);
            }
        }

        public string CalendarDescription => this.Entity.Calendar != null ? this.Entity.Calendar.Description : string.Empty;

        public bool IsLockingPlanSeaNet => this.currentUserManager.IsCurrentLockingPlanSeaNet();

        protected ILogger Logger => this.logger;

        public ObservableCollection<EntryPointWithMechanicalComponentViewModelItem> EntryPoints
        {
            get
            {
                return this.entryPoints;
            }

            // Replacing the collection also allows later writes to AssignedEntryPointId, which are
            // dropped while it is null.
            protected set
            {
                this.entryPoints = value;
                this.RaisePropertyChanged(() => this.EntryPoints);
            }
        }

        public ObservableCollection<string> ComponentStatuses
        {
            get
            {
                return this.componentStatuses;
            }

            protected set
            {
                this.componentStatuses = value;
                this.RaisePropertyChanged(() => this.ComponentStatuses);
            }
        }

        public ObservableCollection<CalendarItemViewModel> Calendars
        {
            get
            {
                return this.calendars;
            }

            protected set
            {
                this.calendars = value;
                this.RaisePropertyChanged(() => this.Calendars);
            }
        }

        public ObservableCollection<FreepassModeItem> FreepassModes
        {
            get
            {
                return this.freepassModeItems;
            }

            protected set
            {
                this.freepassModeItems = value;
                this.RaisePropertyChanged(() => this.FreepassModes);
            }
        }

        public ObservableCollection<ComponentTimeProfile> ComponentTimeProfiles
        {
            get
            {
                return this.timeProfiles;
            }

            protected set
            {
                this.timeProfiles = value;
                this.RaisePropertyChanged(() => this.ComponentTimeProfiles);
            }
        }

        public ObservableCollection<BatteryOffStatusItem> BatteryOffStatuses
        {
            get
            {
                return this.batteryOffStatusItems;
            }

            protected set
            {
                this.batteryOffStatusItems = value;
                this.RaisePropertyChanged(() => this.BatteryOffStatuses);
            }
        }

        public ObservableCollection<string> FunctionalModes
        {
            get
            {
                return this.modes;
            }

            protected set
            {
                this.modes = value;
                this.RaisePropertyChanged(() => this.FunctionalModes);
            }
        }

        /// <summary>
        /// The base class receives the manager's electronic component manipulator. The edit
        /// permission is read here once, and the validation name map is built before the instance
        /// is used.
        /// </summary>
        protected ElectronicComponentViewModelForDetailBase(
            IComponentsManager componentsManager,
            IEntryPointsManager entryPointsManager,
            IJobManager jobManager,
            IMediaManager mediaManager,
            ICurrentUserManager currentUserManager,
            IUnitOfWorkService unitOfWork,
            IUiServicesFacade uiServices,
            IDatesValidator datesValidator,
            IComponentsFirmware componentsFirmware,
            ILogger logger,
            ICommandBus commandBus,
            ViewModelParameters viewModelParameters = null)
            : base(componentsManager.ElectronicComponentManipulator, unitOfWork, uiServices, viewModelParameters)
        {
            this.componentsManager = componentsManager;
            this.entryPointsManager = entryPointsManager;
            this.jobManager = jobManager;
            this.mediaManager = mediaManager;
            this.currentUserManager = currentUserManager;
            this.datesValidator = datesValidator;
            this.componentsFirmware = componentsFirmware;
            this.logger = logger;
            this.commandBus = commandBus;
            this.hasEditPermission = this.currentUserManager.CanExecute(ComponentsActions.ElectronicComponentsManagementUpdate);

            this.InitializePropertyMapperForValidation();
        }

        /// <summary>
        /// The validator receives the whole view model. Afterwards both dates and both validity
        /// flags are announced, so any date or active-flag edit refreshes all four bindings.
        /// </summary>
        private void ValidateDates()
        {
            this.datesValidator.ValidateViewModel(this);
            this.RaisePropertyChanged(() => this.StartDate);
            this.RaisePropertyChanged(() => this.EndDate);
            this.RaisePropertyChanged(() => this.IsStartDateValid);
            this.RaisePropertyChanged(() => this.IsEndDateValid);
        }

        private void InitializePropertyMapperForValidation()
        {
            // Cleared first, so a second call cannot fail on Dictionary.Add with a duplicate key.
            this.viewModelToModelPropertyNamesMap.Clear();
            this.viewModelToModelPropertyNamesMap.Add(PropertyHelper.GetPropertyName<ElectronicComponentViewModel, int>(ecvm => ecvm.NumberOfBatteryStatus), PropertyHelper.GetPropertyName<ElectronicComponent, int>(em => em.LogBatteryStatusCount));
            this.viewModelToModelPropertyNamesMap.Add(PropertyHelper.GetPropertyName<ElectronicComponentViewModel, int>(ecvm => ecvm.NumberOfTransactions), PropertyHelper.GetPropertyName<ElectronicComponent, int>(em => em.LogTransactionsCount));
        }

        private void ShowMessage(string messageCode)
        {
            // Shows the given text through the message box service of the UI services.
            this.UiServices.MessageBoxService.ShowMessage(messageCode);
        }

        /// <summary>
        /// The order of steps matters. The entry point link is adjusted before the manager ends the
        /// edit, possible job deletion follows, and the collected job modifications are sent last.
        /// </summary>
        protected override void OnEndEdit()
        {
            base.OnEndEdit();

            // Sets the busy header to the saving text before the save steps run.
            this.BusyService.SetCustomHeader(CommonStrings.Saving);
            this.SetEntryPointComponentsRelations();
            this.ComponentsManager.EndEdit(this.Entity);
            // Jobs are deleted only when the status differs from the one captured at load and the
            // new status id belongs to the status whose ImportKey is the destroyed key. Saving
            // with the status unchanged keeps the jobs.
            if (this.componentStatusOnLoad != this.Entity.StatusId
                && this.ComponentsManager.ComponentStatusGetAll().Any(s => s.Id == this.Entity.StatusId && s.ImportKey == ComponentStatus.DestroyedImportKey))
            {
                this.jobManager.DeleteAllExistingJobsOfComponent(this.Entity.Id);
            }

            this.GenerateChanges();
        }

        protected ObservableCollection<string> LoadComponentStatuses()
        {
            // Only the names from GetComponentStatusIdsAndNames(true) are kept. The Status setter
            // maps a chosen name back to its id.
            return new ObservableCollection<string>(this.componentsManager.GetComponentStatusIdsAndNames(true).Values);
        }

        protected ObservableCollection<CalendarItemViewModel> LoadCalendars()
        {
            // Each calendar of the current locking plan is wrapped in a CalendarItemViewModel.
            return new ObservableCollection<CalendarItemViewModel>(this.componentsManager.GetAllCalendarsForCurrentLockingPlan(true).Select(c => new CalendarItemViewModel(c)));
        }

        protected ObservableCollection<FreepassModeItem> LoadFreepassModes()
        {
            // Inner join of all freepass mode ids with the ids the firmware offers for this
            // cylinder type and software version, so only ids present in both appear, each with a
            // localized name. For example, ids 1, 2, 3 and firmware values 1, 3 yield items 1 and
            // 3. Entity must be set before this is called.
            var freepassModeIdsAndNames = this.componentsManager.GetFreepassModeIdsAndNames();
            var availableFreepassModeValues = this.componentsFirmware.AvailableFreepassModeValues(this.Entity.TypeId, this.Entity.SwVersion);

            return new ObservableCollection<FreepassModeItem>(
                    freepassModeIdsAndNames.Join(
                        availableFreepassModeValues,
                        f => f.Key,
                        af => af,
                        (f, af) => new FreepassModeItem
                        {
                            Id = f.Key,
                            Name = ObroRio.EasyAccess.Common.Localization.Model.ElectronicComponent.FreepassMode.EnumNames.ResourceManager.LocalizeKeyCode(f.Value)
                        }));
        }

        protected ObservableCollection<ComponentTimeProfile> LoadComponentTimeProfiles()
        {
            return new ObservableCollection<ComponentTimeProfile>(this.componentsManager.GetComponentTimeProfilesForCurrentLockingPlan(true));
        }

        protected ObservableCollection<BatteryOffStatusItem> LoadBatteryStatuses()
        {
            // Same inner join as LoadFreepassModes, for the battery off statuses the firmware
            // offers for this cylinder type and software version. Entity must be set first.
            var batteryOffStatusIdsAndNames = this.componentsManager.GetBatteryOffStatusIdsAndNames();
            var availableBatteryOffValues = this.componentsFirmware.AvailableBatteryOffValues(this.Entity.TypeId, this.Entity.SwVersion);

            return new ObservableCollection<BatteryOffStatusItem>(
                    batteryOffStatusIdsAndNames.Join(
                        availableBatteryOffValues,
                        f => f.Key,
                        af => af,
                        (f, af) => new BatteryOffStatusItem
                        {
                            Id = f.Key,
                            Name = ObroRio.EasyAccess.Common.Localization.Model.ElectronicComponent.BatteryOffStatus.EnumNames.ResourceManager.LocalizeKeyCode(f.Value)
                        }));
        }

        protected ObservableCollection<EntryPointWithMechanicalComponentViewModelItem> LoadEntryPoints()
        {
            // Asks for the entry points selectable for this component, by this view model's Id,
            // and wraps each one for the view.
            return new ObservableCollection<EntryPointWithMechanicalComponentViewModelItem>(this.ComponentsManager.GetAllEntryPointsForElectronicComponentEdit(this.Id).Select(e => new EntryPointWithMechanicalComponentViewModelItem(e)));
        }

        public void ResetEntity(int id)
        {
            // Reloads the component with its details by id and passes it to SetEntity.
            var entity = this.componentsManager.GetElectronicComponentIncludingDetails(id);
            this.SetEntity(entity);
        }

        protected override void OnSetEntity(ElectronicComponent newEntity)
        {
            // Captures the battery status and component status before the base handles the new
            // entity. BatteryStatusOnLoadId and OnEndEdit depend on these values.
            this.BatteryStatusOnLoadId = newEntity.BatteryStatusId;
            this.componentStatusOnLoad = newEntity.StatusId;
            base.OnSetEntity(newEntity);
        }

        public System.Windows.Input.ICommand ResetComponentBatteryStatusCommand
        {
            get
            {
                // The command can execute only when the battery status is Low (1) or Fail (2) and
                // the user holds the battery status reset right.
                return this.resetComponentBatteryStatusCommand ?? (this.resetComponentBatteryStatusCommand = new SafeRelayCommand(
                    () => { this.ResetBatteryStatus(); },
                    () => (this.Entity.BatteryStatusId == (int)BatteryStatusValue.Low
                        || this.Entity.BatteryStatusId == (int)BatteryStatusValue.Fail)
                        && this.currentUserManager.CanExecute(ComponentsActions.BatteryStatusReset)));
            }
        }

        private void ResetBatteryStatus()
        {
            // The same condition is checked again at execution, so a call after the status has
            // left Low or Fail does nothing.
            if ((this.Entity.BatteryStatusId == (int)BatteryStatusValue.Low
                        || this.Entity.BatteryStatusId == (int)BatteryStatusValue.Fail)
                        && this.currentUserManager.CanExecute(ComponentsActions.BatteryStatusReset))
            {
                // Assigned through the properties so that validation runs. The status becomes
                // DetailsCouldNotBeRead (4), dated with the local current time.
                this.BatteryStatusId = (int)BatteryStatusValue.DetailsCouldNotBeRead;
                this.BatteryStatusDate = DateTime.Now;
            }
        }

        private void SetEntryPointComponentsRelations()
        {
            // Finds the entry point that holds this component now by comparing its
            // ElectronicComponent reference with Entity.
            var viewModelForCurrentComponent = this.EntryPoints.FirstOrDefault(ep => ep.EntryPoint.ElectronicComponent == this.Entity);
            EntryPoint oldEntryPointForCurrentComponent = null;
            EntryPoint entryPointToAssign = null;

            if (viewModelForCurrentComponent != null)
            {
                oldEntryPointForCurrentComponent = viewModelForCurrentComponent.EntryPoint;
            }

            if (this.AssignedEntryPointId != null)
            {
                // Uses First, so the chosen id must be present in EntryPoints; otherwise
                // InvalidOperationException is thrown.
                entryPointToAssign = this.EntryPoints.First(ep => ep.Id == this.AssignedEntryPointId.Value).EntryPoint;
            }

            // Links change only when the current and chosen entry points differ, so leaving the
            // assignment as it is writes nothing.
            if (oldEntryPointForCurrentComponent != entryPointToAssign)
            {
                // A move from one entry point to another is handed to the entry points manager.
                // Pure unassigning or first assigning is done here by setting
                // ElectronicComponentId directly.
                if (oldEntryPointForCurrentComponent != null && entryPointToAssign != null)
                {
                    this.entryPointsManager.SetEntryPointElectronicComponentsRelation(oldEntryPointForCurrentComponent, entryPointToAssign, this.AssignedEntryPointId, this.Entity);
                }
                else
                {
                    if (oldEntryPointForCurrentComponent != null && entryPointToAssign == null)
                    {
                        // Unassigning clears the old entry point's link to the component.
                        oldEntryPointForCurrentComponent.ElectronicComponentId = null;
                    }

                    if (entryPointToAssign != null && oldEntryPointForCurrentComponent == null)
                    {
                        // A first assignment links the chosen entry point to this component's id.
                        entryPointToAssign.ElectronicComponentId = this.Entity.Id;
                    }
                }
            }
        }

        private void GenerateChanges()
        {
            // The request carries the current locking plan id, the user login, the unit of work
            // and the job modifications collected by the setters.
            var editRequest = new ElectronicComponentDetailMutationRequest(
                this.currentUserManager.GetCurrentLockingplanId(),
                this.currentUserManager.GetCurrentUserLogin(),
                UnitOfWork.UnitOfWork,
                jobTriggeringHandler.JobModifications);
            var task = commandBus.Send(editRequest);
            // Wait blocks the calling thread until the command bus replies. An exception inside
            // the task surfaces as an AggregateException.
            task.Wait();

            // A fail response is rethrown as a plain Exception carrying only the inner message,
            // and it propagates out of OnEndEdit.
            if (task.Result is CommandFailResponse failResponse)
                throw new Exception(failResponse.Exception.Message);
        }
    }
}
