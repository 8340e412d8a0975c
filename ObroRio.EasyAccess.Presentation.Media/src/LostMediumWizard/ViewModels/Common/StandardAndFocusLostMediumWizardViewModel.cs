/*
 * Connects assignment in the mass-edit list to the per-item media change for standard and focus
 * components. When rows are assigned, each is asked to disallow the single medium in
 * MediumIdToDeny. When rows are unassigned, each gets an empty list, which drops its pending
 * RemoveAllowedMedia modification. Because the id comes from LoadData, assignment only has the
 * intended effect after data has been loaded. Base handlers run first in both directions.
 */
using GalaSoft.MvvmLight.Messaging;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.WriteStore;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using System.Collections.Generic;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Media.LostMediumWizard.ViewModels.Common
{
    public abstract class StandardAndFocusLostMediumWizardViewModel<TComponentViewModel> : LostMediumWizardViewModel<TComponentViewModel>
        where TComponentViewModel : IStandardAndFocusComponentItemViewModel
    {
        protected StandardAndFocusLostMediumWizardViewModel(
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
        }


        protected override void OnAssigned(TComponentViewModel[] assignedItems)
        {
            base.OnAssigned(assignedItems);
            this.SetAllowedMediaOnItems(assignedItems);
        }

        protected override void OnUnassigned(TComponentViewModel[] unassignedItems)
        {
            base.OnUnassigned(unassignedItems);
            UndoAllowedMediaOnItems(unassignedItems);
        }

        private void SetAllowedMediaOnItems(IEnumerable<TComponentViewModel> items)
        {
            foreach (var item in items)
            {
                // Each item gets its own one-element array, and the item records a modification
                // only if that medium is currently in its allowed media.
                item.SetMediaToDisallow(new int[] { this.MediumIdToDeny });
            }
        }

        private static void UndoAllowedMediaOnItems(IEnumerable<TComponentViewModel> items)
        {
            foreach (var item in items)
            {
                // Passing an empty array removes the item's RemoveAllowedMedia entry while leaving
                // any other recorded modifications in place.
                item.SetMediaToDisallow(new int[0]);
            }
        }
    }
}
