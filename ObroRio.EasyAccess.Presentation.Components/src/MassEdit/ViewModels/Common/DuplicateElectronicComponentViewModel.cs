/*
 * Defines an abstract base view model for a modal dialog that edits a set of duplicated electronic
 * components and saves them as one mass-edit command. LoadData runs the subclass's OnDataLoading
 * on a background task. SaveCommand first validates every item, then runs EndEdit in the
 * background. EndEdit packages the modified items, has the subclass build the request, and sends
 * it through the command bus. Save and Cancel both close the dialog through the messenger,
 * reporting how many components were created. Cancel always reports zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

using GalaSoft.MvvmLight.Messaging;

using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Localization.Presentation.Common;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.ReadStore.Components.Models.MassEdit;
using ObroRio.EasyAccess.Data.WriteStore;
using ObroRio.EasyAccess.Data.WriteStore.Components;
using ObroRio.EasyAccess.Data.WriteStore.Modifications;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using ObroRio.EasyAccess.Presentation.Components.Messages;

using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Components.MassEdit.ViewModels.Common
{
    /// <summary>
    /// Subclasses supply the concrete request type through CreateRequest and the loading logic
    /// through OnDataLoading. They keep the loaded template in TemplateComponent.
    /// </summary>
    public abstract class DuplicateElectronicComponentViewModel<TComponentViewModel, TTemplateComponent> :
        MassEditViewModel<TComponentViewModel>,
        IDuplicateElectronicComponentViewModel
        where TComponentViewModel : IElectronicComponentItemViewModel
        where TTemplateComponent : MechatronicComponent
    {
        private readonly ICommandBus commandBus;

        private readonly ICurrentUserManager currentUserManager;

        private readonly IUiServicesFacade uiServicesFacade;

        private readonly IPreventExitService preventExitService;

        private readonly ILogger logger;

        protected abstract ComponentMassEditRequest CreateRequest(
            int lockingPlanId,
            string userName,
            IEnumerable<EntityModificationsPackage> modifiedEntities);

        protected abstract void OnDataLoading(int templateComponentId);

        protected TTemplateComponent TemplateComponent { get; private set; }

        protected IComponentsManager ComponentsManager { get; private set; }

        /// <summary>
        /// Asks the current user manager again on every read, so the value is never cached here.
        /// </summary>
        protected int LockingPlanId
        {
            get
            {
                return this.currentUserManager.GetCurrentLockingplanId();
            }
        }

        public ICommand SaveCommand { get; private set; }

        public ICommand CancelCommand { get; private set; }

        protected DuplicateElectronicComponentViewModel(
            IComponentsManager componentsManager,
            ICommandBus commandBus,
            ICurrentUserManager currentUserManager,
            IUiServicesFacade uiServicesFacade,
            IInfoBarService infoBarService,
            IPreventExitService preventExitService,
            IMessenger messenger,
            ILogger logger)
            : base(uiServicesFacade, infoBarService, messenger)
        {
            this.ComponentsManager = componentsManager;
            this.commandBus = commandBus;
            this.currentUserManager = currentUserManager;
            this.uiServicesFacade = uiServicesFacade;
            this.preventExitService = preventExitService;
            this.logger = logger;

            SaveCommand = new SafeRelayCommand(ExecuteSaveCommand, this.logger);
            CancelCommand = new SafeRelayCommand(ExecuteCancelCommand, this.logger);
        }

        /// <summary>
        /// IsBusy is set before the background work starts and is cleared in the success
        /// continuation.
        /// </summary>
        public void LoadData(int templateComponentId)
        {
            this.IsBusy = true;
            uiServicesFacade.DispatcherService.RunAsyncAndContinue(
                    () => OnDataLoading(templateComponentId),
                    () =>
                        {
                            this.IsBusy = false;
                        },
                    exception => { this.InfoBar.SetError(CommonStrings.UnknownError); });
        }

        /// <summary>
        /// Runs on the background task started by ExecuteSaveCommand. When no item is modified,
        /// nothing is sent and the method returns normally, so the save still counts as a success.
        /// </summary>
        public override void EndEdit()
        {
            // get copy of all modified items
            EntityModificationsPackage[] modifiedItems =
                this.ItemsToEdit.Where(i => i.IsModified).Select(i => i.ReturnModificationsPackage()).ToArray();

            if (modifiedItems.Length == 0)
            {
                return;
            }

            // The blocking scope is disposed by the using block even when the send fails or
            // throws.
            using (preventExitService.StartBlocking())
            {
                ComponentMassEditRequest request = 
                    CreateRequest(this.currentUserManager.GetCurrentLockingplanId(), currentUserManager.GetCurrentUserLogin(), modifiedItems);
                // Reading Result blocks this background thread until the command bus answers, so
                // the save completes before the continuation runs.
                IResponse response = this.commandBus.Send(request).Result;
                // A failure response is turned into an exception carrying only the inner message.
                // This routes it to the error callback of RunAsyncAndContinue, which shows the
                // generic error.
                if (response is CommandFailResponse)
                {
                    throw new Exception(((CommandFailResponse)response).Exception.Message);
                }
            }
        }

        /// <summary>
        /// Virtual so subclasses can react when the template is assigned. An override must still
        /// set TemplateComponent, or the template stays unset.
        /// </summary>
        protected virtual void SetTemplateComponent(TTemplateComponent templateComponent)
        {
            this.TemplateComponent = templateComponent;
        }

        /// <summary>
        /// Nothing is sent while any item is invalid. For example, with five items of which two
        /// fail validation, the warning reports 2 and the dialog stays open.
        /// </summary>
        private void ExecuteSaveCommand()
        {
            int invalidItemCount = this.ValidateItems();
            if (invalidItemCount > 0)
            {
                this.InfoBar.SetWarning(string.Format(CommonStrings.SomeItemsAreNotValid, invalidItemCount));
                return;
            }

            this.IsBusy = true;

            this.UiServicesFacade.DispatcherService.RunAsyncAndContinue(
                () => { this.EndEdit(); },
                () =>
                    {
                        // Counted after EndEdit has finished, so the close message reports the
                        // number of items still flagged as modified at that point.
                        int createdComponentsCount = this.ItemsToEdit.Count(i => i.IsModified);
                        this.IsBusy = false;

                        MessengerInstance.Send(new ModalDialogClosedMessage<ComponentDuplicationCloseMessage>(new ComponentDuplicationCloseMessage(createdComponentsCount)));
                    },
                e =>
                    {
                        this.IsBusy = false;
                        this.InfoBar.SetError(CommonStrings.UnknownError);
                    });
        }

        private void ExecuteCancelCommand()
        {
            Clean();

            MessengerInstance.Send(new ModalDialogClosedMessage<ComponentDuplicationCloseMessage>(new ComponentDuplicationCloseMessage(0)));
        }

        /// <summary>
        /// Every item is validated before counting, rather than stopping at the first failure, so
        /// each item's own validation state is refreshed. ToList is needed because ForEach is
        /// defined on List.
        /// </summary>
        private int ValidateItems()
        {
            this.ItemsToEdit.ToList().ForEach(v => v.Validate());
            return this.ItemsToEdit.Count(v => !v.IsValid);
        }
    }
}
