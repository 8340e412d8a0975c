/*
 * Imports mechanical components from XML into one locking plan, linking each to a concept position
 * by matching its position text. Execute bulk-inserts every parsed component at once.
 * ExecuteNachImport instead merges the XML with the plan's stored components by cylinder number,
 * updating matches and adding new ones in small batches. It then removes stored components that
 * are missing from the XML, but only those whose status marks them as destroyed. Each pass reads
 * the plan's concept positions in a separate no-tracking unit of work before touching components,
 * and reports its success and failure counts through the register.
 */
namespace ObroRio.EasyAccess.ImportExport.Common.Operations.Import.AllPhilosophies
{
    using System;
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Linq;
    using System.Xml.Linq;
    using GalleTec.Utility.Core.Collections;
    using ObroRio.EasyAccess.Common.Core.Helpers;
    using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Imports;
    using ObroRio.EasyAccess.Data.Model.Components;
    using ObroRio.EasyAccess.ImportExport.Common.Operations.Import.Common;
    using ObroRio.EasyAccess.ImportExport.Common.Registers;
    using ObroRio.EasyAccess.ImportExport.Common.Serializers.Components;

    public class MechanicalComponentOperation : ImportOperation
    {
        /// <summary>
        /// Passed to GenerateBatches as the batch size for the update pass; each batch is saved in
        /// its own unit of work.
        /// </summary>
        private const short MechCompBatchCapacity = 3;

        public MechanicalComponentOperation(IOperationRegister register, IImportOperationServiceProvider serviceProvider)
            : base(register, serviceProvider)
        {
        }

        public override void Execute(XElement element)
        {
            var serializer = this.ServiceProvider.SerializerFactory.Resolve<IMechanicalComponentXmlSerializer>();
            Dictionary<string, int> positionConceptPositionIdDictionary;

            using (var unitOfWork = this.ServiceProvider.UnitOfWorkFactory.CreateImportUnitOfWork())
            {
                // ToDictionary throws if two concept positions in the plan share the same Position
                // text, which aborts the whole import.
                positionConceptPositionIdDictionary =
                    unitOfWork.Context.ConceptPositions.AsNoTracking().Where(d => d.LockingplanId == this.LockingPlanId)
                        .ToDictionary(s => s.Position, r => r.Id);
            }

            var mechanicalComponentsToImport = new List<MechanicalComponent>();
            foreach (var mechCompXml in element.Elements(serializer.ElementName))
            {
                // A component that fails to parse, or whose position is null
                // (Dictionary.TryGetValue throws on a null key), is counted as failed and skipped.
                try
                {
                    var component = serializer.ReadEntity(mechCompXml);
                    component.LockingplanId = this.LockingPlanId;
                    var positionString = serializer.GetPosition(mechCompXml);
                    // A position that is not in the plan yields null.
                    int positionId;
                    component.ConceptPositionId = positionConceptPositionIdDictionary.TryGetValue(positionString, out positionId)
                        ? positionId
                        : (int?)null;

                    mechanicalComponentsToImport.Add(component);
                }
                catch (Exception ex)
                {
                    this.Register.OnFailure(ex);
                    this.FailedCounter++;
                }
            }

            // The insert is all-or-nothing: if BulkInsert or SaveChanges throws, every collected
            // component is counted as failed.
            using (var uow = this.ServiceProvider.UnitOfWorkFactory.CreateImportUnitOfWork())
            {
                try
                {
                    uow.BulkInsert(mechanicalComponentsToImport);
                    uow.SaveChanges();
                    this.Counter += mechanicalComponentsToImport.Count;
                }
                catch (Exception ex)
                {
                    this.Register.OnFailure(ex);
                    this.FailedCounter += mechanicalComponentsToImport.Count;
                }
            }

            this.Register.OnEnd(this.Counter, this.FailedCounter);
        }

