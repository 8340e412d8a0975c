/*
 * Base view model for one medium row in a media grid. It wraps a Medium entity and exposes its
 * fields as bindable properties; many of them downcast the entity to an electronic, standard-use,
 * FocusPlus or mutation interface and fall back to null, false or an empty string for other kinds.
 * Setters of job-relevant values first report the change to a JobTriggeringHandler, then write the
 * entity, then revalidate. Ending an edit saves the entity through the media manager and sends all
 * collected modifications as one mutation request over the command bus. Expanded rows load details
 * through abstract subclass methods, while collapsed rows refresh only their pending and
 * transferred job counts.
 */
namespace ObroRio.EasyAccess.Presentation.Media.ViewModels.Common
{
    using Autofac;

    using DevExpress.Xpf.Grid;

    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.Messaging;

    using ObroRio.EasyAccess.Common.Core.Helpers;
    using ObroRio.EasyAccess.Common.Core.Philosophy;
    using ObroRio.EasyAccess.Common.Core.Services;
    using ObroRio.EasyAccess.Common.Localization.Model.Medium;
    using ObroRio.EasyAccess.Common.Localization.Presentation.Common;
    using ObroRio.EasyAccess.Common.Localization.Presentation.Media;
    using ObroRio.EasyAccess.Common.Localization.Presentation.Transactions;
    using ObroRio.EasyAccess.Common.Services;
    using ObroRio.EasyAccess.Common.Services.Changes;
    using ObroRio.EasyAccess.Common.Services.MediaBusinessLogic;
    using ObroRio.EasyAccess.Common.Services.Security;
    using ObroRio.EasyAccess.Common.Services.Utils;
    using ObroRio.EasyAccess.Data.DataLayer;
    using ObroRio.EasyAccess.Data.Model;
    using ObroRio.EasyAccess.Data.Model.LockingPlans;
    using ObroRio.EasyAccess.Data.Model.Media;
    using ObroRio.EasyAccess.Data.ReadStore.Jobs;
    using ObroRio.EasyAccess.Data.WriteStore;
    using ObroRio.EasyAccess.Data.WriteStore.Media;
    using ObroRio.EasyAccess.Presentation.Common.Commands;
    using ObroRio.EasyAccess.Presentation.Common.Filters;
    using ObroRio.EasyAccess.Presentation.Common.Helpers;
    using ObroRio.EasyAccess.Presentation.Common.Messages;
    using ObroRio.EasyAccess.Presentation.Common.ViewModels;

    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media;

    using Utility.Logging;

    using KeyType_EnumNames = ObroRio.EasyAccess.Common.Localization.Model.Medium.KeyType.EnumNames;
    using MultiApplication_EnumNames = ObroRio.EasyAccess.Common.Localization.Model.Medium.MultiApplication.EnumNames;
    using FunctionalStatus_EnumNames = ObroRio.EasyAccess.Common.Localization.Model.Medium.FunctionalStatus.EnumNames;
    using MediaManagementStatus_EnumNames = ObroRio.EasyAccess.Common.Localization.Model.Medium.MediaManagementStatus.EnumNames;
    using MediumType_EnumNames = ObroRio.EasyAccess.Common.Localization.Model.Medium.MediumType.EnumNames;
    using ServiceFunction_EnumNames = ObroRio.EasyAccess.Common.Localization.Model.Medium.ServiceFunction.EnumNames;
    using ContactTechnology_EnumNames = ObroRio.EasyAccess.Common.Localization.Model.Medium.ContactTechnology.EnumNames;

