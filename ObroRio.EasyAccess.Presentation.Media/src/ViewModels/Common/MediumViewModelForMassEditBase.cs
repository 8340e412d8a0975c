using System;
using System.Linq;
using System.Linq.Expressions;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Localization;
using ObroRio.EasyAccess.Common.Localization.Presentation.Media;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Utils;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Presentation.Common.Helpers;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using FunctionalStatusNames = ObroRio.EasyAccess.Common.Localization.Model.Medium.FunctionalStatus.EnumNames;
using KeyTypeNames = ObroRio.EasyAccess.Common.Localization.Model.Medium.KeyType.EnumNames;
using MediaManagementStatusNames = ObroRio.EasyAccess.Common.Localization.Model.Medium.MediaManagementStatus.EnumNames;
using MediumTypeNames = ObroRio.EasyAccess.Common.Localization.Model.Medium.MediumType.EnumNames;
using MultiApplicationNames = ObroRio.EasyAccess.Common.Localization.Model.Medium.MultiApplication.EnumNames;

namespace ObroRio.EasyAccess.Presentation.Media.ViewModels.Common
{
    /// <summary>
    /// Base class for viewmodels of electronic media mass editing.
    /// </summary>
    public abstract class MediumViewModelForMassEditBase : EditableEntityViewModel<Medium>, IDatesValidatingViewModel
    {
        private readonly IDatesValidator datesValidator;

        /// <summary>
        /// Gets the media manager.
        /// </summary>
        protected IMediaManager MediaManager { get; private set; }

        /// <summary>
        /// Gets the job manager.
        /// </summary>
        protected IJobManager JobManager { get; private set; }

        /// <summary>
        /// Gets the electronic medium.
        /// </summary>
        protected StandardUseElectronicMedium ElectronicMedium
        {
            // The cast throws InvalidCastException for any entity that is not a
            // StandardUseElectronicMedium, so Color, KeyType and MediumCode need such an entity,
            // unlike the getters that use "as".
            get { return (StandardUseElectronicMedium)Entity; }
        }

        /// <summary>
        /// Gets the job triggering handler.
        /// </summary>
        protected JobTriggeringHandler JobTriggeringHandler { get; private set; }

        /// <summary>
        /// Gets the media code.
        /// </summary>
        public int MediumCode
        {
            get { return ElectronicMedium.MediumCode; }
        }

        /// <summary>
        /// Gets the media kind.
        /// </summary>
        public string MediumKind
        {
            get { return MediaStrings.MediumKindElectronic; }
        }

        /// <summary>
        /// Determines whether medium is electronic.
        /// </summary>
        public bool IsElectronicMedium
        {
            get { return true; }
        }

        /// <summary>
        /// Determines whether medium is mutation standard use medium.
        /// </summary>
        public bool IsMutationMedium
        {
            get { return Entity is IMutationMedium; }
        }

        /// <summary>
        /// Gets the designation id.
        /// </summary>
        public int DesignationId
        {
            get { return Entity.DesignationId; }
        }

        /// <summary>
        /// Gets the designation code.
        /// </summary>
        public string DesignationCode
        {
            get { return Entity.Designation?.Code; }
        }

        /// <summary>
        /// Gets the designation name.
        /// </summary>
        public string DesignationName
        {
            get { return Entity.Designation?.Name; }
        }

        /// <summary>
        /// Gets the designation sequential number.
        /// </summary>
        public int? DesignationSequentialNumber
        {
            get { return Entity.Designation?.SequentialNumber; }
        }

        /// <summary>
        /// Gets the amount of media.
        /// </summary>
        public int Amount
        {
            get { return Entity.Amount; }
        }

        /// <summary>
        /// Gets the bow color.
        /// </summary>
        public string Color
        {
            get { return ElectronicMedium.Article.BowColor; }
        }

        /// <summary>
        /// Gets the key type.
        /// </summary>
        public string KeyType
        {
            get { return MediaManager.GetMediaKeyTypeLocalization(ElectronicMedium.Article.KeyTypeId, KeyTypeNames.ResourceManager); }
        }

