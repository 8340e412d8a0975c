namespace ObroRio.EasyAccess.ImportExport.Services.Import
{
    using System.Collections.Generic;
    using System.IO;
    using System.Xml.Linq;
    using ObroRio.EasyAccess.Common.Core.Notifications;
    using ObroRio.EasyAccess.Common.Services;
    using ObroRio.EasyAccess.Common.Services.Security;
    using ObroRio.EasyAccess.ImportExport.Common;
    using ObroRio.EasyAccess.ImportExport.Common.Helpers;
    using ObroRio.EasyAccess.ImportExport.Common.Operations.Import.Common;
    using ObroRio.EasyAccess.ImportExport.Services.Statistic;

    /// <summary>
    /// Interface for Import LockingCylinder plan of the Telesafe Formats.
    /// </summary>
    public interface ILockingPlanImporter
    {
        /// <summary>
        /// Parses the root element lockingplan and returns the complete lockingplan including all referenced entities.
        /// </summary>
        /// <param name="element">Root element containing whole lockingplan.</param>
        /// <param name="attachments">Data from external files in the container (images, media).</param>
        /// <param name="reportMessage">Message information for report statements.</param>
        /// <param name="progressIndicator">Progress indicator.</param>
        /// <param name="importStatistic">Summary of amount of imports.</param>
        /// <param name="importLogger">Provides log information for user about the process.</param>
        /// <param name="changesTracker">Holds all changes in this import in memory.</param>
        /// <param name="jobManager">JobManager.</param>
        /// <param name="currentUserManager">Current user.</param>
        /// <returns>Status message if the import was successful.</returns>
        ImportStatus ImportLockingPlanFromXElement(
            XElement element,
            Dictionary<string, MemoryStream> attachments,
            IMessageBuilder reportMessage,
            IProgressIndicator progressIndicator,
            ImportLockingplanStatistic importStatistic,
            IImportLogger importLogger,
            IChangeTracker changesTracker,
            IJobManager jobManager,
            ICurrentUserManager currentUserManager);
    }
}