        public override void ExecuteNachImport(XElement element)
        {
            var toDelete = 0;
            var delete = 0;
            this.Register.OnBegin();

            var mechanicalComponentSerializer = this.ServiceProvider.SerializerFactory.Resolve<IMechanicalComponentXmlSerializer>();
            Tuple<string, int?>[] dbConceptPositionsPairs;

            using (var unitOfWork = this.ServiceProvider.UnitOfWorkFactory.CreateImportUnitOfWork())
            {
                dbConceptPositionsPairs = unitOfWork.Context.ConceptPositions.AsNoTracking().Where(d => d.LockingplanId == this.LockingPlanId)
                        .Select(s => new { s.Position, s.Id }).ToArray().Select(g => Tuple.Create(g.Position, (int?)g.Id))
                        .ToArray();
            }

            // Import mechanical components from xml
            var mechComponentsFromXml = new List<MechanicalComponent>();
            foreach (var mechCompXml in element.Elements(mechanicalComponentSerializer.ElementName))
            {
                var component = mechanicalComponentSerializer.ReadEntity(mechCompXml);
                var positionString = mechanicalComponentSerializer.GetPosition(mechCompXml);
                // SingleOrDefault leaves the id null when no position matches and throws when two
                // match; this loop has no catch, so such an exception leaves the method.
                component.ConceptPositionId = dbConceptPositionsPairs.Where(pm => positionString == pm.Item1)
                    .Select(p => p.Item2).SingleOrDefault();
                mechComponentsFromXml.Add(component);
            }

            // Import mechanical components from db
            int?[] mechComponentsFromDb;
            using (var unitOfWork = this.ServiceProvider.UnitOfWorkFactory.CreateImportUnitOfWork())
            {
                // The cylinder numbers are projected as nullable so that, in the join below,
                // DefaultIfEmpty can yield null for an XML component without a stored match.
                mechComponentsFromDb = unitOfWork.Context.MechanicalComponents.AsNoTracking()
                    .Where(m => m.LockingplanId == this.LockingPlanId).Select(m => (int?)m.CylinderNumber).ToArray();
            }

            // Updates or inserts values into the db
            foreach (var mechCompBatch in mechComponentsFromXml
                .GroupJoin(mechComponentsFromDb, mc => mc.CylinderNumber, mcdbNumber => mcdbNumber, (mc, joindata) => new { mc, joindata })
                .SelectMany(a => a.joindata.DefaultIfEmpty(), (a, m) => new { a, m })
                .Select(a => new { a, isNew = !a.m.HasValue })
                .Select(a => Tuple.Create(a.isNew, a.a.a.mc))
                .ToArray()
                .GenerateBatches(MechCompBatchCapacity))
            {
                try
                {
                    // Only components that already exist are loaded as tracked entities, and the
                    // query is skipped when the whole batch is new.
                    var dbMechCompBatchNumbers = mechCompBatch.Where(t => t.Item1 == false).Select(t => t.Item2.CylinderNumber).ToArray();
                    using (var unitOfWork = this.ServiceProvider.UnitOfWorkFactory.CreateImportUnitOfWork())
                    {
                        var dbMechComponents =
                            dbMechCompBatchNumbers.Any()
                                ? unitOfWork.Context.MechanicalComponents.Where(
                                        c => c.LockingplanId == this.LockingPlanId && dbMechCompBatchNumbers.Contains(c.CylinderNumber)).ToArray()
                                : new MechanicalComponent[0];

                        // Store in Database
                        this.NachImportMechCompBatch(this.LockingPlanId, mechCompBatch, dbMechComponents, unitOfWork);
                        this.SaveAndTrackChanges(unitOfWork);
                    }

                    // Despite its name, toDelete counts batch components that were saved
                    // successfully, and delete counts those in failed batches; both go to OnEnd.
                    toDelete += mechCompBatch.Count();
                }
                catch (Exception ex)
                {
                    this.Register.OnFailure(ex);
                    delete += mechCompBatch.Count();
                }
            }

            // Delete all other items
            var deleteComponents =
                mechComponentsFromDb.Where(id => id.HasValue && mechComponentsFromXml.All(mx => mx.CylinderNumber != id.GetValueOrDefault()))
                    .ToArray();
            if (deleteComponents.Length != 0)
            {
                this.NachImportDelete(deleteComponents);
            }

            this.Register.OnEnd(toDelete, delete);
        }

