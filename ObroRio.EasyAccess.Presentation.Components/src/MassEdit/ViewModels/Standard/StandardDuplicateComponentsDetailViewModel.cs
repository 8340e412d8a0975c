/*
 * Runs the standard version of component duplication. It loads every electronic component of the
 * locking plan, takes the one with the template id as the template and wraps each of the others in
 * a StandardComponentItemViewModel that starts as an item not to edit. Item handling and saving
 * come from the shared base class, and the collected modifications are sent as a
 * StandardMassEditRequest. Unlike the focus version, it has no step that copies the template's
 * denied media.
 */
namespace ObroRio.EasyAccess.Presentation.Components.MassEdit.ViewModels.Standard
{
    using System;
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
    /// The StandardDuplicateComponentsDetailViewModel class.
    /// </summary>
    [PhilosophySpecific(Philosophy.Standard)]
    public class StandardDuplicateComponentsDetailViewModel
        : StandardAndFocusDuplicationViewModel<StandardComponentItemViewModel, StandardMechatronicComponent>
    {
        #region Private Data Members

        /// <summary>
        /// Used only in OnDataLoading to read the plan's components with their details.
        /// </summary>
        private readonly IStandardElectronicComponentMassEditQuery dataQuery;

        /// <summary>
        /// Given to each item view model created in OnDataLoading.
        /// </summary>
        private readonly IStandardElectronicComponentsMassEditValidator componentValidator;

        #endregion

        #region C'tor

        /// <summary>
        /// Initializes a new instance of the StandardDuplicateComponentsDetailViewModel class.
        /// </summary>
        /// <param name="dataQuery">The data layer facade.</param>
        /// <param name="componentValidator">The standard component validator.</param>
        /// <param name="componentsManager">The EA components manager.</param>
        /// <param name="commandBus">The command bus.</param>
        /// <param name="currentUserManager">The user manager.</param>
        /// <param name="uiServicesFacade">The UI services facade.</param>
        /// <param name="infoBarService">The infoBar service.</param>
        /// <param name="preventExitService">The prevent Exit service.</param>
        /// <param name="messenger">The messenger object.</param>
        /// <param name="logger">The logger.</param>
        public StandardDuplicateComponentsDetailViewModel(
            IStandardElectronicComponentMassEditQuery dataQuery,
            IStandardElectronicComponentsMassEditValidator componentValidator,
            IComponentsManager componentsManager,
            ICommandBus commandBus,
            ICurrentUserManager currentUserManager,
            IUiServicesFacade uiServicesFacade,
            IInfoBarService infoBarService,
            IPreventExitService preventExitService,
            GalaSoft.MvvmLight.Messaging.IMessenger messenger,
            ILogger logger)
            : base(
                componentsManager,
                commandBus,
                currentUserManager,
                uiServicesFacade,
                infoBarService,
                preventExitService,
                messenger,
                logger)
        {
            this.dataQuery = dataQuery;
            this.componentValidator = componentValidator;
        }

        #endregion

        /// <inheritdoc/>
        protected override ComponentMassEditRequest CreateRequest(
            int lockingPlanId,
            string userName,
            IEnumerable<EntityModificationsPackage> modifiedEntities)
        {
            // The base class passes the plan, the user and the modified entities, and this only
            // picks the standard request type.
            return new StandardMassEditRequest(lockingPlanId, userName, modifiedEntities);
        }

        /// <inheritdoc />
        protected override void OnDataLoading(int templateComponentId)
        {
            // Turned into an array so the query result is enumerated once, then searched for the
            // template and filtered for the other items.
            var electronicComponents = this.dataQuery
                .GetAllElectronicComponentsWithDetails(this.LockingPlanId)
                .ToArray();

            // Single throws if the template id matches no component or more than one.
            this.SetTemplateComponent(
                electronicComponents.Single(d => d.ElectronicComponent.Id == templateComponentId));

            // Replaces ItemsNotToEdit with a new list in which the template is left out; every
            // other component starts as not to edit.
            this.ItemsNotToEdit = new BindingList<StandardComponentItemViewModel>(
                electronicComponents
                    .Where(ec => ec.ElectronicComponent.Id != templateComponentId)
                    .Select(ec =>
                    {
                        // Each item gets the shared validator and the components manager's
                        // electronic component manipulator.
                        var tempModel = new StandardComponentItemViewModel(this.componentValidator, this.ComponentsManager.ElectronicComponentManipulator);
                        // Loads the item's current values before any modification is made on it.
                        tempModel.SetMechatronic(ec);
                        return tempModel;
                    })
                    .ToList());
        }
    }
}