        /// <summary>
        /// Gets the multi application.
        /// </summary>
        public string MultiApplication
        {
            // Uses "as" so that a medium that is not electronic passes a null article id to the
            // localization call instead of throwing.
            get { return MediaManager.GetMultiApplicationLocalization(((IMedium)(Entity as IElectronicMediumBase))?.Article.MultiApplicationId, MultiApplicationNames.ResourceManager); }
        }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        public string Description
        {
            get { return Entity.Description; }
            set { Entity.Description = value; }
        }

        /// <summary>
        /// Gets the functional status.
        /// </summary>
        public string FunctionalStatus
        {
            get { return MediaManager.GetMediaFunctionalStatusLocalization(Entity.FunctionalStatusId, FunctionalStatusNames.ResourceManager); }
        }

        /// <summary>
        /// Gets the management status.
        /// </summary>
        public string ManagementStatus
        {
            get
            {
                if (Entity.MediumManagementStatusId == 0)
                {
                    return null;
                }
                // Indexing the dictionary throws KeyNotFoundException for a status id it lacks;
                // the zero check above keeps the unset id 0 out of the lookup.
                var managementStatus = MediaManager.GetMediaManagementStatusIdAndName()[Entity.MediumManagementStatusId];
                return LocalizeKeyCode(managementStatus, MediaManagementStatusNames.ResourceManager);
            }
        }

        /// <summary>
        /// Gets the management status id.
        /// </summary>
        public int ManagementStatusId
        {
            get { return Entity.MediumManagementStatusId; }
        }

        /// <summary>
        /// Gets the assignment of person first name.
        /// </summary>
        public string PersonFirstName
        {
            get { return Entity.Person?.FirstName; }
        }

        /// <summary>
        /// Gets the assignment of person last name.
        /// </summary>
        public string PersonLastName
        {
            get { return Entity.Person?.LastName; }
        }

        /// <summary>
        /// Gets the assignment of person group.
        /// </summary>
        public string PersonGroup
        {
            get
            {
                if (Entity.Person?.GroupId == null)
                {
                    return null;
                }
                // When no group matches, FirstOrDefault yields a default pair whose Value is null,
                // so an unknown group id shows as empty rather than failing.
                return MediaManager.GetPersonGroups(false)
                    .FirstOrDefault(k => k.Key == Entity.Person.GroupId.Value)
                    .Value;
            }
        }

        /// <summary>
        /// Gets the part number.
        /// </summary>
        public string PartNumber
        {
            get { return Entity.ArticleNumber; }
        }

        /// <summary>
        /// Gets the medium type.
        /// </summary>
        public string MediumType
        {
            get { return LocalizeKeyCode(Entity.MediumType.LocKeyCode, MediumTypeNames.ResourceManager); }
        }

        /// <summary>
        /// Gets the mechanical media id.
        /// </summary>
        public int? MechanicalMediaId
        {
            get { return (Entity as MechanicalMedium)?.MechanicalMediaId; }
        }

        /// <summary>
        /// Gets the badge number.
        /// </summary>
        public int? BadgeNumber
        {
            get { return (Entity as IElectronicMediumBase)?.BadgeNumber; }
        }

