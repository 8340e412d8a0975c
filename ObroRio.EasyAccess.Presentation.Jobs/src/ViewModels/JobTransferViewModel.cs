/*
 * Wraps one job transfer record as a grid row and exposes its fields as read-only display values,
 * such as a localized status, a device label and nullable ids and times. The grid builds each row
 * through the constructor and SetEntity, then calls SetJobNumberVisibility to decide whether
 * JobNumber is shown. Link commands send OpenViewWithFocusMessage so that another grid opens
 * focused on the related medium, component, UIU or VNT. Expanding a row sets IsBusy, loads the
 * entity changes asynchronously into Changes, and then sets IsExpanded and clears IsBusy.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Localization.Model.Job;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Changes;
using ObroRio.EasyAccess.Data.DataLayer;
using ObroRio.EasyAccess.Data.ReadStore.Jobs;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Helpers;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;

namespace ObroRio.EasyAccess.Presentation.Jobs.ViewModels
{
    public class JobTransferViewModel : EditableEntityViewModel<Transfer>, IEntityViewModelWithDetails<Transfer>
    {
        private readonly IJobManager jobManager;
        private readonly ChangeTranslationManager changeTranslationManager;
        /// <summary>
        /// Stored inverted so the default false shows the job number until the grid calls
        /// SetJobNumberVisibility(false).
        /// </summary>
        private bool hideJobNumber;
        public bool IsExpanded { get; private set; }

        public int? MediumId => Entity.MediumId;
        public int? MediumCode => Entity.MediumCode;
        public int? ElectronicComponentId => Entity.ElectronicComponentId;
        public int? VntNumber => Entity.Vnt?.Code;
        public int? VntId => Entity.VntId;
        public int? UiuNumber => Entity.Uiu?.Code;
        public int? UiuId => Entity.UiuId;
        public int? CylinderCode => Entity.CylinderCode;
        /// <summary>
        /// Looks up the status name by the entity's status id, then localizes that name through the
        /// job transfer status enum resources.
        /// </summary>
        public string JobTransferStatus => base.LocalizeKeyCode(jobManager.GetJobTransferStatusIdsAndNames(false)[Entity.JobTransferStatusId], ObroRio.EasyAccess.Common.Localization.Model.Job.JobTransferStatus.EnumNames.ResourceManager);
        public int? JobNumber => hideJobNumber ? (int?)null : Entity.JobNumber;
        public DateTime? FinishedTime => Entity.FinishedTime;
        /// <summary>
        /// A stored DateTime.MinValue means no transfer has happened yet, so it is shown as an
        /// empty cell instead of year 0001.
        /// </summary>
        public DateTime? TransferTime => (Entity.TransferTime == DateTime.MinValue) ? (DateTime?)null : Entity.TransferTime;
        public string DeviceNumber
        {
            // Sources are tried in order and the first non-null one wins: the device serial, then
            // "MC" plus the mutation medium code (MediumCode 42 gives "MC42"), then the ELM device
            // serial, else an empty string.
            get
            {
                if (Entity.Device != null)
                {
                    return Entity.Device.SerialNumber;
                }
                else if (Entity.MutationMedium != null)
                {
                    return $"MC{Entity.MutationMedium.MediumCode}";
                }
                else if (Entity.ElmDevice != null)
                {
                    return Entity.ElmDevice.SerialNumber;
                }
                return string.Empty;
            }
        }
        public string User => Entity.User;
        public string PersonFirstName => Entity.PersonFirstName;
        public string PersonLastName => Entity.PersonLastName;
        public string PropertyName => Entity.Property;
        public string BuildingName => Entity.BuildingName;
        public string FloorName => Entity.FloorName;
        public string TenantCompany => Entity.TenantCompany;
        public string RoomName => Entity.RoomName;
        public bool IsFailedJob => Entity.FailedExecution;

        private ObservableCollection<EntityChangeItem> changes;

        public ObservableCollection<EntityChangeItem> Changes
        {
            get { return changes; }
            private set { Set(ref changes, value); }
        }

        public JobTransferViewModel(IJobManager jobManager,
                   IUnitOfWorkService unitOfWork,
                   IUiServicesFacade uiServicesFacade,
                   ChangeTranslationManager changeTranslationManager,
                   ViewModelParameters viewModelParameters = null)
            : base(jobManager.TransferManipulator, unitOfWork, uiServicesFacade, viewModelParameters)
        {
            this.jobManager = jobManager;
            this.changeTranslationManager = changeTranslationManager;
        }

        #region Detail Commands
        /// <summary>
        /// Each link command is created on first access and cached. Its CanExecute is re-evaluated
        /// from the current ids, so the link is disabled when the related id is missing.
        /// </summary>
        SafeRelayCommand uiuNumberLinkClickedCommand;
        public ICommand UiuNumberLinkClicked
        {
            get
            {
                return uiuNumberLinkClickedCommand ??
                       (uiuNumberLinkClickedCommand = new SafeRelayCommand(OnUiuNumberLinkClicked, () => this.UiuId.HasValue));
            }
        }

        void OnUiuNumberLinkClicked()
        {
            MessengerInstance.Send(new OpenViewWithFocusMessage("UiuGrid", this.UiuId));
        }

        SafeRelayCommand vntNumberLinkClickedCommand;
        public ICommand VntNumberLinkClicked
        {
            get
            {
                return vntNumberLinkClickedCommand ??
                       (vntNumberLinkClickedCommand = new SafeRelayCommand(OnVntNumberLinkClicked, () => this.VntId.HasValue));
            }
        }

        void OnVntNumberLinkClicked()
        {
            MessengerInstance.Send(new OpenViewWithFocusMessage("VntGrid", this.VntId));
        }

        SafeRelayCommand idLinkClickedCommand;
        public ICommand IdLinkClicked
        {
            // Unlike the UIU and VNT number links above, the IdLink commands also treat an id of 0
            // as absent. For example, UiuId 0 enables UiuNumberLinkClicked but disables
            // IdLink3Clicked.
            get
            {
                return idLinkClickedCommand ??
                       (idLinkClickedCommand = new SafeRelayCommand(IdLinkClickedExecute, () => this.MediumId.HasValue && this.MediumId.Value != 0));
            }
        }

        SafeRelayCommand idLink2ClickedCommand;
        public ICommand IdLink2Clicked
        {
            get
            {
                return idLink2ClickedCommand ??
                       (idLink2ClickedCommand = new SafeRelayCommand(IdLink2ClickedExecute, () => this.ElectronicComponentId.HasValue && this.ElectronicComponentId.Value != 0));
            }
        }

        SafeRelayCommand idLink3ClickedCommand;
        public ICommand IdLink3Clicked
        {
            get
            {
                return idLink3ClickedCommand ??
                       (idLink3ClickedCommand = new SafeRelayCommand(IdLink3ClickedExecute, () => this.UiuId.HasValue && this.UiuId.Value != 0));
            }
        }

        SafeRelayCommand idLink4ClickedCommand;
        public ICommand IdLink4Clicked
        {
            get
            {
                return idLink4ClickedCommand ??
                       (idLink4ClickedCommand = new SafeRelayCommand(IdLink4ClickedExecute, () => this.VntId.HasValue && this.VntId.Value != 0));
            }
        }

        private void IdLinkClickedExecute()
        {
            MessengerInstance.Send(new OpenViewWithFocusMessage("MediaGrid", this.MediumId));
        }

        private void IdLink2ClickedExecute()
        {
            MessengerInstance.Send(new OpenViewWithFocusMessage("ElectronicComponentsGrid", this.ElectronicComponentId));
        }

        private void IdLink3ClickedExecute()
        {
            MessengerInstance.Send(new OpenViewWithFocusMessage("UiuGrid", this.UiuId));
        }

        private void IdLink4ClickedExecute()
        {
            MessengerInstance.Send(new OpenViewWithFocusMessage("VntGrid", this.VntId));
        }
        #endregion

        public bool IsResetting { get; private set; }
        public void ResetEntity(int id)
        {
            // do nothing because JobTransfer cannot be refreshed by itself
        }

        /// <summary>
        /// Details are not reloaded here; the callback is invoked at once so the caller can
        /// continue.
        /// </summary>
        public void RefreshExpandedDetails(Action doneCallback)
        {
            doneCallback?.Invoke();
        }

        /// <summary>
        /// Schedules load of job transfer detail including entity changes for the job transfer if the load is not already scheduled.
        /// </summary>
        public void ExpandDetails(RowAllowEventArgs args = null, Action doneCallback = null)
        {
            // While a load is pending, the expansion is refused through the helper, so a second
            // concurrent load cannot start.
            if (IsBusy)
            {
                ExpandHelper.RefuseExpandAction(args, doneCallback);
                return;
            }

            if (args != null)
            {
                // The row is allowed to open immediately, and its change list fills in when the
                // background load completes.
                args.Allow = true;
                args.Handled = true;
            }

            LoadDetailsAsync(doneCallback);
        }

        private void LoadDetailsAsync(Action doneCallback)
        {
            // Setting IsBusy before dispatching makes ExpandDetails refuse repeated clicks until
            // the success or failure handler clears it. The continuation replaces Changes through
            // Set, so bindings see a new collection instead of a mutated one.
            IsBusy = true;
            UiServices.DispatcherService.RunAsyncAndContinue(LoadData, data =>
            {
                Changes = new ObservableCollection<EntityChangeItem>(data);
                IsExpanded = true;
                IsBusy = false;
            }, OnLoadDetailFailed, doneCallback);
        }

        /// <summary>
        /// Runs as the asynchronous part of LoadDetailsAsync. It queries changes by the transfer id
        /// together with the four related ids and wraps each change with the shared translation
        /// manager. A null query result yields an empty collection rather than null.
        /// </summary>
        private ICollection<EntityChangeItem> LoadData()
        {
            ICollection<EntityChangeItem> entityChanges = new System.Collections.ObjectModel.Collection<EntityChangeItem>();

            var changes = jobManager.GetEntityChangeItemsForJobTransfer(this.Id, this.MediumId, this.ElectronicComponentId, this.UiuId, this.VntId);

            if (changes != null)
            {
                foreach (var change in changes)
                {
                    entityChanges.Add(new EntityChangeItem(change, changeTranslationManager));
                }
            }

            return entityChanges;
        }

        /// <summary>
        /// The row is still marked expanded so it stays open, and Changes keeps its previous value,
        /// which is null if no load has succeeded yet.
        /// </summary>
        protected void OnLoadDetailFailed(Exception e)
        {
            IsBusy = false;
            IsExpanded = true;

            MessengerInstance.Send(OpenInfoBarMessage.CreateError("Es ist ein Fehler beim Laden des Details aufgetreten!"));
        }

        /// <summary>
        /// When a reset is in progress, only the flag is cleared and the expansion state is left as
        /// it is; otherwise the row is marked expanded. Busy is cleared in both cases.
        /// </summary>
        protected void OnLoadDetailsEnd()
        {
            if (IsResetting)
            {
                IsResetting = false;
            }
            else
            {
                IsExpanded = true;
            }
            IsBusy = false;
        }

        protected void OnLoadDetailsBegin()
        {
            IsBusy = true;
        }

        /// <summary>
        /// Only the flag changes: args is ignored and Changes is kept, and the next expansion
        /// replaces it with a fresh load.
        /// </summary>
        public void CollapseDetails(RowAllowEventArgs args)
        {
            IsExpanded = false;
        }

        public void SetJobNumberVisibility(bool visible)
        {
            hideJobNumber = !visible;
        }
    }
}
