/*
 * Runs locking-plan imports from an XML element through ImportProcess. Each of the three public
 * methods builds a fixed list of operation types paired with ProgressDone values that rise in
 * array order to 100, creates a new ImportProcess from the injected unit-of-work factory,
 * serializer factory and firmware plus a fresh SharedContext, and hands the list to RunImport,
 * RunNachImport or RunUpgrade. Apart from the three injected services nothing is kept between
 * calls. The first two methods use the same nine steps; the upgrade list has sixteen.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;

using ObroRio.EasyAccess.Common.Core.Firmware;
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks;
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Imports;
using ObroRio.EasyAccess.Data.Model.LockingPlans;
using ObroRio.EasyAccess.ImportExport.Common.EtlProcess;
using ObroRio.EasyAccess.ImportExport.Common.Operations;
using ObroRio.EasyAccess.ImportExport.Common.Operations.Import.Common;
using ObroRio.EasyAccess.ImportExport.Common.Registers;
using ObroRio.EasyAccess.ImportExport.Common.Serializers;

namespace ObroRio.EasyAccess.ImportExport.Common.Navision
{
    /// <summary>
    /// Holds only read-only references, so every call starts from the same services and a fresh
    /// ImportProcess.
    /// </summary>
    public class FocusProLockingPlanImporter : IFocusProLockingPlanImporter
    {
        /// <summary>
        /// The UnitOfWorks factory, not the Repositories one, and it is handed to every
        /// ImportProcess created here.
        /// </summary>
        private readonly IUnitOfWorkFactory unitOfWorkFactory;
        private readonly IXmlSerializerFactory serializerFactory;
        /// <summary>
        /// Passed unchanged into each ImportProcess along with the serializer factory.
        /// </summary>
        private readonly IComponentsFirmware componentsFirmware;

        /// <summary>
        /// All three services are stored as given and shared by every run of this instance.
        /// </summary>
        public FocusProLockingPlanImporter(IUnitOfWorkFactory unitOfWorkFactory, IXmlSerializerFactory serializerFactory, IComponentsFirmware componentsFirmware)
        {
            this.unitOfWorkFactory = unitOfWorkFactory;
            this.serializerFactory = serializerFactory;
            this.componentsFirmware = componentsFirmware;
        }

        /// <summary>
        /// The registers and change tracker go to the ImportProcess constructor; lockingPlan,
        /// element, progressAction, isGarveDexFile and the operation list go to RunImport, whose
        /// ImportStatus is returned.
        /// </summary>
        public ImportStatus ImportLockingPlan(XElement element, Action<int, int> progressAction,
            IDictionary<OperationType, IOperationRegister> registers, System.Collections.Generic.Dictionary<string, System.IO.MemoryStream> attachments, IChangeTracker changesTracker, Lockingplan lockingPlan, bool isGarveDexFile)
        {
            // Nine steps run from the plan itself through designations, concept positions and the
            // matrix to media, components and entry points. Gaps between neighbouring ProgressDone
            // values differ widely: Medium spans 10 to 35, 25 points, while ConceptPosition spans
            // only 6 to 8.
            var operations = new[]
                                 {
                                     new OperationDefinition
                                         {
                                             // LockingPlan heads every list in this class, with
                                             // the lowest ProgressDone value, 3.
                                             Type = OperationType.LockingPlan,
                                             ProgressDone = 3
                                         },
                                     new OperationDefinition
                                         {
                                             Type = OperationType.Designation,
                                             ProgressDone = 6
                                         },
                                     new OperationDefinition
                                         {
                                             Type = OperationType.ConceptPosition,
                                             ProgressDone = 8
                                         },
                                     new OperationDefinition
                                         {
                                             Type = OperationType.Matrix,
                                             ProgressDone = 10
                                         },
                                     new OperationDefinition
                                         {
                                             Type = OperationType.Medium,
                                             ProgressDone = 35
                                         },
                                     new OperationDefinition
                                         {
                                             Type = OperationType.InitializationMedium,
                                             ProgressDone = 45
                                         },
                                     new OperationDefinition
                                         {
                                             Type = OperationType.MechanicalComponent,
                                             ProgressDone = 60
                                         },
                                     new OperationDefinition
                                         {
                                             Type = OperationType.ElectronicComponent,
                                             ProgressDone = 80
                                         },
                                     new OperationDefinition
                                         {
                                             Type = OperationType.EntryPoint,
                                             ProgressDone = 100
                                         }       
                                 };

            // A new SharedContext built with null is created per call, so nothing one import's
            // operations share carries over to the next.
            var process = new ImportProcess(registers, changesTracker, 
                this.unitOfWorkFactory, this.serializerFactory, this.componentsFirmware, new SharedContext(null));
            return process.RunImport(lockingPlan, element, progressAction, operations, isGarveDexFile, true);
        }

    /// <summary>
    /// Same nine operations and progress values as ImportLockingPlan, but ends in RunNachImport,
    /// whose call takes no GarveDex flag.
    /// </summary>
    public ImportStatus NachImportLockingPlan(XElement element, Action<int, int> progressAction,
            IDictionary<OperationType, IOperationRegister> registers, IChangeTracker changesTracker, Lockingplan lockingplan)
        {
            // A separate array, so changing the steps or values of one nine-step method leaves the
            // other unchanged.
            var operations = new[]
                                 {
                                     new OperationDefinition
                                         {
                                             Type = OperationType.LockingPlan,
                                             ProgressDone = 3
                                         },
                                     new OperationDefinition
                                         {
                                             Type = OperationType.Designation,
                                             ProgressDone = 6
                                         },
                                     new OperationDefinition
                                         {
                                             Type = OperationType.ConceptPosition,
                                             ProgressDone = 8
                                         },
                                     new OperationDefinition
                                         {
                                             Type = OperationType.Matrix,
                                             ProgressDone = 10
                                         },
                                     new OperationDefinition
                                         {
                                             Type = OperationType.Medium,
                                             ProgressDone = 35
                                         },
                                     new OperationDefinition
                                         {
                                             Type = OperationType.InitializationMedium,
                                             ProgressDone = 45
                                         },
                                     new OperationDefinition
                                         {
                                             Type = OperationType.MechanicalComponent,
                                             ProgressDone = 60
                                         },
                                     new OperationDefinition
                                         {
                                             Type = OperationType.ElectronicComponent,
                                             ProgressDone = 80
                                         },
                                     new OperationDefinition
                                         {
                                             Type = OperationType.EntryPoint,
                                             ProgressDone = 100
                                         }       
                                 };

            var process = new ImportProcess(registers, changesTracker, 
                this.unitOfWorkFactory, this.serializerFactory, this.componentsFirmware, new SharedContext(null));
            // The ImportStatus from RunNachImport is returned unchanged.
            return process.RunNachImport(lockingplan, element, progressAction, operations);
        }

        /// <summary>
        /// Widest operation set: besides the nine import steps it adds RightsList,
        /// MediumTimeProfile, ComponentTimeProfile, Calendar, UiuDevice, VntDevice and Job.
        /// </summary>
        public ImportStatus UpgradeLockingPlan(XElement element, Action<int, int> progressAction, IDictionary<OperationType, IOperationRegister> registers, IChangeTracker changesTracker, Lockingplan lockingplan)
        {
            // Values differ from the import lists even for shared steps: Medium ends at 20 rather
            // than 35 and EntryPoint at 70 rather than 100, leaving 70 to 100 for the five later
            // steps, with Job taking 90 to 100.
            var operations = new[]
                                 {
                                     new OperationDefinition
                                         {
                                             // RightsList is inserted between Matrix and Medium,
                                             // so every later step gets a different value than in
                                             // the import lists.
                                             Type = OperationType.LockingPlan,
                                             ProgressDone = 3
                                         },
                                     new OperationDefinition
                                         {
                                             Type = OperationType.Designation,
                                             ProgressDone = 6
                                         },
                                     new OperationDefinition
                                         {
                                             Type = OperationType.ConceptPosition,
                                             ProgressDone = 8
                                         },
                                     new OperationDefinition
                                         {
                                             Type = OperationType.Matrix,
                                             ProgressDone = 10
                                         },
                                     new OperationDefinition
                                         {
                                             Type = OperationType.RightsList,
                                             ProgressDone = 15
                                         },
                                     new OperationDefinition
                                         {
                                             Type = OperationType.Medium,
                                             ProgressDone = 20
                                         },
                                     new OperationDefinition
                                         {
                                             Type = OperationType.MediumTimeProfile,
                                             ProgressDone = 30
                                         },
                                     new OperationDefinition
                                         {
                                             Type = OperationType.InitializationMedium,
                                             ProgressDone = 40
                                         },
                                     new OperationDefinition
                                         {
                                             Type = OperationType.MechanicalComponent,
                                             ProgressDone = 50
                                         },
                                     new OperationDefinition
                                         {
                                             Type = OperationType.ElectronicComponent,
                                             ProgressDone = 60
                                         },
                                     new OperationDefinition
                                         {
                                             Type = OperationType.EntryPoint,
                                             ProgressDone = 70
                                         },
                                     new OperationDefinition
                                         {
                                             Type = OperationType.ComponentTimeProfile,
                                             ProgressDone = 75
                                         },
                                     new OperationDefinition
                                         {
                                             Type = OperationType.Calendar,
                                             ProgressDone = 80
                                         },
                                     new OperationDefinition
                                         {
                                             Type = OperationType.UiuDevice,
                                             ProgressDone = 85
                                         },
                                     new OperationDefinition
                                         {
                                             Type = OperationType.VntDevice,
                                             ProgressDone = 90
                                         },
                                     new OperationDefinition
                                         {
                                             Type = OperationType.Job,
                                             ProgressDone = 100
                                         }       
                                 };
            // Built the same way as in the other two methods; only the final call differs.
            var process = new ImportProcess(registers, changesTracker, 
                this.unitOfWorkFactory, this.serializerFactory, this.componentsFirmware, new SharedContext(null));
            // The ImportStatus from RunUpgrade is returned unchanged.
            return process.RunUpgrade(lockingplan, element, progressAction, operations);
        }
    }
}
