/*
 * Reports the outcome of importing a locking plan as a whole. OnBegin logs the start together with
 * the first call parameter, and OnSuccess reports and counts one imported plan. OnFailure sorts
 * the exception into four cases: plan exists, plan disabled, plan status error, or anything else.
 * Each case gets its own report line and log entry. Only the success path and the catch-all
 * failure path change the statistics.
 */
using System;
using ObroRio.EasyAccess.Common.Core.Notifications;
using ObroRio.EasyAccess.Common.Localization.Model;
using ObroRio.EasyAccess.Common.Localization.Presentation.Common;
using ObroRio.EasyAccess.Common.Localization.Presentation.Import;
using ObroRio.EasyAccess.Common.Localization.Presentation.MainWindow.Backstage;
using ObroRio.EasyAccess.ImportExport.Common.Helpers;
using ObroRio.EasyAccess.ImportExport.Common.Operations.Import.AllPhilosophies;
using ObroRio.EasyAccess.ImportExport.Common.Operations.Import.Common;
using ObroRio.EasyAccess.ImportExport.Common.Statistic;

namespace ObroRio.EasyAccess.ImportExport.Common.Registers
{
    public class LockingPlanRegister : ImportOperationRegister
    {
        public LockingPlanRegister(IImportLogger importLogger, IMessageBuilder report, ILockingPlanImportStatistic statistics) : base(importLogger, report, statistics)
        {
        }

        public override void OnBegin(params object[] parameters)
        {
            // parameters[0] must exist, because calling OnBegin with no arguments throws
            // IndexOutOfRangeException. The value is logged after the start text, separated by " -
            // ".
            ImportLogger.Info(string.Format("{0} - {1}", LockingplanImportString.LockingplanImportStart, parameters[0]));
        }

        public override void OnSuccess()
        {
            AppendMessage(string.Format(ImportStrings.ImportEntitySuccessful, TableNames.Lockingplan));
            ImportLogger.Info(string.Format(ImportStrings.ImportEntitySuccessful, "Lockingplan"));
            // A plan import counts as one item, so success is recorded as 1 succeeded and no
            // failures or deletions.
            SetStatisticsForEntity("Lockingplan", 1, 0, 0, 0);
        }

        public override void OnFailure(Exception ex)
        {
            // The null check keeps ReportPlanExistsException from dereferencing a missing
            // LockingPlanInfo. Such an exception falls through to the checks below and, unless it
            // matches one of them, reaches the generic error branch.
            if (ex is LockingPlanExistsException planExistsException &&
                planExistsException.LockingPlanInfo != null)
            {
                ReportPlanExistsException(planExistsException);
            }
            else if (ex is LockingPlanDisabledException planDisabledException)
            {
                ReportPlanDisabledException(planDisabledException);
            }
            else if (ex is LockingPlanStatusException planStatusException)
            {
                ReportPlanStatusErrorException(planStatusException);
            }
            else
            {
                AppendMessage(string.Format(ImportStrings.ImportUnexpectedError, TableNames.Lockingplan));
                ImportLogger.Error(string.Format(ImportStrings.ImportUnexpectedErrorLog, "Lockingplan", ex));
                // Only this branch records a failed plan (0, 1, 0, 0). The three specific branches
                // report and log without touching the statistics.
                SetStatisticsForEntity("Lockingplan", 0, 1, 0, 0);
            }
        }

        private void ReportPlanStatusErrorException(LockingPlanStatusException planStatusException)
        {
            AppendMessage(string.Format(CommonStrings.LockingPlanStatusErrorValueNotSet));
            // The log entry carries the status id and the inner exception, not the status
            // exception itself.
            ImportLogger.Error(string.Format(CommonStrings.LockingPlanStatusErrorValueNotSetLog, planStatusException.LockingPlanStatusId, planStatusException.InnerException));
        }

        private void ReportPlanDisabledException(LockingPlanDisabledException planDisabledException)
        {
            var message = ImportStrings.ImportAbortedLockingPlanDisabled;
            AppendMessage(message);
            ImportLogger.Error(planDisabledException, message);
        }

        private void ReportPlanExistsException(LockingPlanExistsException planExistsException)
        {
            AppendMessage(string.Format(LockingplanImportString.LockingplanInFileExist,
                planExistsException.LockingPlanInfo.Number, planExistsException.LockingPlanInfo.Name));
            // The same text that went into the report is logged at Info level rather than Error.
            ImportLogger.Info(string.Format(LockingplanImportString.LockingplanInFileExist,
                planExistsException.LockingPlanInfo.Number, planExistsException.LockingPlanInfo.Name));
        }
    }
}
