/*
 * Edits one entry point in a grid and loads its details only when its row is expanded. Expanding
 * or refreshing sets IsBusy and hands LoadDetails to the dispatcher service's RunAsyncAndContinue.
 * LoadDetails gathers allowed electronic media, authorized access profiles, the photo and, if
 * requested, mechanical keys into a LoadedData object, and the continuation copies them into
 * bindable properties. IsBusy makes expand and collapse requests be refused while a load runs, and
 * isExpanded limits RefreshExpandedDetails to rows whose details were loaded. Ending an edit
 * processes order numbers and applies the hierarchy change, and CreateEntity and ResetEntity both
 * install the entity they get through SetEntity.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using DevExpress.Xpf.Grid;
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Localization.Presentation.Components.EntryPoint;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.AccessRights;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.Model.AccessProfiles;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Presentation.Common.Helpers;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using ObroRio.EasyAccess.Data.Model.Media;
using Utility.Logging;
using ObroRio.EasyAccess.Data.WriteStore;
using System.Diagnostics.CodeAnalysis;
using GalleTec.Utility.Core.Collections;

namespace ObroRio.EasyAccess.Presentation.Components.ViewModels
{
    [PhilosophySpecific(Philosophy.Standard, Philosophy.Focus, Philosophy.FocusPro, Philosophy.Foreign)]
    public class EntryPointEntryPointComponentsViewModel :
        EntryPointComponentsViewModel<EntryPoint>,
        ICreateEntityViewModel<EntryPoint>, IResetEntity
    {
        #region fields

        private readonly IEntryPointsManager entryPointsManager;
        private readonly IMediaManager mediaManager;
        private readonly IAccessRightsManager accessRightsManager;
        private readonly ICurrentUserManager currentUserManager;
        private readonly ILogger logger;
        /// <summary>
        /// Replaced as a whole on each completed load rather than changed in place, and null until
        /// the first load finishes.
        /// </summary>
        private ObservableCollection<MediumItemViewModel> mechanicalKeys;
        /// <summary>
        /// Dotted path built from the two property names, such as
        /// "EntryPointViewModel.OrderNumber", so UpdateEntryPoint can notify bindings to the nested
        /// order number; the names come from lambda expressions, so a property rename changes the
        /// path too.
        /// </summary>
        public static readonly string OrderPropertyPath;
        /// <summary>
        /// Set to true when a detail load ends, whether it succeeded or failed, and to false by
        /// CollapseDetails; RefreshExpandedDetails only reloads while it is true.
        /// </summary>
        private bool isExpanded;

        #endregion

        static EntryPointEntryPointComponentsViewModel()
        {
            var propertyName = PropertyHelper.GetPropertyName<EntryPointEntryPointComponentsViewModel, IEntryPointViewModel>(foo => foo.EntryPointViewModel);            
            var orderNumber = PropertyHelper.GetPropertyName<IEntryPointViewModel, int>(bar => bar.OrderNumber);
            OrderPropertyPath = string.Join(".",propertyName, orderNumber);
        }

        public EntryPointEntryPointComponentsViewModel(
            IEntryPointsManager entryPointsManager,
            IComponentsManager componentsManager,
            IJobManager jobsManager,
            IMediaManager mediaManager,
            IAccessRightsManager accessRightsManager,
            ICurrentUserManager currentUserManager,
            IUiServicesFacade uiServices,
            IUnitOfWorkService unitOfWork,
            IEntryPointMapPositionManager entryPointPositionManager,
            IDatesValidator datesValidator,
            ILogger logger,
            ICommandBus commandBus,
            ViewModelParameters viewModelParameters = null
            ) : base(entryPointsManager.EntryPointsManipulator, entryPointsManager, componentsManager, jobsManager, mediaManager,
            currentUserManager, uiServices, unitOfWork, entryPointPositionManager, datesValidator, logger, commandBus, viewModelParameters)
        {
            // Only the logger is checked here; the other dependencies are stored or passed to the
            // base constructor as given.
            if (logger == null)
            {
                throw new ArgumentNullException("logger");
            }

            this.logger = logger;

            this.entryPointsManager = entryPointsManager;
            this.mediaManager = mediaManager;
            this.accessRightsManager = accessRightsManager;
            this.currentUserManager = currentUserManager;
        }

        #region properties

        /// <summary>
        /// Read each time LoadDetailsAsync starts; when it is false the load returns an empty
        /// mechanical key collection instead of querying the components manager.
        /// </summary>
        public bool ShouldShowMechanicalKeys { get; set; }

        public ObservableCollection<MediumItemViewModel> MechanicalKeys
        {
            get { return mechanicalKeys; }
        }

        #endregion
        #region public methods

        /// <summary>
        /// The new entity is registered with the manipulator and marked IsNew before SetEntity
        /// runs, and BeginEdit comes last, so the edit session starts on an entity that is already
        /// set and registered.
        /// </summary>
        public void CreateEntity()
        {
            var entryPoint = entryPointsManager.CreateNewEntryPoint();

            entryPointsManager.EntryPointsManipulator.InsertOrUpdate(entryPoint);
            IsNew = true;
            SetEntity(entryPoint);

            BeginEdit();
        }

        #endregion

        #region private methods
        /// <summary>
        /// Callers set IsBusy to true before calling; both the success continuation and
        /// OnLoadDetailFailed clear it, and doneCallback is handed on to RunAsyncAndContinue.
        /// </summary>
        private void LoadDetailsAsync(Action doneCallback = null)
        {
            UiServices.DispatcherService.RunAsyncAndContinue(() => LoadDetails(ShouldShowMechanicalKeys),
                                                             loadedData =>
                                                             {
                                                                 // Writes the field directly and then raises the
                                                                 // change notification for MechanicalKeys so
                                                                 // bindings see the new collection.
                                                                 mechanicalKeys = loadedData.MechanicalMedia;
                                                                 RaisePropertyChanged(() => MechanicalKeys);
                                                                 AllowedMedia = loadedData.AllowedElectronicMedia;
                                                                 AuthorizedAccessProfiles = loadedData.AllowedAccessProfiles;
                                                                 Entity.Photo = loadedData.Photo;
                                                                 // Marking the row expanded only once the data is in
                                                                 // place lets a later RefreshExpandedDetails reload
                                                                 // it.
                                                                 isExpanded = true;
                                                                 IsBusy = false;
                                                             }, OnLoadDetailFailed, doneCallback);
        }

        /// <summary>
        /// Builds the results without touching any bindable property and returns them in a
        /// LoadedData for the continuation to apply. Each tuple from the components manager becomes
        /// one mechanical key item, and its bool becomes IsElectronicallyAuthorized, so a pair of
        /// (key, true) gives an item marked as electronically authorized.
        /// </summary>
        private LoadedData LoadDetails(bool shouldLoadMechanicalKeys)
        {
            var allowedMedia = LoadAllowedMedia();
            var allowedAccessProfiles = LoadAuthorizedAccessProfiles();
            List<MediumItemViewModel> mechanicalMedia;
            if (shouldLoadMechanicalKeys)
            {
                mechanicalMedia = new List<MediumItemViewModel>();
                foreach (Tuple<Medium, bool> allowedMediaForMechanicalComponent in ComponentsManager.GetAllowedMediaForMechanicalComponent(MechanicalComponentViewModel.Id))
                {
                    var keyItemViewModel= new MediumItemViewModel(allowedMediaForMechanicalComponent.Item1, mediaManager) { IsElectronicallyAuthorized = allowedMediaForMechanicalComponent.Item2 };
                    mechanicalMedia.Add(keyItemViewModel);
                }
            } else
            {
                mechanicalMedia = new List<MediumItemViewModel>();
            }
            

            return new LoadedData
            {
                AllowedAccessProfiles = new ObservableCollection<AccessProfileItem>(allowedAccessProfiles),
                AllowedElectronicMedia = new ObservableCollection<MediumItemViewModel>(allowedMedia),
                MechanicalMedia = new ObservableCollection<MediumItemViewModel>(mechanicalMedia),
                Photo = LoadEntryPointPhoto()
            };
        }

        /// <summary>
        /// An entry point with no electronic component has no access profiles to query, so an empty
        /// list is returned.
        /// </summary>
        private IEnumerable<AccessProfileItem> LoadAuthorizedAccessProfiles()
        {
            if (!Entity.ElectronicComponentId.HasValue)
                return new List<AccessProfileItem>();
            return accessRightsManager.GetAllowedAccessProfilesForElectronicComponent(Entity.ElectronicComponentId.Value)
                .Select(ap => new AccessProfileItem(ap))
                .CastToList();

        }

        /// <summary>
        /// As with access profiles, no electronic component means no allowed media, and an empty
        /// sequence is returned.
        /// </summary>
        private IEnumerable<MediumItemViewModel> LoadAllowedMedia()
        {
            int? electronicComponentId = Entity.ElectronicComponentId;
            if (!electronicComponentId.HasValue)
                return Enumerable.Empty<MediumItemViewModel>();

            return accessRightsManager.GetAllowedMediaForComponent(electronicComponentId.Value)
                .Select(m => new MediumItemViewModel(m, mediaManager))
                .ToList();
        }

        private EntryPointPhoto LoadEntryPointPhoto()
        {
            return entryPointsManager.LoadPhoto(Id);
        }

        /// <summary>
        /// Clears the same flags as a successful load, so the row still counts as expanded and can
        /// be refreshed. The exception is logged at debug level and an error info bar message is
        /// sent.
        /// </summary>
        private void OnLoadDetailFailed(Exception e)
        {
            IsBusy = false;
            isExpanded = true;
            logger.Debug(e, "Expand Entry Point details failed.");
            MessengerInstance.Send(OpenInfoBarMessage.CreateError(EntryPointsStrings.EntryPointDetailsLoadFailedInfoBarMessage));
        }

        #endregion

        #region overrides
        /// <summary>
        /// After the base class stores the entity, SetEntities gets the entry point together with
        /// its mechanical and electronic components.
        /// </summary>
        protected override void OnSetEntity(EntryPoint newEntity)
        {
            base.OnSetEntity(newEntity);
            SetEntities(newEntity, newEntity.MechanicalComponent, newEntity.ElectronicComponent);
        }

        protected override void SetEntryPointComponentsRelations()
        {
        }

        /// <summary>
        /// Order numbers are processed for the edited entity after the base end-edit logic has run,
        /// and only then is the hierarchy change applied to the entry point view model.
        /// </summary>
        protected override void OnEndEdit()
        {
            base.OnEndEdit();
            entryPointsManager.TreatOrderNumbers(EntryPointViewModel.Entity);
            EntryPointViewModel.ApplyHierarchyChange();
        }
        /// <summary>
        /// Raises change notifications for the whole EntryPointViewModel and for the nested
        /// OrderPropertyPath, so bindings to either one are refreshed.
        /// </summary>
        public void UpdateEntryPoint()
        {
            RaisePropertyChanged(() => EntryPointViewModel);
            RaisePropertyChanged(OrderPropertyPath);
        }
        #endregion

        #region Classes
        /// <summary>
        /// Carries the results of LoadDetails from the load delegate to the continuation that
        /// applies them.
        /// </summary>
        private class LoadedData
        {
            public ObservableCollection<MediumItemViewModel> AllowedElectronicMedia { get; set; }

            public ObservableCollection<MediumItemViewModel> MechanicalMedia { get; set; }

            public ObservableCollection<AccessProfileItem> AllowedAccessProfiles { get; set; }

            public EntryPointPhoto Photo { get; set; }

        }
        #endregion

        #region overrides

        /// <summary>
        /// While a load is running, the request is refused through ExpandHelper with the same args
        /// and callback. Otherwise the grid row expansion is allowed at once and the details load
        /// afterwards. args is null when the expansion comes from code rather than from the grid.
        /// </summary>
        public override void ExpandDetails(RowAllowEventArgs args = null, Action doneCallback = null)
        {
            if (IsBusy)
            {
                ExpandHelper.RefuseExpandAction(args, doneCallback);
                return;
            }

            IsBusy = true;
            if (args != null)
            {
                args.Allow = true;
                args.Handled = true;
            }

            LoadDetailsAsync(doneCallback);
        }

        /// <summary>
        /// Unlike ExpandDetails, args is used without a null check, so it must be supplied. Only
        /// AllowedMedia is cleared; the other loaded collections keep their values.
        /// </summary>
        public override void CollapseDetails(RowAllowEventArgs args)
        {
            if (IsBusy)
            {
                ExpandHelper.RefuseExpandAction(args);
                return;
            }

            AllowedMedia = null;
            isExpanded = false;
            args.Allow = true;
            args.Handled = true;
        }

        /// <summary>
        /// Refused with null args when the details were never loaded or have been collapsed.
        /// </summary>
        public override void RefreshExpandedDetails(Action doneCallback = null)
        {
            if (!isExpanded)
            {
                ExpandHelper.RefuseExpandAction(null, doneCallback);
                return;
            }

            IsBusy = true;
            LoadDetailsAsync(doneCallback);
        }


        /// <summary>
        /// Reloads the entry point with its details by id and makes it the current entity.
        /// </summary>
        public void ResetEntity(int id)
        {
            var ent = entryPointsManager.GetEntryPointWithDetails(id);
            SetEntity(ent);
        }

        #endregion
    }
}
