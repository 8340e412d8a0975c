/*
 * A thin adapter that implements IExportLogger by passing Error and Info messages and their format
 * parameters unchanged to an injected, non-null ILogger.
 */
using Utility.Logging;

namespace ObroRio.EasyAccess.ImportExport.Common.Helpers
{
    public class ExportLogger : IExportLogger
    {
        private readonly ILogger logger;

        public ExportLogger(ILogger logger)
        {
            if (logger == null)
            {
                throw new System.ArgumentNullException("logger");
            }

            this.logger = logger;
        }

        public void Error(string msg, params object[] parameters)
        {
            this.logger.Error(msg, parameters);
        }

        public void Info(string msg, params object[] parameters)
        {
            this.logger.Info(msg, parameters);
        }
    }
}
