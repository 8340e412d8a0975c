/*
 * Row view model for a single job transfer entity, used by grids that list transfers. The
 * constructor translates each change of the transfer into an EntityChangeItem once and keeps them
 * in a BindingList, while the status text is localized on each read. Clicking the Id sends a
 * message that opens either the active or the archived transfers grid, chosen by the transfer's
 * status.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using ObroRio.EasyAccess.Common.Core.Helpers;
using JobTransferStatusModel = ObroRio.EasyAccess.Common.Localization.Model.Job.JobTransferStatus;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Changes;
using ObroRio.EasyAccess.Data.Model.Jobs;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Common.ViewModels {
    public class TransferRowItemViewModel : ViewModelBase
    {
        private readonly IJobManager jobManager;
        private readonly JobTransfer transfer;
        private readonly ILogger logger;
        private readonly bool hideJobNumber;
        private SafeRelayCommand idLinkClickedCommand;

        public TransferRowItemViewModel(JobTransfer transfer, IJobManager jobManager,
            ChangeTranslationManager changeTranslationManager, ILogger logger, bool hideJobNumber = false)
        {
            this.jobManager = jobManager;
            this.transfer = transfer;
            this.hideJobNumber = hideJobNumber;
            this.logger = logger;

            // translate all change definitions
            var changes = transfer.Changes.Select(ch => new EntityChangeItem(ch, changeTranslationManager)).ToList();
            // The changes are translated here, so the list reflects the transfer's changes as they
            // were at construction.
            Changes = new BindingList<EntityChangeItem>(changes);
        }
       
        /// <summary>
        /// The job number is hidden when the caller asks for it or when the status is Available; an
        /// Available transfer with JobNumber 17 shows null.
        /// </summary>
        public int? JobNumber => hideJobNumber || transfer.JobTransferStatusId == (int)JobTransferStatusModel.EnumValues.Available
            ? (int?)null
            : transfer.JobNumber;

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
        /// DateTime.MinValue stands for an unset time and is shown as empty.
        /// </summary>
        public DateTime? TransferTime => transfer.TransferTime != DateTime.MinValue ? transfer.TransferTime : (DateTime?)null;

        public BindingList<EntityChangeItem> Changes { get; private set; }

        /// <summary>
        /// This command has no can-execute check and is created with the logger passed to
        /// SafeRelayCommand.
        /// </summary>
        public ICommand IdLinkClicked =>
            idLinkClickedCommand ?? (idLinkClickedCommand = new SafeRelayCommand(
                OnIdLinkClicked, logger));

        private void OnIdLinkClicked()
        {
            // Only the transfer Id is filled in; the other four slots stay null.
            var args = new Tuple<int?, int?, int?, int?, int?>(transfer.Id, null, null, null, null);

            // Available, Edited and Transferred open JobTransfersGrid; StoredInJob and Finished
            // open JobTransfersArchivedGrid; any other status throws NotImplementedException.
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
    }
}
