/*
 * Exposes the ExportLogger forwarding behaviour through the IBackupLogger interface.
 */
using Utility.Logging;

namespace ObroRio.EasyAccess.ImportExport.Common.Helpers
{
    public class BackupLogger : ExportLogger, IBackupLogger
    {
        public BackupLogger(ILogger logger)
            : base(logger)
        {
        }
    }
}
