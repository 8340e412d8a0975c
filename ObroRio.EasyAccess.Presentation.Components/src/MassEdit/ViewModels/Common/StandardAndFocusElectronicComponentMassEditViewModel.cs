/*
 * Base view model for mass-editing electronic components whose items carry allowed-media lists.
 * Each mass-edit setting pairs a bool flag with a nullable value that is read from and written to
 * the base class's mass-edit store. Four BindingLists form two move-between pairs: available
 * versus chosen media to allow, and available versus chosen media to disallow. After each move,
 * the chosen ids are pushed to every item in ItemsToEdit. Assigning or unassigning items rebuilds
 * the two available lists from AllMedia and the items' AllowedMedia.
 */
using Autofac;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using GalaSoft.MvvmLight.Messaging;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.DataLayer;
using ObroRio.EasyAccess.Data.ReadStore;
using ObroRio.EasyAccess.Data.ReadStore.Components.Common;
using ObroRio.EasyAccess.Data.WriteStore;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using Utility.Logging;
using ObroRio.EasyAccess.Presentation.Common.Utils;

namespace ObroRio.EasyAccess.Presentation.Components.MassEdit.ViewModels.Common
{
    /// <summary>
    /// The constraint gives every edited item SetMediaToAllow, SetMediaToDisallow and AllowedMedia,
    /// which the media-list code below calls on each element of ItemsToEdit.
    /// </summary>
    public abstract class StandardAndFocusElectronicComponentMassEditViewModel<TComponentViewModel> : ElectronicComponentsMassEditViewModel<TComponentViewModel>
        where TComponentViewModel : IStandardAndFocusComponentItemViewModel
    {
        private readonly IMassEditQuery massEditQuery;
        protected readonly ILogger Logger;

        /// <summary>
        /// This is the full pool the available lists are built from. It starts as an empty array,
        /// so until it is replaced ResetAllowedMediaAssignableCollections offers no media in either
        /// list.
        /// </summary>
        protected MediumItemViewModel[] AllMedia { get; set; }
        /// <summary>
        /// Read once in the constructor and not refreshed afterwards.
        /// </summary>
        public bool IsLockingPlanSeaNet { get; private set; }


        #region Mass Edit Propeties
        /// <summary>
        /// Clearing this flag removes the stored OperationModeLed mass-edit value and raises a
        /// change for OperationModeLed, so a bound editor re-reads the value. Setting the flag
        /// raises a change only for the flag itself.
        /// </summary>
        public bool OperationModeLedMassEdit
        {
            get { return operationModeLedMassEdit; }
            set
            {
                operationModeLedMassEdit = value;
                RaisePropertyChanged(() => OperationModeLedMassEdit);

                if (!value)
                {
                    RemoveMassEditValue<bool>(m => m.OperationModeLed);
                    RaisePropertyChanged(() => OperationModeLed);
                }
            }
        }
        
         public bool? OperationModeLed
         {
             // Reads and writes go through the base mass-edit store, keyed by the OperationModeLed
             // member expression.
             get { return (bool?)GetMassEditValue<bool>(m => m.OperationModeLed); }
             set { SetMassEditValue<bool>(m => m.OperationModeLed, value); }
         }
         private bool operationModeLedMassEdit;
      
         /// <summary>
         /// Toggling this flag raises a change only for itself. Any stored
         /// WriteTransactionsOnMedium value is left in place either way.
         /// </summary>
         public bool WriteTransactionsOnMediumMassEdit
         {
             get { return writeTransactionsOnMediumMassEdit; }
             set
             {
                 writeTransactionsOnMediumMassEdit = value;
                 RaisePropertyChanged(() => WriteTransactionsOnMediumMassEdit);
             }
         }

        public bool? WriteTransactionsOnMedium
        {
            // Maps to the items' WriteTransactionOnMedium member.
            get => (bool?)GetMassEditValue<bool>(m => m.WriteTransactionOnMedium);
            set => SetMassEditValue(m => m.WriteTransactionOnMedium, value);
        }
        private bool writeTransactionsOnMediumMassEdit;

        /// <summary>
        /// Toggling raises a change for LogBatteryStatus as well, so its editor re-reads. The
        /// stored value is not removed when the flag is cleared.
        /// </summary>
        public bool LogBatteryStatusMassEdit
        {
            get { return logBatteryStatusMassEdit; }
            set
            {
                logBatteryStatusMassEdit = value;
                RaisePropertyChanged(() => LogBatteryStatusMassEdit);
                RaisePropertyChanged(() => LogBatteryStatus);
            }
        }

        public bool? LogBatteryStatus
         {
             get { return (bool?)GetMassEditValue<bool>(m => m.LogBatteryStatus); }
             set { SetMassEditValue<bool>(m => m.LogBatteryStatus, value); }
         }
         private bool logBatteryStatusMassEdit;

         /// <summary>
         /// The backing field is numberOfBatteryStatusMassEdit, declared below the
         /// LogBatteryStatusCount property it pairs with.
         /// </summary>
         public bool LogBatteryStatusCountMassEdit
         {
             get { return numberOfBatteryStatusMassEdit; }
             set
             {
                 numberOfBatteryStatusMassEdit = value;
                 RaisePropertyChanged(() => LogBatteryStatusCountMassEdit);
                 RaisePropertyChanged(() => LogBatteryStatusCount);
             }
         }


         public int? LogBatteryStatusCount
         {
             // Count settings use the same store as the bool settings, with int? so the editor can
             // be empty.
             get { return (int?)GetMassEditValue<int>(m => m.LogBatteryStatusCount); }
             set { SetMassEditValue<int>(m => m.LogBatteryStatusCount, value); }
         }
         private bool numberOfBatteryStatusMassEdit;

         /// <summary>
         /// Like the other flags except OperationModeLedMassEdit, clearing this one refreshes
         /// LogTransactions but keeps its stored value.
         /// </summary>
         public bool LogTransactionsMassEdit
         {
             get { return logTransactionsMassEdit; }
             set
             {
                 logTransactionsMassEdit = value;
                 RaisePropertyChanged(() => LogTransactionsMassEdit);
                 RaisePropertyChanged(() => LogTransactions);
             }
         }

         public bool? LogTransactions
         {
             get { return (bool?)GetMassEditValue<bool>(m => m.LogTransactions); }
             set { SetMassEditValue<bool>(m => m.LogTransactions, value); }
         }
         private bool logTransactionsMassEdit;

         public bool LogTransactionsCountMassEdit
         {
             get { return logTransactionsCountMassEdit; }
             set
             {
                 logTransactionsCountMassEdit = value;
                 RaisePropertyChanged(() => LogTransactionsCountMassEdit);
                 RaisePropertyChanged(() => LogTransactionsCount);
             }
         }


         public int? LogTransactionsCount
         {
             get { return (int?)GetMassEditValue<int>(m => m.LogTransactionsCount); }
             set { SetMassEditValue<int>(m => m.LogTransactionsCount, value); }
         }
         private bool logTransactionsCountMassEdit;

         /// <summary>
         /// Same pattern: the flag refreshes AllowAccessOnError but does not clear its stored
         /// value.
         /// </summary>
         public bool AllowAccessOnErrorMassEdit
         {
             get { return allowAccessOnErrorMassEdit; }
             set
             {
                 allowAccessOnErrorMassEdit = value;
                 RaisePropertyChanged(() => AllowAccessOnErrorMassEdit);
                 RaisePropertyChanged(() => AllowAccessOnError);
             }
         }

         public bool? AllowAccessOnError
         {
             get { return (bool?)GetMassEditValue<bool>(m => m.AllowAccessOnError); }
             set { SetMassEditValue<bool>(m => m.AllowAccessOnError, value); }
         }
         private bool allowAccessOnErrorMassEdit;

         #endregion


         /// <summary>
         /// Media chosen to be allowed on all edited items. Its ids are sent to items on assignment
         /// and after each allow/undo move.
         /// </summary>
         public BindingList<MediumItemViewModel> MediaToAllow
         {
             get { return mediaToAllow; }
             set
             {
                 mediaToAllow = value;
                 RaisePropertyChanged(() => MediaToAllow);
             }
         }
        private BindingList<MediumItemViewModel> mediaToAllow = new BindingList<MediumItemViewModel>();


        /// <summary>
        /// The grid selection inside MediaToAllow. UndoAddMediaToAllowCommand moves these items
        /// back to AvailableMediaToAllow.
        /// </summary>
        public BindingList<MediumItemViewModel> SelectedMediaToAllow
        {
            get { return selectedMediaToAllow; }
            protected set
            {
                selectedMediaToAllow = value;
                RaisePropertyChanged(() => SelectedMediaToAllow);
            }
        }

        private BindingList<MediumItemViewModel> selectedMediaToAllow = new BindingList<MediumItemViewModel>();


        /// <summary>
        /// Replaced wholesale by ResetAllowedMediaAssignableCollections; the commands edit it in
        /// place.
        /// </summary>
        public BindingList<MediumItemViewModel> AvailableMediaToAllow
        {
            get { return availableMediaToAllow; }
            set
            {
                availableMediaToAllow = value;
                RaisePropertyChanged(() => AvailableMediaToAllow);
            }
        }
        
        private BindingList<MediumItemViewModel> availableMediaToAllow = new BindingList<MediumItemViewModel>();
        /// <summary>
        /// Items selected in AvailableMediaToAllow, which AddMediaToAllowCommand moves into
        /// MediaToAllow.
        /// </summary>
        private BindingList<MediumItemViewModel> selectedAvailableMediaToAllow = new BindingList<MediumItemViewModel>();
        public BindingList<MediumItemViewModel> SelectedAvailableMediaToAllow
        {
            get => selectedAvailableMediaToAllow; 
            set
            {
                selectedAvailableMediaToAllow = value;
                RaisePropertyChanged(() => SelectedAvailableMediaToAllow);
            }
        }


        /// <summary>
        /// Media that at least one edited item already allows and that are not yet chosen for
        /// disallowing. Rebuilt by ResetAllowedMediaAssignableCollections.
        /// </summary>
        public BindingList<MediumItemViewModel> AvailableMediaToDisallow
        {
            get { return availableMediaToDisallow; }
            set
            {
                availableMediaToDisallow = value;
                RaisePropertyChanged(() => AvailableMediaToDisallow);
            }
        }
    
        private BindingList<MediumItemViewModel> availableMediaToDisallow = new BindingList<MediumItemViewModel>();
        private BindingList<MediumItemViewModel> selectedAvailableMediaToDisallow = new BindingList<MediumItemViewModel>();
        public BindingList<MediumItemViewModel> SelectedAvailableMediaToDisallow
        {
            get => selectedAvailableMediaToDisallow;
            set
            {
                selectedAvailableMediaToDisallow = value;
                RaisePropertyChanged(() => SelectedAvailableMediaToDisallow);
            }
        }


        /// <summary>
        /// Media chosen to be disallowed; its ids go to every item through
        /// SetMediaToDisallowOnItems.
        /// </summary>
        public BindingList<MediumItemViewModel> MediaToDisallow
        {
            get { return mediaToDisallow; }
            set
            {
                mediaToDisallow = value;
                RaisePropertyChanged(() => MediaToDisallow);
            }
        }

        private BindingList<MediumItemViewModel> mediaToDisallow = new BindingList<MediumItemViewModel>();


        public BindingList<MediumItemViewModel> SelectedMediaToDisallow
        {
            get { return selectedMediaToDisallow; }
            set
            {
                selectedMediaToDisallow = value;
                RaisePropertyChanged(() => SelectedMediaToDisallow);
            }
        }

        private BindingList<MediumItemViewModel> selectedMediaToDisallow = new BindingList<MediumItemViewModel>();

        /// <summary>
        /// Each command sets the matching focused-row handle to -1 after clearing its selection.
        /// </summary>
        public int SelectedMediaToAllowFocusedRowHandle
        {
            get { return selectedMediaToAllowFocusedRowHandle; }
            set
            {
                selectedMediaToAllowFocusedRowHandle = value;
                RaisePropertyChanged(() => SelectedMediaToAllowFocusedRowHandle);
            }
        }

        public int SelectedAvailableMediaToAllowFocusedRowHandle
        {
            get { return selectedAvailableMediaToAllowFocusedRowHandle; }
            set
            {
                selectedAvailableMediaToAllowFocusedRowHandle = value;
                RaisePropertyChanged(() => SelectedAvailableMediaToAllowFocusedRowHandle);
            }
        }

        public int SelectedAvailableMediaToDisallowFocusedRowHandle
        {
            get { return selectedAvailableMediaToDisallowFocusedRowHandle; }
            set
            {
                selectedAvailableMediaToDisallowFocusedRowHandle = value;
                RaisePropertyChanged(() => SelectedAvailableMediaToDisallowFocusedRowHandle);
            }
        }

        public int SelectedMediaToDisallowFocusedRowHandle
        {
            get { return selectedMediaToDisallowFocusedRowHandle; }
            set
            {
                selectedMediaToDisallowFocusedRowHandle = value;
                RaisePropertyChanged(() => SelectedMediaToDisallowFocusedRowHandle);
            }
        }

        private int selectedMediaToAllowFocusedRowHandle;
        private int selectedAvailableMediaToAllowFocusedRowHandle;
        private int selectedAvailableMediaToDisallowFocusedRowHandle;
        private int selectedMediaToDisallowFocusedRowHandle;


        #region Commands
        /// <summary>
        /// Every command is a SafeRelayCommand given Logger, and each one moves its list's current
        /// selection.
        /// </summary>
        public ICommand AddMediaToAllowCommand { get; private set; }

        public ICommand UndoAddMediaToAllowCommand { get; private set; }

        public ICommand AddMediaToDisallowCommand { get; private set; }

        public ICommand UndoAddMediaToDisallowCommand { get; private set; }
        #endregion


        /// <summary>
        /// The logger is kept here rather than passed to the base. Logger must be assigned before
        /// the commands are built, because each command receives it.
        /// </summary>
        protected StandardAndFocusElectronicComponentMassEditViewModel(IMassEditQuery massEditQuery, ICurrentUserManager userManager,
            IComponentsManager componentsManager, IUiServicesFacade uiServicesFacade, ICommandBus commandBus, IInfoBarService infoBarService, 
            IPreventExitService preventExitService, IMessenger messenger, ILogger logger)
            : base(massEditQuery, userManager, componentsManager, uiServicesFacade, commandBus, infoBarService, preventExitService, messenger)
        {
            this.massEditQuery = massEditQuery;
            this.Logger = logger;

            AddMediaToAllowCommand = new SafeRelayCommand(AddToMediaToAllowCommandExecute, Logger);
            UndoAddMediaToAllowCommand = new SafeRelayCommand(UndoMediaToAllowCommandExecute, Logger);
            AddMediaToDisallowCommand = new SafeRelayCommand(AddMediaToDisallowCommandExecute, Logger);
            UndoAddMediaToDisallowCommand = new SafeRelayCommand(UndoAddMediaToDisallowCommandExecute, Logger);

            // An empty array, not null, so the Select/Except calls in
            // ResetAllowedMediaAssignableCollections work before any media are loaded.
            AllMedia = new MediumItemViewModel[] { };

            IsLockingPlanSeaNet = UserManager.IsCurrentLockingPlanSeaNet();
        }

        /// <summary>
        /// Base handling runs first. The newly assigned items then get the current allowed and
        /// disallowed id sets, and both available lists are recomputed across ItemsToEdit.
        /// </summary>
        protected override void OnAssigned(TComponentViewModel[] assignedItems)
        {
            base.OnAssigned(assignedItems);

            SetAllowedMediaToAddOnItems(assignedItems);
            SetMediaToDisallowOnItems(assignedItems);

            ResetAllowedMediaAssignableCollections();
        }

        /// <summary>
        /// Only the available lists are rebuilt here. The unassigned items' media settings are not
        /// changed by this method.
        /// </summary>
        protected override void OnUnassigned(TComponentViewModel[] unassignedItems)
        {
            base.OnUnassigned(unassignedItems);

            ResetAllowedMediaAssignableCollections();
        }

        /// <summary>
        /// Moves the selected available media into MediaToAllow, then sends the full id set to all
        /// edited items. The available list is edited directly instead of being rebuilt.
        /// </summary>
        private void AddToMediaToAllowCommandExecute()
        {
            // Both lists changed in the loop are wrapped in a BindingListEventsPostponer for the
            // length of the using block.
            using (new BindingListEventsPostponer<MediumItemViewModel>(new List<BindingList<MediumItemViewModel>> { availableMediaToAllow, mediaToAllow }))
            {
                // ToList copies the selection before the loop. The loop therefore runs over a
                // snapshot, not the live selection list, while items leave availableMediaToAllow.
                foreach (var item in selectedAvailableMediaToAllow.ToList())
                {
                    availableMediaToAllow.Remove(item);
                    mediaToAllow.Add(item);
                }
            }

            // Passes the complete current id array, not just the moved ids. Example: with ids 5
            // and 7 already chosen and 9 added, every item receives [5, 7, 9].
            SetAllowedMediaToAddOnItems(ItemsToEdit);

            SelectedAvailableMediaToAllow.Clear();
            SelectedAvailableMediaToAllowFocusedRowHandle = -1;
        }

        /// <summary>
        /// The reverse move. Each selected chosen medium returns to the available list, and the
        /// smaller id set is resent to every item, so undoing 9 from [5, 7, 9] sends [5, 7].
        /// </summary>
        private void UndoMediaToAllowCommandExecute()
        {
            using (new BindingListEventsPostponer<MediumItemViewModel>(new List<BindingList<MediumItemViewModel>> { availableMediaToAllow, mediaToAllow }))
            {
                foreach (var item in selectedMediaToAllow.ToList())
                {
                    mediaToAllow.Remove(item);
                    availableMediaToAllow.Add(item);
                }
            }

            SetAllowedMediaToAddOnItems(ItemsToEdit);

            SelectedMediaToAllow.Clear();
            SelectedMediaToAllowFocusedRowHandle = -1;
        }

        /// <summary>
        /// The snapshot is taken before the postponer is created. The disallow pair uses the same
        /// move-then-push order as the allow pair.
        /// </summary>
        private void AddMediaToDisallowCommandExecute()
        {
            var items = selectedAvailableMediaToDisallow.ToList();

            using (new BindingListEventsPostponer<MediumItemViewModel>(new List<BindingList<MediumItemViewModel>> { availableMediaToDisallow, mediaToDisallow }))
            {
                foreach (var item in items)
                {
                    availableMediaToDisallow.Remove(item);
                    mediaToDisallow.Add(item);
                }
            }

            SetMediaToDisallowOnItems(ItemsToEdit);

            selectedAvailableMediaToDisallow.Clear();
            SelectedAvailableMediaToDisallowFocusedRowHandle = -1;
        }
        /// <summary>
        /// Returns the selected disallowed media to the available list, then resends the remaining
        /// ids to every edited item.
        /// </summary>
        private void UndoAddMediaToDisallowCommandExecute()
        {
            var items = selectedMediaToDisallow.ToList();

            using (new BindingListEventsPostponer<MediumItemViewModel>(new List<BindingList<MediumItemViewModel>> { availableMediaToDisallow, mediaToDisallow }))
            {
                foreach (var item in items)
                {
                    mediaToDisallow.Remove(item);
                    availableMediaToDisallow.Add(item);
                }
            }

            SetMediaToDisallowOnItems(ItemsToEdit);

            selectedMediaToDisallow.Clear();
            SelectedMediaToDisallowFocusedRowHandle = -1;
        }

        /// <summary>
        /// The id array is built once and the same array is handed to each item. An empty
        /// MediaToAllow sends an empty array.
        /// </summary>
        private void SetAllowedMediaToAddOnItems(IEnumerable<TComponentViewModel> items)
        {
            var mediaIds = mediaToAllow.Select(m => m.Id).ToArray();
            foreach (var item in items)
            {
                item.SetMediaToAllow(mediaIds);
            }
        }

        private void SetMediaToDisallowOnItems(IEnumerable<TComponentViewModel> items)
        {
            var mediaIds = mediaToDisallow.Select(m => m.Id).ToArray();
            foreach (var item in items)
            {
                item.SetMediaToDisallow(mediaIds);
            }
        }

        /// <summary>
        /// Builds two sets of ids. mediaInAllComponents holds ids allowed by every edited item,
        /// found by intersection. mediaInAnyComponent holds ids allowed by at least one item, found
        /// by union. Example: AllMedia {1,2,3,4}, item A allows {1,2}, item B allows {2,3}. The
        /// sets become {2} and {1,2,3}, so the allow list offers {1,3,4} and the disallow list
        /// offers {1,2,3}, minus anything already chosen. With no items to edit, the intersection
        /// stays {1,2,3,4} and the union stays empty, so both lists come out empty.
        /// </summary>
        protected void ResetAllowedMediaAssignableCollections()
        {
            var mediaInAllComponents = AllMedia.Select(me => me.Id).ToList();
            var mediaInAnyComponent = new List<int>();

            foreach (var item in ItemsToEdit)
            {
                var allowedMedia = item.AllowedMedia;
                mediaInAllComponents = mediaInAllComponents.Intersect(allowedMedia).ToList();
                mediaInAnyComponent = mediaInAnyComponent.Union(allowedMedia).ToList();
            }

            // Except compares MediumItemViewModel objects with default equality and drops
            // duplicates. Chosen media leave the pool only if they are equal to the AllMedia
            // entries.
            var availableToAddMedia = AllMedia.Except(mediaToAllow)
                .Where(mv => !mediaInAllComponents.Any(m => m == mv.Id)).ToList();
            // Assigns a new list instance. The Selected* lists and focused row handles are not
            // reset here.
            AvailableMediaToAllow = new BindingList<MediumItemViewModel>(availableToAddMedia);

            // Offered for disallowing only if some edited item currently allows the medium and it
            // is not already in MediaToDisallow.
            var availableToRemoveMedia = AllMedia.Except(mediaToDisallow).Where(mv => mediaInAnyComponent.Any(i => i == mv.Id)).ToList();
            AvailableMediaToDisallow = new BindingList<MediumItemViewModel>(availableToRemoveMedia);
        }
    }
}
