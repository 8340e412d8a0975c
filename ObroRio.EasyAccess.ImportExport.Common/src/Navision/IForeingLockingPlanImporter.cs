/*
 * Declares how a locking plan is read from an XML element into a given Lockingplan, through
 * ImportLockingPlan and NachImportLockingPlan. Both take a progress callback, one register per
 * OperationType and a change tracker, and both return an ImportStatus.
 */
using ObroRio.EasyAccess.Data.Model.LockingPlans;
using ObroRio.EasyAccess.ImportExport.Common.Operations;
using ObroRio.EasyAccess.ImportExport.Common.Operations.Import.Common;
using ObroRio.EasyAccess.ImportExport.Common.Registers;
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace ObroRio.EasyAccess.ImportExport.Common.Navision
{
    public interface IForeingLockingPlanImporter
    {
        ImportStatus ImportLockingPlan(
            XElement element,
            Action<int, int> progressAction,
            IDictionary<OperationType, IOperationRegister> registers,
            IChangeTracker changeTracker,
            Lockingplan lockingplan);

        /// <summary>
        /// Takes the same parameter list as ImportLockingPlan, so one registers map and one change
        /// tracker can serve both calls.
        /// </summary>
        ImportStatus NachImportLockingPlan(
            XElement element,
            Action<int, int> progressAction,
            IDictionary<OperationType, IOperationRegister> registers,
            IChangeTracker changeTracker,
            Lockingplan lockingplan);
    }
}
