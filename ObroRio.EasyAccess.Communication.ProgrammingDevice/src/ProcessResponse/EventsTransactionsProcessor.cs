/*
 * Base for response processors that import binary event or transaction records inside a
 * transaction lifetime scope. A derived processor parses its response, then passes the records and
 * a selector that picks the import method from the scope's transaction manager. The base opens the
 * scope, runs the import and disposes the scope. It then asks the cleanup manager to clean up
 * transactions for the current locking plan and logs the import time.
 */
namespace ObroRio.EasyAccess.Communication.ProgrammingDevice.ProcessResponse
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;

    using Common.Services;
    using Common.Services.Security;
    using Common.Services.Transactions;

    using Helpers;

    using Utility.Logging;

    public class EventsTransactionsProcessor
    {
        private readonly ILogger logger;
        
        private readonly IJobTransactionScope transactionScope;

        private readonly ITransactionCleanUpManager transactionCleanupManager;

        /// <summary>
        /// ImportEventsTransactions reads the current locking plan id from this after every
        /// non-empty import.
        /// </summary>
        protected ICurrentUserManager UserManager { get; private set; }

        protected EventsTransactionsProcessor(IJobTransactionScope transactionScope,
                                              ITransactionCleanUpManager transactionCleanupManager,
                                              ICurrentUserManager userManager,
                                              ILogger logger)
        {
            if (transactionScope == null)
            {
                throw new ArgumentNullException("transactionScope");
            }

            if (transactionCleanupManager == null)
            {
                throw new ArgumentNullException("transactionCleanupManager");
            }

            if (logger == null)
            {
                throw new ArgumentNullException("logger");
            }

            this.logger = logger;
            
            this.transactionScope = transactionScope;

            this.transactionCleanupManager = transactionCleanupManager;

            this.UserManager = userManager;
        }

        protected void ImportEventsTransactions(
            IList<Tuple<int, byte[]>> data, 
            Func<ITransactionManager, Action<IList<Tuple<int, byte[]>>>> workCallBack)
        {
            // Empty input returns at once, so no scope is opened, no cleanup runs and nothing is
            // logged.
            if (data.Count == 0)
            {
                return;
            }

            var sw = new Stopwatch();
            sw.Start();
            
            using (var transactions = this.transactionScope.BeginLifetime(TransactionScopeKind.Transactions))
            {
                // The callback receives the scope's transaction manager and returns the import
                // action, which runs on the data before the scope is disposed; if it throws, the
                // cleanup and log below are skipped.
                workCallBack(transactions.TransactionManager)(data);
            }
            
            sw.Stop();
            // The measured time covers only the scoped import, because the stopwatch stops before
            // cleanup.
            var elapsed = sw.Elapsed;

            this.transactionCleanupManager.CleanUpTransactions(this.UserManager.GetCurrentLockingplanId());

            // Format and log the TimeSpan value.
            string runTime = $"{elapsed.Hours:00}h:{elapsed.Minutes:00}m:{elapsed.Seconds:00}s.{elapsed.Milliseconds / 10:00}";
            
            // Milliseconds are divided by ten to give hundredths, so 1 minute 5.347 seconds logs
            // as 00h:01m:05s.34.
            this.logger.Info("ImportEventsTransactions runtime:{0}", runTime);
        }
    }
}
