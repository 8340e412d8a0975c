/*
 * Runs a lost-medium dialog over a list of component items and saves what the user changed.
 * LoadData reads the medium's code for the title, then runs the subclass's OnDataLoading on the
 * dispatcher's async path while IsBusy is set. Save first validates every item and stops with a
 * warning if any is invalid. Otherwise it runs EndEdit in the background, which packages the
 * modified items, sends a subclass-built mass-edit request through the command bus while exit is
 * blocked, and then broadcasts a component synchronize request. Save and cancel both end by
 * sending a modal-dialog-closed message.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Localization.Presentation.Common;
using ObroRio.EasyAccess.Common.Localization.Presentation.Media;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.SeaNet.Messaging;
using ObroRio.EasyAccess.Data.WriteStore;
using ObroRio.EasyAccess.Data.WriteStore.Components;
using ObroRio.EasyAccess.Data.WriteStore.Modifications;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using ObroRio.EasyAccess.Presentation.Media.Messages;
using System;
using System.Linq;
using System.Windows.Input;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Media.LostMediumWizard.ViewModels.Common
{
    public abstract class LostMediumWizardViewModel<TComponentViewModel> : MassEditViewModel<TComponentViewModel>, ILostMediumWizardViewModel
        where TComponentViewModel : IElectronicComponentItemViewModel
    {
        private readonly ICommandBus commandBus;
        private readonly ICurrentUserManager currentUserManager;
        private readonly IUiServicesFacade uiServicesFacade;
        private readonly IPreventExitService preventExitService;
        protected readonly ILogger Logger;

        protected int MediumCode { get; set; }

        protected IMediaManager MediaManager { get; private set; }

        protected IComponentsManager ComponentsManager { get; private set; }

        /// <summary>
        /// Read from the current user manager on every access, not cached.
        /// </summary>
        protected int LockingPlanId
        {
            get { return this.currentUserManager.GetCurrentLockingplanId(); }
        }

        public int MediumIdToDeny { get; set; }

        public ICommand SaveCommand { get; private set; }

        public ICommand CancelCommand { get; private set; }

        /// <summary>
        /// Formats MediumCode into the localized title, so it shows the real code only after
        /// LoadData has set it.
        /// </summary>
        public string DialogTitle
        {
            get { return string.Format(MediaStrings.LostMediumWizardTitle, this.MediumCode); }
        }

        protected LostMediumWizardViewModel(
            IMediaManager mediaManager,
            IComponentsManager componentsManager,
            ICommandBus commandBus,
            ICurrentUserManager currentUserManager,
            IUiServicesFacade uiServicesFacade,
            IInfoBarService infoBarService,
            IMessenger messenger,
            IPreventExitService preventExitService,
            ILogger logger)
            : base(uiServicesFacade, infoBarService, messenger)
        {
            this.MediaManager = mediaManager;
            this.ComponentsManager = componentsManager;
            this.commandBus = commandBus;
            this.currentUserManager = currentUserManager;
            this.uiServicesFacade = uiServicesFacade;
            this.preventExitService = preventExitService;
            this.Logger = logger;

            this.SaveCommand = new SafeRelayCommand(this.ExecuteSaveCommand, this.Logger);
            this.CancelCommand = new SafeRelayCommand(this.ExecuteCancelCommand, this.Logger);
        }

        /// <summary>
        /// MediumIdToDeny and MediumCode are set synchronously here, before OnDataLoading runs
        /// asynchronously, so a subclass can use both while loading. The success continuation
        /// clears IsBusy, and a failure shows the generic error in the info bar.
        /// </summary>
        public void LoadData(int mediumIdToDeny)
        {
            this.IsBusy = true;
            this.MediumIdToDeny = mediumIdToDeny;
            this.MediumCode = this.MediaManager.GetElectronicMediumBase(mediumIdToDeny).MediumCode;

            this.uiServicesFacade.DispatcherService.RunAsyncAndContinue(
                () => this.OnDataLoading(mediumIdToDeny),
                () => this.IsBusy = false,
                exception => this.InfoBar.SetError(CommonStrings.UnknownError));
        }

        /// <summary>
        /// Runs on the background path started by ExecuteSaveCommand. Only items whose IsModified
        /// is true become packages; unmodified rows send nothing.
        /// </summary>
        public override void EndEdit()
        {
            var modifications = this.ItemsToEdit
                .Where(i => i.IsModified)
                .Select(i => i.ReturnModificationsPackage())
                .ToArray();

            // The blocking scope stays open only while the request is built and sent and the
            // response awaited, and it is disposed even if the send throws.
            using (this.preventExitService.StartBlocking())
            {
                var request = this.CreateRequest(currentUserManager.GetCurrentLockingplanId(), currentUserManager.GetCurrentUserLogin(), modifications);
                // Waits synchronously on the command bus. A fail response is turned into an
                // exception carrying its message, so the failure callback in ExecuteSaveCommand
                // shows the generic error and the dialog stays open.
                var response = this.commandBus.Send(request).Result;
                if (response is CommandFailResponse)
                {
                    throw new Exception((response as CommandFailResponse).Exception.Message);
                }
            }

            // Reached only after a successful send, so the synchronize request goes out only once
            // the save has gone through.
            var requestMessage = new UiuSynchronizeComponentRequest(0, 0);
            this.MessengerInstance.Send(requestMessage);
        }

        /// <summary>
        /// Subclasses choose the concrete request type. It receives the current locking plan id,
        /// user login and the packages of modified items.
        /// </summary>
        protected abstract ComponentMassEditRequest CreateRequest(
            int lockingPlanId,
            string userName,
            System.Collections.Generic.IEnumerable<EntityModificationsPackage> modifiedEntities);

        protected abstract void OnDataLoading(int mediumIdToDeny);

        private void ExecuteSaveCommand()
        {
            // Example: with five items of which two fail validation, the warning reports 2, IsBusy
            // is never set and nothing is saved.
            var notValidItems = this.ValidateItems();
            if (notValidItems > 0)
            {
                this.InfoBar.SetWarning(string.Format(CommonStrings.SomeItemsAreNotValid, notValidItems));
                return;
            }

            this.IsBusy = true;

            // The close message carrying this view model is sent only from the success
            // continuation, so a failed save leaves the dialog open with the error shown.
            this.UiServicesFacade.DispatcherService.RunAsyncAndContinue(
                this.EndEdit,
                () =>
                    {
                        this.IsBusy = false;
                        this.MessengerInstance.Send(new ModalDialogClosedMessage<LostMediumWizardViewModel<TComponentViewModel>>(this));
                    },
                exception =>
                    {
                        this.IsBusy = false;
                        this.InfoBar.SetError(CommonStrings.UnknownError);
                    });
        }

        private void ExecuteCancelCommand()
        {
            // Clean runs before the close message is sent, and the message carries a null
            // parameter.
            this.Clean();
            this.MessengerInstance.Send(new ModalDialogClosedMessage<LostMediumWizardCloseMessage>(null));
        }

        private int ValidateItems()
        {
            // Validate is called on every item before counting, so each item's IsValid reflects
            // its current state when the count is taken.
            this.ItemsToEdit.ToList().ForEach((v) => v.Validate());
            return this.ItemsToEdit.Count(v => !v.IsValid);
        }
    }
}