        /// <summary>
        /// Gets or sets the start date.
        /// </summary>
        public DateTime? StartDate
        {
            get { return (Entity as IStandardUseElectronicMedium)?.StartDate.Date; }

            set
            {
                var electronicMedium = Entity as IStandardUseElectronicMedium;
                if (electronicMedium != null)
                {
                    // The job modification is recorded before the entity is changed, so the
                    // handler can still see the value being replaced.
                    JobTriggeringHandler.SetJobValueModification(electronicMedium, t => t.StartDate.Date, value);
                    electronicMedium.StartDate.Date = value;
                }

                // Validation runs after the new value is stored, because the validator reads the
                // dates back through this view model.
                ValidateDates();

                RaisePropertyChanged(() => StartDate);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether start date is active.
        /// </summary>
        public bool? StartDateActive
        {
            get { return (Entity as IStandardUseElectronicMedium)?.StartDate.IsActive; }

            set
            {
                var electronicMedium = Entity as IStandardUseElectronicMedium;
                if (electronicMedium != null)
                {
                    JobTriggeringHandler.SetJobValueModification(electronicMedium, t => t.StartDate.IsActive, value);
                    electronicMedium.StartDate.IsActive = value;
                }
            }
        }

        /// <summary>
        /// Determines whether start date is valid.
        /// </summary>
        public bool IsStartDateValid
        {
            get
            {
                // A date counts as valid only if it has no validation error and also has a value;
                // an empty date is never valid.
                return IsPropertyValid(PropertyHelper.GetPropertyName<MediumViewModelForMassEditBase, DateTime?>(mvm => mvm.StartDate))
                    && StartDate != null;
            }
        }

        /// <summary>
        /// Gets or sets the end date.
        /// </summary>
        public DateTime? EndDate
        {
            get { return (Entity as IStandardUseElectronicMedium)?.EndDate.Date; }

            set
            {
                var electronicMedium = Entity as IStandardUseElectronicMedium;
                // An end date is written only when the medium has an EndDate object; otherwise the
                // value is dropped, but validation and notification still run.
                if (electronicMedium?.EndDate != null)
                {
                    JobTriggeringHandler.SetJobValueModification(electronicMedium, t => t.EndDate.Date, value);
                    electronicMedium.EndDate.Date = value;
                }

                ValidateDates();

                // This raises a change for StartDate, not EndDate, so bindings on EndDate are not
                // refreshed from here.
                RaisePropertyChanged(() => StartDate);
            }
        }

        /// <summary>
        /// Determines whether end date is valid.
        /// </summary>
        public bool IsEndDateValid
        {
            get
            {
                return IsPropertyValid(PropertyHelper.GetPropertyName<MediumViewModelForMassEditBase, DateTime?>(mvm => mvm.EndDate))
                    && EndDate != null;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether end date is active.
        /// </summary>
        public bool? EndDateActive
        {
            get { return (Entity as IStandardUseElectronicMedium)?.EndDate.IsActive; }
            set
            {
                var electronicMedium = Entity as IStandardUseElectronicMedium;
                if (electronicMedium != null)
                {
                    JobTriggeringHandler.SetJobValueModification(electronicMedium, t => t.EndDate.IsActive, value);
                    electronicMedium.EndDate.IsActive = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the group.
        /// </summary>
        public string Group
        {
            get { return Entity.Group; }
            set { Entity.Group = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MediumViewModelForMassEditBase"/> class.
        /// </summary>
        protected MediumViewModelForMassEditBase(IMediaManager mediaManager, IDatesValidator datesValidator, IJobManager jobManager, IUnitOfWorkService unitOfWork, IUiServicesFacade uiServicesFacade, ViewModelParameters viewModelParameters = null)
            : base(mediaManager.MediaManipulator, unitOfWork, uiServicesFacade, viewModelParameters)
        {
            // The null check comes too late to guard the base call, which already dereferences
            // mediaManager and throws NullReferenceException when it is null.
            if (mediaManager == null)
            {
                throw new ArgumentNullException("mediaManager");
            }

            if (datesValidator == null)
            {
                throw new ArgumentNullException("datesValidator");
            }

            if (jobManager == null)
            {
                throw new ArgumentNullException("jobManager");
            }

            MediaManager = mediaManager;
            JobManager = jobManager;
            this.datesValidator = datesValidator;

            // Each view model owns its own handler, so recorded modifications are never shared
            // between media in a mass edit.
            JobTriggeringHandler = new JobTriggeringHandler();
        }

        /// <inheritdoc/>
        protected override void OnValidate()
        {
            base.OnValidate();

            ValidateDates();
        }

        private void ValidateDates()
        {
            // When the validator reports a date error, the matching active flag is reset to null,
            // which also records a job modification for it.
            datesValidator.ValidateViewModel(this);

            if (ErrorInfo[PropertyHelper.GetPropertyName<MediumViewModelForMassEditBase, DateTime?>(mvm => mvm.StartDate)] != null)
            {
                StartDateActive = null;
            }

            if (ErrorInfo[PropertyHelper.GetPropertyName<MediumViewModelForMassEditBase, DateTime?>(mvm => mvm.EndDate)] != null)
            {
                EndDateActive = null;
            }
        }
    }
}
