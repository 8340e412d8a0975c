using System.Collections.Generic;
using System.Linq;
using System.Text;
using ObroRio.EasyAccess.Communication.Job.CommandResponses;
using ObroRio.EasyAccess.Common.Localization.Presentation.Jobs;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Media;

namespace ObroRio.EasyAccess.Communication.Job.JobErrors
{
    /// <summary>
    /// Used to log messages about errors that occurred in a single job.
    /// </summary>
    /// <seealso cref="JobErrorReport"/>
    internal class JobReport
    {
        private readonly int jobNumber;
        private readonly ElectronicMediumBase medium;
        private readonly ElectronicComponent component;

        /// <summary>
        /// Indicates whether this job report contains any error.
        /// </summary>
        public bool Error => errorResponses.Any();

        /// <summary>
        /// Indicates whether this job report contains one or more error responses.
        /// </summary>
        public bool ErrorResponse => errorResponses.Any(er => er is ErrorResponse);

        /// <summary>
        /// Holds ErrorResponse objects and plain error strings together. Error is true for either
        /// kind, ErrorResponse only for the former.
        /// </summary>
        private readonly List<object> errorResponses = new List<object>();

        /// <summary>
        /// Exactly one of medium and component is set. ToString picks the MC label and medium code
        /// when medium is non-null, otherwise the component.
        /// </summary>
        public JobReport(int jobNumber, ElectronicMediumBase medium)
        {
            this.jobNumber = jobNumber;
            this.medium = medium;
        }

        public JobReport(int jobNumber, ElectronicComponent component)
        {
            this.jobNumber = jobNumber;
            this.component = component;
        }

        /// <summary>
        /// Adds the command responses of a <see cref="JobResult"/> to this job report.
        /// </summary>
        /// <param name="jobResult">The job result.</param>
        public void AddCommandResponses(JobResult jobResult)
        {
            // Only ErrorResponse results are kept, so a job whose commands all succeeded leaves
            // Error false.
            foreach (CommandResult result in jobResult.CommandResults)
            {
                ErrorResponse errorResponse = result as ErrorResponse;
                if (errorResponse != null)
                {
                    errorResponses.Add(errorResponse);
                }
            }
        }

        public void AddErrorString(string errorDescription)
        {
            errorResponses.Add(errorDescription);
        }

        public override string ToString()
        {
            return ToString(true);
        }

        /// <summary>
        /// Generates a string for the output of job report logs.
        /// </summary>
        /// <param name="includeErrorStrings">if set to <c>true</c> [include error strings].</param>
        /// <returns>A log line about the job report.</returns>
        public string ToString(bool includeErrorStrings)
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.AppendFormat(JobsStrings.JobErrorReportHeader, jobNumber, medium != null ? "MC" : "SC", medium != null ? medium.MediumCode : component.CylinderCode);
            stringBuilder.AppendLine();

            bool first = true;
            foreach (object errorResponse in errorResponses)
            {
                // With includeErrorStrings false only ErrorResponse entries are printed. The
                // header line is written in every case.
                if (includeErrorStrings || !(errorResponse is string))
                {
                    // Breaks go between entries only, so the last entry has no trailing line
                    // break.
                    if (!first)
                    {
                        stringBuilder.AppendLine();
                    }

                    first = false;
                    stringBuilder.Append(errorResponse);
                }
            }

            return stringBuilder.ToString();
        }
    }
}
