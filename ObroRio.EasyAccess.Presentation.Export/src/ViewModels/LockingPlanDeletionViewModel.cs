/*
 * Backs a modal locking-plan deletion dialog with two deletion flags and a selected plan id. The
 * caller supplies plans through SetAvailableLockingPlans, which preselects a default.
 * ExecuteCommand and CancelCommand close the window by sending a ModalWindowCloseMessage that
 * carries OK or Cancel.
 */
using GalaSoft.MvvmLight;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Input;

using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Export.ViewModels
{
    public class LockingPlanDeletionViewModel : ViewModelBase, ILockingPlanDeletionOption
    {
        public LockingPlanDeletionViewModel(ILogger logger) {
            this.logger = logger;

            executeCommand = new SafeRelayCommand(() => CloseWindow(DialogResult.OK), this.logger);
            cancelCommand = new SafeRelayCommand(() => CloseWindow(DialogResult.Cancel), this.logger);
        }

        private void CloseWindow(DialogResult result)
        {
            MessengerInstance.Send(new ModalWindowCloseMessage { Result = result });
        }  
        
        public bool LockingPlanDeletion
        {
            get { return lockingPlanDeletion; }
            // Raises PropertyChanged on every assignment, even an unchanged one, unlike
            // SelectedLockingPlanId.
            set
            {
                lockingPlanDeletion = value;
                RaisePropertyChanged(nameof(LockingPlanDeletion));
            }
        }

        public bool DeletePersonalData
        {
            get { return deletePersonalData; }
            set
            {
                deletePersonalData = value;
                RaisePropertyChanged(() => DeletePersonalData);
            }
        }

        public ICommand CancelCommand => cancelCommand;

        public ICommand ExecuteCommand => executeCommand;


        private const string DefaultSelectedLockingplan = "80000";

        private readonly ICommand cancelCommand;
        private readonly ICommand executeCommand;
        private readonly ILogger logger;

        private bool lockingPlanDeletion;
        private bool deletePersonalData;
        private List<LockingPlanInfo> lockingPlans;
        private int selectedLockingPlanId;

        /// <summary>
        /// Returns a copy, so callers cannot alter the stored list. Call SetAvailableLockingPlans
        /// first, because a null list makes the List constructor throw.
        /// </summary>
        public IEnumerable<LockingPlanInfo> LockingPlans => new List<LockingPlanInfo>(lockingPlans);

        public int SelectedLockingPlanId
        {
            get { return selectedLockingPlanId; }
            set
            {
                if (selectedLockingPlanId == value) return;
                    selectedLockingPlanId = value;
                    RaisePropertyChanged(() => SelectedLockingPlanId);
            }
        }

        /// <summary>
        /// Stores the given list itself, not a copy. On a non-empty list it preselects the plan
        /// whose number equals DefaultSelectedLockingplan: a match with Id 5 selects 5, and no
        /// match selects 0. An empty list keeps the old selection. Setting the field directly
        /// raises no PropertyChanged.
        /// </summary>
        public void SetAvailableLockingPlans(List<LockingPlanInfo> lockingPlanInfo)
        {
            lockingPlans = lockingPlanInfo;
            if (lockingPlans.Count > 0)
            {
                var defaultItem = lockingPlans.FirstOrDefault(plan => plan.LockingPlanNumber == DefaultSelectedLockingplan);
                selectedLockingPlanId = defaultItem?.Id ?? 0;
            }
        }
    }
}
