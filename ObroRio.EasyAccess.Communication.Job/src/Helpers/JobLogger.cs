/*
 * Adapts an ILogger to the job logger interface, passing every appended line with its format
 * parameters to the logger's error level; a null logger is rejected at construction.
 */
using System;
using Utility.Logging;

namespace ObroRio.EasyAccess.Communication.Job.Helpers
{
    public class JobLogger : IJobLogger
    {
        private readonly ILogger logger;

        public JobLogger(ILogger logger)
        {
            if (logger == null)
            {
                throw new ArgumentNullException(nameof(logger));
            }

            this.logger = logger;
        }

        public void AppendErrorLine(string message, params object[] parameters)
        {
            logger.Error(message, parameters);
        }
    }
}
