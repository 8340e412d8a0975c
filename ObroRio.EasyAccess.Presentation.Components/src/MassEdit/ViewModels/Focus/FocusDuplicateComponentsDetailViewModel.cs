/*
 * Runs the focus version of component duplication: it loads every electronic component of the
 * locking plan, takes one as the template and wraps the rest as items the user can move into
 * editing. When CopyBlockList is on, the template's denied media become the target for every item
 * to edit, both for items already there and for items assigned later through OnAssigned. Turning
 * it off clears the pending denied-media changes on the current items to edit. The collected
 * modifications are sent as a FocusMassEditRequest.
 */
namespace ObroRio.EasyAccess.Presentation.Components.MassEdit.ViewModels.Focus
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;

    using EasyAccess.Common.Core.Philosophy;
    using EasyAccess.Common.Core.Services;
    using EasyAccess.Common.Services;
    using EasyAccess.Common.Services.Security;
    using Data.ReadStore.Components.Focus;
    using Data.ReadStore.Components.Models.MassEdit.Focus;
    using Data.WriteStore;
    using Data.WriteStore.Components;
    using Data.WriteStore.Components.Focus;
    using Data.WriteStore.Modifications;
    using Presentation.Common.ViewModels;
    using Presentation.Components.MassEdit.ViewModels.Common;
    using Presentation.Components.Validators.Focus;
    using Utility.Logging;

    /// <summary>
    /// The FocusDuplicateComponentsDetailViewModel class.
    /// </summary>
    [PhilosophySpecific(Philosophy.Focus)]
    public class FocusDuplicateComponentsDetailViewModel
        : StandardAndFocusDuplicationViewModel<FocusComponentItemViewModel, FocusMechatronicComponent>
    {
        #region Private Data Members

        /// <summary>
        /// Used only in OnDataLoading to read the plan's components.
        /// </summary>
        private readonly IFocusElectronicComponentMassEditQuery dataQuery;

        /// <summary>
        /// Given to every item view model this class creates.
        /// </summary>
        private readonly IFocusElectronicComponentsMassEditValidator componentValidator;

        /// <summary>
        /// Backing field; change it through CopyBlockList so that the items are updated.
        /// </summary>
        private bool copyBlockList;

        /// <summary>
        /// Gets or sets a value indicating whether the template's blocked media are copied to the items to edit.
        /// </summary>
        public bool CopyBlockList
        {
            get
            {
                return this.copyBlockList;
            }

            set
            {
                // Every set applies at once to the current ItemsToEdit, even when the value has
                // not changed, so setting true again recomputes against the template.
                this.copyBlockList = value;

                if (this.copyBlockList)
                {
                    this.SetDeniedMediaOnItems(this.ItemsToEdit);
                }
                else
                {
                    // Empties both pending lists on each item, which leaves no denied-media
                    // additions or removals; other modifications on the item are left as they are.
                    UndoDeniedMediaOnItems(this.ItemsToEdit);
                }
            }
        }
        #endregion

        #region C'tor

        /// <summary>
        /// Initializes a new instance of the FocusDuplicateComponentsDetailViewModel class.
        /// </summary>
        /// <param name="dataQuery">The data layer facade.</param>
        /// <param name="componentValidator">The standard and focus component validator.</param>
        /// <param name="componentsManager">The EA components manager.</param>
        /// <param name="commandBus">The command bus.</param>
        /// <param name="currentUserManager">The user manager.</param>
        /// <param name="uiServicesFacade">The UI services facade.</param>
        /// <param name="infoBarService">The infoBar service.</param>
        /// <param name="preventExitService">The prevent exit service.</param>
        /// <param name="messenger">The messenger object.</param>
        /// <param name="logger">The logger.</param>
        public FocusDuplicateComponentsDetailViewModel(
            IFocusElectronicComponentMassEditQuery dataQuery,
            IFocusElectronicComponentsMassEditValidator componentValidator,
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
            // picks the focus request type.
            return new FocusMassEditRequest(lockingPlanId, userName, modifiedEntities);
        }

        /// <inheritdoc />
        protected override void OnDataLoading(int templateComponentId)
        {
            // Materialised once, because the array is searched both for the template and for the
            // remaining items.
            var electronicComponents = this.dataQuery.GetAllElectronicComponentsWithDetails(this.LockingPlanId).ToArray();
            // Single throws if no component or more than one component has the template id.
            this.SetTemplateComponent(electronicComponents.Single(c => c.ElectronicComponent.Id == templateComponentId));
            // Every component except the template starts as an item not to edit.
            this.ItemsNotToEdit = new BindingList<FocusComponentItemViewModel>(electronicComponents.Where(c => c.ElectronicComponent.Id != templateComponentId)
                                                                                                   .Select(c =>
                                                                                                   {
                                                                                                       var tempModel = new FocusComponentItemViewModel(this.componentValidator, this.ComponentsManager.ElectronicComponentManipulator);
                                                                                                       // Records the item's current denied media, which
                                                                                                       // later denial changes are compared against.
                                                                                                       tempModel.SetMechatronic(c);
                                                                                                       return tempModel;
                                                                                                   })
                                                                                                   .ToList());
        }

        /// <inheritdoc />
        protected override void OnAssigned(FocusComponentItemViewModel[] assignedItems)
        {
            // Base handling runs first. Items assigned while CopyBlockList is off keep their own
            // denied media.
            base.OnAssigned(assignedItems);

            if (this.CopyBlockList)
            {
                this.SetDeniedMediaOnItems(assignedItems);
            }
        }

        /// <summary>
        /// Makes each item's denied media match the template's. For example, template {1,2} and
        /// item {2,3} give deny {1} and undeny {3}, which become the modifications add {1} and
        /// remove {3}, leaving {1,2}.
        /// </summary>
        private void SetDeniedMediaOnItems(IEnumerable<FocusComponentItemViewModel> items)
        {
            foreach (var item in items)
            {
                // assign values which are not already contained
                item.SetMediaToDeny(this.TemplateComponent.DeniedMedia.Except(item.DeniedMedia).ToArray());

                // undo existing assignments which are not contained anymore
                item.SetMediaToUndeny(item.DeniedMedia.Except(this.TemplateComponent.DeniedMedia).ToArray());
            }
        }

        /// <summary>
        /// Static because it uses neither the template nor any other instance state.
        /// </summary>
        private static void UndoDeniedMediaOnItems(IEnumerable<FocusComponentItemViewModel> items)
        {
            foreach (var item in items)
            {
                // The first call recomputes with the old undeny list still set; the second call
                // leaves both lists empty.
                item.SetMediaToDeny(new int[0]);
                item.SetMediaToUndeny(new int[0]);
            }
        }
    }
}
