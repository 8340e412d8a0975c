/*
 * Base for dialogs that copy a template medium onto a set of media. LoadData runs the subclass's
 * OnDataLoading in the background, and that code stores the template with SetEntity. The read-only
 * properties then expose the template's fields, falling back to 0 or an empty string while no
 * template is set. Before the inherited save, EndEdit works out the smallest and largest medium
 * code over the edited items and the template and hands that range to OnEndEdit. Closing publishes
 * the updated ids wrapped in a ModalDialogClosedMessage.
 */
using System.Collections.Generic;
using System.Linq;
using ObroRio.EasyAccess.Data.WriteStore;
using ObroRio.EasyAccess.Data.ReadStore.Media.MassEdit;
using GalaSoft.MvvmLight.Messaging;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Services.Resources;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using ObroRio.EasyAccess.Presentation.Media.Messages;

namespace ObroRio.EasyAccess.Presentation.Media.MassEdit.ViewModels.Common
{
    using System;
    using ObroRio.EasyAccess.Common.Localization.Presentation.Common;

    public abstract class DuplicateMediumViewModel<TMediumItemViewModel, TTemplateMedium> : BaseMediaMassEditViewModel<TMediumItemViewModel>, IDuplicateMediaDetailViewModel where TTemplateMedium : ElectronicMedium where TMediumItemViewModel : IMediumItemViewModel
    {
        /// <summary>
        /// Null until SetEntity is called, and every getter below checks for that.
        /// </summary>
        protected TTemplateMedium TemplateMedium { get; private set; }

        protected DuplicateMediumViewModel(
            ICurrentUserManager currentUserManager,
            ICommandBus commandBus,
            IUiServicesFacade uiServicesFacade,
            IInfoBarService infoBarService,
            IMessenger messenger,
            IPreventExitService preventExitService) :
                base(currentUserManager, commandBus, uiServicesFacade, infoBarService, messenger, preventExitService)
        {
        }

        public int MediumCode
        {
            // Returns 0 without a template, and that 0 then takes part in the range computed in
            // EndEdit.
            get { return TemplateMedium?.MediumCode ?? 0; }
        }

        public string DesignationCode
        {
            get { return TemplateMedium != null ? TemplateMedium.DesignationCode : string.Empty; }
        }

        public string MediumManagementStatus
        {
            // Status and type are stored as ids and turned into display text through
            // MediumResource.
            get { return TemplateMedium != null ? MediumResource.LocalizeMediumManagementStatus(TemplateMedium.ManagementStatusId) : string.Empty; }
        }

        public string MediumType
        {
            get { return TemplateMedium != null ? MediumResource.LocalizeMediumType(TemplateMedium.MediumTypeId) : string.Empty; }
        }

        public string PersonFirstName
        {
            get { return TemplateMedium != null ? TemplateMedium.PersonFirstName : string.Empty; }
        }

        public string PersonLastName
        {
            get { return TemplateMedium != null ? TemplateMedium.PersonLastName : string.Empty; }
        }

        public string DepotName
        {
            get { return TemplateMedium != null ? TemplateMedium.DepotName : string.Empty; }
        }

        public string DepotPlace
        {
            get { return TemplateMedium != null ? TemplateMedium.DepotPlace : string.Empty; }
        }

        /// <summary>
        /// Loads the template in the background. On failure IsBusy is cleared and the error
        /// bar is shown.
        /// </summary>
        public void LoadData(int templateMediumId)
        {
            IsBusy = true;
            UiServicesFacade.DispatcherService.RunAsyncAndContinue(
                () => OnDataLoading(templateMediumId), 
                () =>
                {
                    // Success only clears the busy flag and sends no message.
                    IsBusy = false;
                },
                exception =>
                {
                    IsBusy = false;
                    InfoBar.SetError(CommonStrings.UnknownError);
                });
        }

        public override void EndEdit()
        {
            // Without this guard, Min and Max on an empty collection would throw
            // InvalidOperationException. An empty edit also skips OnEndEdit and the save.
            if (ItemsToEdit.Count == 0)
            {
                return;
            }
            // The template's code can widen the range. Items with codes 10 and 15 and a template
            // with code 30 give 10 to 30, while a template with code 12 gives 10 to 15.
            var minMediaCode = Math.Min(ItemsToEdit.Min(m => m.MediumCode), MediumCode);
            var maxMediaCode = Math.Max(ItemsToEdit.Max(m => m.MediumCode), MediumCode);
            // Runs before base.EndEdit collects and sends the modification packages.
            OnEndEdit(minMediaCode, maxMediaCode);
            base.EndEdit();
        }

        protected abstract void OnDataLoading(int templateMediumId);

        protected abstract void OnEndEdit(int minMediaCode, int maxMediaCode);

        protected void SetEntity(TTemplateMedium templateMedium)
        {
            // Raises no property change, so views bound to the template properties are not
            // notified here.
            TemplateMedium = templateMedium;
        }

        protected override void SendCloseMessage(IEnumerable<int> updatedMediaIds)
        {
            // ToArray evaluates the passed id sequence once and copies it into the message.
            MessengerInstance.Send(new ModalDialogClosedMessage<MediumDuplicateCloseMessage>(new MediumDuplicateCloseMessage(updatedMediaIds.ToArray())));
        }
    }
}
