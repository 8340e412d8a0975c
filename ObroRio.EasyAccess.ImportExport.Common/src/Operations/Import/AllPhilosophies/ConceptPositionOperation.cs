/*
 * Reads concept position elements from an import file and matches each one by SeaId against the
 * positions already stored for the plan. Execute counts a SeaId that is already stored as a
 * failure and logs a warning. ExecuteNachImport copies Position and Order onto that stored row
 * instead. Unknown SeaIds are collected and bulk-inserted at the end. The base class's Counter and
 * FailedCounter record each element's outcome, and a failed save turns all counted successes into
 * failures.
 */
namespace ObroRio.EasyAccess.ImportExport.Common.Operations.Import.AllPhilosophies
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;

    using ObroRio.EasyAccess.Data.Model.Components;
    using ObroRio.EasyAccess.ImportExport.Common.Operations.Import.Common;
    using ObroRio.EasyAccess.ImportExport.Common.Registers;
    using ObroRio.EasyAccess.ImportExport.Common.Serializers.Components;

    /// <summary>
    /// Imports the concept positions of a plan. They are matched by their SeaId, which the matrix
    /// refers to: a first import adds the new ones, a follow-up import also updates the ones
    /// already stored.
    /// </summary>
    public class ConceptPositionOperation : ImportOperation, IOperationWithReport
    {
        public ConceptPositionOperation(IOperationRegister register, IImportOperationServiceProvider serviceProvider)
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
            var serializer = ServiceProvider.SerializerFactory.Resolve<IPositionXmlSerializer>();

            using (var unitOfWork = ServiceProvider.UnitOfWorkFactory.CreateImportUnitOfWork())
            {
                // Keyed by SeaId, so ToDictionary throws if two stored positions of the plan share
                // a SeaId, and no catch in this method handles that.
                var stored = unitOfWork.Context.ConceptPositions
                    .Where(p => p.LockingplanId == LockingPlanId)
                    .ToDictionary(p => p.SeaId);
                var newPositions = new List<ConceptPosition>();

                foreach (var positionElement in element.Elements(serializer.ElementName))
                {
                    try
                    {
                        var position = serializer.ReadEntity(positionElement);
                        // Set before the lookup, so a new row always belongs to the importing
                        // plan, overriding whatever the serializer set.
                        position.LockingplanId = LockingPlanId;

                        if (stored.TryGetValue(position.SeaId, out var storedPosition))
                        {
                            if (!updateExisting)
                            {
                                Register.Warn("Position with SeaId:{0} already exists in the lockingplan:{1}.", position.SeaId, LockingPlanId);
                                FailedCounter++;
                                continue;
                            }

                            // Only Position and Order are copied onto the stored row; its other
                            // fields keep their stored values.
                            storedPosition.Position = position.Position;
                            storedPosition.Order = position.Order;
                        }
                        else
                        {
                            newPositions.Add(position);
                        }

                        // Reached for both updated and new positions, but not for rejected ones,
                        // because of the continue above.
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
                    // New rows and updates are saved together. If either step throws, every
                    // element counted as done is recounted as failed, so Counter 8 and
                    // FailedCounter 2 become 0 and 10.
                    unitOfWork.BulkInsert(newPositions);
                    SaveAndTrackChanges(unitOfWork);
                }
                catch (Exception ex)
                {
                    Register.OnFailure(ex);
                    FailedCounter += Counter;
                    Counter = 0;
                }
            }
        }
    }
}
