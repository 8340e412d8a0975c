/*
 * Abstract base for media mass-edit dialogs that owns the Save and Cancel commands and the save
 * path. Save validates every item, then runs EndEdit in the background through the dispatcher
 * service. EndEdit gathers modification packages from the modified items, asks the subclass for a
 * request through CreateRequest, and sends it through the command bus inside a preventExitService
 * blocking scope. On success the dialog closes with all edited ids through the subclass's
 * SendCloseMessage. On any failure the busy state is cleared and a generic error is shown.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using ObroRio.EasyAccess.Data.WriteStore;
using ObroRio.EasyAccess.Data.WriteStore.Media.MassEdit;
using ObroRio.EasyAccess.Data.ReadStore.Media.MassEdit;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using GalaSoft.MvvmLight.Messaging;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Presentation.Common.Commands;

namespace ObroRio.EasyAccess.Presentation.Media.MassEdit.ViewModels.Common
{
    using ObroRio.EasyAccess.Common.Localization.Presentation.Common;

    public abstract class BaseMediaMassEditViewModel<TMediumViewModel> : MassEditViewModel<TMediumViewModel> where TMediumViewModel : IMediumItemViewModel
    {
        private readonly ICurrentUserManager currentUserManager;
        private readonly ICommandBus commandBus;
        private readonly IPreventExitService preventExitService;

        /// <summary>
        /// Receives only packages of modified items and never an empty set, because EndEdit returns
        /// before calling it when nothing changed.
        /// </summary>
        protected abstract MediumMassEditRequest CreateRequest(int lockingplanId, string username, IEnumerable<Data.WriteStore.Modifications.IEntityModificationsPackage> modifiedEntities);

        /// <summary>
        /// Read from the current user manager on every access and not cached.
        /// </summary>
        protected int LockingPlanId
        {
            get { return currentUserManager.GetCurrentLockingplanId(); }
        }

        protected BaseMediaMassEditViewModel(
            ICurrentUserManager currentUserManager,
            ICommandBus commandBus,
            IUiServicesFacade uiServicesFacade,
            IInfoBarService infoBarService,
            IMessenger messenger,
            IPreventExitService preventExitService)
            : base(uiServicesFacade, infoBarService, messenger)
        {
            this.currentUserManager = currentUserManager;
            this.commandBus = commandBus;
            this.preventExitService = preventExitService;

            // Both can-execute delegates are virtual and return true here, so subclasses decide
            // when the buttons are enabled.
            SaveCommand = new SafeRelayCommand(SaveCommandExecute, SaveCommandCanExecute);
            CancelCommand = new SafeRelayCommand(CancelCommandExecute, CancelCommandCanExecute);
        }

        public ICommand SaveCommand { get; private set; }

        public ICommand CancelCommand { get; private set; }

        public override void EndEdit()
        {
            var modifiedItems =
                ItemsToEdit.Where(i => i.IsModified)
                    .Select(i => i.ReturnModificationsPackage())
                    .ToList();

            // When nothing is modified, no request is sent and no exit blocking starts, yet the
            // save path still treats the call as success and closes.
            if (modifiedItems.Count == 0)
            {
                return;
            }

            using (preventExitService.StartBlocking())
            {
                var request = CreateRequest(currentUserManager.GetCurrentLockingplanId(), currentUserManager.GetCurrentUserLogin(), modifiedItems);
                // .Result blocks the background thread until the bus answers. A
                // CommandFailResponse is turned into its carried exception, and any other response
                // counts as success.
                var result = commandBus.Send(request).Result as CommandFailResponse;
                if (result != null)
                {
                    throw result.Exception;
                }
            }
        }

        protected virtual bool SaveCommandCanExecute()
        {
            return true;
        }

        protected virtual bool CancelCommandCanExecute()
        {
            return true;
        }

        protected virtual void SetProgress(int percentProgress)
        {
            BusyService.SetProgressPercent(percentProgress);
        }

        private int ValidateItems()
        {
            // ToList copies the items first, and every item is validated rather than stopping at
            // the first invalid one. With 5 items of which 2 fail, the result is 2.
            ItemsToEdit.ToList().ForEach(v => v.Validate());
            return ItemsToEdit.Count(v => !v.IsValid);
        }

        private void CancelCommandExecute()
        {
            Clean();
            // Passes an empty id list, so receivers see no updated media.
            SendCloseMessage(new int[]{});
        }

        private void SaveCommandExecute()
        {
            // Validation runs before the busy state is set, so an invalid batch only shows a
            // warning with the count and starts no save.
            var validationInvalidCount = ValidateItems();
            if (validationInvalidCount > 0)
            {
                InfoBar.SetWarning(string.Format(CommonStrings.SomeItemsAreNotValid, validationInvalidCount));
                return;
            }

            IsBusy = true;
            BusyService.SetCustomHeader(CommonStrings.Saving);
            UiServicesFacade.DispatcherService.RunAsyncAndContinue(
                EndEdit,
                () =>
                {
                    IsBusy = false;
                    // Sends the ids of all items in ItemsToEdit, whether modified or not.
                    SendCloseMessage(ItemsToEdit.Select(item => item.Id).ToList());
                },
                e =>
                {
                    IsBusy = false;
                    // The exception itself is not shown, and no close message is sent on failure.
                    InfoBar.SetError(CommonStrings.UnknownError);
                }
                );
        }

        protected abstract void SendCloseMessage(IEnumerable<int> updatedMediaIds);
    }
}
