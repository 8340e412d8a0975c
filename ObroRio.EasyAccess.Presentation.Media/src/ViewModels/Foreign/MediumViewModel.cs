/*
 * Foreign-philosophy medium view model: it exposes the fields of a ForeignMedium entity for
 * binding, validates the designation code and creates new foreign media. Most properties read and
 * write through a cast of Entity to ForeignMedium, so Entity must be that type whenever they are
 * touched. ResetEntity loads the full medium and records its management status. At end of edit,
 * ProcessPersonOnEndEdit compares that recorded status with the current one and clears the person
 * or depot data before the base end-edit runs. Detail loading does no real work and only drives
 * the begin and end notifications through the dispatcher.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;
using System.Threading.Tasks;
using GalaSoft.MvvmLight;
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Changes;
using ObroRio.EasyAccess.Common.Services.MediaBusinessLogic;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.DataLayer;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.WriteStore;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using ObroRio.EasyAccess.Presentation.Media.ViewModels.Common;

namespace ObroRio.EasyAccess.Presentation.Media.ViewModels.Foreign
{
    [PhilosophySpecific(Philosophy.Foreign)]
    public class MediumViewModel : Common.MediumViewModel, ICreateEntityViewModel<Data.Model.Media.Medium>
    {
        /// <summary>
        /// Used to load full details in ResetEntity and to create and store new media in
        /// CreateEntity.
        /// </summary>
        private readonly IForeignMediaManager foreignMediaManager;

        public MediumViewModel(
            IForeignMediaManager foreignMediaManager,
            IComponentsManager componentsManager,
            IPeopleManager peopleManager,
            IJobManager jobManager,
            IChangeHandlerManager changeHandlerManager,
            IUnitOfWorkService unitOfWork,
            IUiServicesFacade uiServices,
            IDatesValidator datesValidator,
            ICommandBus commandBus,
            ICurrentUserManager currentUserManager,
            Utility.Logging.ILogger logger,
            IMediaBusinessLogic mediaBusinessLogic,
            ViewModelParameters viewModelParameters = null)
            : base(foreignMediaManager, componentsManager, peopleManager, jobManager, changeHandlerManager, unitOfWork, uiServices, datesValidator, commandBus, currentUserManager, logger, mediaBusinessLogic, viewModelParameters)
        {
            // Runs after the base constructor has already received the same manager, so a null
            // reaches the base before this exception is thrown.
            if (foreignMediaManager == null)
            {
                throw new ArgumentNullException("mediaManager");
            }
            this.foreignMediaManager = foreignMediaManager;
        }

        /// <summary>
        /// Status as last loaded by ResetEntity. ProcessPersonOnEndEdit compares CurrentStatusId
        /// against it. CreateEntity does not set it.
        /// </summary>
        public int InitialManagementStatusId { get; set; }

        /// <summary>
        /// Required field. OnValidate and IsDesignationCodeValid check it for null or empty.
        /// </summary>
        public string ForeignDesignationCode
        {
            get { return ((ForeignMedium)Entity).ForeignDesignationCode; }
            set
            {
                ((ForeignMedium)Entity).ForeignDesignationCode = value;
                RaisePropertyChanged(() => ForeignDesignationCode);
            }
        }

        public string ForeignDesignationName
        {
            get { return ((ForeignMedium)Entity).ForeignDesignationName; }
            set
            {
                ((ForeignMedium)Entity).ForeignDesignationName = value;
                RaisePropertyChanged(() => ForeignDesignationName);
            }
        }

        /// <summary>
        /// Maps to ForeignMechanicalNumber. Unlike most properties here, the setter raises no
        /// change notification.
        /// </summary>
        public string ForeignMechanicalMediaId
        {
            get { return ((ForeignMedium)Entity).ForeignMechanicalNumber; }
            set
            {
                ((ForeignMedium)Entity).ForeignMechanicalNumber = value;
            }
        }

        public string ForeignSegmentSize
        {
            get { return ((ForeignMedium)Entity).ForeignSegmentSize; }
            set
            {
                ((ForeignMedium)Entity).ForeignSegmentSize = value;
                RaisePropertyChanged(() => ForeignSegmentSize);
            }
        }

        public string ForeignMediaCode
        {
            get { return ((ForeignMedium)Entity).ForeignMediumCode; }
            set
            {
                ((ForeignMedium)Entity).ForeignMediumCode = value;
                RaisePropertyChanged(() => ForeignMediaCode);
            }
        }

        public string ForeignMediumKind
        {
            get { return ((ForeignMedium)Entity).ForeignMediumKind; }
            set
            {
                ((ForeignMedium)Entity).ForeignMediumKind = value;
                RaisePropertyChanged(() => ForeignMediumKind);
            }
        }

        public string ForeignMediumType
        {
            get { return ((ForeignMedium)Entity).ForeignMediumType; }
            set
            {
                ((ForeignMedium)Entity).ForeignMediumType = value;
                RaisePropertyChanged(() => ForeignMediumType);
            }
        }

        /// <summary>
        /// Edits the status on the entity directly. Comparing it with InitialManagementStatusId
        /// decides what ProcessPersonOnEndEdit clears.
        /// </summary>
        public int CurrentStatusId
        {
            get { return Entity.MediumManagementStatusId; }
            set
            {
                Entity.MediumManagementStatusId = value;
                RaisePropertyChanged(() => CurrentStatusId);
            }
        }

        /// <summary>
        /// Stored on the entity's Article as BowColor, so Article must be non-null for both get and
        /// set.
        /// </summary>
        public string ForeignColor
        {
            get { return Entity.Article.BowColor; }
            set
            {
                Entity.Article.BowColor = value;
                RaisePropertyChanged(() => ForeignColor);
            }
        }

        public string ForeignKeyType
        {
            get { return ((ForeignMedium)Entity).ForeignKeyType; }
            set
            {
                ((ForeignMedium)Entity).ForeignKeyType = value;
                RaisePropertyChanged(() => ForeignKeyType);
            }
        }

        public string ForeignMultiApplication
        {
            get { return ((ForeignMedium)Entity).ForeignMultiApplication; }
            set
            {
                ((ForeignMedium)Entity).ForeignMultiApplication = value;
                RaisePropertyChanged(() => ForeignMultiApplication);
            }
        }

        /// <summary>
        /// Setter raises no change notification.
        /// </summary>
        public string ForeignGroup
        {
            get { return ((ForeignMedium)Entity).ForeignGroup; }
            set
            {
                ((ForeignMedium)Entity).ForeignGroup = value;
            }
        }

        public string ForeignDescription
        {
            get { return Entity.Description; }
            set
            {
                // Equal values return early, so no notification is raised for them.
                if (Entity.Description == value)
                {
                    return;
                }
                Entity.Description = value;
                RaisePropertyChanged(() => ForeignDescription);
            }
        }

        public int OrderNumber
        {
            get { return ((ForeignMedium)Entity).OrderNumber; }
            set
            {
                ((ForeignMedium)Entity).OrderNumber = value;
                RaisePropertyChanged(() => OrderNumber);
            }
        }

        /// <summary>
        /// If the manager returns null, both the entity and InitialManagementStatusId keep their
        /// previous values.
        /// </summary>
        public override void ResetEntity(int id)
        {
            var medium = foreignMediaManager.GetForeignMediumFullDetails(id);
            if (medium != null)
            {
                SetEntity(medium);
            }

            if (medium != null)
            {
                InitialManagementStatusId = medium.MediumManagementStatusId;
            }
        }

        protected override void OnValidate()
        {
            // Old messages for the code are removed first, so repeated validation never piles up
            // duplicates.
            DeleteValidationMessages(PropertyHelper.GetPropertyName<MediumViewModel, string>(mvm => mvm.ForeignDesignationCode));
            if (string.IsNullOrEmpty(ForeignDesignationCode))
            {
                AppendValidationMessage(PropertyHelper.GetPropertyName<MediumViewModel, string>(mvm => mvm.ForeignDesignationCode), ErrorMessages.ForeignDesignationCodeEmpty);
                // IsDesignationCodeValid is notified only on this failing path.
                RaisePropertyChanged(() => IsDesignationCodeValid);
            }
            else
            {
                DeleteValidationMessages(PropertyHelper.GetPropertyName<MediumViewModel, string>(mvm => mvm.ForeignDesignationCode));
            }
        }

        public bool IsDesignationCodeValid
        {
            // Needs both no validation message and a non-empty value. The empty check keeps the
            // value false before OnValidate has ever run.
            get { return IsPropertyValid(PropertyHelper.GetPropertyName<MediumViewModel, string>(mvm => mvm.ForeignDesignationCode)) && !string.IsNullOrEmpty(ForeignDesignationCode); }
        }

        protected override void OnEndEdit()
        {
            // Runs before the base end-edit so that the person and depot fields are already
            // cleared when the base logic sees the entity.
            ProcessPersonOnEndEdit();
            base.OnEndEdit();
        }

        protected override async Task ReloadDetails()
        {
            // Completes at once. Nothing needs reloading for foreign media.
            await Task.Delay(0);
        }

        protected override void LoadDetailsAsync(Action doneCallback=null)
        {
            OnLoadDetailsBegin();

            // The background step only returns a placeholder value. The continuation ignores it
            // and signals the end of loading. Failures go to OnLoadDetailFailed, and doneCallback
            // is passed through to the dispatcher service.
            UiServices.DispatcherService.RunAsyncAndContinue(
                () =>
                {
                    return 1;
                },
                (data) =>
                {
                    OnLoadDetailsEnd();
                },
                OnLoadDetailFailed,
                doneCallback);
        }

        public void CreateEntity()
        {
            // The new medium is stored through InsertOrUpdateForeignMedium before it is bound.
            // IsNew then marks the view model as editing a freshly created entity.
            var newDomesticMedium = foreignMediaManager.ForeignMediaManipulator.CreateNew();
            foreignMediaManager.InsertOrUpdateForeignMedium(newDomesticMedium);
            IsNew = true;
            SetEntity(newDomesticMedium);
        }

        /// <summary>
        /// Only a change away from the loaded status counts. Leaving HandedOver clears the person.
        /// Leaving Depot clears the depot and sets the place to an empty string, not null.
        /// Changing to the same status, or from any other status, keeps both.
        /// </summary>
        private void ProcessPersonOnEndEdit()
        {
            if (InitialManagementStatusId != CurrentStatusId && InitialManagementStatusId == Data.Model.Media.MediaManagementStatus.HandedOver)
            {
                Entity.PersonId = null;
            }

            if (InitialManagementStatusId != CurrentStatusId && InitialManagementStatusId == Data.Model.Media.MediaManagementStatus.Depot)
            {
                Entity.DepotId = null;
                Entity.DepotPlace = string.Empty;
            }
        }
    }
}
