/*
 * Row view model over a read-store transfer record, the counterpart of TransferRowItemViewModel
 * for read-model data. It exposes the record's ids and codes, a combined target label, a localized
 * status and the translated changes, which are held in an ObservableCollection filled once in the
 * constructor. Three commands, each created on first use, send messages. The Id link opens the
 * active or archived transfers grid with all related ids. The component and medium links open
 * their grids focused on the related row and are enabled only when that id is set.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using ObroRio.EasyAccess.Common.Core.Helpers;
using JobTransferStatusModel = ObroRio.EasyAccess.Common.Localization.Model.Job.JobTransferStatus;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Changes;
using ObroRio.EasyAccess.Data.ReadStore.Jobs;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Common.ViewModels {
    public class TransferViewModelItem : ViewModelBase
    {
        private readonly IJobManager jobManager;
        private readonly Transfer transfer;
        private readonly ILogger logger;
        private readonly bool hideJobNumber;
        private SafeRelayCommand idLinkClickedCommand;
        private ICommand componentLinkClickCommand;
        private ICommand mediumLinkClickCommand;

        /// <summary>
        /// Fixed values: a row never uses a stored job and always reports an estimated size of 0.
        /// </summary>
        public bool UseStoredJob => false;

        public int EstimatedJobSize => 0;

        /// <summary>
        /// The cylinder code takes precedence over the medium code. Cylinder 123 with medium 45
        /// gives "SC123", medium 45 alone gives "MC45", and neither gives an empty string.
        /// </summary>
        public string TargetIdentification
        {
            get
            {
                if (transfer.CylinderCode != null)
                {
                    return "SC" + transfer.CylinderCode;
                }

                if (transfer.MediumCode != null)
                {
                    return "MC" + transfer.MediumCode;
                }

                return string.Empty;
            }
        }

        public int? MediumId => transfer.MediumId;

        public int? MediumCode => transfer.MediumCode;

        public int? ElectronicComponentId => transfer.ElectronicComponentId;

        public int? UiuDeviceId => transfer.UiuId;

        public int? VntDeviceId => transfer.VntId;

        public int? CylinderCode => transfer.CylinderCode;

        public string JobTransferStatus
        {
            get
            {
                // return the translated string
                var nameKey = jobManager.GetJobTransferStatusIdsAndNames(false)[transfer.JobTransferStatusId];
                return LocalizeKeyCode(nameKey, JobTransferStatusModel.EnumNames.ResourceManager);
            }
        }
       
        /// <summary>
        /// Only the hideJobNumber flag hides the number here; unlike the row for job transfer
        /// entities, the status is not checked.
        /// </summary>
        public int? JobNumber => hideJobNumber ? null : transfer.JobNumber;

        public DateTime? FinishedTime => transfer.FinishedTime;

        /// <summary>
        /// DateTime.MinValue stands for an unset time and is shown as empty.
        /// </summary>
        public DateTime? TransferTime => transfer.TransferTime != DateTime.MinValue ? transfer.TransferTime : (DateTime?)null;

        public string User => transfer.User;

        public ObservableCollection<EntityChangeItem> Changes { get; private set; }

        public TransferViewModelItem(Transfer transfer, IJobManager jobManager,
            ChangeTranslationManager changeTranslationManager, ILogger logger, bool hideJobNumber = false)
        {
            this.jobManager = jobManager;
            this.transfer = transfer;
            // The collection must exist before the loop below fills it with one translated
            // EntityChangeItem per stored change, in their stored order.
            Changes = new ObservableCollection<EntityChangeItem>();
            this.hideJobNumber = hideJobNumber;
            this.logger = logger;

            // translate all change definitions
            foreach (var dbChange in this.transfer.Changes)
            {
                var change = new EntityChangeItem(dbChange, changeTranslationManager);
                Changes.Add(change);
            }
        }

        public ICommand IdLinkClicked =>
            idLinkClickedCommand ?? (idLinkClickedCommand = new SafeRelayCommand(
                OnIdLinkClicked, logger));

        /// <summary>
        /// Enabled only while ElectronicComponentId has a value; the medium link below follows the
        /// same rule with MediumId.
        /// </summary>
        public ICommand ComponentIdLinkClicked =>
            componentLinkClickCommand ?? (componentLinkClickCommand = new SafeRelayCommand(
                OnComponentLinkClick, () => ElectronicComponentId.HasValue));

        public ICommand MediumIdLinkClicked =>
            mediumLinkClickCommand ?? (mediumLinkClickCommand = new SafeRelayCommand(
                OnMediumLinkClick, () => MediumId.HasValue));

        private void OnIdLinkClicked()
        {
            // Unlike the entity row, the tuple also carries the medium, electronic component, UIU
            // and VNT ids, and any of these may be null.
            var args = new Tuple<int?, int?, int?, int?, int?>(transfer.Id, MediumId,
                ElectronicComponentId, UiuDeviceId, VntDeviceId);

            // Same status routing as for job transfer entities: any status not listed throws
            // NotImplementedException.
            switch (transfer.JobTransferStatusId)
            {
                case (int)JobTransferStatusModel.EnumValues.Available:
                case (int)JobTransferStatusModel.EnumValues.Edited:
                case (int)JobTransferStatusModel.EnumValues.Transferred:
                    MessengerInstance.Send(new OpenViewMessage("JobTransfersGrid", args));
                    break;
                case (int)JobTransferStatusModel.EnumValues.StoredInJob:
                case (int)JobTransferStatusModel.EnumValues.Finished:
                    MessengerInstance.Send(new OpenViewMessage("JobTransfersArchivedGrid", args));
                    break;
                default:
                    throw new NotImplementedException("OnIdLinkClicked");
            }
        }

        /// <summary>
        /// Both links send the nullable id as the focus target, and their can-execute checks enable
        /// them only when that id has a value.
        /// </summary>
        private void OnComponentLinkClick() => MessengerInstance.Send(new OpenViewWithFocusMessage("ElectronicComponentsGrid", ElectronicComponentId));

        private void OnMediumLinkClick() => MessengerInstance.Send(new OpenViewWithFocusMessage("MediaGrid", MediumId));
    }
}
