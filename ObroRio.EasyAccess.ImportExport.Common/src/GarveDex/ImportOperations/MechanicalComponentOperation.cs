/*
 * Imports mechanical components for the current locking plan, linking each to a concept position
 * by its position text and to a status through the entity cache. Components are read into memory
 * in two guarded steps, then all of them are stored by one bulk insert. Only after that insert
 * succeeds are they registered in the entity cache under their import ids.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Imports;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.ImportExport.Common.Operations.Import.Common;
using ObroRio.EasyAccess.ImportExport.Common.Registers;
using ObroRio.EasyAccess.ImportExport.Common.Serializers;
using ObroRio.EasyAccess.ImportExport.Common.Serializers.Components;

namespace ObroRio.EasyAccess.ImportExport.Common.GarveDex.ImportOperations
{
    class MechanicalComponentOperation : BaseOperation
    {
        #region Constructors
        public MechanicalComponentOperation(IOperationRegister register, IImportOperationServiceProvider serviceProvider)
            : base(register, serviceProvider)
        {
        } 
        #endregion

        #region Methods
        protected override void Executing(XElement element)
        {
            var deserializer = this.ResolveSerializer<IMechanicalComponentXmlSerializer>();

            ConceptPosition[] concepPositions;
            using (var unitOfWork = CreateUnitOfWork())
            {
                // Loaded once without tracking; each element's position is matched against this
                // array rather than queried one by one.
                concepPositions = unitOfWork.Context.ConceptPositions.AsNoTracking().Where(d => d.LockingplanId == this.LockingPlanId).ToArray();
            }

            var mechanicalComponents = new List<MechanicalComponent>();
            // Holds the same components as mechanicalComponents, paired with their import ids.
            // Both lists get their entry at the same point, so they stay in step.
            var mechanicalComponentSPairs = new List<Tuple<int,MechanicalComponent>>();
            var mechanicalComponentElements = element.Elements(deserializer.ElementName);
            foreach (var mechanicalComponentElement in mechanicalComponentElements)
            {
                MechanicalComponent mechanicalComponent;
                int id;

                try
                {
                    mechanicalComponent = deserializer.ReadEntity(mechanicalComponentElement);
                    id = deserializer.GetImportId(mechanicalComponentElement);
                    mechanicalComponent.LockingplanId = this.LockingPlanId;
                }
                catch (Exception exception)
                {
                    Register.OnFailure(exception);
                    FailedCounter++;
                    // A component that could not be read or given an import id is skipped and
                    // never reaches either list.
                    continue;
                }

                try
                {
                    var positionString = deserializer.GetPosition(mechanicalComponentElement);
                    if (!string.IsNullOrWhiteSpace(positionString))
                    {
                        // No match leaves ConceptPositionId null. Two positions with the same text
                        // make SingleOrDefault throw, and the component is counted as failed. A
                        // blank position string leaves whatever the serializer set.
                        var position = concepPositions.SingleOrDefault(pm => positionString == pm.Position);
                        mechanicalComponent.ConceptPositionId = position?.Id;
                    }
                    
                    var vstatus = deserializer.ReadVStatusId(mechanicalComponentElement);
                    if (vstatus != null)
                    {
                        // The value from the file is the cache key for a ComponentStatus record,
                        // and that record's Id becomes StatusId.
                        mechanicalComponent.StatusId = EntityCache.GetRecord<ComponentStatus>(vstatus.Value).Id;
                    }

                    mechanicalComponents.Add(mechanicalComponent);
                    mechanicalComponentSPairs.Add(new Tuple<int,MechanicalComponent>(id,mechanicalComponent));
                }
                catch (Exception exception)
                {
                    Register.OnFailure(exception);
                    FailedCounter++;
                }
            }

            using (var unitOfWork = CreateUnitOfWork())
            {
                try
                {
                    unitOfWork.BulkInsert(mechanicalComponents);
                    unitOfWork.SaveChanges();
                    Counter += mechanicalComponents.Count; 

                    foreach (var pair in mechanicalComponentSPairs)
                    {
                        // Cache entries are added only after a successful save, so after a failed
                        // insert none of these components can be found by import id.
                        EntityCache.AddRecord(pair.Item1, pair.Item2);
                    }
                }
                catch (Exception exception)
                {
                    Register.OnFailure(exception);
                    // A failed insert counts every collected component as failed, on top of those
                    // already counted while reading.
                    FailedCounter += mechanicalComponents.Count;
                }
            }
        } 
        #endregion
    }
}
