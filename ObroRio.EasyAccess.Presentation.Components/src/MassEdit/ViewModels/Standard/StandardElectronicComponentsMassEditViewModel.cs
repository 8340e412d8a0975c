/*
 * Runs the standard mass edit of electronic components. LoadDataAsync reads the current locking
 * plan and loads all its electronic components as items not to edit and all its electronic media
 * as medium item view models. After that it sets up calendars, time profile and freepass mode and
 * resets the assignable media and selected component collections. There is no template here: every
 * component starts as not to edit. Saving builds a StandardMassEditRequest from the modified
 * entities.
 */
namespace ObroRio.EasyAccess.Presentation.Components.MassEdit.ViewModels.Standard
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using EasyAccess.Common.Core.Philosophy;
    using EasyAccess.Common.Core.Services;
    using EasyAccess.Common.Services;
    using EasyAccess.Common.Services.Security;
    using Data.ReadStore.Components.Models.MassEdit.Standard;
    using Data.ReadStore.Components.Standard;
    using Data.WriteStore;
    using Data.WriteStore.Components;
    using Data.WriteStore.Components.Standard;
    using Data.WriteStore.Modifications;
    using Presentation.Common.ViewModels;
    using Presentation.Components.MassEdit.ViewModels.Common;
    using Presentation.Components.Validators.Standard;
    using Utility.Logging;

    /// <summary>
    /// The StandardElectronicComponentsMassEditViewModel class.
    /// </summary>
    [PhilosophySpecific(Philosophy.Standard)]
    public class StandardElectronicComponentsMassEditViewModel : StandardAndFocusElectronicComponentMassEditViewModel<StandardComponentItemViewModel>
    {
        #region Private Data Members

        /// <summary>
        /// Used in LoadDataAsync for both the component query and the media query.
        /// </summary>
        private readonly IStandardElectronicComponentMassEditQuery dataQuery;
        /// <summary>
        /// Given to each medium item view model.
        /// </summary>
        private readonly IMediaManager mediaManager;
        /// <summary>
        /// Given to each component item view model.
        /// </summary>
        private readonly IStandardElectronicComponentsMassEditValidator viewModelValidator;

        #endregion

        /// <summary>
        /// Always false, whatever items are selected.
        /// </summary>
        public bool? CylinderCodeListOnMediumMassEdit => false;

        /// <summary>
        /// Gets the mass edit value of the cylinder code list on medium setting.
        /// </summary>
        public bool? CylinderCodeListOnMedium { get { return (bool?)this.GetMassEditValue<bool>(m => m.CylinderCodeListOnMedium); } }

        #region C'tor

        /// <summary>
        /// Initializes a new instance of the StandardElectronicComponentsMassEditViewModel class.
        /// </summary>
        /// <param name="dataQuery">The data layer facade.</param>
        /// <param name="userManager">The user manager.</param>
        /// <param name="mediaManager">The media manager.</param>
        /// <param name="componentsManager">The components manager.</param>
        /// <param name="uiServicesFacade">The UI services facade.</param>
        /// <param name="commandBus">The command bus.</param>
        /// <param name="infoBarService">The infoBar service.</param>
        /// <param name="preventExitService">The prevent Exit service.</param>
        /// <param name="messenger">The messenger object.</param>
        /// <param name="viewModelValidator">The component validator.</param>
        /// <param name="logger">The logger.</param>
        public StandardElectronicComponentsMassEditViewModel(
           IStandardElectronicComponentMassEditQuery dataQuery,
           ICurrentUserManager userManager,
           IMediaManager mediaManager,
           IComponentsManager componentsManager,
           IUiServicesFacade uiServicesFacade,
           ICommandBus commandBus,
           IInfoBarService infoBarService,
           IPreventExitService preventExitService,
           GalaSoft.MvvmLight.Messaging.IMessenger messenger,
           IStandardElectronicComponentsMassEditValidator viewModelValidator,
           ILogger logger)
            : base(dataQuery, userManager, componentsManager, uiServicesFacade, commandBus, infoBarService, preventExitService, messenger, logger)
        {
            this.dataQuery = dataQuery;
            this.mediaManager = mediaManager;
            this.viewModelValidator = viewModelValidator;
        }

        #endregion

        /// <inheritdoc/>
        protected override ComponentMassEditRequest CreateRequest(
            int lockingplanId,
            string username,
            IEnumerable<IEntityModificationsPackage> modifiedEntities)
        {
            // Only picks the standard request type; the base class supplies the arguments.
            return new StandardMassEditRequest(lockingplanId, username, modifiedEntities);
        }

        /// <inheritdoc/>
        protected override void LoadDataAsync()
        {
            // The plan id comes from the current user and is read once, so the components and the
            // media come from the same plan.
            var lockingPlanId = this.UserManager.GetCurrentLockingplanId();

            // Not materialised here; Select with ToList enumerates it once.
            var components = this.dataQuery.GetAllElectronicComponentsWithDetails(lockingPlanId);

            // ItemsNotToEdit is replaced as a whole; no component is excluded.
            this.ItemsNotToEdit = new BindingList<StandardComponentItemViewModel>(
                components.Select(ec =>
                {
                    var tempModel = new StandardComponentItemViewModel(this.viewModelValidator, this.ComponentsManager.ElectronicComponentManipulator);
                    tempModel.SetMechatronic(ec);
                    return tempModel;
                })
                .ToList());

            // Each medium from the plan is cast to Data.Model.Media.Medium and wrapped together
            // with the media manager.
            this.AllMedia = this.dataQuery
                .GetAllElectronicMedia(lockingPlanId)
                .Select(m => new MediumItemViewModel((Data.Model.Media.Medium)m, this.mediaManager))
                .ToArray();

            // These steps run only after ItemsNotToEdit and AllMedia have been replaced, so any of
            // them that reads those collections sees the newly loaded data.
            this.InitCalendars();
            this.InitComponentTimeProfile();
            this.InitFreepassMode();
            this.ResetAllowedMediaAssignableCollections();
            this.ResetSelectedComponentCollections();
        }
    }
}
