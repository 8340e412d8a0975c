/*
 * Transaction grid view model selected for the Focus and Standard philosophies. It reuses all
 * loading, filtering, permission and command logic of the base grid view model and replaces only
 * the source of public transactions, taking them from the StandardAndFocus transaction manager.
 * The same manager instance goes to the base constructor and is also kept here for that override.
 */
using Autofac;
using DevExpress.Xpf.Grid;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Common.Services.Transactions;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.Model.Transactions;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Filters;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using System.Collections.Generic;
using GalaSoft.MvvmLight;
using ObroRio.EasyAccess.Presentation.Common.Utils;
using ObroRio.EasyAccess.Common.Localization.Presentation.Transactions;
using Utility.Logging;
using ObroRio.EasyAccess.Data.Model.LockingPlans;

namespace ObroRio.EasyAccess.Presentation.Transactions.ViewModels.StandardAndFocus
{
    [PhilosophySpecific(Philosophy.Focus, Philosophy.Standard)]
    public class TransactionGridViewModel : Presentation.Transactions.ViewModels.TransactionGridViewModel
    {
        private readonly ITransactionManagerStandardAndFocus transactionManager;
        
        public TransactionGridViewModel(ILogger logger,
            IDispatcherService dispatcherService,
            ITransactionManagerStandardAndFocus transactionManager,
            ICurrentUserManager currentUserManager,
            ILockingplanManager lockingplanManager,
            IMediaManager mediaManager,
            IUnitOfWorkService unitOfWork,
            ILifetimeScopeBag scopeBag,
            IUiServicesFacade uiServices,
            IShellCommands shellCommands)
            : base(logger,
                   dispatcherService, 
                   transactionManager, 
                   currentUserManager, 
                   lockingplanManager, 
                   mediaManager, 
                   unitOfWork,
                   scopeBag,
                   uiServices,
                   shellCommands)
        {
            // Kept as the derived interface type, so the StandardAndFocus-specific call below
            // needs no cast.
            this.transactionManager = transactionManager;
        }

        protected override IEnumerable<Transaction> GetPublicTransactionFullDetails()
        {
            // The base LoadTransactions uses this whenever no admin or four-eyes rule grants the
            // full transaction list of the current locking plan.
            return this.transactionManager.GetPublicTransactionFullDetailsStandardAndFocus();
        }
    }
}
