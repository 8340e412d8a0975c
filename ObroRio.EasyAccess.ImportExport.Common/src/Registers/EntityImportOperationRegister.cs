/*
 * Shared base for registers that differ only in the entity they report on. Subclasses supply
 * EntityName, which goes into log text and serves as the statistics key, and TableName, which goes
 * into report lines. The base logs the start, and it reports and logs failures. On end it combines
 * the caller's counts with the deletion counts kept from OnDeleteComplete.
 */
using System;
using ObroRio.EasyAccess.Common.Core.Notifications;
using ObroRio.EasyAccess.Common.Localization.Presentation.Import;
using ObroRio.EasyAccess.Common.Localization.Presentation.MainWindow.Backstage;
using ObroRio.EasyAccess.ImportExport.Common.Helpers;
using ObroRio.EasyAccess.ImportExport.Common.Statistic;

namespace ObroRio.EasyAccess.ImportExport.Common.Registers
{
    public abstract class EntityImportOperationRegister : ImportOperationRegister
    {
        protected abstract string EntityName { get; }
        protected abstract string TableName { get; }
        /// <summary>
        /// These fields are zero until OnDeleteComplete runs and are never reset. For example, a
        /// deletion result of 3 and 1 followed by OnEnd(10, 2) records 10, 2, 3, 1.
        /// </summary>
        private int deleteSucceedCount;
        private int deleteFailedCount;

        protected EntityImportOperationRegister(IImportLogger importLogger, IMessageBuilder report, ILockingPlanImportStatistic statistics) : base(importLogger, report, statistics)
        {
        }

        public override void OnBegin(params object[] parameters)
        {
            ImportLogger.Info(string.Format(LockingplanImportString.ImportEntityStarted, EntityName));
        }

        public override void OnDeleteComplete(int succeedCount, int failedCount)
        {
            deleteSucceedCount = succeedCount;
            deleteFailedCount = failedCount;
        }

        public override void OnEnd(int succeedCount, int failedCount)
        {
            ImportLogger.Info(string.Format(ImportStrings.ImportEntitySuccessful, EntityName));
            AppendMessage(string.Format(ImportStrings.ImportEntitySuccessful, TableName));
            SetStatisticsForEntity(EntityName, succeedCount, failedCount, deleteSucceedCount, deleteFailedCount);
        }

        public override void OnFailure(Exception ex)
        {
            AppendMessage(string.Format(ImportStrings.ImportUnexpectedError, TableName));
            ImportLogger.Error(string.Format(ImportStrings.ImportUnexpectedErrorLog, EntityName, ex));
        }
    }
}
