/*
 * Declares an importer that reads a locking plan from an XML element into a given Lockingplan. It
 * reports progress through a callback and outcomes through one register per OperationType. Its
 * members match IForeingLockingPlanImporter member for member, but the two share no base
 * interface, so implementing one does not satisfy the other.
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
    public interface IStandardFocusLockingPlanImporter
    {
        ImportStatus ImportLockingPlan(
            XElement element,
            Action<int, int> progressAction,
            IDictionary<OperationType, IOperationRegister> registers,
            IChangeTracker changeTracker,
            Lockingplan lockingplan);

        ImportStatus NachImportLockingPlan(
            XElement element,
            Action<int, int> progressAction,
            IDictionary<OperationType, IOperationRegister> registers,
            IChangeTracker changeTracker,
            Lockingplan lockingplan);
    }
}
