/*
 * Reads designation elements from the plan's XML and writes them to the current locking plan in
 * one unit of work. Execute and ExecuteNachImport both run Import and differ only for an element
 * whose SeaId is already stored: the first import rejects it with a warning, while the follow-up
 * copies Code, Name and SequentialNumber onto the stored row. Unmatched elements are collected and
 * bulk inserted together after the loop.
 */
namespace ObroRio.EasyAccess.ImportExport.Common.Operations.Import.AllPhilosophies
{
    using System;
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Linq;
    using System.Xml.Linq;

    using ObroRio.EasyAccess.Data.Model.Media;
    using ObroRio.EasyAccess.ImportExport.Common.Operations.Import.Common;
    using ObroRio.EasyAccess.ImportExport.Common.Registers;
    using ObroRio.EasyAccess.ImportExport.Common.Serializers.Media;

    /// <summary>
    /// Imports the medium designations of a plan. They are matched by their SeaId, which media
    /// and the matrix refer to: a first import adds the new ones, a follow-up import also updates
    /// the ones already stored.
    /// </summary>
    public class DesignationOperation : ImportOperation, IOperationWithReport
    {
        public DesignationOperation(IOperationRegister register, IImportOperationServiceProvider serviceProvider)
            : base(register, serviceProvider)
        {
        }

        public override void Execute(XElement element)
        {
            Import(element, false);
        }

        public override void ExecuteNachImport(XElement element)
        {
            Import(element, true);
        }

        private void Import(XElement element, bool updateExisting)
        {
            var serializer = ServiceProvider.SerializerFactory.Resolve<IDesignationXmlSerializer>();

            using (var unitOfWork = ServiceProvider.UnitOfWorkFactory.CreateImportUnitOfWork())
            {
                // Only the plan's designations with a SeaId are loaded. ToDictionary throws if two
                // of them share one, which ends the import before any element is read.
                var stored = unitOfWork.Context.Designations
                    .Where(d => d.LockingplanId == LockingPlanId && d.SeaId != null)
                    .ToDictionary(d => d.SeaId);
                var newDesignations = new List<Designation>();

                foreach (var designationElement in element.Elements(serializer.ElementName))
                {
                    try
                    {
                        var designation = serializer.ReadEntity(designationElement);
                        designation.LockingplanId = LockingPlanId;

                        // An element with a null SeaId is always treated as new.
                        if (designation.SeaId != null && stored.TryGetValue(designation.SeaId, out var storedDesignation))
                        {
                            if (!updateExisting)
                            {
                                Register.Warn("Designation with SeaId:{0} already exists.", designation.SeaId);
                                FailedCounter++;
                                continue;
                            }

                            // The stored entity is tracked by this unit of work, so the final save
                            // writes these assignments without an explicit state change.
                            storedDesignation.Code = designation.Code;
                            storedDesignation.Name = designation.Name;
                            storedDesignation.SequentialNumber = designation.SequentialNumber;
                        }
                        else
                        {
                            newDesignations.Add(designation);
                        }

                        // Counter covers both updated and queued elements, so it holds only if the
                        // save below succeeds.
                        Counter++;
                    }
                    catch (Exception ex)
                    {
                        Register.OnFailure(ex);
                        FailedCounter++;
                    }
                }

                try
                {
                    unitOfWork.BulkInsert(newDesignations);
                    SaveAndTrackChanges(unitOfWork);
                }
                catch (Exception ex)
                {
                    Register.OnFailure(ex);
                    // Insert and save succeed or fail together, so every counted element moves to
                    // FailedCounter. With Counter 8 and FailedCounter 2, a failure leaves 0 and
                    // 10.
                    FailedCounter += Counter;
                    Counter = 0;
                }
            }
        }
    }
}
