/*
 * Passes synchronization log messages at info, debug and error level to a wrapped general logger,
 * keeping the same format string and parameters.
 */
namespace ObroRio.EasyAccess.Communication.ProgrammingDevice.Logging
{
    using System;

    using Utility.Logging;

    public class SynchronizationLogger : ISynchronizationLogger
    {
        private readonly ILogger logger;

        /// <summary>
        /// The given logger is stored as it is, and every method forwards to it.
        /// </summary>
        public SynchronizationLogger(ILogger logger)
        {
            this.logger = logger;
        }

        #region ISynchronizationLogger Members

        public void Info(String msg, params Object[] parameters)
        {
            this.logger.Info(msg, parameters);
        }

        public void Debug(String msg, params Object[] parameters)
        {
            this.logger.Debug(msg, parameters);
        }

        public void Error(String msg, params Object[] parameters)
        {
            this.logger.Error(msg, parameters);
        }

        #endregion
    }
}
