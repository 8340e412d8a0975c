/*
 * Passes the logger straight to ImportLogger and adds no members, so ImportLogger's behavior is
 * offered wherever an IRestoreLogger is asked for.
 */
using Utility.Logging;
using Ionic.Zip;

namespace ObroRio.EasyAccess.ImportExport.Common.Helpers
{
    public class RestoreLogger : ImportLogger, IRestoreLogger, IImportLogger
    {
        public RestoreLogger(ILogger logger) : base (logger)
        {
        }
    }
}
