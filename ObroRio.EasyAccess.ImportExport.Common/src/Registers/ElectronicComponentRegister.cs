/*
 * Reports the progress of an electronic component import step and, unlike the similar per-entity
 * registers, carries deletion results into the statistics. OnDeleteComplete stores the deletion
 * counts in two fields, and OnEnd reads them when it records the totals. The deletion step must
 * therefore report before OnEnd for its counts to be recorded. Log text uses the literal name,
 * while report lines use the TableNames value.
 */
using System;
using ObroRio.EasyAccess.Common.Core.Notifications;
using ObroRio.EasyAccess.Common.Localization.Model;
using ObroRio.EasyAccess.Common.Localization.Presentation.Import;
using ObroRio.EasyAccess.Common.Localization.Presentation.MainWindow.Backstage;
using ObroRio.EasyAccess.ImportExport.Common.Helpers;
using ObroRio.EasyAccess.ImportExport.Common.Statistic;

namespace ObroRio.EasyAccess.ImportExport.Common.Registers
{
    public class ElectronicComponentRegister : ImportOperationRegister
    {
        /// <summary>
        /// These fields hold the last deletion result until OnEnd reads it. They start at zero, so
        /// if OnDeleteComplete never runs, OnEnd records zero deletions and zero failed deletions.
        /// </summary>
        private int deleteSucceedCount;
        private int deleteFailedCount;

        public ElectronicComponentRegister(IImportLogger importLogger, IMessageBuilder report, ILockingPlanImportStatistic statistics)
            : base(importLogger, report, statistics)
        {
        }

        public override void OnBegin(params object[] parameters)
        {
            ImportLogger.Info(string.Format(LockingplanImportString.ImportEntityStarted, "ElectronicComponent"));
        }

        public override void OnFailure(Exception ex)
        {
            AppendMessage(string.Format(ImportStrings.ImportUnexpectedError, TableNames.ElectronicComponent));
            ImportLogger.Error(string.Format(ImportStrings.ImportUnexpectedErrorLog, "ElectronicComponent", ex));
        }

        public override void OnDeleteComplete(int succeedCount, int failedCount)
        {
            // The counts are overwritten, not added, so a second call replaces the first result.
            // OnEnd does not reset them, so they carry over to a later OnEnd on the same instance.
            deleteSucceedCount = succeedCount;
            deleteFailedCount = failedCount;
        }

        public override void OnEnd(int succeedCount, int failedCount)
        {
            AppendMessage(string.Format(ImportStrings.ImportEntitySuccessful, TableNames.ElectronicComponent));
            ImportLogger.Info(string.Format(ImportStrings.ImportEntitySuccessful, "ElectronicComponent"));
            SetStatisticsForEntity("ElectronicComponent", succeedCount, failedCount, deleteSucceedCount, deleteFailedCount);
        }
    }
}
