/*
 * Imports positions of entry points on floor plans into the current locking plan. Each XML element
 * is deserialized, and its entry point and floor plan references are replaced by the ids of
 * records already in the entity cache. It is then saved by itself within one shared unit of work.
 * Each saved position is counted, and any error is reported to the register and counted as a
 * failure before the loop moves on to the next element.
 */
using System;
using System.Xml.Linq;
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Imports;
using ObroRio.EasyAccess.Data.Model.Visualization;
using ObroRio.EasyAccess.ImportExport.Common.Operations.Import.Common;
using ObroRio.EasyAccess.ImportExport.Common.Registers;
using ObroRio.EasyAccess.ImportExport.Common.Serializers;
using ObroRio.EasyAccess.ImportExport.Common.Serializers.Components;
using ObroRio.EasyAccess.ImportExport.Common.Serializers.Visualization;

namespace ObroRio.EasyAccess.ImportExport.Common.GarveDex.ImportOperations
{
    internal class EntryPointPositionOperation : BaseOperation
    {
        public EntryPointPositionOperation(IOperationRegister register, IImportOperationServiceProvider serviceProvider)
            : base(register, serviceProvider)
        {
        }

        /// <summary>
        /// Führt den Import durch
        /// </summary>
        /// <param name="element"></param>
        protected override void Executing(XElement element)
        {
            var serializer = this.ResolveSerializer<IEntryPointPositionXmlSerializer>();
            var xmlElement = element.Element(serializer.CollectionElementName);
            if (xmlElement == null) return;

            using (var unitOfWork = CreateUnitOfWork())
            {
                foreach (var objectElement in xmlElement.Elements(serializer.ElementName))
                {
                    // A failed cache lookup for the entry point or floor plan happens before the
                    // entity is added, so it needs no cleanup and goes straight to the outer
                    // handler.
                    try
                    {
                        // Objekt deserialisieren
                        EntryPointMapPosition iObj = serializer.ReadEntity(objectElement);

                        // LockingPlan setzen
                        iObj.LockingplanId = LockingPlanId;

                        // EntryPoint setzen
                        iObj.EntryPointId = EntityCache.GetRecord<Data.Model.Components.EntryPoint>(iObj.EntryPointId).Id;

                        // FloorPlan setzen
                        iObj.FloorPlanId = EntityCache.GetRecord<FloorPlan>(iObj.FloorPlanId).Id;

                        // eintragen
                        unitOfWork.SetEntityState(iObj, System.Data.Entity.EntityState.Added);
                        try
                        {
                            unitOfWork.SaveChanges();
                        }
                        catch
                        {
                            // Only a failed save leaves the position marked Added; detaching it
                            // keeps later SaveChanges calls from retrying it, and rethrowing lets
                            // the outer handler report and count it.
                            unitOfWork.SetEntityState(iObj, System.Data.Entity.EntityState.Detached);
                            throw;
                        }

                        Counter++;
                    }
                    catch (Exception ex)
                    {
                        Register.OnFailure(ex);
                        FailedCounter++;
                    }
                }
            }
        }
    }
}
