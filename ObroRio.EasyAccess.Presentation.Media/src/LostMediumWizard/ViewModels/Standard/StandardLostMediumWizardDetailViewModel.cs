using System.ComponentModel;
using System.Linq;
using GalaSoft.MvvmLight.Messaging;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.ReadStore.Components.Models.MassEdit.Standard;
using ObroRio.EasyAccess.Data.ReadStore.Components.Standard;
using ObroRio.EasyAccess.Data.WriteStore;
using ObroRio.EasyAccess.Data.WriteStore.Components;
using ObroRio.EasyAccess.Data.WriteStore.Components.Standard;
using ObroRio.EasyAccess.Data.WriteStore.Modifications;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using ObroRio.EasyAccess.Presentation.Media.LostMediumWizard.ViewModels.Common;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Media.LostMediumWizard.ViewModels.Standard
{
    /// <summary>
    /// Viewmodel for LostMediumWizard of Standard.
    /// Allows to edit electronic medium components.
    /// </summary>
    [PhilosophySpecific(Philosophy.Standard)]
    public class StandardLostMediumWizardDetailViewModel : StandardAndFocusLostMediumWizardViewModel<StandardComponentItemViewModel>
    {
        private readonly IStandardElectronicComponentMassEditQuery dataQuery;

        /// <summary>
        /// Lost Medium Wizard viewmodel constructor.
        /// </summary>
        /// <param name="dataQuery">The data query for electronic components.</param>
        /// <param name="mediaManager">The media manager.</param>
        /// <param name="componentsManager">The components manager.</param>
        /// <param name="commandBus">The command bus.</param>
        /// <param name="currentUserManager">The current user manager.</param>
        /// <param name="uiServicesFacade">The UI services facade.</param>
        /// <param name="infoBarService">The information bar service.</param>
        /// <param name="messenger">The messenger service.</param>
        /// <param name="preventExitService">The prevent exit service.</param>
        /// <param name="logger">The logger.</param>
        public StandardLostMediumWizardDetailViewModel(
            IStandardElectronicComponentMassEditQuery dataQuery,
            IMediaManager mediaManager,
            IComponentsManager componentsManager,
            ICommandBus commandBus,
            ICurrentUserManager currentUserManager,
            IUiServicesFacade uiServicesFacade,
            IInfoBarService infoBarService,
            IMessenger messenger,
            IPreventExitService preventExitService,
            ILogger logger)
            : base(mediaManager, componentsManager, commandBus, currentUserManager, uiServicesFacade, infoBarService, messenger, preventExitService, logger)
        {
            this.dataQuery = dataQuery;
        }

        /// <inheritdoc />
        protected override ComponentMassEditRequest CreateRequest(int lockingPlanId, string userName, System.Collections.Generic.IEnumerable<EntityModificationsPackage> modifiedEntities)
        {
            // The request carries the medium to deny together with the modified entities, so the
            // lost medium is revoked on exactly the edited components.
            return new StandardLostMediumRequest(lockingPlanId, userName, MediumIdToDeny, modifiedEntities);
        }

        /// <inheritdoc />
        protected override void OnDataLoading(int mediumIdToDeny)
        {
            // ToArray runs the query once, before the lists are built, so every component is read
            // from one result.
            var allElectronicComponentsWithDetails = dataQuery.GetAllElectronicComponentsWithDetails(LockingPlanId).ToArray();

            // New lists replace any earlier ones, so loading again does not duplicate rows.
            ItemsToEdit = new BindingList<StandardComponentItemViewModel>();
            ItemsNotToEdit = new BindingList<StandardComponentItemViewModel>();

            // Fill LHS and RHS lists
            foreach (var component in allElectronicComponentsWithDetails)
            {
                // Create row item
                var itemViewModel = new StandardComponentItemViewModel();
                itemViewModel.SetMechatronic(component);

                // If the component has the chosen medium id include it in LHS.
                if (component.AllowedMedia.Contains(mediumIdToDeny))
                {
                    itemViewModel.SetMediaToDisallow(new[] { mediumIdToDeny });
                    ItemsToEdit.Add(itemViewModel);
                }
                // Else include it in RHS.
                else
                {
                    ItemsNotToEdit.Add(itemViewModel);
                }
            }
        }

        /// <inheritdoc />
        protected override void OnAssigned(StandardComponentItemViewModel[] assignedItems)
        {
            // The base handling runs first, then each moved item is marked to disallow the medium,
            // matching what loading does for the left list.
            base.OnAssigned(assignedItems);

            foreach (var item in assignedItems)
            {
                item.SetMediaToDisallow(new[] { MediumIdToDeny });
            }
        }
    }
}