        /// <summary>
        /// Works on entities attached to uow and saves nothing itself; the caller saves. New
        /// components get the plan id and are marked Added. Existing ones are updated in place on
        /// the tracked row.
        /// </summary>
        private void NachImportMechCompBatch(
            int id,
            IEnumerable<Tuple<bool, MechanicalComponent>> mechCompBatch,
            MechanicalComponent[] dbMechComponents,
            IImportUnitOfWork uow)
        {
            foreach (var tuple in mechCompBatch)
            {
                var mechComponent = tuple.Item2;
                if (tuple.Item1)
                {
                    mechComponent.LockingplanId = id;
                    uow.SetEntityState(mechComponent, System.Data.Entity.EntityState.Added);
                }
                else
                {
                    // Single throws if the tracked rows lack this cylinder number or hold it
                    // twice; the caller then counts the whole batch as failed.
                    var dbComponent = dbMechComponents.Single(m => m.CylinderNumber == mechComponent.CylinderNumber);
                    dbComponent.ConceptPosition = mechComponent.ConceptPosition;
                    dbComponent.ConceptPositionId = mechComponent.ConceptPositionId;
                    dbComponent.ArticleNumber = mechComponent.ArticleNumber;
                    // A note already on the stored component is kept; the XML note is used only
                    // when the stored one is null or empty.
                    if (string.IsNullOrEmpty(dbComponent.Note))
                    {
                        dbComponent.Note = mechComponent.Note;
                    }

                    dbComponent.ExistsAlternativeArticle = mechComponent.ExistsAlternativeArticle;
                    dbComponent.AlternativeArticle = mechComponent.AlternativeArticle;
                    dbComponent.Count = mechComponent.Count;
                    dbComponent.Description1 = mechComponent.Description1;
                    dbComponent.Description2 = mechComponent.Description2;
                }
            }
        }

        /// <summary>
        /// Removes components in a single unit of work, so one save error rolls back the whole pass
        /// and all requested cylinder numbers are reported as failed.
        /// </summary>
        private void NachImportDelete(IReadOnlyCollection<int?> deleteComponents)
        {
            try
            {
                const int ImportPkStatusDestroyed = 4;
                List<MechanicalComponent> components;
                int wrongStatus = 0;

                using (var unitOfWork = this.ServiceProvider.UnitOfWorkFactory.CreateImportUnitOfWork())
                {
                    components = unitOfWork.Context.MechanicalComponents
                         .Where(mc => mc.LockingplanId == this.LockingPlanId && deleteComponents.Contains(mc.CylinderNumber))
                         .Include(mc => mc.Status)
                         .ToList();

                    foreach (var component in components)
                    {
                        // A component with no status also fails this check and is kept, counted as
                        // wrong status.
                        if (component.Status?.ImportKey != ImportPkStatusDestroyed)
                        {
                            this.Register.Warn("Component with CylinderNumber:{0} is not set to 'destroyed'", component.CylinderNumber);
                            wrongStatus++;
                            continue;
                        }

                        // Entry points that reference the component are detached by clearing their
                        // foreign key before the component is removed, so the delete does not
                        // leave rows pointing at it.
                        foreach (var entryPoint in unitOfWork.Context.EntryPoints
                            .Where(ep => ep.MechanicalComponentId == component.Id))
                        {
                            entryPoint.MechanicalComponentId = null;
                        }

                        unitOfWork.Context.MechanicalComponents.Remove(component);
                    }

                    this.SaveAndTrackChanges(unitOfWork);
                }

                // Reports the removed count and the count kept for wrong status. Cylinder numbers
                // that no longer match a stored row appear in neither count.
                this.Register.OnDeleteComplete(components.Count - wrongStatus, wrongStatus);
            }
            catch (Exception ex)
            {
                this.Register.OnFailure(ex);
                this.Register.OnDeleteComplete(0, deleteComponents.Count);
            }
        }
    }
}
