/*
 * Imports a foreign locking plan from an XML element by handing a fixed list of operation steps to
 * an ImportProcess. Each of the two import methods builds its own step list and creates a new
 * ImportProcess with a fresh SharedContext, the three injected services, and the caller's
 * registers and change tracker. It then returns that process's ImportStatus. The first method runs
 * RunImport with a list that ends with people, and the second runs RunNachImport with a shorter
 * list.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using ObroRio.EasyAccess.Common.Core.Firmware;
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks;
using ObroRio.EasyAccess.Data.Model.LockingPlans;
using ObroRio.EasyAccess.ImportExport.Common.EtlProcess;
using ObroRio.EasyAccess.ImportExport.Common.Operations;
using ObroRio.EasyAccess.ImportExport.Common.Operations.Import.Common;
using ObroRio.EasyAccess.ImportExport.Common.Registers;
using ObroRio.EasyAccess.ImportExport.Common.Serializers;

namespace ObroRio.EasyAccess.ImportExport.Common.Navision
{
    public class ForeingLockingPlanImporter : IForeingLockingPlanImporter
    {
        private readonly IUnitOfWorkFactory unitOfWorkFactory;
        private readonly IXmlSerializerFactory serializerFactory;
        private readonly IComponentsFirmware componentsFirmware;

        /// <summary>
        /// A null serializerFactory or componentsFirmware throws ArgumentNullException here;
        /// unitOfWorkFactory is stored as given and first reaches ImportProcess when an import
        /// runs.
        /// </summary>
        public ForeingLockingPlanImporter(IUnitOfWorkFactory unitOfWorkFactory, IXmlSerializerFactory serializerFactory, IComponentsFirmware componentsFirmware)
        {
            if (serializerFactory == null) throw new ArgumentNullException(nameof(serializerFactory));
            if (componentsFirmware == null) throw new ArgumentNullException(nameof(componentsFirmware));
            this.unitOfWorkFactory = unitOfWorkFactory;
            this.serializerFactory = serializerFactory;
            this.componentsFirmware = componentsFirmware;
        }

        public ImportStatus ImportLockingPlan(
                XElement element,
                Action<int, int> progressAction,
                System.Collections.Generic.IDictionary<OperationType, IOperationRegister> registers,
                IChangeTracker changeTracker,
                Lockingplan lockingplan)
        {
            // Eight steps, each pairing an operation type with a ProgressDone value. The values
            // rise with list position, from 5 for the locking plan to 90 for people, so a step
            // inserted here needs a value between its neighbours to keep the sequence rising.
            OperationDefinition[] operationsDefinitions = new[]
            {
                new OperationDefinition {Type = OperationType.LockingPlan, ProgressDone = 5},
                new OperationDefinition {Type = OperationType.Designation, ProgressDone = 8},
                new OperationDefinition {Type = OperationType.ConceptPosition, ProgressDone = 10},
                new OperationDefinition {Type = OperationType.Matrix, ProgressDone = 12},
                new OperationDefinition {Type = OperationType.MechanicalComponent, ProgressDone = 15},
                new OperationDefinition {Type = OperationType.Medium, ProgressDone = 30},
                new OperationDefinition {Type = OperationType.EntryPoint, ProgressDone = 65},
                new OperationDefinition {Type = OperationType.Person, ProgressDone = 90},
            };

            // A new ImportProcess and SharedContext are made on every call, so no importer state
            // carries from one import to the next; the SharedContext is given null.
            ImportProcess importer = new ImportProcess(registers, changeTracker, unitOfWorkFactory, serializerFactory, componentsFirmware, new SharedContext(null));
            // Passes the plan's IsDemoPlan flag and a constant true as the last two arguments; the
            // XElement and progress callback go straight through.
            return importer.RunImport(lockingplan, element, progressAction, operationsDefinitions, lockingplan.IsDemoPlan, true);
        }

        public ImportStatus NachImportLockingPlan(
                XElement element,
                Action<int, int> progressAction,
                System.Collections.Generic.IDictionary<OperationType, IOperationRegister> registers,
                IChangeTracker changeTracker,
                Lockingplan lockingplan)
        {
            // These are the same steps without Person, with the marks spread again over seven
            // steps. MechanicalComponent jumps from 15 to 35, Medium from 30 to 65 and EntryPoint
            // from 65 to 90, so the last step reaches the value the full import gives people.
            OperationDefinition[] operationsDefinitions = new[]
            {
                new OperationDefinition {Type = OperationType.LockingPlan, ProgressDone = 5},
                new OperationDefinition {Type = OperationType.Designation, ProgressDone = 8},
                new OperationDefinition {Type = OperationType.ConceptPosition, ProgressDone = 10},
                new OperationDefinition {Type = OperationType.Matrix, ProgressDone = 12},
                new OperationDefinition {Type = OperationType.MechanicalComponent, ProgressDone = 35},
                new OperationDefinition {Type = OperationType.Medium, ProgressDone = 65},
                new OperationDefinition {Type = OperationType.EntryPoint, ProgressDone = 90}
            };

            ImportProcess importer = new ImportProcess(registers, changeTracker, unitOfWorkFactory, serializerFactory, componentsFirmware, new SharedContext(null));
            // Unlike RunImport above, RunNachImport takes no demo flag or trailing boolean, only
            // the plan, element, callback and steps.
            return importer.RunNachImport(lockingplan, element, progressAction, operationsDefinitions);
        }
    }
}
