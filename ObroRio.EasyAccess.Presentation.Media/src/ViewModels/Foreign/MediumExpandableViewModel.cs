/*
 * Foreign-philosophy medium editor. Most properties cast the base Entity to ForeignMedium and read
 * or write one field, raising change notification on write. ResetEntity loads the full medium and
 * records its management status at load time in InitialManagementStatusId. At end of edit,
 * ProcessPersonOnEndEdit compares that recorded status with CurrentStatusId and clears person or
 * depot data. After that, the base end-edit runs, then the foreign manager's EndEdit. CreateEntity
 * inserts a freshly built foreign medium and marks the view model as new. OnValidate checks only
 * that the designation code is filled.
 */
using System;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using ObroRio.EasyAccess.Common.Core.Exceptions;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.AccessRights;
using ObroRio.EasyAccess.Common.Services.Changes;
using ObroRio.EasyAccess.Data.DataLayer;
using ObroRio.EasyAccess.Data.Formatters;
using ObroRio.EasyAccess.Data.Model;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Common.Services.MediaBusinessLogic;
using ObroRio.EasyAccess.Presentation.Media.ViewModels.Common;
using Utility.Logging;
using ObroRio.EasyAccess.Common.Core.Philosophy;
namespace ObroRio.EasyAccess.Presentation.Media.ViewModels.Foreign
{
    [PhilosophySpecific(Philosophy.Foreign)]
    public class MediumExpandableViewModel : Common.MediumExpandableViewModel,
        ICreateEntityViewModel<Medium>
    {
        #region private fields

        private readonly IForeignMediaManager foreignMediaManager;
        #endregion

        #region constructor

        public MediumExpandableViewModel(
            IForeignMediaManager foreignMediaManager,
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
            : base(
            foreignMediaManager,
            componentsManager,
            accessRightsManager,
            peopleManager,
            jobManager,
            changeHandlerManager,
            unitOfWork,
            uiServices,
            datesValidator,
            logger,
            mediaBusinessLogic,
            viewModelParameters)

        {
            // The base constructor has already run with the same argument by the time this check
            // executes.
            if (foreignMediaManager == null) throw new ArgumentNullException("foreignMediaManager");
            this.foreignMediaManager = foreignMediaManager;

        }
        #endregion

        #region public methods


        /// <summary>
        /// Holds the status read by ResetEntity and serves as the baseline for
        /// ProcessPersonOnEndEdit. It stays 0 until a non-null entity is loaded or a caller sets
        /// it, and with 0 neither clearing branch fires.
        /// </summary>
        public int InitialManagementStatusId { get; set; }

        public string ForeignDesignationCode
        {
            get
            {
                // Like every getter and setter that casts Entity here, this throws
                // InvalidCastException if Entity is not a ForeignMedium. It throws
                // NullReferenceException if Entity is null.
                var entity = (ForeignMedium)Entity;
                return entity.ForeignDesignationCode;
            }
            set
            {
                var entity = (ForeignMedium)Entity;
                entity.ForeignDesignationCode = value;
                RaisePropertyChanged(() => ForeignDesignationCode);
            }           
        }

        public string ForeignDesignationName
        {
            get
            {
                var entity = (ForeignMedium)Entity;
                return entity.ForeignDesignationName;
            }
            set
            {
                var entity = (ForeignMedium)Entity;
                entity.ForeignDesignationName = value;
                RaisePropertyChanged(() => ForeignDesignationName);
            }
        }

        /// <summary>
        /// Exposes the entity's ForeignMechanicalNumber under a different name. The setter raises
        /// no change notification.
        /// </summary>
        public string ForeignMechanicalMediaId
        {
            get
            {
                var entity = (ForeignMedium)Entity;
                return entity.ForeignMechanicalNumber;
            }
            set
            {
                var entity = (ForeignMedium)Entity;
                entity.ForeignMechanicalNumber = value;
            }
        }

        public string ForeignSegmentSize
        {
            get
            {
                var entity = (ForeignMedium)Entity;
                return entity.ForeignSegmentSize;
            }
            set
            {
                var entity = (ForeignMedium)Entity;
                entity.ForeignSegmentSize = value;
                RaisePropertyChanged(() => ForeignSegmentSize);
            }
        }

        /// <summary>
        /// Bound name ForeignMediaCode maps to the entity's ForeignMediumCode.
        /// </summary>
        public string ForeignMediaCode
        {
            get
            {
                var entity = (ForeignMedium)Entity;
                return entity.ForeignMediumCode;
            }
            set
            {
                var entity = (ForeignMedium)Entity;
                entity.ForeignMediumCode = value;
                RaisePropertyChanged(() => ForeignMediaCode);
            }
        }

        public string ForeignMediumKind
        {
            get
            {
                var entity = (ForeignMedium)Entity;
                return entity.ForeignMediumKind;
            }
            set
            {
                var entity = (ForeignMedium)Entity;
                entity.ForeignMediumKind = value;
                RaisePropertyChanged(() => ForeignMediumKind);
            }
        }

        public string ForeignMediumType
        {
            get
            {
                var entity = (ForeignMedium)Entity;
                return entity.ForeignMediumType;
            }
            set
            {
                var entity = (ForeignMedium)Entity;
                entity.ForeignMediumType = value;
                RaisePropertyChanged(() => ForeignMediumType);
            }
        }

        /// <summary>
        /// Reads the status on the base Medium without a cast. ProcessPersonOnEndEdit compares this
        /// value with InitialManagementStatusId.
        /// </summary>
        public int CurrentStatusId
        {
            get
            {
                return Entity.MediumManagementStatusId;
            }
            set
            {
                Entity.MediumManagementStatusId = value;
                RaisePropertyChanged(() => CurrentStatusId);
            }
        }

        public string ForeignColor
        {
            get
            {
                // Goes through Entity.Article, so Article must be loaded or this throws.
                return Entity.Article.BowColor;
            }
            set
            {
                Entity.Article.BowColor = value;
                RaisePropertyChanged(() => ForeignColor);
            }
        }

        public string ForeignKeyType
        {
            get
            {
                var entity = (ForeignMedium)Entity;
                return entity.ForeignKeyType;
            }
            set
            {
                var entity = (ForeignMedium)Entity;
                entity.ForeignKeyType = value;
                RaisePropertyChanged(() => ForeignKeyType);
            }
        }

        public string ForeignMultiApplication
        {
            get
            {
                var entity = (ForeignMedium)Entity;
                return entity.ForeignMultiApplication;
            }
            set
            {
                var entity = (ForeignMedium)Entity;
                entity.ForeignMultiApplication = value;
                RaisePropertyChanged(() => ForeignMultiApplication);
            }
        }

        public string ForeignGroup
        {
            get
            {
                var entity = (ForeignMedium)Entity;
                return entity.ForeignGroup;
            }
            set
            {
                var entity = (ForeignMedium)Entity;
                entity.ForeignGroup = value;
            }
        }

        public string ForeignDescription
        {
            get
            {
                return Entity.Description;
            }
            set
            {
                // Skips notification when the value is unchanged. The other setters here notify on
                // every assignment.
                if (Entity.Description == value)
                    return;
                Entity.Description = value;
                RaisePropertyChanged(() => ForeignDescription);
            }
        }

        public int OrderNumber
        {            
            get
            {
                var entity = (ForeignMedium)Entity;
                return entity.OrderNumber;
            }
            set
            {              
            
                var entity = (ForeignMedium)Entity;
                entity.OrderNumber = value;
                RaisePropertyChanged(() => OrderNumber);
            }
        }

        public override void ResetEntity(int id)
        {
            // Loads the full details by id. If nothing is found, the current entity and
            // InitialManagementStatusId are left as they were.
            var entity = foreignMediaManager.GetForeignMediumFullDetails(id);
            if (entity != null)
            {
                SetEntity(entity);
            }

            // Records the status as loaded, so edits made afterwards can be detected at end of
            // edit.
            if (entity != null) InitialManagementStatusId = entity.MediumManagementStatusId;

        }
     
        #endregion

        protected override void OnValidate()
        {
            // Messages are keyed by the ForeignDesignationCode property name taken from
            // MediumViewModel. Old messages are removed first so they do not pile up over repeated
            // validations.
            DeleteValidationMessages(PropertyHelper.GetPropertyName<MediumViewModel, string>(mvm => mvm.ForeignDesignationCode));

            if (string.IsNullOrEmpty(ForeignDesignationCode))
            {
                AppendValidationMessage(PropertyHelper.GetPropertyName<MediumViewModel, string>(mvm => mvm.ForeignDesignationCode),
                    ErrorMessages.ForeignDesignationCodeEmpty);
            }
            else
            {
                DeleteValidationMessages(PropertyHelper.GetPropertyName<MediumViewModel, string>(mvm => mvm.ForeignDesignationCode));
            }

            // Notifies bindings on IsDesignationCodeValid, whose value depends on the messages
            // just changed.
            RaisePropertyChanged(() => IsDesignationCodeValid);
        }

        public bool IsDesignationCodeValid
        {
            get
            {
                // Both conditions must hold: no validation message stored under the
                // designation-code key, and a non-empty code. This keeps the result false before
                // OnValidate has ever run on an empty code.
                return IsPropertyValid (PropertyHelper.GetPropertyName<MediumViewModel, string>(mvm => mvm.ForeignDesignationCode)) 
                    && !string.IsNullOrEmpty(ForeignDesignationCode);
            }      
        }

        protected override void OnEndEdit()
        {
            // Clearing runs before the base end-edit and the manager's EndEdit, so the cleared
            // person or depot values are part of what they receive.
            ProcessPersonOnEndEdit();

            base.OnEndEdit();
            foreignMediaManager.EndEdit(Entity);
        }

        protected override async System.Threading.Tasks.Task ReloadDetails()
        {
            // Does nothing; Task.Delay(0) returns an already completed task.
            await System.Threading.Tasks.Task.Delay(0);
        }


        protected override void LoadDetailsAsync(Action doneCallback = null)
        {
            OnLoadDetailsBegin();

            // The background work is the constant lambda returning 1. The continuation ignores
            // that result and only calls OnLoadDetailsEnd, failures are routed to
            // OnLoadDetailFailed, and doneCallback is passed through unchanged.
            UiServices.DispatcherService.RunAsyncAndContinue(
                () => 1,
                (data) => OnLoadDetailsEnd(),
                OnLoadDetailFailed,
                doneCallback);
        }

        public void CreateEntity()
        {
            // The new medium is passed to InsertOrUpdateForeignMedium before it becomes the
            // entity, and IsNew is then set to true.
            var medium = foreignMediaManager.ForeignMediaManipulator.CreateNew();
            foreignMediaManager.InsertOrUpdateForeignMedium (medium);
            IsNew = true;
            SetEntity(medium);
        }

        private void ProcessPersonOnEndEdit()
        {

            // Both branches require that the status changed since loading. For example, with
            // initial 3 and current 1, PersonId becomes null. With initial 2 and current 1,
            // DepotId becomes null and DepotPlace becomes empty. With initial equal to current,
            // nothing changes.
            if (InitialManagementStatusId != CurrentStatusId && InitialManagementStatusId == 3)
            {              
                Entity.PersonId = null;
            }

            if (InitialManagementStatusId != CurrentStatusId && InitialManagementStatusId == 2)
            {
                Entity.DepotId = null;
                Entity.DepotPlace = String.Empty;
            }

        }
    
    }

}
