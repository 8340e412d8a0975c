/*
 * Presents one medium (a Medium entity) as a grid row that can expand to show details. Most
 * properties read the entity after testing its runtime type: electronic, standard-use, FocusPlus,
 * mutation or mechanical. Values that do not apply to that type come back as null or empty. Detail
 * collections are loaded on first read through the media, access-rights and job managers, and
 * cached until cleared. ExpandDetails, CollapseDetails, RefreshExpandedDetails and RefreshRow
 * coordinate IsBusy and IsExpanded with abstract load methods in derived classes. The protected
 * OnLoadDetailsBegin, OnLoadDetailsEnd and OnLoadDetailFailed hooks finish that state, and
 * ResetEntity reloads the entity by id.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DevExpress.Xpf.Grid;
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Localization.Presentation.Common;
using ObroRio.EasyAccess.Common.Localization.Presentation.Media;
using ObroRio.EasyAccess.Common.Localization.Presentation.Transactions;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.AccessRights;
using ObroRio.EasyAccess.Common.Services.Changes;
using ObroRio.EasyAccess.Common.Services.MediaBusinessLogic;
using ObroRio.EasyAccess.Common.Services.Utils;
using ObroRio.EasyAccess.Data.ReadStore.Jobs;
using ObroRio.EasyAccess.Data.Model;
using ObroRio.EasyAccess.Data.Model.AccessProfiles;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Filters;
using ObroRio.EasyAccess.Presentation.Common.Helpers;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using Utility.Logging;
using CommonMediumResources = ObroRio.EasyAccess.Common.Localization.Model.Medium;
using MediaPhilosophy = ObroRio.EasyAccess.Data.Model.LockingPlans.MediaPhilosophy;
namespace ObroRio.EasyAccess.Presentation.Media.ViewModels.Common
{
    /// <summary>
    /// Base ViewModel for Media with details.
    /// </summary>
    [PhilosophySpecific(new Philosophy[] { })]
    public abstract class MediumExpandableViewModel
        : EditableEntityViewModel<Medium>,
            IEntityViewModelWithDetails<Medium>,
            IResetEntity
    {
        // Supplies localization lookups, capacity data, access profiles, black-list components and
        // the full-detail entity used by ResetEntity; it is kept private, unlike the other
        // managers, which derived classes reach through protected properties.
        private readonly IMediaManager mediaManager;
        private readonly IPeopleManager peopleManager;
        private readonly ILogger logger;

        // Cache for AccessProfiles; null means not loaded yet, so the next read queries the media
        // manager, and CollapseDetails resets it to null.
        private ObservableCollection<AccessProfileItem> accessProfiles;

        // Cache for BlackListElectronicComponents, filled on first read; nothing in this class
        // clears it.
        private ObservableCollection<ElectronicComponentItem> blackListElectronicComponents;
        
        // Cache for AllowedElectronicComponents, filled through the overridable
        // LoadAllowedElectronicComponents on first read.
        private ObservableCollection<ElectronicComponentItem> allowedElectronicComponents;

        // Cache for Jobs, built by LoadMediumJobItems on first read and reset to null by
        // CollapseDetails.
        private ObservableCollection<TransferViewModelItem> mediumJobs;

        // Set by ResetAdditionalEntities and consumed by OnLoadDetailsEnd, so a load that finishes
        // after a reset does not mark the row as expanded.
        private bool isResetting;

        // Second value of the unfinished-job count pair from the job manager; shown after the
        // slash in JobStatusText.
        private int transferredJobs;

        // First value of the unfinished-job count pair; shown before the slash in JobStatusText.
        private int pendingJobs;

        // Each command field is created on its first read by the matching property and reused
        // afterwards, so bindings always get the same command instance.
        private SafeRelayCommand idLinkClickedCommand;
        
        private SafeRelayCommand mechanicalIdLinkClicked;

        private SafeRelayCommand personIdLinkClickedCommand;

        private SafeRelayCommand transactionMediaCodeLinkClickedCommand;

        private SafeRelayCommand timeprofileIdLinkClickedCommand;

        // Takes the managers this view model reads from and passes the media manager's
        // manipulator, the unit of work and the UI services to the editable-entity base.
        protected MediumExpandableViewModel(
            IMediaManager mediaManager,
            IComponentsManager componentsManager,
            IAccessRightsManager accessRightsManager,
            IPeopleManager peopleManager,
            IJobManager jobManager,
            IChangeHandlerManager changeHandlerManager,
            IUnitOfWorkService unitOfWork,
            IUiServicesFacade uiServices,
            IDatesValidator datesValidator,
            ILogger logger,
            IMediaBusinessLogic mediaBusinessLogic,
            ViewModelParameters viewModelParameters = null)
            : base(mediaManager?.MediaManipulator, unitOfWork, uiServices, viewModelParameters)
        {
            // Because the base call uses ?., a null mediaManager produces a null manipulator
            // instead of a NullReferenceException while the base arguments are built.
            if (mediaManager == null)
            {
                throw new ArgumentNullException(nameof(mediaManager));
            }

            if (componentsManager == null)
            {
                throw new ArgumentNullException(nameof(componentsManager));
            }

            if (peopleManager == null)
            {
                throw new ArgumentNullException(nameof(peopleManager));
            }

            if (jobManager == null)
            {
                throw new ArgumentNullException(nameof(jobManager));
            }

            if (changeHandlerManager == null)
            {
                throw new ArgumentNullException(nameof(changeHandlerManager));
            }

            if (datesValidator == null)
            {
                throw new ArgumentNullException(nameof(datesValidator));
            }

            if (logger == null)
            {
                throw new ArgumentNullException(nameof(logger));
            }

            // accessRightsManager and mediaBusinessLogic are not checked above and are stored as
            // given.
            this.mediaManager = mediaManager;
            this.AccessRightsManager = accessRightsManager;
            this.ComponentsManager = componentsManager;
            this.PeopleManager = peopleManager;
            this.JobManager = jobManager;
            this.ChangeHandlerManager = changeHandlerManager;
            this.DatesValidator = datesValidator;
            this.MediaBusinessLogic = mediaBusinessLogic;
            this.logger = logger;
        }

        protected IAccessRightsManager AccessRightsManager { get; }

        protected IComponentsManager ComponentsManager { get; }

        protected IPeopleManager PeopleManager { get; }

        protected IJobManager JobManager { get; }

        protected IChangeHandlerManager ChangeHandlerManager { get; }

        protected IDatesValidator DatesValidator { get; private set; }

        protected IMediaBusinessLogic MediaBusinessLogic { get; private set; }

        // Compares the current management status id with the two fixed ids 4 and 5; any other id,
        // including 0, gives false.
        protected bool IsLostOrDestroyed => this.ManagementStatusId == 5 || this.ManagementStatusId == 4;

        public bool ShouldShowMechanicalDetails { get; set; }

        public bool IsExpanded { get; private set; }

        // Returns the electronic label when the entity implements IElectronicMediumBase and the
        // mechanic label for every other entity.
        public string MediumKind
        {
            get
            {
                if (this.IsElectronicMedium)
                {
                    return MediaStrings.MediumKindElectronic;
                }

                return MediaStrings.MediumKindMechanic;
            }
        }

        public bool IsElectronicMedium
        {
            get
            {
                return this.Entity is IElectronicMediumBase;
            }
        }

        public bool IsMutationMedium
        {
            get
            {
                return this.Entity is IMutationMedium;
            }
        }

        public int DesignationId
        {
            get
            {
                return this.Entity.DesignationId;
            }
        }

        public string DesignationCode
        {
            get
            {
                return this.Entity.Designation?.Code;
            }
        }

        // The getter tolerates a missing designation and returns null, while the setter writes
        // through Entity.Designation directly.
        public string DesignationName
        {
            get
            {
                return this.Entity.Designation?.Name;
            }

            set
            {
                if (this.Entity.Designation.Name == value)
                {
                    return;
                }

                this.Entity.Designation.Name = value;

                // Validation runs after the new name is stored, so it checks the entity's value;
                // PropertyChanged is raised only after validation has run.
                this.Validate(() => DesignationName, p => p.Designation.Name);

                this.RaisePropertyChanged(() => DesignationName);
            }
        }

        public int? DesignationSequentialNumber
        {
            get
            {
                return this.Entity.Designation?.SequentialNumber;
            }
        }

        public int Amount
        {
            get
            {
                return this.Entity.Amount;
            }
        }

        public string Color
        {
            get
            {
                return (this.Entity as IElectronicMediumBase)?.Article.BowColor;
            }
        }

        // Returns null for non-electronic media; otherwise the media manager turns the article's
        // key type id into text using the key-type resource names.
        public string KeyType
        {
            get
            {
                var baseEntity = this.Entity as IElectronicMediumBase;

                if (baseEntity == null)
                {
                    return null;
                }

                return this.mediaManager.GetMediaKeyTypeLocalization(baseEntity.Article.KeyTypeId,
                    CommonMediumResources.KeyType.EnumNames.ResourceManager);
            }
        }

        // For a non-electronic medium the id is null and is still passed to the manager, so the
        // result for that case depends on the manager.
        public string MultiApplication
        {
            get
            {
                var multiAppId = (this.Entity as IElectronicMediumBase)?.Article.MultiApplicationId;

                return this.mediaManager.GetMultiApplicationLocalization(multiAppId,
                    CommonMediumResources.MultiApplication.EnumNames.ResourceManager);
            }
        }

        public string Description
        {
            get
            {
                return this.Entity.Description;
            }

            // The value is validated after it is stored, so validation sees the new description.
            set
            {
                // An unchanged value returns early, so validation is not run again; this setter
                // raises no PropertyChanged.
                if (this.Entity.Description == value)
                {
                    return;
                }

                this.Entity.Description = value;

                this.Validate(() => this.Description, p => p.Description);
            }
        }

        // The functional status id is converted to display text by the media manager using the
        // functional-status resource names.
        public string FunctionalStatus
        {
            get
            {
                return this.mediaManager.GetMediaFunctionalStatusLocalization(this.Entity.FunctionalStatusId, 
                    CommonMediumResources.FunctionalStatus.EnumNames.ResourceManager);
            }
        }

        public string ManagementStatus
        {
            get
            {
                // An id of 0 is the int default and means no status is set, so no lookup is made.
                if (this.Entity.MediumManagementStatusId == default(int))
                {
                    return null;
                }

                // The id is used as the key into the manager's id-to-name map, and the name found
                // there is localized as a key code.
                var managementStatusDb = 
                    this.mediaManager.GetMediaManagementStatusIdAndName()[this.Entity.MediumManagementStatusId];

                return this.LocalizeKeyCode(managementStatusDb, CommonMediumResources.MediaManagementStatus.EnumNames.ResourceManager);
            }
        }

        public int ManagementStatusId
        {
            get
            {
                return this.Entity.MediumManagementStatusId;
            }

            set
            {
                // The value is written to the entity without validation; only ManagementStatus is
                // announced, and MediaManagementStatus reads the same text.
                this.Entity.MediumManagementStatusId = value;
                this.RaisePropertyChanged(() => this.ManagementStatus);
            }
        }

        public string PartNumber
        {
            get
            {
                return this.Entity.ArticleNumber;
            }
        }

        public string MediumType
        {
            get
            {
                // Uses the localization key code of the entity's medium type instead of a numeric
                // id.
                return this.LocalizeKeyCode(this.Entity.MediumType.LocKeyCode, 
                    CommonMediumResources.MediumType.EnumNames.ResourceManager);
            }
        }

        public int? MechanicalMediaId
        {
            get
            {
                // Tests for the concrete MechanicalMedium class, so every other entity yields
                // null.
                return (this.Entity as MechanicalMedium)?.MechanicalMediaId;
            }
        }

        public int? BadgeNumber
        {
            get
            {
                return (this.Entity as IElectronicMediumBase)?.BadgeNumber;
            }
        }

        public int? CompanyCode
        {
            get
            {
                return (this.Entity as IElectronicMediumBase)?.Lockingplan.CompanyCode;
            }
        }

        public int? MediaCode
        {
            get
            {
                return (this.Entity as IElectronicMediumBase)?.MediumCode;
            }
        }

        public ICommand TransactionMediaCodeLinkClicked
        {
            get
            {
                // The command can run only once the medium has a non-zero Id; the handler also
                // requires a MediaCode before it does anything.
                return this.transactionMediaCodeLinkClickedCommand ??
                       (this.transactionMediaCodeLinkClickedCommand =
                           new SafeRelayCommand(this.OnTransactionMediaCodeLinkClicked,
                               () => this.Id != default(int)));
            }
        }

        public MediaPhilosophy MediumPhilosophy
        {
            get
            {
                // Null for non-electronic media; otherwise the philosophy of the medium's locking
                // plan.
                return (this.Entity as IElectronicMediumBase)?.Lockingplan.Philosophy;
            }
        }

        public bool? DoesCollectBatteryStatus
        {
            get
            {
                return (this.Entity as IElectronicMediumBase)?.DoesCollectBatteryStatus;
            }

            set
            {
            }
        }

        public bool? DoesCollectEvents
        {
            get
            {
                return (this.Entity as IStandardUseElectronicMedium)?.DoesCollectEvents;
            }

            set
            {
            }
        }

        public bool? HasCommunicationFunction
        {
            get
            {
                return (this.Entity as IStandardUseElectronicMedium)?.HasCommunicationFunction;
            }

            set
            {
            }
        }

        public bool? HasTransaction
        {
            get
            {
                return (this.Entity as IStandardUseElectronicMedium)?.HasTransaction;
            }
        }
        
        public DateTime? StartDate
        {
            get
            {
                return (this.Entity as IStandardUseElectronicMedium)?.StartDate.Date;
            }

            set
            {
            }
        }

        public bool? StartDateActive
        {
            get
            {
                return (this.Entity as IStandardUseElectronicMedium)?.StartDate.IsActive;
            }

            set
            {
            }
        }

        public bool IsStartDateValid
        {
            get
            {
                // True only when validation reports no error for StartDate and a start date is
                // also present; a valid but null date still gives false.
                if (this.IsPropertyValid(PropertyHelper.GetPropertyName<MediumExpandableViewModel, DateTime?>(mvm => mvm.StartDate)))
                {
                    return this.StartDate.HasValue;
                }

                return false;
            }
        }

        public DateTime? EndDate
        {
            get
            {
                return (this.Entity as IStandardUseElectronicMedium)?.EndDate.Date;
            }

            set
            {
            }
        }

        public bool IsEndDateValid
        {
            get
            {
                // Same rule as IsStartDateValid, applied to EndDate.
                if (this.IsPropertyValid(PropertyHelper.GetPropertyName<MediumExpandableViewModel, DateTime?>(mvm => mvm.EndDate)))
                {
                    return this.EndDate.HasValue;
                }

                return false;
            }
        }

        public bool? EndDateActive
        {
            get
            {
                return (this.Entity as IStandardUseElectronicMedium)?.EndDate.IsActive;
            }

            set
            {
            }
        }

        // Returns an empty string, not null, for non-electronic media, unlike most other
        // electronic-only properties here.
        public string ServiceFunction
        {
            get
            {
                var electronicMedium = this.Entity as IElectronicMediumBase;

                if (electronicMedium == null)
                {
                    return string.Empty;
                }

                // The article's service function id is the key into the manager's id-to-name map,
                // and the name is localized as a key code.
                var serviceFunctionDb =
                    this.mediaManager.GetServiceFunctionIdsAndNames()[electronicMedium.Article.ServiceFunctionId];

                return this.LocalizeKeyCode(serviceFunctionDb, CommonMediumResources.ServiceFunction.EnumNames.ResourceManager);
            }
        }

        public string MediaManagementStatus => this.ManagementStatus;

        // IsBatteryCharger, IsFreePassOff and IsRemoval each give null when there is no electronic
        // article service function; otherwise they compare its Id with one fixed value (2, 6 and
        // 3).
        public bool? IsBatteryCharger
        {
            get
            {
                var electronicMedium = this.Entity as IElectronicMediumBase;

                if (electronicMedium?.Article?.ServiceFunction == null)
                {
                    return null;
                }

                return electronicMedium.Article.ServiceFunction.Id == 2;
            }
        }

        public bool? IsFreePassOff
        {
            get
            {
                var electronicMedium = this.Entity as IElectronicMediumBase;

                if (electronicMedium?.Article?.ServiceFunction == null)
                {
                    return null;
                }

                return electronicMedium.Article.ServiceFunction.Id == 6;
            }
        }

        public bool? IsRemoval
        {
            get
            {
                var electronicMedium = this.Entity as IElectronicMediumBase;

                if (electronicMedium?.Article?.ServiceFunction == null)
                {
                    return null;
                }

                return electronicMedium.Article.ServiceFunction.Id == 3;
            }
        }

        public int? ChipMemorySize
        {
            get
            {
                return (this.Entity as IElectronicMediumBase)?.Article?.ChipMemorySize;
            }
        }

        public int? BlockCount
        {
            get
            {
                return (this.Entity as IStandardUseElectronicMedium)?.MediumCapacity?.BlockCount;
            }
        }

        // Gives the occupied share as text with one decimal and a percent sign, formatted with the
        // invariant culture so the decimal point does not depend on the user's locale.
        public string UsedSpacePercent
        {
            get
            {
                if (this.Entity is IStandardUseElectronicMedium electronicMedium)
                {
                    // When the navigation property is not loaded, the capacity is fetched by its
                    // id through the media manager.
                    var mediumCapacity = electronicMedium.MediumCapacity
                                         ?? this.mediaManager.GetMediumCapacity(electronicMedium.MediumCapacityId);

                    // A block count of 0 is replaced by 1 to avoid dividing by zero; for example,
                    // 3 occupied blocks of 8 give 100.0 × 3 / 8 = 37.5, shown as "37.5%".
                    var percent = Math.Round(100.0m * (decimal)mediumCapacity.OccupiedBlocks / (decimal)(mediumCapacity.BlockCount == 0 ? 1 : mediumCapacity.BlockCount), 1);

                    return percent.ToString(CultureInfo.InvariantCulture) + "%";
                }

                var mutationMedium = this.Entity as IMutationMedium;

                // For mutation media the share is CapacityUsed divided by the article's chip
                // memory size minus 112; media of neither kind give an empty string.
                if (mutationMedium?.Article != null)
                {
                    return (Math.Round(100 * (decimal) mutationMedium.CapacityUsed /
                                       (decimal) (mutationMedium.Article.ChipMemorySize - 112), 1)
                            ).ToString(CultureInfo.InvariantCulture) + "%";
                }
                
                return string.Empty;
            }
        }

        // Any entity that is not a FocusPlus electronic medium shows the common "not available"
        // text instead of null.
        public string ContactLessTechnology
        {
            get
            {
                var electronicMedium = this.Entity as IFocusPlusElectronicMedium;

                if (electronicMedium != null)
                {
                    return electronicMedium.ContactLessTechnology;
                }

                return CommonStrings.NotAvailable;
            }
        }

        public string ContactTechnology
        {
            get
            {
                // Tests the concrete ElectronicMediumBase class, not the interface used elsewhere,
                // and then reads the technology through Entity.Article.
                if (this.Entity is ElectronicMediumBase)
                {
                    return this.LocalizeKeyCode(this.Entity.Article.ContactTechnology.LocKeyCode, 
                        CommonMediumResources.ContactTechnology.EnumNames.ResourceManager);
                }

                return null;
            }
        }

        // Null unless AutoUpdateEndDateActive is true and the entity is also a FocusPlus
        // electronic medium; in that case it returns that medium's distance.
        public int? AutoUpdateDistance
        {
            get
            {
                var electronicMedium = this.Entity as IFocusPlusElectronicMedium;
                
                if (this.AutoUpdateEndDateActive)
                {
                    if (electronicMedium == null)
                    {
                        return null;
                    }

                    return electronicMedium.AutoUpdateDistance;
                }

                return null;
            }

            set
            {
            }
        }

        public bool IsAutoUpdateDistanceValid
        {
            get
            {
                // True only when validation reports no error for AutoUpdateDistance and the
                // distance is present, so an inactive auto-update always gives false.
                if (this.IsPropertyValid(PropertyHelper.GetPropertyName<MediumExpandableViewModel, int?>(mvm => mvm.AutoUpdateDistance)))
                {
                    return this.AutoUpdateDistance.HasValue;
                }

                return false;
            }
        }

        public bool AutoUpdateEndDateActive
        {
            get
            {
                // Requires the concrete StandardUseElectronicMedium class with ValidationActive
                // set; every other entity gives false.
                var electronicMedium = this.Entity as StandardUseElectronicMedium;

                return electronicMedium != null && electronicMedium.ValidationActive;
            }

            set
            {
            }
        }

        public string LockingPlanNumber
        {
            get
            {
                return this.Entity.Lockingplan.LockingplanNumber;
            }
        }

        public string UniqueIdMedium
        {
            get
            {
                return (this.Entity as IElectronicMediumBase)?.UniqueIdMedium;
            }
        }

        public string LegicUid2
        {
            get
            {
                return (this.Entity as IElectronicMediumBase)?.LegicUid2;
            }
        }

        public string MyfareId
        {
            get
            {
                return (this.Entity as IElectronicMediumBase)?.MyfareId;
            }
        }

        public string TransponderAws
        {
            get
            {
                return (this.Entity as IElectronicMediumBase)?.TransponderAws;
            }
        }

        public string ReserveId
        {
            get
            {
                return (this.Entity as IElectronicMediumBase)?.ReserveId;
            }
        }

        public int? PersonId
        {
            get
            {
                return this.Entity.Person?.Id;
            }
        }

        // Enabled once the medium has a non-zero Id; the handler does nothing when no person is
        // assigned.
        public ICommand PersonIdLinkClicked
        {
            get
            {
                return this.personIdLinkClickedCommand ??
                       (this.personIdLinkClickedCommand =
                           new SafeRelayCommand(
                               this.OnPersonIdLinkClicked, () => this.Id != 0));
            }
        }

        public string PersonFirstName
        {
            get
            {
                return this.Entity.Person?.FirstName;
            }
        }

        public string PersonLastName
        {
            get
            {
                return this.Entity.Person?.LastName;
            }
        }

        public string PersonGroup
        {
            get
            {
                // Null when there is no person, the person has no group, or the group id is
                // missing from the people manager's id-to-name map.
                if (this.Entity.Person?.GroupId != null)
                {
                    string groupName;
                    if (this.PeopleManager.GetGroupsIdsAndNames().TryGetValue(this.Entity.Person.GroupId.Value, out groupName))
                    {
                        return groupName;
                    }
                }

                return null;
            }
        }

        public string DepotName
        {
            get
            {
                return this.Entity.Depot?.Name;
            }

            // Writes straight to the entity's depot without validation or change notification;
            // DepotPlace and Group below work the same way.
            set
            {
                this.Entity.Depot.Name = value;
            }
        }

        public string DepotPlace
        {
            get
            {
                return this.Entity.DepotPlace;
            }

            set
            {
                this.Entity.DepotPlace = value;
            }
        }

        public string Group
        {
            get
            {
                return this.Entity.Group;
            }

            set
            {
                this.Entity.Group = value;
            }
        }
        
        public int? MutationNumber
        {
            get
            {
                return (this.Entity as IStandardUseElectronicMedium)?.MutationNumber;
            }
        }

        public bool IgnoreMutationNumber
        {
            get
            {
                var electronicMedium = this.Entity as IStandardUseElectronicMedium;

                // False for any entity that is not a standard-use electronic medium.
                return electronicMedium != null && electronicMedium.IgnoreMutationNumber;
            }
        }
        
        public ObservableCollection<AccessProfileItem> AccessProfiles
        {
            get
            {
                // First read loads the profiles of the medium in the current locking plan; the
                // true argument is passed through to the manager unchanged.
                if (this.accessProfiles == null)
                {
                    var profiles = this
                        .mediaManager.GetAccessProfilesInCurrentLockingPlanForMediaExtended(this.Id, true)
                        .Select(a => new AccessProfileItem(a)).ToList();

                    this.accessProfiles = new ObservableCollection<AccessProfileItem>(profiles);
                }

                return this.accessProfiles;
            }

            // Assigning null discards the cache so the next read queries the manager again; the
            // change is announced either way.
            set
            {
                this.accessProfiles = value;
                this.RaisePropertyChanged(() => this.AccessProfiles);
            }
        }

        public ObservableCollection<ElectronicComponentItem> AllowedElectronicComponents
        {
            get
            {
                if (this.allowedElectronicComponents == null)
                {
                    // Built through the virtual loader, so derived classes can change where the
                    // allowed components come from.
                    this.allowedElectronicComponents = new ObservableCollection<ElectronicComponentItem>(LoadAllowedElectronicComponents());
                }

                return this.allowedElectronicComponents;
            }

            set
            {
                this.allowedElectronicComponents = value;
                this.RaisePropertyChanged(() => this.AllowedElectronicComponents);
            }
        }
        
        public ObservableCollection<ElectronicComponentItem> BlackListElectronicComponents
        {
            get
            {
                if (this.blackListElectronicComponents == null)
                {
                    // Each tuple from the manager gives the component and a second value; both are
                    // passed to ElectronicComponentItem, with both origin flags set to false.
                    this.blackListElectronicComponents =
                        new ObservableCollection<ElectronicComponentItem>(this
                            .mediaManager
                            .GetBlackListElectronicComponentsForMedium(Id)
                            .Select(elec => 
                                new ElectronicComponentItem(elec.Item1, ComponentsManager, 
                                    elec.Item2, isFromComponent: false, isFromMedium: false))
                            .ToList());
                }

                return this.blackListElectronicComponents;
            }

            set
            {
                this.blackListElectronicComponents = value;
                this.RaisePropertyChanged(() => this.BlackListElectronicComponents);
            }
        }

        public int PendingJobs
        {
            get
            {
                return this.pendingJobs;
            }

            // Setting either job count also announces JobStatusText, because that text is built
            // from both counts.
            set
            {
                this.pendingJobs = value;
                this.RaisePropertyChanged(() => this.PendingJobs);
                this.RaisePropertyChanged(() => this.JobStatusText);
            }
        }

        public int TransferredJobs
        {
            get
            {
                return this.transferredJobs;
            }

            set
            {
                this.transferredJobs = value;
                this.RaisePropertyChanged(() => this.TransferredJobs);
                this.RaisePropertyChanged(() => this.JobStatusText);
            }
        }

        public string JobStatusText
        {
            get
            {
                // Shows pending and transferred counts, e.g. 3 and 7 give "3 / 7"; mechanical
                // media show an empty string.
                if (this.IsElectronicMedium)
                {
                    return $"{this.pendingJobs} / {this.transferredJobs}";
                }

                return string.Empty;
            }
        }

        public ObservableCollection<TransferViewModelItem> Jobs
        {
            get
            {
                if (this.mediumJobs == null)
                {
                    // The jobs are loaded for the current Id on the first read after construction
                    // or after CollapseDetails cleared the cache.
                    this.mediumJobs =
                        new ObservableCollection<TransferViewModelItem>(LoadMediumJobItems(this.Id));
                }

                return this.mediumJobs;
            }

            set
            {
                this.mediumJobs = value;
                this.RaisePropertyChanged(() => this.Jobs);
            }
        }

        public string ArticleNumber => this.Entity.ArticleNumber;

        // A new tuple of article number and medium type id is created on every read.
        public Tuple<string, int> ArticleDetail => new Tuple<string, int>(this.Entity.ArticleNumber, this.Entity.MediumTypeId);

        // The image is looked up through ArticleHelper on every read and is not cached here.
        public ImageSource Icon => ArticleHelper.GetImage(this.Entity.ArticleNumber);

        // False for any entity that is not a standard-use electronic medium.
        public bool CorruptedData => this.Entity is IStandardUseElectronicMedium electronicMedium && electronicMedium.CorruptedData;

        public virtual string CurrentMediumTimeProfileName { get; set; }

        public virtual int? MediumTimeProfileId { get; set; }

        public ICommand IdLinkClicked
        {
            get
            {
                // The medium and mechanical link commands share the same rule: they are enabled
                // only once the medium has a non-zero Id.
                return this.idLinkClickedCommand ??
                       (this.idLinkClickedCommand = new SafeRelayCommand(this.OnIdLinkClicked, () => this.Id != 0));
            }
        }

        public ICommand MechanicalIdLinkClicked
        {
            get
            {
                return this.mechanicalIdLinkClicked ??
                       (this.mechanicalIdLinkClicked = new SafeRelayCommand(this.MechanicalOnIdLinkClicked, () => this.Id != 0));
            }
        }

        public ICommand TimeProfileIdLinkClicked
        {
            get
            {
                return this.timeprofileIdLinkClickedCommand ??
                       (this.timeprofileIdLinkClickedCommand = new SafeRelayCommand(this.TimeprofileOnIdLinkClicked, () => MediumTimeProfileId.HasValue));
            }
        }

        private void OnIdLinkClicked()
        {
            // Each link handler asks, through the messenger, for a grid view identified by name to
            // open and focus the row with the given id.
            this.MessengerInstance.Send(new OpenViewWithFocusMessage("MediaGrid", this.Id));
        }

        private void MechanicalOnIdLinkClicked()
        {
            this.MessengerInstance.Send(new OpenViewWithFocusMessage("MechanicalComponentsGrid", this.Id));
        }

        private void TimeprofileOnIdLinkClicked()
        {
            this.MessengerInstance.Send(new OpenViewWithFocusMessage("MediumTimeProfilesGrid", MediumTimeProfileId));
        }

        private void OnPersonIdLinkClicked()
        {
            // Checked again here because the command's CanExecute tests only the medium Id, not
            // whether a person is assigned.
            if (this.PersonId.HasValue)
            {
                this.MessengerInstance.Send(new OpenViewWithFocusMessage("PeopleGrid", this.PersonId));
            }
        }

        private void OnTransactionMediaCodeLinkClicked()
        {
            if (this.MediaCode.HasValue)
            {
                // Opens the transaction grid filtered by this medium's code and then shows a
                // warning bar saying the list is filtered; mechanical media have no code and send
                // nothing.
                this.MessengerInstance.Send(new OpenViewMessage("TransactionGrid",
                    new MediumComponentFilter(this.MediaCode, null)));

                this.MessengerInstance.Send(OpenInfoBarMessage.CreateWarning(TransactionStrings.FilteredTransactionsInfoBarText));
            }
        }

        // Refreshes only the job counts in the background; the continuation uses the public
        // setters, so the counts and JobStatusText are announced, and IsBusy is cleared.
        private void LoadPrimaryDataAsync()
        {
            // A failure goes to OnLoadDetailFailed, which also sets IsExpanded to true and shows
            // an error bar, even though this path is used for collapsed rows.
            this.UiServices.DispatcherService.RunAsyncAndContinue(
                this.LoadPrimaryData,
                data =>
                {
                    this.PendingJobs = data.Item1;
                    this.TransferredJobs = data.Item2;
                    this.IsBusy = false;
                },
                this.OnLoadDetailFailed);
        }

        private Tuple<int, int> LoadPrimaryData()
        {
            // Id is read once into a local, so the query always uses one consistent medium id.
            var mediumId = this.Id;

            var jobs = this.JobManager.GetUnfinishedJobsCountForMedium(mediumId);

            // The manager's pair is repacked without change: the first value is the pending count,
            // the second the transferred count.
            return new Tuple<int, int>(jobs.Item1, jobs.Item2);
        }

        protected virtual void ValidateSpecific()
        {
        }

        protected ICollection<TransferViewModelItem> LoadMediumJobItems(int mediaId)
        {
            // Tests the concrete MutationMedium class to choose the mutation-specific transfer
            // query.
            var jobs = this.Entity is MutationMedium
                ? this.JobManager.GetTransfersForMutationMedium(mediaId)
                : this.JobManager.GetTransfersForMedium(mediaId);

            // One translation manager is created per call and shared by every job item built in
            // it.
            var translationManager = new ChangeTranslationManager(this.ChangeHandlerManager);

            // A null result from the job manager becomes an empty list, so callers never receive
            // null.
            return jobs?.Select(j => new TransferViewModelItem(j, this.JobManager, translationManager, this.logger, false))
                      .ToList() ?? new List<TransferViewModelItem>();
        }

        // Overridable source for AllowedElectronicComponents; the base version asks the
        // access-rights manager and builds items with both origin flags set to false.
        protected virtual List<ElectronicComponentItem> LoadAllowedElectronicComponents()
        {
            return AccessRightsManager.GetAllowedElectronicComponentsForMedium(Id)
                .Select(tuple =>
                    new ElectronicComponentItem(tuple.Item1, ComponentsManager, 
                        tuple.Item2, isFromComponent: false,
                        isFromMedium: false))
                .ToList();
        }

        protected virtual void ResolveSpecificAssignments()
        {
        }

        // Overrides should call this base version; without it isResetting stays false and the next
        // OnLoadDetailsEnd marks the row as expanded.
        protected virtual void ResetAdditionalEntities(int id)
        {
            this.isResetting = true;
        }

        protected void OnLoadDetailsBegin()
        {
            // Sets IsBusy, which makes ExpandDetails and CollapseDetails refuse requests until one
            // of the end hooks clears it.
            this.IsBusy = true;
        }

        protected void OnLoadDetailsEnd()
        {
            // The job counts are reloaded synchronously and written to the fields, so no change
            // notification is raised for them here.
            var unfinishedJobs = JobManager.GetUnfinishedJobsCountForMedium(this.Id);
            this.pendingJobs = unfinishedJobs.Item1;
            this.transferredJobs = unfinishedJobs.Item2;

            // After a reset the flag is consumed and IsExpanded keeps its current value; otherwise
            // a completed load marks the row as expanded.
            if (this.isResetting)
            {
                this.isResetting = false;
            }
            else
            {
                this.IsExpanded = true;
            }

            this.IsBusy = false;
        }

        protected void OnLoadDetailFailed(Exception e)
        {
            this.IsBusy = false;
            // The row is still marked as expanded so its detail area can be shown, and an error
            // info bar reports the failed load.
            this.IsExpanded = true;
            this.MessengerInstance.Send(
                OpenInfoBarMessage.CreateError(MediaStrings.MediumDetailsLoadFailedInfoBarMessage));
        }

        // Refused while a load is running; otherwise the grid's request is approved, when args are
        // given, before the load starts.
        public virtual void ExpandDetails(RowAllowEventArgs args = null, Action doneCallback = null)
        {
            if (this.IsBusy)
            {
                ExpandHelper.RefuseExpandAction(args, doneCallback);
                return;
            }

            // args may be null when expansion is started from code rather than by the grid.
            if (args != null)
            {
                args.Allow = true;
                args.Handled = true;
            }

            this.LoadDetailsAsync(doneCallback);
        }

        public void RefreshExpandedDetails(Action doneCallback = null)
        {
            // A collapsed row has no details to reload, so the request is refused through
            // ExpandHelper and only the job counts are refreshed in the background.
            if (!this.IsExpanded)
            {
                ExpandHelper.RefuseExpandAction(null, doneCallback);
                this.LoadPrimaryDataAsync();
                return;
            }

            this.LoadDetailsAsync(doneCallback);
        }

        public async Task RefreshRow()
        {
            // A collapsed row refreshes only its job counts, synchronously and through the public
            // setters; an expanded row reloads all details.
            if (!this.IsExpanded)
            {
                var unfinishedJobs = this.JobManager.GetUnfinishedJobsCountForMedium(this.Id);
                this.PendingJobs = unfinishedJobs.Item1;
                this.TransferredJobs = unfinishedJobs.Item2;
                return;
            }

            await this.ReloadDetails();
        }

        // Implemented by derived classes to load the details; the doneCallback is passed on from
        // ExpandDetails and RefreshExpandedDetails.
        protected abstract void LoadDetailsAsync(Action doneCallback = null);

        // Implemented by derived classes to reload the details of an expanded row; awaited by
        // RefreshRow.
        protected abstract Task ReloadDetails();

        // args must not be null, because it is used directly once the busy check passes.
        public void CollapseDetails(RowAllowEventArgs args)
        {
            if (this.IsBusy)
            {
                ExpandHelper.RefuseExpandAction(args);
                return;
            }

            // Clears the access-profile and job caches so they are loaded again on the next
            // expansion; the component lists keep their cached values.
            this.AccessProfiles = null;
            this.Jobs = null;
            this.IsExpanded = false;
            args.Allow = true;
            args.Handled = true;
        }
        
        public virtual void ResetEntity(int id)
        {
            // The full entity is fetched again by id; when the manager returns null, the current
            // entity and flags stay unchanged.
            var entity = this.mediaManager.GetMediumFullDetails(id);

            if (entity != null)
            {
                this.SetEntity(entity);
                // Must come after SetEntity so that overrides reloading related data work on the
                // new entity.
                this.ResetAdditionalEntities(id);
            }
        }

        // A new empty array is returned on each read, and ClearJobModifications has nothing to
        // clear, so this view model reports no job modifications.
        public ICollection<IJobModification> JobModifications => new IJobModification[] { };

        public void ClearJobModifications()
        {
        }
    }
}
