/*
 * Base view model for transfer screens that split jobs into an assigned list and an unassigned
 * list and move the user's selected jobs between them with two commands. Each move copies the
 * current selection, moves the items inside a BindingListEventsPostponer that covers both lists,
 * clears the selection, points the current item at the first remaining job, and resets the focused
 * row handle to -1. After every move, the inherited IsSpaceAvailable is run again and its result
 * stored. The transfer command can run only when the base class allows it, at least one job is
 * assigned, and the last space check passed.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Communication.Job.JobErrors;
using ObroRio.EasyAccess.Data.Formatters;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Utils;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using Utility.Logging;

namespace ObroRio.EasyAccess.Communication.ProgrammingDevice.ViewModels
{
    public abstract class JobListTransferViewModelBase : JobTransferViewModelBase
    {
        #region Fields

        // Used for UI
        private BindingList<JobTransferViewModelItem> unassignedJobs;

        private BindingList<JobTransferViewModelItem> assignedJobs;

        private JobTransferViewModelItem currentUnassignedJob;

        private JobTransferViewModelItem currentAssignedJob;

        /// <summary>
        /// Result of the last IsSpaceAvailable check. It starts true so transfer is not blocked
        /// before any move, and it is recomputed only by the assign and unassign commands.
        /// </summary>
        private bool jobWithinSizeLimit;

        /// <summary>
        /// Written as -1 after each move by the matching command.
        /// </summary>
        private int selectedAssignedJobsFocusedRowHandle;
        private int selectedUnassignedJobsFocusedRowHandle;

        #endregion

        #region Constructors

        protected JobListTransferViewModelBase(IDeviceManager deviceManager,
            ILogger logger,
            IJobManager jobManager,
            IPelriRel pelriRel,
            IFormattersManager formattersManager,
            ICurrentUserManager userManager,
            IUiServicesFacade uiServicesFacade,
            IJobErrorReport jobErrorReport)
            : base(deviceManager, logger, jobManager, pelriRel, formattersManager, userManager, uiServicesFacade,
                jobErrorReport)
        {
            assignedJobs = new BindingList<JobTransferViewModelItem>();
            unassignedJobs = new BindingList<JobTransferViewModelItem>();
            // The commands read these selection lists, so each list must hold the items picked in
            // its matching list.
            SelectedAssignedJobs = new BindingList<JobTransferViewModelItem>();
            SelectedUnassignedJobs = new BindingList<JobTransferViewModelItem>();

            // Each command can run only while its selection list is non-empty.
            AssignJobCommand = new SafeRelayCommand(AssignCommandExecute, AssignCommandCanExecute);
            UnassignJobCommand = new SafeRelayCommand(UnassignCommandExecute, UnassignCommandCanExecute);
            ModifiedEntityList = new List<int>();

            jobWithinSizeLimit = true;
        }

        #endregion

        #region Properties

        public BindingList<JobTransferViewModelItem> AssignedJobs
        {
            get { return assignedJobs; }
            protected set { Set(() => AssignedJobs, ref assignedJobs, value); }
        }

        public JobTransferViewModelItem CurrentAssignedJob
        {
            get { return currentAssignedJob; }
            set { Set(() => CurrentAssignedJob, ref currentAssignedJob, value); }
        }

        public BindingList<JobTransferViewModelItem> UnassignedJobs
        {
            get { return unassignedJobs; }
            protected set { Set(() => UnassignedJobs, ref unassignedJobs, value); }
        }

        public JobTransferViewModelItem CurrentUnassignedJob
        {
            get { return currentUnassignedJob; }
            set { Set(() => CurrentUnassignedJob, ref currentUnassignedJob, value); }
        }

        public BindingList<JobTransferViewModelItem> SelectedAssignedJobs { get; }

        public BindingList<JobTransferViewModelItem> SelectedUnassignedJobs { get; }

        /// <summary>
        /// Raises PropertyChanged on every write, even when the value is unchanged, so resetting to
        /// -1 always notifies.
        /// </summary>
        public int SelectedAssignedJobsFocusedRowHandle
        {
            get { return selectedAssignedJobsFocusedRowHandle; }
            set
            {
                selectedAssignedJobsFocusedRowHandle = value;
                RaisePropertyChanged(() => SelectedAssignedJobsFocusedRowHandle);
            }
        }

        public int SelectedUnassignedJobsFocusedRowHandle
        {
            get { return selectedUnassignedJobsFocusedRowHandle; }
            set
            {
                selectedUnassignedJobsFocusedRowHandle = value;
                RaisePropertyChanged(() => SelectedUnassignedJobsFocusedRowHandle);
            }
        }

        public ICommand AssignJobCommand { get; }

        public ICommand UnassignJobCommand { get; }

        public IList<int> ModifiedEntityList { get; }

        #endregion

        #region Methods
        /// <summary>
        /// Example: with unassigned [A, B, C] and selection [A, C], after this runs unassigned is
        /// [B], assigned gains A and C in that order, CurrentUnassignedJob is B, and the selection
        /// is empty.
        /// </summary>
        protected virtual void AssignCommandExecute()
        {
            // The copy lets the loop work on a fixed set even if the selection list changes while
            // items are moved.
            var selectedJobs = SelectedUnassignedJobs.ToArray();

            using (new BindingListEventsPostponer<JobTransferViewModelItem>(assignedJobs, unassignedJobs))
            {
                foreach (var item in selectedJobs)
                {
                    unassignedJobs.Remove(item);
                    assignedJobs.Add(item);
                }
            }
            SelectedUnassignedJobs.Clear();
            // Null when every job has been assigned.
            CurrentUnassignedJob = unassignedJobs.FirstOrDefault();
            
            // Read by TransferCommandCanExecute, so adding jobs past the available space disables
            // transfer.
            jobWithinSizeLimit = IsSpaceAvailable();

            SelectedUnassignedJobsFocusedRowHandle = -1;
        }

        private bool AssignCommandCanExecute()
        {
            return SelectedUnassignedJobs.Count > 0;
        }

        protected virtual void UnassignCommandExecute()
        {
            // Same steps as AssignCommandExecute, in the opposite direction.
            var selectedJobs = SelectedAssignedJobs.ToArray();

            using (new BindingListEventsPostponer<JobTransferViewModelItem>(assignedJobs, unassignedJobs))
            {
                foreach (var item in selectedJobs)
                {
                    AssignedJobs.Remove(item);
                    UnassignedJobs.Add(item);
                }
            }

            SelectedAssignedJobs.Clear();
            CurrentAssignedJob = assignedJobs.FirstOrDefault();
            
            jobWithinSizeLimit = IsSpaceAvailable();

            SelectedAssignedJobsFocusedRowHandle = -1;
        }

        private bool UnassignCommandCanExecute()
        {
            return SelectedAssignedJobs.Count > 0;
        }

        /// <summary>
        /// Example: the base allows transfer and three jobs are assigned, but the last space check
        /// failed, so the result is false until a job is unassigned and the check passes again.
        /// </summary>
        protected override bool TransferCommandCanExecute()
        {
            return base.TransferCommandCanExecute() && AssignedJobs.Count > 0 && jobWithinSizeLimit;
        }

        #endregion
    }
}
