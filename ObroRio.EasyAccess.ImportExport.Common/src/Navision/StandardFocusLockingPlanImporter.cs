/*
 * Imports a standard focus locking plan from an XML element, covering electronic components, time
 * profiles, calendars and devices as well as mechanical parts. Each method builds its own ordered
 * step list and creates a new ImportProcess with a fresh SharedContext, the injected unit-of-work
 * factory, serializer factory and firmware service, and the caller's registers and change tracker.
 * It then returns the resulting ImportStatus. ImportLockingPlan uses RunImport with sixteen steps,
 * while NachImportLockingPlan uses RunNachImport with fifteen steps in a different order and
 * without people.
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
    public class StandardFocusLockingPlanImporter : IStandardFocusLockingPlanImporter
    {
        private readonly IUnitOfWorkFactory unitOfWorkFactory;
        private readonly IXmlSerializerFactory serializerFactory;
        private readonly IComponentsFirmware componentsFirmware;

        public StandardFocusLockingPlanImporter(
            IUnitOfWorkFactory unitOfWorkFactory,
            IXmlSerializerFactory serializerFactory,
            IComponentsFirmware componentsFirmware)
        {
            // A null serializerFactory or componentsFirmware throws ArgumentNullException;
            // unitOfWorkFactory is kept unchecked and is first used when an import builds its
            // ImportProcess.
            if (serializerFactory == null) throw new ArgumentNullException(nameof(serializerFactory));
            if (componentsFirmware == null) throw new ArgumentNullException(nameof(componentsFirmware));
            this.unitOfWorkFactory = unitOfWorkFactory;
            this.serializerFactory = serializerFactory;
            this.componentsFirmware = componentsFirmware;
        }

        public ImportStatus ImportLockingPlan(XElement element, Action<int, int> progressAction,
            IDictionary<OperationType, IOperationRegister> registers, IChangeTracker changeTracker,
            Lockingplan lockingplan)
        {
            // Sixteen steps with ProgressDone rising from 5 to 98. Time profiles and the calendar
            // sit around the medium step: MediumTimeProfile (20) comes before Medium (30), and
            // ComponentTimeProfile (40) and Calendar (50) come before ElectronicComponent (60).
            // RightsList and ScList follow the entry points, and the two device types close the
            // list after Person.
            OperationDefinition[] operationsDefinitions = new[]
            {
                new OperationDefinition {Type = OperationType.LockingPlan, ProgressDone = 5},
                new OperationDefinition {Type = OperationType.Designation, ProgressDone = 8},
                new OperationDefinition {Type = OperationType.ConceptPosition, ProgressDone = 10},
                new OperationDefinition {Type = OperationType.Matrix, ProgressDone = 12},
                new OperationDefinition {Type = OperationType.MechanicalComponent, ProgressDone = 15},
                new OperationDefinition {Type = OperationType.MediumTimeProfile, ProgressDone = 20},
                new OperationDefinition {Type = OperationType.Medium, ProgressDone = 30},
                new OperationDefinition {Type = OperationType.ComponentTimeProfile, ProgressDone = 40},
                new OperationDefinition {Type = OperationType.Calendar, ProgressDone = 50},
                new OperationDefinition {Type = OperationType.ElectronicComponent, ProgressDone = 60},
                new OperationDefinition {Type = OperationType.EntryPoint, ProgressDone = 65},
                new OperationDefinition {Type = OperationType.RightsList, ProgressDone = 80},
                new OperationDefinition {Type = OperationType.ScList, ProgressDone = 85},
                new OperationDefinition {Type = OperationType.Person, ProgressDone = 90},
                new OperationDefinition {Type = OperationType.UiuDevice, ProgressDone = 95},
                new OperationDefinition {Type = OperationType.VntDevice, ProgressDone = 98},
            };

            // A fresh importer and shared context are created per call, with null passed to
            // SharedContext. The demo flag comes from the plan, and the final argument is a
            // constant true.
            ImportProcess s1 = new ImportProcess(registers, changeTracker, unitOfWorkFactory, serializerFactory, componentsFirmware, new SharedContext(null));
            return s1.RunImport(lockingplan, element, progressAction, operationsDefinitions, lockingplan.IsDemoPlan, true);
        }

        public ImportStatus NachImportLockingPlan(XElement element, Action<int, int> progressAction,
            IDictionary<OperationType, IOperationRegister> registers, IChangeTracker changeTracker,
            Lockingplan lockingplan)
        {
            // Fifteen steps, with no Person and a different order from the full import. Medium
            // (20) now precedes MediumTimeProfile (30), and MechanicalComponent moves after both
            // (40). ElectronicComponent (50) and EntryPoint (60) run before ComponentTimeProfile
            // (70) and Calendar (80). Designation through Matrix also shift to 10, 12 and 14,
            // while the two device steps keep 95 and 98.
            OperationDefinition[] operationsDefinitions = new[]
            {
                new OperationDefinition {Type = OperationType.LockingPlan, ProgressDone = 5},
                new OperationDefinition {Type = OperationType.Designation, ProgressDone = 10},
                new OperationDefinition {Type = OperationType.ConceptPosition, ProgressDone = 12},
                new OperationDefinition {Type = OperationType.Matrix, ProgressDone = 14},
                new OperationDefinition {Type = OperationType.Medium, ProgressDone = 20},
                new OperationDefinition {Type = OperationType.MediumTimeProfile, ProgressDone = 30},
                new OperationDefinition {Type = OperationType.MechanicalComponent, ProgressDone = 40},
                new OperationDefinition {Type = OperationType.ElectronicComponent, ProgressDone = 50},
                new OperationDefinition {Type = OperationType.EntryPoint, ProgressDone = 60},
                new OperationDefinition {Type = OperationType.ComponentTimeProfile, ProgressDone = 70},
                new OperationDefinition {Type = OperationType.Calendar, ProgressDone = 80},
                new OperationDefinition {Type = OperationType.RightsList, ProgressDone = 85},
                new OperationDefinition {Type = OperationType.ScList, ProgressDone = 90},
                new OperationDefinition {Type = OperationType.UiuDevice, ProgressDone = 95},
                new OperationDefinition {Type = OperationType.VntDevice, ProgressDone = 98},
            };

            // This builds the same kind of per-call importer as the full import, but RunNachImport
            // receives only the plan, element, progress callback and this list.
            ImportProcess s1 = new ImportProcess(registers, changeTracker, unitOfWorkFactory, serializerFactory, componentsFirmware, new SharedContext(null));
            return s1.RunNachImport(lockingplan, element, progressAction, operationsDefinitions);
        }
    }

}
