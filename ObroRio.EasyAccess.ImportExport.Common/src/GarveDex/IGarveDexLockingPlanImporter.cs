using ObroRio.EasyAccess.Common.Core.Notifications;
using ObroRio.EasyAccess.Data.Model.LockingPlans;
using ObroRio.EasyAccess.ImportExport.Common.Helpers;
using ObroRio.EasyAccess.ImportExport.Common.Statistic;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;

namespace ObroRio.EasyAccess.ImportExport.Common.GarveDex
{
    /// <summary>
    /// Interface providing operations on importing locking plans in SEA.easy XML format.
    /// </summary>
    public interface IGarveDexLockingPlanImporter
    {
        /// <summary>
        /// Imports the locking plan.
        /// </summary>
        /// <exception cref="ImportException">Thrown when processing was unable to complete, due to missing or invalid data in required section.</exception>
        ImportStatus ImportLockingPlan(
            XElement element,
            Dictionary<string, MemoryStream> attachments,
            IMessageBuilder reportMessage,
            IProgressIndicator progressIndicator,
            ILockingPlanImportStatistic importStatistic,
            IImportLogger importLogger,
            Lockingplan lockingPlan);
    }
}
