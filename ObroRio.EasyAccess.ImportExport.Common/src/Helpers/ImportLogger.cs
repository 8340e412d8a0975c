/*
 * Adapts an ILogger to the import logging interface by forwarding each Error, Info and Trace call
 * with its message and format parameters unchanged. The constructor rejects a null logger, so
 * every forwarded call has a target.
 */
using System;
using Utility.Logging;

namespace ObroRio.EasyAccess.ImportExport.Common.Helpers
{
    public class ImportLogger : IImportLogger
    {
        private readonly ILogger logger;

        public ImportLogger(ILogger logger)
        {
            if (logger == null)
            {
                throw new ArgumentNullException("logger");
            }

            this.logger = logger;
        }

        public void Error(string msg, params object[] parameters)
        {
            logger.Error(msg, parameters);
        }

        public void Error(Exception ex, string msg, params object[] parameters)
        {
            logger.Error(ex, msg, parameters);
        }

        public void Info(string msg, params object[] parameters)
        {
            logger.Info(msg, parameters);
        }

        public void Trace(string msg, params object[] parameters)
        {
            logger.Trace(msg, parameters);
        }
    }
}
