using ObroRio.EasyAccess.Data.Model.LockingPlans;
using ObroRio.EasyAccess.ImportExport.Common.Operations;
using ObroRio.EasyAccess.ImportExport.Common.Operations.Import.Common;
using ObroRio.EasyAccess.ImportExport.Common.Registers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;

namespace ObroRio.EasyAccess.ImportExport.Common.Navision
{
    /// <summary>
    /// Contract for importing a locking plan from the Focus Pro XML format, in three separate
    /// passes: the main import, the follow-up import and the upgrade.
    /// </summary>
    public interface IFocusProLockingPlanImporter
    {
        /// <summary>
        /// The registers map holds one register per operation type, so each operation reports its
        /// own progress and failures. Attachments are keyed by name, and isGarveDexFile marks where
        /// the input came from.
        /// </summary>
        ImportStatus ImportLockingPlan(
            XElement element,
            Action<int, int> progressAction,
            IDictionary<OperationType, IOperationRegister> registers,
            Dictionary<string, MemoryStream> attachments,
            IChangeTracker changesTracker,
            Lockingplan lockingPlan,
            bool isGarveDexFile);

        /// <summary>
        /// Follow-up pass run over the same element after the main import. Unlike the main import,
        /// it takes no attachments.
        /// </summary>
        ImportStatus NachImportLockingPlan(
            XElement element,
            Action<int, int> progressAction,
            IDictionary<OperationType, IOperationRegister> registers,
            IChangeTracker changesTracker,
            Lockingplan lockingplan);

        /// <summary>
        /// Upgrade pass. It has the same signature as the follow-up pass, and the caller chooses
        /// which of the two applies.
        /// </summary>
        ImportStatus UpgradeLockingPlan(
            XElement element,
            Action<int, int> progressAction,
            IDictionary<OperationType, IOperationRegister> registers,
            IChangeTracker changesTracker,
            Lockingplan lockingplan);
    }
}
