/*
 * Loads the components of a locking plan for the Focus lost-medium wizard and splits them into
 * items the medium can be denied on and items left untouched. It also builds the request that
 * carries the changes. Each editable item gets the medium to deny right after its component data
 * is set, so only components not already denying it produce a modification. Items assigned later
 * get the same treatment through OnAssigned.
 */
namespace ObroRio.EasyAccess.Presentation.Media.LostMediumWizard.ViewModels.Focus
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;

    using Common;

    using GalaSoft.MvvmLight.Messaging;

    using ObroRio.EasyAccess.Common.Core.Philosophy;
    using ObroRio.EasyAccess.Common.Core.Services;
    using ObroRio.EasyAccess.Common.Services;
    using ObroRio.EasyAccess.Common.Services.Security;
    using ObroRio.EasyAccess.Data.ReadStore.Media.LostMedium.Focus;
    using ObroRio.EasyAccess.Data.WriteStore;
    using ObroRio.EasyAccess.Data.WriteStore.Components;
    using ObroRio.EasyAccess.Data.WriteStore.Components.Focus;
    using ObroRio.EasyAccess.Data.WriteStore.Modifications;
    using ObroRio.EasyAccess.Presentation.Common.ViewModels;
    using global::Utility.Logging;

    [PhilosophySpecific(global::ObroRio.EasyAccess.Common.Core.Philosophy.Philosophy.Focus)]
    public class FocusLostMediumWizardDetailViewModel :
        StandardAndFocusLostMediumWizardViewModel<FocusComponentItemViewModel>
    {
        /// <summary>
        /// Supplies the component details and the ids of the components allowed for the medium.
        /// </summary>
        private readonly IFocusLostMediumQuery dataQuery;

        public FocusLostMediumWizardDetailViewModel(
            IFocusLostMediumQuery dataQuery,
            IMediaManager mediaManager,
            IComponentsManager componentsManager,
            ICommandBus commandBus,
            ICurrentUserManager currentUserManager,
            IUiServicesFacade uiServicesFacade,
            IInfoBarService infoBarService,
            IMessenger messenger,
            IPreventExitService preventExitService,
            ILogger logger)
            : base(
                mediaManager,
                componentsManager,
                commandBus,
                currentUserManager,
                uiServicesFacade,
                infoBarService,
                messenger,
                preventExitService,
                logger)
        {
            this.dataQuery = dataQuery;
        }

        protected override ComponentMassEditRequest CreateRequest(
            int lockingPlanId,
            string userName,
            IEnumerable<EntityModificationsPackage> modifiedEntities)
        {
            // The request carries the medium id together with the modification packages passed in.
            return new FocusLostMediumRequest(
                lockingPlanId,
                userName,
                this.MediumIdToDeny,
                modifiedEntities);
        }

        protected override void OnDataLoading(int mediumIdToDeny)
        {
            // Materialized once, so both partitions below filter the same component set instead of
            // enumerating the query twice.
            var allComponents = this.dataQuery.GetAllElectronicComponentsWithDetails(this.LockingPlanId).ToArray();

            var allowedComponents =
                this.dataQuery.GetAllowedComponentsForMedium(this.LockingPlanId, this.MediumIdToDeny);

            // Components whose id is in the allowed set become editable, and the opposite filter
            // below puts every other component into ItemsNotToEdit. Each component ends up in
            // exactly one list.
            this.ItemsToEdit = new BindingList<FocusComponentItemViewModel>(
                allComponents.Where(c => allowedComponents.Contains(c.ElectronicComponent.Id))
                    .Select(
                        c =>
                            {
                                var viewModel = new FocusComponentItemViewModel();

                                // SetMechatronic must come before SetMediaToDeny, because the item
                                // compares the requested ids with the denied media loaded here.
                                viewModel.SetMechatronic(c);

                                return viewModel;
                            }).ToList());

            // Only editable items get the denial, so items not to edit carry no AddDeniedMedia
            // modification.
            this.SetDeniedMediaOnItems(this.ItemsToEdit);

            this.ItemsNotToEdit = new BindingList<FocusComponentItemViewModel>(
                allComponents.Where(c => !allowedComponents.Contains(c.ElectronicComponent.Id))
                    .Select(
                        c =>
                            {
                                var viewModel = new FocusComponentItemViewModel();

                                viewModel.SetMechatronic(c);

                                return viewModel;
                            }).ToList());
        }

        protected override void OnAssigned(FocusComponentItemViewModel[] assignedItems)
        {
            base.OnAssigned(assignedItems);

            // Items moved into the editable set after loading get the same medium to deny, and an
            // item that already denies it produces no modification.
            this.SetDeniedMediaOnItems(assignedItems);
        }

        private void SetDeniedMediaOnItems(IEnumerable<FocusComponentItemViewModel> items)
        {
            foreach (var item in items)
            {
                item.SetMediaToDeny(new[] { this.MediumIdToDeny });
            }
        }
    }
}
