using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Localization.Presentation.Components.DoorGroup;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Common.Services.Security.Data;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Components.ViewModels.FocusPro
{
    [PhilosophySpecific(Philosophy.FocusPro)]
    public class DoorGroupDetailViewModel : DetailViewModel<DoorGroupViewModel, DoorGroup>
    {
        private readonly ICurrentUserManager currentUserManager;
        private readonly bool isEditEnabled;

        public DoorGroupDetailViewModel(ICurrentUserManager currentUserManager, ILogger logger, IInfoBarService infobarService, ObroRio.EasyAccess.Common.Core.Services.IUiServicesFacade uiServices)
            : base(logger, infobarService, uiServices)
        {
            EditValueChangingCommand = new SafeRelayCommand(OnEditValueChanging, Logger);
            this.currentUserManager = currentUserManager;
            // Read once at construction, so a permission change during the dialog's lifetime is
            // not picked up until it is reopened.
            isEditEnabled = this.currentUserManager.CanExecute(ComponentsActions.DoorGroupsManagementCreate);
        }

        
        public System.Windows.Input.ICommand EditValueChangingCommand { get; private set; }

        /// <summary>
        /// Fires on every edit, so the warning is set again each time a field changes on a group
        /// that holds doors.
        /// </summary>
        private void OnEditValueChanging()
        {
            // If this is a new door group created for the first time (user opened the DoorGroupDetail dialog and selected new door group creation), then there are no doors assigned to it,
            // so message should be displayed only when its not a new door group
            if (!EntityViewModel.IsNew && EntityViewModel.AssignedElectronicComponentList.Count > 0) {
                SetWarning(DoorGroupsStrings.EditingAffectsDoorInGroupMessage);
            }
        }

        public bool IsEditEnabled
        {
            get
            {
                return isEditEnabled;
            }
        }

        public void InitializeEditingCollections()
        {
            this.EntityViewModel.InitializeElectronicComponentList();
            this.EntityViewModel.LoadAvailableDoorGroupCodes();
        }

        /// <summary>
        /// The base close message is sent first; the refresh only follows when DoorGroupCreated is
        /// set.
        /// </summary>
        protected override void SendCloseMessageOnCancel()
        {
            base.SendCloseMessageOnCancel();

            //If door group was new entity and it was not saved on DB we need to refresh grid
            if (EntityViewModel.DoorGroupCreated)
            {
                this.MessengerInstance.Send(
                    new RefreshGridRowMessage<DoorGroupViewModel>(this.EntityViewModel.Id));
            }
        }


        /// <summary>
        /// Both conditions must hold; a user without DoorGroupCreate can never save, whatever the
        /// base class allows.
        /// </summary>
        protected override bool OnSaveCommandCanExecute()
        {
            return this.isEditEnabled && base.OnSaveCommandCanExecute();
        }
    }
}
