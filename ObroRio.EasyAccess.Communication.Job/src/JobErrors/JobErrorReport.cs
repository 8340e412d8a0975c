/*
 * Gathers per-job error information and writes a summary to the job log on request. StartJobReport
 * opens a new report for a medium or component, and AddJobResult and AddErrorString attach to the
 * most recently started one, so they must follow the matching StartJobReport call. Offline-job
 * messages are kept in a separate list. WriteToFile writes nothing unless some report holds an
 * error or an offline message exists, and Clear empties both lists for reuse.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObroRio.EasyAccess.Communication.Job.CommandResponses;
using ObroRio.EasyAccess.Communication.Job.Helpers;
using ObroRio.EasyAccess.Common.Localization.Presentation.Jobs;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Media;

namespace ObroRio.EasyAccess.Communication.Job.JobErrors
{
    /// <summary>
    /// Collects the job reports and writes the errors to the job log.
    /// </summary>
    public class JobErrorReport : IJobErrorReport
    {
        private readonly string lockingPlanNumber;
        private readonly List<JobReport> jobReports;
        private readonly List<string> offlineJobsReports;
        private readonly IJobLogger jobLogger;

        /// <summary>
        /// Initializes a new instance of the <see cref="JobErrorReport"/> class.
        /// </summary>
        /// <param name="userManager">The user manager.</param>
        /// <param name="jobLogger">The job logger.</param>
        /// <exception cref="System.ArgumentNullException">userManager</exception>
        public JobErrorReport(ICurrentUserManager userManager, IJobLogger jobLogger)
        {
            if (userManager == null)
            {
                throw new ArgumentNullException(nameof(userManager));
            }

            // The locking plan number is read once here, so the header written later shows the
            // plan that was current at construction.
            lockingPlanNumber = userManager.GetCurrentLockingPlanNumber();
            this.jobLogger = jobLogger;
            jobReports = new List<JobReport>();
            offlineJobsReports = new List<string>();
        }

        public void StartJobReport(int jobNumber, ElectronicMediumBase medium)
        {
            jobReports.Add(new JobReport(jobNumber, medium));
        }

        public void StartJobReport(int jobNumber, ElectronicComponent component)
        {
            jobReports.Add(new JobReport(jobNumber, component));
        }

        public void AddJobResult(JobResult jobResult)
        {
            // Results that arrive before any StartJobReport call have no report to go to and are
            // dropped silently.
            JobReport lastReport = jobReports.LastOrDefault();
            if (lastReport != null)
            {
                lastReport.AddCommandResponses(jobResult);
            }
        }

        public void AddErrorString(string errorDescription)
        {
            JobReport lastReport = jobReports.LastOrDefault();
            if (lastReport != null)
            {
                lastReport.AddErrorString(errorDescription);
            }
        }

        public void AddOfflineJobMsg(string msg)
        {
            offlineJobsReports.Add(msg);
        }

        /// <summary>
        /// Gets the log message for the last job report.
        /// </summary>
        /// <returns>The job error log line or an empty string.</returns>
        public string GetLogMessage()
        {
            JobReport lastReport = jobReports.LastOrDefault();
            return lastReport == null ? string.Empty : lastReport.ToString();
        }

        public void WriteToFile()
        {
            if (!jobReports.Any(jr => jr.Error) && !offlineJobsReports.Any())
            {
                // No errors
                return;
            }

            // The header is formatted with the current local time and the locking plan number
            // captured in the constructor.
            jobLogger.AppendErrorLine(JobsStrings.ErrorReportHeader, DateTime.Now, lockingPlanNumber);

            // When offline messages exist, only they are written, and job reports with errors are
            // left out of the log for this call.
            if (offlineJobsReports.Any())
            {
                offlineJobsReports.ForEach(s => jobLogger.AppendErrorLine(s));
            }
            else
            {
                // Errors
                foreach (JobReport jobReport in jobReports.Where(report => report.Error))
                {
                    jobLogger.AppendErrorLine(jobReport.ToString());
                }
            }
        }

        public void Clear()
        {
            // Both lists must be cleared between runs, otherwise WriteToFile would repeat earlier
            // entries.
            jobReports.Clear();
            offlineJobsReports.Clear();
        }
    }
}
