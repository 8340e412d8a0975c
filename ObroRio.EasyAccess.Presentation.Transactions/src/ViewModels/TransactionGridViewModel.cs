/*
 * Transaction grid view model for the FocusPro and Foreign philosophies. Each load picks either
 * all transactions of the current locking plan or only the public ones, based on admin rights, the
 * locking plan's four-eyes settings, and whether a second user has logged in. Each transaction is
 * then wrapped in a row view model carrying its medium designation. The second-login state lives
 * in the scope bag, while several permission checks are cached in nullable fields. The constructor
 * registers shell commands and messenger handlers that Cleanup later unregisters.
 */
using Autofac;
using DevExpress.Xpf.Grid;
using GalaSoft.MvvmLight;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Localization.Presentation.Transactions;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Common.Services.Transactions;
using ObroRio.EasyAccess.Data.Model.LockingPlans;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.Model.Transactions;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Filters;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using ObroRio.EasyAccess.Presentation.Common.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Transactions.ViewModels
{
    [PhilosophySpecific(Philosophy.FocusPro, Philosophy.Foreign)]
    public class TransactionGridViewModel : GridViewModelWithTheSameScope<TransactionViewModel, Transaction>
    {
        private readonly ITransactionManager transactionManager;
        private readonly ICurrentUserManager currentUserManager;
        private readonly ILockingplanManager lockingplanManager;
        private readonly IMediaManager mediaManager;
        private readonly IDispatcherService dispatcherService;
        private readonly IShellCommands shellCommands;
        private readonly ILifetimeScopeBag scopeBag;
        private readonly IUnitOfWorkService unitOfWork;

        //privately requested properties comes here....
        private bool? canSecondaryUserSeeTransactions;
        /// <summary>
        /// Lazy caches: each stays null until its property first asks the manager. Only this field
        /// and canSecondaryUserSeeTransactions are reset by ResetCachedProperties; the admin and
        /// four-eyes values keep their first reading for this view model's lifetime.
        /// </summary>
        private bool? canCurrentUserSeeTransactions;
        private bool? fourEyesRuleForTransaction;
        private bool? fourEyesRuleEnabled;
        private bool? isCurrentUserAdmin;

        public TransactionGridViewModel(ILogger logger,
            IDispatcherService dispatcherService,
            ITransactionManager transactionManager,
            ICurrentUserManager currentUserManager,
            ILockingplanManager lockingplanManager,
            IMediaManager mediaManager,
            IUnitOfWorkService unitOfWork,
            ILifetimeScopeBag scopeBag,
            IUiServicesFacade uiServices,
            IShellCommands shellCommands)
            : base(uiServices, shellCommands, logger)
        {
            // The guards run before any field is assigned, so a failed construction registers no
            // shell command or messenger handler from this constructor.
            if (logger == null) throw new ArgumentNullException("logger");
            if (dispatcherService == null) throw new ArgumentNullException("dispatcherService");
            if (transactionManager == null) throw new ArgumentNullException("transactionManager");
            if (currentUserManager == null) throw new ArgumentNullException("currentUserManager");
            if (lockingplanManager == null) throw new ArgumentNullException("lockingplanManager");
            if (scopeBag == null) throw new ArgumentNullException("scopeBag");
            if (unitOfWork == null) throw new ArgumentNullException("unitOfWork");
            if (shellCommands == null) throw new ArgumentException("shellCommands");

            this.transactionManager = transactionManager;
            this.currentUserManager = currentUserManager;
            this.lockingplanManager = lockingplanManager;
            this.mediaManager = mediaManager;
            this.dispatcherService = dispatcherService;
            this.shellCommands = shellCommands;
            this.unitOfWork = unitOfWork;
            this.scopeBag = scopeBag;

            // Show-all sends a SecondaryLoginMessage asking for a secondary login for transactions
            // while keeping the last window open. CanExecuteForLockingplansAndUsers decides
            // whether the command is enabled.
            this.shellCommands.ShowAllTransactionsCommand.RegisterCommand(new SafeRelayCommand(() => MessengerInstance.Send(new SecondaryLoginMessage(preserveLastWindow: true, isForTransactions: true)), CanExecuteForLockingplansAndUsers));
            // Export and print preview are enabled only when the base CanExecute allows it and the
            // current user passes CanExecute for the respective permission code.
            this.shellCommands.ExportGridToXlsCommand.RegisterCommand(new SafeRelayCommand(() => MessengerInstance.Send(new ExportGridToXlsMessage()), () => CanExecute() && this.currentUserManager.CanExecute(7003)));
            this.shellCommands.GridPrintPreviewCommand.RegisterCommand(new SafeRelayCommand(() => MessengerInstance.Send(new GridPrintPreviewMessage()), () => CanExecute() && this.currentUserManager.CanExecute(7004)));

            // A LoginMessage marks the second user as logged in and reloads. A RefreshViewMessage
            // reloads only when it names this grid.
            MessengerInstance.Register<LoginMessage>(this, OnSecondaryLogin);
            MessengerInstance.Register<RefreshViewMessage>(this, RefreshGrid);
            // Editing is off at start; setting it through the property raises a change
            // notification.
            AllowEditing = false;

        }

        /// <summary>
        /// The admin check is asked of the manager once, and later reads return the stored result.
        /// </summary>
        private bool IsCurrentUserAdmin
        {
            get
            {
                if (!this.isCurrentUserAdmin.HasValue)
                {
                    this.isCurrentUserAdmin = this.currentUserManager.IsCurrentUserAAdmin();
                }

                return this.isCurrentUserAdmin.Value;
            }
        }

        /// <summary>
        /// Second-login state is the presence of the AllTransactionsEnabled key in the scope bag.
        /// The stored string is never read, and setting false removes the key.
        /// </summary>
        private bool IsSecondUserLoggedIn
        {
            get { return this.scopeBag.Data.ContainsKey("AllTransactionsEnabled"); }
            set
            {
                if (value)
                {
                    this.scopeBag.Data["AllTransactionsEnabled"] = bool.TrueString;
                }
                else
                {
                    this.scopeBag.Data.Remove("AllTransactionsEnabled");
                }
            }
        }

        /// <summary>
        /// Both four-eyes properties read the current locking plan details separately on first use
        /// and cache their flag. Nothing resets them, so they keep their first values.
        /// </summary>
        private bool IsFourEyesRuleEnabled
        {
            get
            {
                if (!this.fourEyesRuleEnabled.HasValue)
                {
                    var currentLockingplan = this.lockingplanManager.GetCurrentLockingplanDetails();
                    this.fourEyesRuleEnabled = currentLockingplan.FourEyesRuleEnabled;
                }

                return this.fourEyesRuleEnabled.Value;
            }
        }

        private bool FourEyesRuleForTransaction
        {
            get
            {
                if (!this.fourEyesRuleForTransaction.HasValue)
                {
                    var currentLockingplan = this.lockingplanManager.GetCurrentLockingplanDetails();
                    this.fourEyesRuleForTransaction = currentLockingplan.FourEyesRuleForTransaction;
                }

                return this.fourEyesRuleForTransaction.Value;
            }
        }

        /// <summary>
        /// Cached until ResetCachedProperties, which OnSecondaryLogin calls, so the permission is
        /// read again after a second login.
        /// </summary>
        private bool CanCurrentUserSeeTransactions
        {
            get
            {
                if (!this.canCurrentUserSeeTransactions.HasValue)
                {
                    this.canCurrentUserSeeTransactions =
                    this.currentUserManager.CanExecute(7005);
                }

                return this.canCurrentUserSeeTransactions.Value;
            }
        }

        /// <summary>
        /// Also reset on each second login, so a newly logged-in second user's rights are fetched
        /// fresh.
        /// </summary>
        private bool CanSecondaryUserSeeTransactions
        {
            get
            {
                if (!this.canSecondaryUserSeeTransactions.HasValue)
                {
                    this.canSecondaryUserSeeTransactions = this.currentUserManager.CanSecondaryUserSeeTransactions();
                }

                return this.canSecondaryUserSeeTransactions.Value;
            }
        }

        /// <summary>
        /// Returning null gives the grid no double-click action.
        /// </summary>
        public override ICommand LeftMouseDoubleClickCommand
        {
            get
            {
                return null;
            }
        }


        /// <summary>
        /// A one-shot filter, normally set by the controller. OnDataLoaded applies it to the next
        /// load and then clears it.
        /// </summary>
        public MediumComponentFilter Filter
        {
            get;
            set;
        }

        private bool allowEditing;
        public bool AllowEditing
        {
            get { return this.allowEditing; }
            set { this.Set(() => this.AllowEditing, ref this.allowEditing, value); }
        }

        /// <summary>
        /// Only messages naming TransactionGrid trigger a reload; null messages and other grid
        /// names are ignored.
        /// </summary>
        private void RefreshGrid(RefreshViewMessage msg)
        {
            if (msg != null && msg.GridName == "TransactionGrid")
            {
                this.RefreshAsync();
            }

        }


        /// <summary>
        /// Virtual source of the restricted list, which the Standard/Focus variant overrides.
        /// LoadTransactions falls back to it whenever no rule grants the full list.
        /// </summary>
        protected virtual IEnumerable<Transaction> GetPublicTransactionFullDetails()
        {
            return transactionManager.GetPublicTransactionFullDetails();
        }

        /// <summary>
        /// Returns all transactions of the current locking plan or only the public ones. Admins
        /// always get all. With four-eyes enabled, the transaction flag decides whether both users
        /// need the right or the current user alone suffices. Otherwise, if the transaction flag is
        /// set, a logged-in second user needs both rights, and no second login means public only.
        /// If the flag is clear, either right suffices. Example: not admin, four-eyes off, flag
        /// off, current user lacks the right, second user logged in with it: all transactions.
        /// </summary>
        private IEnumerable<Transaction> LoadTransactions()
        {
            // 1. Check is Global_Admin 
            if (IsCurrentUserAdmin)
            {
                return this.transactionManager.GetAllTransactionsFullDetailsForCurrentLockingPlan();
            }

            // 2. Check Eye Rule(es)
            if (IsFourEyesRuleEnabled)
            {
                // 1st. Check if rule applies for transactions
                if (FourEyesRuleForTransaction)
                {
                    // 1st User is Onsite User 
                    if (CanCurrentUserSeeTransactions && CanSecondaryUserSeeTransactions)
                    {
                        return this.transactionManager.GetAllTransactionsFullDetailsForCurrentLockingPlan();
                    }
                }
                else
                {
                    // 1st User is Management User
                    if (CanCurrentUserSeeTransactions)
                    {
                        return this.transactionManager.GetAllTransactionsFullDetailsForCurrentLockingPlan();
                    }
                }

                // In the four-eyes branch, whether a second user is logged in is never checked;
                // missing rights lead straight to the public list.
                return GetPublicTransactionFullDetails();
            }


            // 1st. Check if rule applies for transactions
            if (FourEyesRuleForTransaction)
            {
                // A logged-in second user who lacks either right falls through to the public list
                // at the end of the method.
                if (IsSecondUserLoggedIn)
                {
                    // 2nd User is Management User
                    if (CanCurrentUserSeeTransactions && CanSecondaryUserSeeTransactions)
                    {
                        return this.transactionManager.GetAllTransactionsFullDetailsForCurrentLockingPlan();
                    }
                }
                else
                {

                    return GetPublicTransactionFullDetails();
                }
            }
            else
            {
                // 1st User is Onsite OR 2nd User is Management User
                if (CanCurrentUserSeeTransactions || (IsSecondUserLoggedIn && CanSecondaryUserSeeTransactions))
                {
                    return this.transactionManager.GetAllTransactionsFullDetailsForCurrentLockingPlan();
                }
            }

            // Every path that grants no full access ends here.
            return GetPublicTransactionFullDetails();
        }

        /// <summary>
        /// Runs after each load. If a second user is logged in without the right to see
        /// transactions, it shows the error bar and clears the second-login flag, so later loads
        /// and command checks treat the session as single-user. If the right is present, it closes
        /// any open bar. With no second login, it does nothing.
        /// </summary>
        private void HandleErrorMessage()
        {
            if (IsSecondUserLoggedIn)
            {

                if (!CanSecondaryUserSeeTransactions)
                {
                    ShowErrorMessage();
                    // The cached permission values are not reset here; they are next refreshed on
                    // the following login.
                    IsSecondUserLoggedIn = false;
                }
                else
                {
                    CloseErrorMessage();
                }
            }
        }

        private void ShowErrorMessage()
        {
            // Posted with BeginInvoke, so the bar opens asynchronously while LoadData continues.
            // Its retry action refreshes TransactionGrid with no id to focus.
            dispatcherService.BeginInvoke(() =>
            {
                MessengerInstance.Send(OpenInfoBarMessage.CreateError("InfoBarMessageWithButton", new RetryRefreshViewModel("TransactionGrid", null, this.Logger) { Caption = TransactionStrings.SecondaryUserCantSeeTransactionsCaption, Message = TransactionStrings.SecondaryUserCantSeeTransactionsMessage, ActionText = TransactionStrings.SecondaryUserCantSeeTransactionsButtonText }));
            });
        }

        private void CloseErrorMessage()
        {
            dispatcherService.BeginInvoke(() =>
            {
                MessengerInstance.Send(new CloseInfoBarMessage());
            });
        }

        /// <summary>
        /// Each row gets its own TransactionViewModel sharing this grid's transaction manager, unit
        /// of work, UI services and logger.
        /// </summary>
        protected override TransactionViewModel CreateEmptyViewModel()
        {
            return new TransactionViewModel(
                this.transactionManager,
                this.unitOfWork,
                this.UiServices,
                this.Logger);
        }

        /// <summary>
        /// Enablement of the show-all command. For admins it is never enabled. With four-eyes
        /// enabled, it is enabled only when the transaction flag is set and the second user lacks
        /// the right. Otherwise, with the flag set, it depends on the second user lacking the right
        /// if one is logged in, else on the current user having it. With the flag clear, it depends
        /// on whichever user is active lacking the right.
        /// </summary>
        private bool CanExecuteForLockingplansAndUsers()
        {
            // No Global Admin Right
            if (IsCurrentUserAdmin)
            {
                return false;
            }

            // Is Four Eyers Rule Enabled
            if (IsFourEyesRuleEnabled)
            {
                // Can be back from SL view only if view has 4-eyes rule

                return FourEyesRuleForTransaction && !CanSecondaryUserSeeTransactions;
            }

            // 4-Eyers rule is disabled, but is rule enabled for Transactions (IsCurrentUserEnabled==false)
            if (FourEyesRuleForTransaction)
            {
                // 2nd user is logged in  
                if (IsSecondUserLoggedIn)
                {
                    return !CanSecondaryUserSeeTransactions;
                }

                // 1st User
                return CanCurrentUserSeeTransactions;
            }

            // 2nd user is logged in  
            if (IsSecondUserLoggedIn)
            {
                return !CanSecondaryUserSeeTransactions;
            }

            return !CanCurrentUserSeeTransactions;

        }

        /// <summary>
        /// The flag is set and the caches cleared before the reload, so LoadTransactions sees the
        /// second login and rereads both permissions.
        /// </summary>
        private void OnSecondaryLogin(LoginMessage message)
        {
            IsSecondUserLoggedIn = true;
            ResetCachedProperties();

            this.RefreshAsync();
        }

        private void ResetCachedProperties()
        {
            this.canCurrentUserSeeTransactions = null;
            this.canSecondaryUserSeeTransactions = null;
        }

        /// <summary>
        /// Picks the transaction set, updates the info bar, then fetches all electronic media once.
        /// Each transaction takes the designation code of the first medium with the same
        /// MediumCode; transactions without a match keep the default.
        /// </summary>
        protected override IList<TransactionViewModel> LoadData()
        {
            IEnumerable<Transaction> transactions = LoadTransactions();
            HandleErrorMessage();

            var medienElectronicList = mediaManager.GetAllElectronicMediaFullDetails();

            var transactionViewModelList = new List<TransactionViewModel>();
            // The medium lookup scans the whole media list for every transaction, so the cost
            // grows with the product of both counts.
            foreach (var transaction in transactions)
            {
                var transactionViewModel = CreateEmptyViewModel();
                transactionViewModel.SetEntity(transaction);

                //Desg.Code of AccessMedium
                var medienElectronic = medienElectronicList.FirstOrDefault(a => a.MediumCode == transaction.MediumCode);
                if (medienElectronic != null)
                {
                    transactionViewModel.MediumDesignation = medienElectronic.Designation.Code;
                }

                transactionViewModelList.Add(transactionViewModel);
            }

            return transactionViewModelList;
        }

        /// <summary>
        /// Cylinder code takes precedence, so if both codes are set, only the cylinder filter
        /// applies. Filter is cleared whenever it was present, even with neither code set, so the
        /// next refresh shows the unfiltered list.
        /// </summary>
        protected override void OnDataLoaded(IList<TransactionViewModel> loadedData, int? idToFocus)
        {

            if (this.Filter != null)
            {
                if (this.Filter.CylinderCode.HasValue)
                {
                    loadedData = loadedData.Where(d => d.CylinderCode == this.Filter.CylinderCode.Value).ToList();
                }
                else if (this.Filter.MediumCode.HasValue)
                {
                    loadedData = loadedData.Where(d => d.MediumCode == this.Filter.MediumCode.Value).ToList();
                }

                Filter = null;
            }

            base.OnDataLoaded(loadedData, idToFocus);
        }

        /// <summary>
        /// A load failure opens an error bar whose retry action refreshes TransactionGrid and keeps
        /// the id that was to be focused.
        /// </summary>
        protected override void OnDataLoadFailed(Exception e, int? idToFocus)
        {
            MessengerInstance.Send(OpenInfoBarMessage.CreateError("InfoBarMessageWithButton", new RetryRefreshViewModel("TransactionGrid", idToFocus, this.Logger) { Caption = TransactionStrings.TransactionGridLoadFailedInfoBarCaption, Message = TransactionStrings.TransactionGridLoadFailedInfoBarMessage, ActionText = TransactionStrings.TransactionGridLoadFailedInfoBarButtonText }));
        }

        /// <summary>
        /// Unregisters the three shell commands registered in the constructor, after the base
        /// cleanup has run.
        /// </summary>
        public override void Cleanup()
        {
            base.Cleanup();
            this.shellCommands.ShowAllTransactionsCommand.UnregisterCommand();
            shellCommands.ExportGridToXlsCommand.UnregisterCommand();
            shellCommands.GridPrintPreviewCommand.UnregisterCommand();
        }
    }
}