    /// <summary>
    /// Abstract row view model shared by the concrete medium kinds. Subclasses supply
    /// LoadDetailsAsync and ReloadDetails and may hook into ValidateSpecific,
    /// ResolveSpecificAssignments and ResetAdditionalEntities. Fields every medium has are read
    /// from the base Medium. Others go through a cast of Entity to a narrower interface, so kinds
    /// lacking the field usually read as null, false or empty.
    /// </summary>
    [PhilosophySpecific()]
    public abstract class MediumViewModel :
        EditableEntityViewModel<Medium>, 
        IEntityViewModelWithDetails<Medium>,
        IViewModelWithDetails,
        IClickableId,
        IDatesValidatingViewModel,
        IJobTriggeringViewModel,
        IResetEntity
    {
        #region Fields

        /// <summary>
        /// Source of lookups, localized enum texts and full-detail loads; its MediaManipulator is
        /// also what the base class edits through.
        /// </summary>
        private readonly IMediaManager mediaManager;

        /// <summary>
        /// Receives the mutation request built in GenerateChanges when an edit ends.
        /// </summary>
        private readonly ICommandBus commandBus;

        /// <summary>
        /// Supplies the current locking plan id and user login that go into the mutation request.
        /// </summary>
        private readonly ICurrentUserManager userManager;

        /// <summary>
        /// Passed on to each TransferViewModelItem built in LoadMediumJobItems.
        /// </summary>
        private readonly ILogger logger;

        /// <summary>
        /// Maps a view-model property name to the dotted model path it validates.
        /// InitializePropertyMapperForValidation fills it once, and
        /// GetViewModelPropertyForModelProperty searches it by value.
        /// </summary>
        private readonly IDictionary<string, string> viewModelToModelPropertyNamesMap = new Dictionary<string, string>();

        /// <summary>
        /// The detail collections below are assigned when details load; CollapseDetails sets
        /// AccessProfiles and Jobs back to null.
        /// </summary>
        private ObservableCollection<AccessProfileItem> accessProfiles;

        private ObservableCollection<ElectronicComponentItem> blackListElectronicComponents;

        private ObservableCollection<ElectronicComponentItem> allowedElectronicComponents;

        private ObservableCollection<TransferViewModelItem> mediumJobs;

        /// <summary>
        /// Set by ResetAdditionalEntities and consumed by the next OnLoadDetailsEnd, so a reload
        /// after a reset does not mark the row as expanded.
        /// </summary>
        private bool isResetting;
        /// <summary>
        /// Job counters shown in JobStatusText. Both come from the tuple of
        /// JobManager.GetUnfinishedJobsCountForMedium: Item1 goes into pendingJobs and Item2 into
        /// transferredJobs.
        /// </summary>
        private int transferredJobs;

        private int pendingJobs;

        /// <summary>
        /// Focused row handles for the available and authorized component grids; their setters
        /// raise change notifications so bound grids follow the value.
        /// </summary>
        private int availableComponentListFocusedRowHandle;
        private int authorizedComponentListFocusedRowHandle;

        /// <summary>
        /// Each command is created on the first read of its property and cached in these fields, so
        /// later reads return the same instance.
        /// </summary>
        private SafeRelayCommand idLinkClickedCommand;

        private SafeRelayCommand mechanicalIdLinkClicked;

        private SafeRelayCommand personIdLinkClickedCommand;

        private SafeRelayCommand transactionMediaCodeLinkClickedCommand;

        private SafeRelayCommand timeprofileIdLinkClickedCommand;
        #endregion

        /// <summary>
        /// The base call gets mediaManager?.MediaManipulator, so a null manager reaches the base as
        /// null instead of failing on dereference, and the explicit check below then reports
        /// mediaManager by name.
        /// </summary>
        protected MediumViewModel(
            IMediaManager mediaManager,
            IComponentsManager componentsManager,
            IPeopleManager peopleManager,
            IJobManager jobManager,
            IChangeHandlerManager changeHandlerManager,
            IUnitOfWorkService unitOfWork,
            IUiServicesFacade uiServices,
            IDatesValidator datesValidator,
            ICommandBus commandBus,
            ICurrentUserManager currentUserManager,
            ILogger logger,
            IMediaBusinessLogic mediaBusinessLogic,
            ViewModelParameters viewModelParameters = null)
            : base(mediaManager?.MediaManipulator, unitOfWork, uiServices, viewModelParameters)
        {
            if (mediaManager == null)
            {
                throw new ArgumentNullException("mediaManager");
            }

            if (componentsManager == null)
            {
                throw new ArgumentNullException("componentsManager");
            }

            if (peopleManager == null)
            {
                throw new ArgumentNullException("peopleManager");
            }

            if (jobManager == null)
            {
                throw new ArgumentNullException("jobManager");
            }

            if (changeHandlerManager == null)
            {
                throw new ArgumentNullException("changeHandlerManager");
            }

            if (datesValidator == null)
            {
                throw new ArgumentNullException("datesValidator");
            }
            if (logger == null)
            {
                throw new ArgumentNullException(nameof(logger));
            }

            // The handler must exist before any setter runs, because every job-relevant setter
            // reports to it.
            this.JobTriggeringHandler = new JobTriggeringHandler();

            this.mediaManager = mediaManager;

            this.ComponentsManager = componentsManager;

            this.PeopleManager = peopleManager;

            this.JobManager = jobManager;

            this.ChangeHandlerManager = changeHandlerManager;

            this.DatesValidator = datesValidator;

            this.MediaBusinessLogic = mediaBusinessLogic;

            this.commandBus = commandBus;
            this.userManager = currentUserManager;
            this.logger = logger;

            // Runs last; the map it fills translates model validation errors back to view-model
            // property names.
            this.InitializePropertyMapperForValidation();
        }

        /// <summary>
        /// Handles modifications of the related jobs
        /// </summary>
        protected JobTriggeringHandler JobTriggeringHandler { get; private set; }

        /// <summary>
        /// Gets components service
        /// </summary>
        protected IComponentsManager ComponentsManager { get; private set; }

        /// <summary>
        /// Gets people service
        /// </summary>
        protected IPeopleManager PeopleManager { get; }

        /// <summary>
        /// Gets jobs service
        /// </summary>
        protected IJobManager JobManager { get; private set; }

        /// <summary>
        /// Gets change handler service
        /// </summary>
        protected IChangeHandlerManager ChangeHandlerManager { get; private set; }

        /// <summary>
        /// Gets the datesValidator
        /// </summary>
        protected IDatesValidator DatesValidator { get; private set; }

        protected IMediaBusinessLogic MediaBusinessLogic { get; private set; }

        /// <summary>
        /// True only for the Lost and Destroyed management statuses. It reads through
        /// ManagementStatusId, so an unsaved status change counts.
        /// </summary>
        protected bool IsLostOrDestroyed
        {
            get
            {
                return this.ManagementStatusId == Data.Model.Media.MediaManagementStatus.Lost ||
                        this.ManagementStatusId == Data.Model.Media.MediaManagementStatus.Destroyed;
            }
        }

        public bool ShouldShowMechanicalDetails { get; set; }

        /// <summary>
        /// Gets a value indicating whether this instance is expanded
        /// </summary>
        public bool IsExpanded { get; private set; }

        /// <summary>
        /// Gets the medium kind localized.
        /// </summary>
        /// <value>
        /// The medium kind.
        /// </value>
        public string MediumKind
        {
            get
            {
                return this.IsElectronicMedium
                    ? MediaStrings.MediumKindElectronic
                    : MediaStrings.MediumKindMechanic;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is electronic medium
        /// </summary>
        public bool IsElectronicMedium
        {
            // A plain type test on the entity. Mechanical media fail it, which selects MediumKind
            // and makes JobStatusText empty.
            get { return this.Entity is IElectronicMediumBase; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is mutation medium
        /// </summary>
        public bool IsMutationMedium
        {
            get { return this.Entity is IMutationMedium; }
        }

        public int DesignationId
        {
            get { return this.Entity.DesignationId; }
        }

        /// <summary>
        /// Gets the medium designation
        /// </summary>
        public string DesignationCode
        {
            get { return this.Entity.Designation?.Code; }
        }

        /// <summary>
        /// Gets or sets the medium designation.
        /// </summary>
        public string DesignationName
        {
            get
            {
                return this.Entity.Designation?.Name;
            }

            set
            {
                // Unlike the getter, the setter reads Designation.Name directly, so it needs a
                // designation to be present. Nothing happens when the text is unchanged. Otherwise
                // the name is written, validated against the model's Designation.Name, and a
                // change is raised.
                if (this.Entity.Designation.Name != value)
                {
                    this.Entity.Designation.Name = value;

                    Validate(() => this.DesignationName, e => e.Designation.Name);
                    this.RaisePropertyChanged(() => this.DesignationName);
                }
            }
        }

        /// <summary>
        /// Gets the medium designation
        /// </summary>
        public int? DesignationSequentialNumber
        {
            get { return this.Entity.Designation?.SequentialNumber; }
        }

        /// <summary>
        /// Gets the medium amount
        /// </summary>
        public int Amount
        {
            get { return this.Entity.Amount; }
        }

        /// <summary>
        /// Gets the medium color
        /// </summary>
        public string Color
        {
            get
            {
                return (this.Entity as IElectronicMediumBase)?.Article.BowColor;
            }
        }

        /// <summary>
        /// Gets the medium key type
        /// </summary>
        public string KeyType
        {
            get
            {
                // Non-electronic media have no article key type, so null is returned without
                // asking the manager.
                var entity = this.Entity as IElectronicMediumBase;

                return entity == null
                    ? null
                    : this.mediaManager.GetMediaKeyTypeLocalization(entity.Article.KeyTypeId, KeyType_EnumNames.ResourceManager);
            }
        }

        /// <summary>
        /// Gets the medium multiapplication
        /// </summary>
        public string MultiApplication
        {
            get
            {
                // For non-electronic media the id here is null, and it is still handed to the
                // manager, so the text shown then comes from GetMultiApplicationLocalization's
                // handling of a null id.
                var multiApplicationId = (this.Entity as IElectronicMediumBase)?.Article.MultiApplicationId;

                return this.mediaManager.GetMultiApplicationLocalization(multiApplicationId, MultiApplication_EnumNames.ResourceManager);
            }
        }

        /// <summary>
        /// Gets or sets the medium description
        /// </summary>
        public string Description
        {
            get
            {
                return this.Entity.Description;
            }

            set
            {
                // Writes and validates only when the text differs, so reassigning the same value
                // leaves validation messages as they are.
                if (this.Entity.Description != value)
                {
                    this.Entity.Description = value;
                    this.Validate(() => this.Description, e => e.Description);
                }
            }
        }

        /// <summary>
        /// Gets the medium functional status
        /// </summary>
        public string FunctionalStatus
        {
            get
            {
                return this.mediaManager.GetMediaFunctionalStatusLocalization(
                    this.Entity.FunctionalStatusId, 
                    FunctionalStatus_EnumNames.ResourceManager);
            }
        }

        /// <summary>
        /// Gets the medium management status
        /// </summary>
        public string ManagementStatus
        {
            get
            {
                // Id 0 counts as no status and yields null without a lookup. Any other id indexes
                // the id-to-name map from the manager, and the name is localized as a resource
                // key.
                if (this.Entity.MediumManagementStatusId == 0)
                {
                    return null;
                }

                var managementStatus = this.mediaManager.GetMediaManagementStatusIdAndName()[this.Entity.MediumManagementStatusId];

                return this.LocalizeKeyCode(managementStatus, MediaManagementStatus_EnumNames.ResourceManager);
            }
        }

        public int ManagementStatusId
        {
            get { return this.Entity.MediumManagementStatusId; }
            // Raises the localized ManagementStatus text, so displays of the status name re-read
            // it after the id changes.
            set
            {
                this.Entity.MediumManagementStatusId = value;
                this.RaisePropertyChanged(() => this.ManagementStatus);
            }
        }

        /// <summary>
        /// Gets the the medium part number
        /// </summary>
        public string PartNumber
        {
            get { return this.Entity.ArticleNumber; }
        }

        /// <summary>
        /// Gets the medium type as translated string based on the current culture.
        /// </summary>
        public string MediumType
        {
            get
            {
                return this.LocalizeKeyCode(this.Entity.MediumType.LocKeyCode, MediumType_EnumNames.ResourceManager);
            }
        }

        /// <summary>
        /// Gets the medium code
        /// </summary>
        public int? MechanicalMediaId
        {
            get
            {
                // Only MechanicalMedium carries this id; every other kind gives null.
                var mechMedium = this.Entity as MechanicalMedium;

                return mechMedium?.MechanicalMediaId;
            }
        }

        /// <summary>
        /// Gets the medium badge number
        /// </summary>
        public int? BadgeNumber
        {
            get
            {
                return (this.Entity as IElectronicMediumBase)?.BadgeNumber;
            }
        }

        /// <summary>
        /// Gets the medium company code (Anlagennummer)
        /// </summary>
        public int? CompanyCode
        {
            get
            {
                return (this.Entity as IElectronicMediumBase)?.Lockingplan.CompanyCode;
            }
        }

        public int? MediaCode
        {
            get { return (this.Entity as IElectronicMediumBase)?.MediumCode; }
        }

        public ICommand TransactionMediaCodeLinkClicked
        {
            get
            {
                // Can execute only once the row has a non-zero Id; the click opens the transaction
                // grid filtered on MediaCode.
                return this.transactionMediaCodeLinkClickedCommand
                       ?? (this.transactionMediaCodeLinkClickedCommand = new SafeRelayCommand(
                               this.OnTransactionMediaCodeLinkClicked,
                               () => this.Id != 0));
            }
        }

        /// <summary>
        /// Gets the medium philosophy  
        /// </summary>
        public MediaPhilosophy MediumPhilosophy
        {
            get
            {
                return (this.Entity as IElectronicMediumBase)?.Lockingplan.Philosophy;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether if the medium need to collect battery state
        /// </summary>
        public bool? DoesCollectBatteryStatus
        {
            get
            {
                return (this.Entity as IElectronicMediumBase)?.DoesCollectBatteryStatus;
            }

            set
            {
                // A null value or a non-electronic medium is ignored entirely and no change is
                // raised. Only standard-use media record a job modification; other electronic
                // media simply store the flag.
                var entity = this.Entity as IElectronicMediumBase;
                if (entity != null && value != null)
                {
                    if (entity is IStandardUseElectronicMedium)
                    {
                        // Called before the entity is written, so the handler runs while the
                        // entity still holds the previous value.
                        this.JobTriggeringHandler.SetJobValueModification<IStandardUseElectronicMedium, bool>(
                            (IStandardUseElectronicMedium)entity,
                            em => em.DoesCollectBatteryStatus,
                            value);
                    }

                    entity.DoesCollectBatteryStatus = value.Value;
                    this.RaisePropertyChanged(() => this.DoesCollectBatteryStatus);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [does collect events].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [does collect events]; otherwise, <c>false</c>.
        /// </value>
        public bool? DoesCollectEvents
        {
            get
            {
                return (this.Entity as IStandardUseElectronicMedium)?.DoesCollectEvents;
            }

            set
            {
                // A null value or a medium that is not standard-use leaves the entity unchanged.
                // The change is still raised afterwards, so bindings re-read the stored value.
                var entity = this.Entity as IStandardUseElectronicMedium;
                if (entity != null && value != null)
                {
                    this.JobTriggeringHandler.SetJobValueModification<IStandardUseElectronicMedium, bool>(
                        entity,
                        em => em.DoesCollectEvents,
                        value);

                    entity.DoesCollectEvents = value.Value;
                }

                this.RaisePropertyChanged(() => this.DoesCollectEvents);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the medium has communication function
        /// </summary>
        /// <value><c>true</c> if the medium has communication function; otherwise, <c>false</c>.</value>
        public bool? HasCommunicationFunction
        {
            get
            {
                return (this.Entity as IStandardUseElectronicMedium)?.HasCommunicationFunction;
            }

            set
            {
                // Same pattern as DoesCollectEvents: record the job modification, write the flag,
                // and raise the change in every case.
                var entity = this.Entity as IStandardUseElectronicMedium;
                if (entity != null && value != null)
                {
                    this.JobTriggeringHandler.SetJobValueModification<IStandardUseElectronicMedium, bool>(
                        entity,
                        em => em.HasCommunicationFunction,
                        value);

                    entity.HasCommunicationFunction = value.Value;
                }

                this.RaisePropertyChanged(() => this.HasCommunicationFunction);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the medium has access profiles defined
        /// </summary>
        /// <value>
        /// Returns <c>null</c> in case the current medium it is NOT an IStandardUseElectronicMedium object, otherwise gets the <c>HasTransaction</c>'s value.
        /// </value>
        public bool? HasTransaction
        {
            get
            {
                return (this.Entity as IStandardUseElectronicMedium)?.HasTransaction;
            }
        }


        /// <summary>
        /// Gets the date when the medium starts to operate
        /// </summary>
        public DateTime? StartDate
        {
            get
            {
                // Reads the Date part of the activable start date; media that are not standard-use
                // give null.
                return ((this.Entity as IStandardUseElectronicMedium))?.StartDate.Date;
            }

            set
            {
                // Non-standard media skip the write, yet validation and notification still run.
                var entity = this.Entity as IStandardUseElectronicMedium;
                if (entity != null)
                {
                    // Records the job modification before the date is written, like the other
                    // job-relevant setters.
                    this.JobTriggeringHandler.SetJobValueModification<IStandardUseElectronicMedium, DateTime?>(
                        entity,
                        em => em.StartDate.Date,
                        value);

                    entity.StartDate.Date = value;
                }

                // ValidateDates also raises StartDate, EndDate and both validity flags, because
                // changing one date can change whether the other one is valid.
                this.ValidateDates();
                this.RaisePropertyChanged(() => this.StartDate);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether if the start date is active
        /// </summary>
        public bool? StartDateActive
        {
            get
            {
                return ((this.Entity as IStandardUseElectronicMedium))?.StartDate.IsActive;
            }

            set
            {
                var entity = this.Entity as IStandardUseElectronicMedium;
                if (entity != null)
                {
                    this.JobTriggeringHandler.SetJobValueModification<IStandardUseElectronicMedium, bool?>(
                        entity,
                        em => em.StartDate.IsActive,
                        value);

                    entity.StartDate.IsActive = value;
                }

                // Notifies before validating, the reverse of the StartDate setter; ValidateDates
                // raises the dates again in either order.
                this.RaisePropertyChanged(() => this.StartDateActive);
                this.ValidateDates();
            }
        }

        /// <summary>
        /// Gets a value indicating whether the stat date is valid
        /// </summary>
        public bool IsStartDateValid
        {
            get
            {
                // Valid means no validation message on StartDate and a value present. An empty
                // date therefore reads as invalid even without an error message.
                if (this.IsPropertyValid(PropertyHelper.GetPropertyName<MediumViewModel, DateTime?>(mvm => mvm.StartDate)))
                {
                    return this.StartDate.HasValue;
                }

                return false;
            }
        }

        /// <summary>
        /// Gets the date when the medium stop to operate
        /// </summary>
        public DateTime? EndDate
        {
            get
            {
                return ((this.Entity as IStandardUseElectronicMedium))?.EndDate.Date;
            }

            set
            {
                // The guard requires a standard-use medium whose EndDate object exists. Otherwise
                // the entity is left untouched, while validation and notification still run.
                var entity = this.Entity as IStandardUseElectronicMedium;
                if ((entity as IStandardUseElectronicMedium)?.EndDate != null)
                {
                    this.JobTriggeringHandler.SetJobValueModification<IStandardUseElectronicMedium, DateTime?>(
                        (IStandardUseElectronicMedium)entity,
                        em => em.EndDate.Date,
                        value);
                    entity.EndDate.Date = value;
                }

                this.ValidateDates();
                this.RaisePropertyChanged(() => this.EndDate);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the end date is valid
        /// </summary>
        public bool IsEndDateValid
        {
            get
            {
                // Mirrors IsStartDateValid: no message on EndDate and a date value present.
                if (this.IsPropertyValid(PropertyHelper.GetPropertyName<MediumViewModel, DateTime?>(mvm => mvm.EndDate)))
                {
                    return this.EndDate.HasValue;
                }

                return false;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether if the end date is active
        /// </summary>
        public bool? EndDateActive
        {
            get
            {
                return ((this.Entity as IStandardUseElectronicMedium))?.EndDate.IsActive;
            }

            set
            {
                // Same order as StartDateActive: record, write, notify, then validate both dates.
                var entity = this.Entity as IStandardUseElectronicMedium;
                if ((entity as IStandardUseElectronicMedium) != null)
                {
                    this.JobTriggeringHandler.SetJobValueModification<IStandardUseElectronicMedium, bool?>(
                        (IStandardUseElectronicMedium)entity,
                        em => em.EndDate.IsActive,
                        value);
                    entity.EndDate.IsActive = value;
                }
                this.RaisePropertyChanged(() => this.EndDateActive);
                this.ValidateDates();
            }
        }

        /// <summary>
        /// Gets the medium service function
        /// </summary>
        public string ServiceFunction
        {
            get
            {
                // The pattern match binds ieb. Non-electronic media return an empty string rather
                // than null. Otherwise the article's service function id indexes the id-to-name
                // map, and the name is localized.
                if (!(this.Entity as IElectronicMediumBase is IElectronicMediumBase ieb))
                {
                    return string.Empty;
                }

                var serviceFunction = this.mediaManager
                    .GetServiceFunctionIdsAndNames()[ieb.Article.ServiceFunctionId];

                return this.LocalizeKeyCode(serviceFunction, ServiceFunction_EnumNames.ResourceManager);
            }
        }

        /// <summary>
        /// Gets the medium management status
        /// </summary>
        public string MediaManagementStatus => this.ManagementStatus;

        /// <summary>
        /// Gets a value indicating whether the medium article is for Battery Charger service function
        /// </summary>
        public bool? IsBatteryCharger
        {
            get
            {
                // Null when the medium is not electronic or its article has no service function;
                // otherwise the id is compared with BatteryChange. The next two properties follow
                // the same rule for FreePassOff and Removal.
                var serviceFunction = (this.Entity as IElectronicMediumBase)?.Article?.ServiceFunction;
                return serviceFunction == null ? (bool?)null : serviceFunction.Id == Data.Model.Media.ServiceFunction.BatteryChange;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the medium article is for FreePassOff service function
        /// </summary>
        public bool? IsFreePassOff
        {
            get
            {
                var serviceFunction = (this.Entity as IElectronicMediumBase)?.Article?.ServiceFunction;
                return serviceFunction == null ? (bool?)null : serviceFunction.Id == Data.Model.Media.ServiceFunction.FreePassOff;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the medium article is for Deletion service function
        /// </summary>
        public bool? IsRemoval
        {
            get
            {
                var serviceFunction = (this.Entity as IElectronicMediumBase)?.Article?.ServiceFunction;
                return serviceFunction == null ? (bool?)null : serviceFunction.Id == Data.Model.Media.ServiceFunction.Removal;
            }
        }


        /// <summary>
        /// Gets the size of the chip's memory
        /// </summary>
        public int? ChipMemorySize
        {
            get
            {
                return (this.Entity as IElectronicMediumBase)?.Article?.ChipMemorySize;
            }
        }

        /// <summary>
        /// Gets the medium capacity information
        /// </summary>
        public MediumCapacity MediumCapacity
        {
            get
            {
                // Media that are not standard-use have no capacity. Otherwise a loaded
                // MediumCapacity is used, and the manager fetches it by MediumCapacityId only when
                // that navigation is null.
                var entity = this.Entity as IStandardUseElectronicMedium;
                if (entity == null)
                {
                    return null;
                }

                return entity.MediumCapacity ?? this.mediaManager.GetMediumCapacity(entity.MediumCapacityId);
            }
        }

        /// <summary>
        /// Gets the medium block count
        /// </summary>
        public int? BlockCount
        {
            get
            {
                // Each read goes through MediumCapacity, which asks the manager again whenever the
                // navigation is not loaded.
                return this.MediumCapacity?.BlockCount;
            }
        }

        public string UsedSpacePercent
        {
            get
            {
                // For standard-use media, OccupiedBlocks is expressed as a share of BlockCount,
                // with a count of zero replaced by 1. Example: 37 of 120 blocks gives 3700 / 120 =
                // 30.833…, rounded to 30.8 and formatted as "30.8%".
                var mediumCapacity = this.MediumCapacity;
                if (mediumCapacity != null)
                {
                    // Decimal Math.Round defaults to banker's rounding, so an exact midpoint such
                    // as 12.25 becomes 12.2. Invariant culture keeps the decimal point regardless
                    // of UI culture.
                    var percent = Math.Round((100.0m * mediumCapacity.OccupiedBlocks) / (mediumCapacity.BlockCount == 0 ? 1 : mediumCapacity.BlockCount), 1);

                    return percent.ToString(CultureInfo.InvariantCulture) + "%";
                }

                // Mutation media with an article compare CapacityUsed against the article's chip
                // memory size less the fixed offset shown. Any other medium gives an empty string.
                if (this.Entity is IMutationMedium mutationMedium && mutationMedium.Article != null)
                {
                    return Math.Round((100.0M * mutationMedium.CapacityUsed) / (mutationMedium.Article.ChipMemorySize - 112), 1).ToString(CultureInfo.InvariantCulture) + "%";
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Gets the FocusPlus family medium contact less technology.
        /// </summary>
        /// <value>
        /// The contact less technology.
        /// </value>
        public string ContactLessTechnology
        {
            get
            {
                var focusPlusElectronicMedium = this.Entity as IFocusPlusElectronicMedium;
                if (focusPlusElectronicMedium != null)
                {
                    // Only FocusPlus media carry this value; every other medium shows the
                    // localized not-available text.
                    return focusPlusElectronicMedium.ContactLessTechnology;
                }

                return CommonStrings.NotAvailable;
            }
        }

        /// <summary>
        /// Gets the medium contact technology.
        /// </summary>
        public string ContactTechnology
        {
            get
            {
                // The test is against the concrete ElectronicMediumBase class, and the code is
                // localized from the article's contact technology; other entities give null.
                if (this.Entity is ElectronicMediumBase)
                {
                    return this.LocalizeKeyCode(this.Entity.Article.ContactTechnology.LocKeyCode, ContactTechnology_EnumNames.ResourceManager);
                }
                return null;
            }
        }

        /// <summary>
        /// Gets or sets the distance for auto update validity end date.
        /// </summary>
        /// <value>
        /// The distance for auto update validity end date.
        /// </value>
        public int? AutoUpdateDistance
        {
            get
            {
                return (this.Entity as IFocusPlusElectronicMedium)?.AutoUpdateDistance;
            }

            set
            {
                // Only FocusPlus media store the distance. ValidateAutoUpdateDistance runs for
                // every medium and may switch AutoUpdateEndDateActive off.
                var entity = this.Entity as IFocusPlusElectronicMedium;
                if (entity != null)
                {
                    this.JobTriggeringHandler.SetJobValueModification<IFocusPlusElectronicMedium, int?>(
                        entity,
                        em => em.AutoUpdateDistance,
                        value);
                    entity.AutoUpdateDistance = value;
                }

                this.ValidateAutoUpdateDistance();
                this.RaisePropertyChanged(() => this.AutoUpdateDistance);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the auto update distance is valid.
        /// </summary>
        public bool IsAutoUpdateDistanceValid
        {
            get
            {
                // True only with no validation message and a non-null distance, so a null distance
                // reads as invalid even though it produces no message.
                if (this.IsPropertyValid(PropertyHelper.GetPropertyName<MediumViewModel, int?>(mvm => mvm.AutoUpdateDistance)))
                {
                    return this.AutoUpdateDistance != null;
                }

                return false;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [auto update end date active].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [auto update end date active]; otherwise, <c>false</c>.
        /// </value>
        public bool AutoUpdateEndDateActive
        {
            get
            {
                // Uses the concrete StandardUseElectronicMedium class. Other entities read as
                // false, and writes do nothing but raise the change notification.
                var entity = this.Entity as StandardUseElectronicMedium;
                return entity != null && entity.ValidationActive;
            }

            set
            {
                var entity = this.Entity as StandardUseElectronicMedium;
                if (entity != null)
                {
                    this.JobTriggeringHandler.SetJobValueModification<StandardUseElectronicMedium, bool>(
                        entity,
                        em => em.ValidationActive,
                        value);

                    entity.ValidationActive = value;
                }

                this.RaisePropertyChanged(() => this.AutoUpdateEndDateActive);
            }
        }

        /// <summary>
        /// Gets the medium lockingplan number
        /// </summary>
        public string LockingPlanNumber
        {
            // Reads the locking plan without a null check, so every medium shown here needs its
            // locking plan loaded.
            get { return this.Entity.Lockingplan.LockingplanNumber; }
        }

        /// <summary>
        /// Gets the medium unique id
        /// </summary>
        public string UniqueIdMedium
        {
            get
            {
                return (this.Entity as IElectronicMediumBase)?.UniqueIdMedium;
            }
        }

        /// <summary>
        /// Gets the medium Legic UID2
        /// </summary>
        public string LegicUid2
        {
            get
            {
                return (this.Entity as IElectronicMediumBase)?.LegicUid2;
            }
        }

        /// <summary>
        /// Gets the medium Myfare ID
        /// </summary>
        public string MyfareId
        {
            get
            {
                return (this.Entity as IElectronicMediumBase)?.MyfareId;
            }
        }

        /// <summary>
        /// Gets the medium transponder aws
        /// </summary>
        public string TransponderAws
        {
            get
            {
                return (this.Entity as IElectronicMediumBase)?.TransponderAws;
            }
        }

        /// <summary>
        /// Gets the medium reserve id
        /// </summary>
        public string ReserveId
        {
            get
            {
                return (this.Entity as IElectronicMediumBase)?.ReserveId;
            }
        }

        /// <summary>
        /// Gets the person id associated to the medium
        /// </summary>
        public int? PersonId
        {
            get
            {
                return this.Entity.Person?.Id;
            }
        }

        public ICommand PersonIdLinkClicked
        {
            get
            {
                // Can execute whenever Id is non-zero. The handler also requires a person, so with
                // no person assigned the click sends nothing.
                return this.personIdLinkClickedCommand
                       ?? (this.personIdLinkClickedCommand = new SafeRelayCommand(
                               this.OnPersonIdLinkClicked,
                               () => this.Id != 0));
            }
        }

        /// <summary>
        /// Gets the person first name associated to the medium
        /// </summary>
        public string PersonFirstName
        {
            get { return this.Entity.Person?.FirstName; }
        }

        /// <summary>
        /// Gets the person last name associated to the medium
        /// </summary>
        public string PersonLastName
        {
            get { return this.Entity.Person?.LastName; }
        }

        /// <summary>
        /// Gets the person group associated to the medium
        /// </summary>
        public string PersonGroup
        {
            // Null when there is no person, no group id, or a group id missing from the people
            // manager's map. TryGetValue avoids an exception for an unknown id.
            get { return this.Entity.Person?.GroupId != null && this.PeopleManager.GetGroupsIdsAndNames().TryGetValue(this.Entity.Person.GroupId.Value, out var group) ? group : null; }
        }

        /// <summary>
        /// Gets or sets the medium depot name
        /// </summary>
        public string DepotName
        {
            get { return this.Entity.Depot?.Name; }
            // Writes into the existing depot object, so a medium with no Depot cannot take a name
            // here.
            set { this.Entity.Depot.Name = value; }
        }

        /// <summary>
        /// Gets or sets the medium depot place
        /// </summary>
        public string DepotPlace
        {
            get { return this.Entity.DepotPlace; }
            set { this.Entity.DepotPlace = value; }
        }

        /// <summary>
        /// Gets or sets a medium group
        /// </summary>
        public string Group
        {
            get { return this.Entity.Group; }
            set { this.Entity.Group = value; }
        }

        /// <summary>
        /// Gets the medium mutation number
        /// </summary>
        public int? MutationNumber
        {
            get { return (this.Entity as IStandardUseElectronicMedium)?.MutationNumber; }
        }

        /// <summary>
        /// Gets or sets the medium access profiles.
        /// </summary>
        /// <value>
        /// The access profiles.
        /// </value>
        public ObservableCollection<AccessProfileItem> AccessProfiles
        {
            get
            {
                return this.accessProfiles;
            }

            set
            {
                // Replacing the collection raises a change; additions and removals inside it rely
                // on ObservableCollection's own notifications.
                this.accessProfiles = value;
                this.RaisePropertyChanged(() => this.AccessProfiles);
            }
        }

        /// <summary>
        /// Gets or sets the medium allowed electronic components.
        /// </summary>
        /// <value>
        /// The allowed electronic components.
        /// </value>
        public ObservableCollection<ElectronicComponentItem> AllowedElectronicComponents
        {
            get
            {
                return this.allowedElectronicComponents;
            }

            set
            {
                this.allowedElectronicComponents = value;
                this.RaisePropertyChanged(() => this.AllowedElectronicComponents);
            }
        }

        /// <summary>
        /// Gets or sets the medium non allowed electronic components.
        /// </summary>
        /// <value>
        /// The non allowed electronic components.
        /// </value>
        public ObservableCollection<ElectronicComponentItem> BlackListElectronicComponents
        {
            get
            {
                return this.blackListElectronicComponents;
            }

            set
            {
                this.blackListElectronicComponents = value;
                this.RaisePropertyChanged(() => this.BlackListElectronicComponents);
            }
        }

        /// <summary>
        /// Gets or sets count of pending jobs
        /// </summary>
        public int PendingJobs
        {
            get
            {
                return this.pendingJobs;
            }

            set
            {
                // Also raises JobStatusText, which is built from both counters.
                this.pendingJobs = value;
                this.RaisePropertyChanged(() => this.PendingJobs);
                this.RaisePropertyChanged(() => this.JobStatusText);
            }
        }

        /// <summary>
        /// Gets or sets count of transferred jobs
        /// </summary>
        public int TransferredJobs
        {
            get
            {
                return this.transferredJobs;
            }

            set
            {
                // Like PendingJobs, it refreshes JobStatusText, so either counter alone updates
                // the combined text.
                this.transferredJobs = value;
                this.RaisePropertyChanged(() => this.TransferredJobs);
                this.RaisePropertyChanged(() => this.JobStatusText);
            }
        }

        public string JobStatusText
        {
            get
            {
                if (!this.IsElectronicMedium)
                {
                    return string.Empty;
                }

                // Mechanical media show nothing. Electronic ones show pending, then transferred: 3
                // pending and 5 transferred give "3 / 5".
                return this.pendingJobs + " / " + this.transferredJobs;
            }
        }

        /// <summary>
        /// Gets or sets the medium jobs
        /// </summary>
        public ObservableCollection<TransferViewModelItem> Jobs
        {
            get
            {
                return this.mediumJobs;
            }

            set
            {
                this.mediumJobs = value;
                this.RaisePropertyChanged(() => this.Jobs);
            }
        }

        /// <summary>
        /// Gets the medium article number
        /// </summary>
        public string ArticleNumber
        {
            get
            {
                return this.Entity.ArticleNumber;
            }
        }

        public Tuple<string, int> ArticleDetail
        {
            get
            {
                // A new tuple on every read, pairing the article number with the medium type id.
                return new Tuple<string, int>(this.Entity.ArticleNumber, this.Entity.MediumTypeId);
            }

        }

        /// <summary>
        /// Gets the icon based on the medium article number
        /// </summary>
        public ImageSource Icon
        {
            get
            {
                return ArticleHelper.GetImage(this.Entity.ArticleNumber);
            }
        }

        /// <summary>
        /// Gets a value indicating whether corrupted data has been detected
        /// </summary>
        public bool CorruptedData
        {
            get
            {
                // False for any medium that is not standard-use.
                return this.Entity is IStandardUseElectronicMedium && ((IStandardUseElectronicMedium)this.Entity).CorruptedData;
            }
        }

        /// <summary>
        /// Gets or sets the current medium time profile model
        /// </summary>
        public virtual string CurrentMediumTimeProfileName { get; set; }

        /// <summary>
        /// Gets or sets the current medium time profile id
        /// </summary>
        public virtual int? MediumTimeProfileId { get; set; }

        /// <summary>
        /// Gets the command based on the medium ID
        /// </summary>
        public ICommand IdLinkClicked
        {
            get
            {
                return this.idLinkClickedCommand
                       ?? (this.idLinkClickedCommand = new SafeRelayCommand(
                           this.OnIdLinkClicked,
                           () => this.Id != 0));
            }
        }

        /// <summary>
        /// Gets the command to the mechanical components view
        /// </summary>
        public ICommand MechanicalIdLinkClicked
        {
            get
            {
                return this.mechanicalIdLinkClicked
                    ?? (this.mechanicalIdLinkClicked = new SafeRelayCommand(
                            this.MechanicalOnIdLinkClicked,
                            () => this.Id != 0));
            }
        }

        public ICommand TimeProfileIdLinkClicked
        {
            get
            {
                // Can execute only when a time profile id is set, not on the medium Id like the
                // other link commands.
                return this.timeprofileIdLinkClickedCommand
                    ?? (this.timeprofileIdLinkClickedCommand = new SafeRelayCommand(
                               this.TimeprofileOnIdLinkClicked,
                               () => this.MediumTimeProfileId != null));
            }
        }

        public int AvailableComponentListFocusedRowHandle
        {
            get { return this.availableComponentListFocusedRowHandle; }
            set
            {
                this.availableComponentListFocusedRowHandle = value;
                this.RaisePropertyChanged(() => this.AvailableComponentListFocusedRowHandle);
            }
        }

        public int AuthorizedComponentListFocusedRowHandle
        {
            get { return this.authorizedComponentListFocusedRowHandle; }
            set
            {
                this.authorizedComponentListFocusedRowHandle = value;
                this.RaisePropertyChanged(() => this.AuthorizedComponentListFocusedRowHandle);
            }
        }

        private void OnIdLinkClicked()
        {
            // Sends a grid key together with this row's Id through the messenger, so the recipient
            // can open that grid focused on the medium.
            this.MessengerInstance.Send(new OpenViewWithFocusMessage("MediaGrid", Id));
        }

        private void MechanicalOnIdLinkClicked()
        {
            // notify the components viewmodel to focus an item and handle the wants to implicitly open window state event
            this.MessengerInstance.Send(new OpenViewWithFocusMessage("MechanicalComponentsGrid", Id));
        }

        private void TimeprofileOnIdLinkClicked()
        {
            // Sends the nullable profile id; the command's CanExecute keeps it non-null on the
            // command path.
            this.MessengerInstance.Send(new OpenViewWithFocusMessage("MediumTimeProfilesGrid", this.MediumTimeProfileId));
        }

        private void OnPersonIdLinkClicked()
        {
            if (this.PersonId != null)
            {
                this.MessengerInstance.Send(new OpenViewWithFocusMessage("PeopleGrid", this.PersonId));
            }
        }

        private void OnTransactionMediaCodeLinkClicked()
        {
            // Opens the transaction grid filtered to this media code with no component, then shows
            // a warning that the list is filtered. Media without a code send nothing.
            if (this.MediaCode != null)
            {
                this.MessengerInstance.Send(
                    new OpenViewMessage("TransactionGrid", new MediumComponentFilter(this.MediaCode, null)));
                this.MessengerInstance.Send(
                    OpenInfoBarMessage.CreateWarning(TransactionStrings.FilteredTransactionsInfoBarText));
            }
        }

        /// <summary>
        /// Initialize the property mapper for validation
        /// </summary>
        private void InitializePropertyMapperForValidation()
        {
            // Clearing first keeps a repeated call from throwing on duplicate keys in Add.
            this.viewModelToModelPropertyNamesMap.Clear();

            // Keys are view-model property names, and values are the model path joined with a dot.
            // If the helper returns plain member names, StartDate maps to "StartDate.Date", and
            // EndDate below maps to "EndDate.Date".
            this.viewModelToModelPropertyNamesMap.Add(
                PropertyHelper.GetPropertyName<MediumViewModel, DateTime?>(mvm => mvm.StartDate),
                string.Join(".",
                PropertyHelper.GetPropertyName<StandardUseElectronicMedium, ActivableDate>(em => em.StartDate),
                PropertyHelper.GetPropertyName<ActivableDate, DateTime?>(em => em.Date)));

            this.viewModelToModelPropertyNamesMap.Add(
                PropertyHelper.GetPropertyName<MediumViewModel, DateTime?>(mvm => mvm.EndDate),
                string.Join(".",
                PropertyHelper.GetPropertyName<StandardUseElectronicMedium, ActivableDate>(em => em.EndDate),
                PropertyHelper.GetPropertyName<ActivableDate, DateTime?>(em => em.Date)));
        }

        /// <summary>
        /// Validates medium start and end dates.
        /// </summary>
        private void ValidateDates()
        {
            // The shared validator runs first and the subclass hook second. Only then are the
            // flags and dates raised, so the view reads the finished results.
            this.DatesValidator.ValidateViewModel(this);
            this.ValidateSpecific();
            this.RaisePropertyChanged(() => this.IsStartDateValid);
            this.RaisePropertyChanged(() => this.IsEndDateValid);
            this.RaisePropertyChanged(() => this.StartDate);
            this.RaisePropertyChanged(() => this.EndDate);
        }

        /// <summary>
        /// Validates the auto update distance.
        /// Force auto update validity end date to false, if the value is NOT valid.
        /// </summary>
        private void ValidateAutoUpdateDistance()
        {
            // Old messages for the distance are removed first, so each run reports only the
            // current value.
            this.DeleteValidationMessages(
                PropertyHelper.GetPropertyName<MediumViewModel, int?>(mvm => mvm.AutoUpdateDistance));

            // The accepted range is 1 to 500 inclusive, and null is allowed: 0 or 501 fail, while
            // 1, 500 and null pass.
            if (this.AutoUpdateDistance != null
                && (this.AutoUpdateDistance < 1 || this.AutoUpdateDistance > 500))
            {
                this.AppendValidationMessage(
                    PropertyHelper.GetPropertyName<MediumViewModel, int?>(mvm => mvm.AutoUpdateDistance),
                    ErrorMessages.AutoUpdateDistanceIsNotBetween1and500);

                // Goes through the property setter, so turning auto update off is itself recorded
                // as a job modification on standard-use media.
                this.AutoUpdateEndDateActive = false;

                this.RaisePropertyChanged(() => this.IsAutoUpdateDistanceValid);
                this.RaisePropertyChanged(() => this.AutoUpdateDistance);
                return;
            }

            this.DeleteValidationMessages(
            PropertyHelper.GetPropertyName<MediumViewModel, int?>(mvm => mvm.AutoUpdateDistance));

            this.RaisePropertyChanged(() => this.IsAutoUpdateDistanceValid);
            this.RaisePropertyChanged(() => this.AutoUpdateDistance);
        }

        private void LoadPrimaryDataAsync()
        {
            // LoadPrimaryData is the work item. The continuation writes both counters and clears
            // IsBusy, and a failure goes to OnLoadDetailFailed.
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
            // Id is read once into a local before the job manager call.
            int id = this.Id;
            var successAndFailedJobsCountForMedium = this.JobManager.GetUnfinishedJobsCountForMedium(id);
            return new Tuple<int, int>(successAndFailedJobsCountForMedium.Item1, successAndFailedJobsCountForMedium.Item2);
        }

        private void GenerateChanges()
        {
            // The request bundles the current locking plan, the user login, the shared unit of
            // work, and every job modification the setters collected since the last clear.
            var request = new ElectronicMediaDetailMutationRequest(
                this.userManager.GetCurrentLockingplanId(),
                this.userManager.GetCurrentUserLogin(),
                this.UnitOfWork.UnitOfWork,
                this.JobTriggeringHandler.JobModifications);

            var response = this.commandBus.Send(request);
            // Blocks until the command bus answers, so OnEndEdit finishes only after the mutation
            // request is handled.
            response.Wait();

            // A fail response becomes an exception carrying the inner exception's message.
            // OnEndEdit stops there, after the entity has already gone through
            // mediaManager.EndEdit.
            if (response.Result is CommandFailResponse r)
            {
                throw new Exception(r.Exception.Message);
            }
        }

        /// <summary>
        /// Hook run by ValidateDates after the shared date validator; the base version does
        /// nothing.
        /// </summary>
        protected virtual void ValidateSpecific()
        {
        }

        protected ICollection<TransferViewModelItem> LoadMediumJobItems(int mediaId)
        {
            IEnumerable<Transfer> transfers;

            // Mutation media read their transfers through a separate job manager query; every
            // other kind uses the medium query.
            if (this.Entity is MutationMedium)
            {
                transfers = this.JobManager.GetTransfersForMutationMedium(mediaId);
            }
            else
            {
                transfers = this.JobManager.GetTransfersForMedium(mediaId);
            }

            // One translation manager is shared by all items built below.
            var translationManager = new ChangeTranslationManager(this.ChangeHandlerManager);

            var transferViewModels = transfers?.Select(j => new TransferViewModelItem(j, this.JobManager, translationManager, this.logger)).ToList();

            // A null result from the job manager becomes an empty list, so callers never receive
            // null.
            return transferViewModels ?? (new List<TransferViewModelItem>());
        }

        /// <summary>
        /// Hook run by OnEndEdit after the media manager has ended the edit and before the mutation
        /// request is built; the base version does nothing.
        /// </summary>
        protected virtual void ResolveSpecificAssignments()
        {
        }

        /// <summary>
        /// Overrides that call the base set isResetting, so the next OnLoadDetailsEnd leaves
        /// IsExpanded as it is.
        /// </summary>
        protected virtual void ResetAdditionalEntities(int id)
        {
            this.isResetting = true;
        }

        protected override void OnValidate()
        {
            // Runs the distance check, which can turn AutoUpdateEndDateActive off, then the date
            // checks.
            this.ValidateAutoUpdateDistance();
            this.ValidateDates();
        }

        protected override string GetViewModelPropertyForModelProperty(string modelProperty)
        {
            // Searches by value: the first view-model property whose mapped model path equals the
            // argument. With no match, FirstOrDefault yields null and the base mapping decides.
            var viewModelProperty = this.viewModelToModelPropertyNamesMap.Where(kvp => kvp.Value == modelProperty).Select(kvp => kvp.Key).FirstOrDefault();

            if (string.IsNullOrWhiteSpace(viewModelProperty))
            {
                return base.GetViewModelPropertyForModelProperty(modelProperty);
            }

            return viewModelProperty;
        }

        protected override void OnEndEdit()
        {
            // Order: base end-edit, busy header, save through the media manager, subclass
            // assignments, then the mutation request over the command bus.
            base.OnEndEdit();
            this.BusyService.SetCustomHeader(CommonStrings.Saving);
            this.mediaManager.EndEdit(this.Entity);
            this.ResolveSpecificAssignments();
            this.GenerateChanges();
        }

        protected override void OnCleanup()
        {
            // Drops the collected job modifications so none carry over into a later edit.
            this.JobTriggeringHandler.Clear();
        }

        protected void OnLoadDetailsBegin()
        {
            this.IsBusy = true;
        }

        protected void OnLoadDetailsEnd()
        {
            // After a reset the flag is consumed once and the current expansion state is kept; a
            // normal load marks the row expanded.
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
            // A failed load clears busy and still marks the row expanded, then shows an error info
            // bar.
            this.IsBusy = false;
            this.IsExpanded = true;
            this.MessengerInstance.Send(
                OpenInfoBarMessage.CreateError(MediaStrings.MediumDetailsLoadFailedInfoBarMessage));
        }

        public void ExpandDetails(RowAllowEventArgs args = null, Action doneCallback = null)
        {
            // While a load runs, the expand request is refused through ExpandHelper, with the
            // callback passed along.
            if (this.IsBusy)
            {
                ExpandHelper.RefuseExpandAction(args, doneCallback);
                return;
            }

            if (args != null)
            {
                args.Allow = true;
                args.Handled = true;
            }

            this.LoadDetailsAsync(doneCallback);
        }

        public void RefreshExpandedDetails(Action doneCallback = null)
        {
            // Collapsed rows load no details: the request is refused and only the job counters are
            // reloaded in the background.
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
            // When collapsed, the counts are fetched synchronously on the calling thread; when
            // expanded, the subclass reloads the full details.
            if (!this.IsExpanded)
            {
                var successAndFailedJobsCountForMedium =
                    this.JobManager.GetUnfinishedJobsCountForMedium(this.Id);

                this.PendingJobs = successAndFailedJobsCountForMedium.Item1;
                this.TransferredJobs = successAndFailedJobsCountForMedium.Item2;
            }
            else
            {
                await this.ReloadDetails();
            }
            
        }

        public void CollapseDetails(RowAllowEventArgs args)
        {
            // A busy row refuses to collapse, just as it refuses to expand.
            if (this.IsBusy)
            {
                ExpandHelper.RefuseExpandAction(args);
                return;
            }

            // Only the access profiles and jobs are released; the component lists keep their
            // contents. args is dereferenced below, so callers must pass it.
            this.AccessProfiles = null;
            this.Jobs = null;
            this.IsExpanded = false;
            args.Allow = true;
            args.Handled = true;
        }

        /// <summary>
        /// Implemented per medium kind; ExpandDetails and RefreshExpandedDetails both delegate here
        /// with the caller's callback.
        /// </summary>
        protected abstract void LoadDetailsAsync(Action doneCallback = null);

        protected abstract Task ReloadDetails();

        public virtual void ResetEntity(int id)
        {
            // When the full-detail lookup returns null, the current entity and its collections are
            // left unchanged.
            var entity = this.mediaManager.GetMediumFullDetails(id);
            if (entity != null)
            {
                // The entity is swapped before ResetAdditionalEntities reloads the extra data for
                // the same id.
                this.SetEntity(entity);
                this.ResetAdditionalEntities(id);
            }
        }

        /// <summary>
        /// Exposes the handler's own collection, the same one GenerateChanges sends.
        /// </summary>
        public ICollection<IJobModification> JobModifications
        {
            get
            {
                return this.JobTriggeringHandler.JobModifications;
            }
        }

        public void ClearJobModifications()
        {
            this.JobTriggeringHandler.Clear();
        }
    }
}
