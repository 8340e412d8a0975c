/*
 * Imports the hierarchy nodes of the current locking plan as one batch, so that parent links
 * between nodes in the same file can be resolved. All elements are deserialized first, and each
 * node's parent import id is remembered and then cleared. The parent is then set as an object
 * reference to the node carrying that import id. All nodes are saved with a single SaveChanges and
 * only afterwards added to the entity cache under their import ids. If that save fails, the whole
 * batch counts as failed.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using ObroRio.EasyAccess.Data.Model;
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Imports;
using ObroRio.EasyAccess.ImportExport.Common.Operations.Import.Common;
using ObroRio.EasyAccess.ImportExport.Common.Registers;
using ObroRio.EasyAccess.ImportExport.Common.Serializers;
using ObroRio.EasyAccess.ImportExport.Common.Serializers.Components;

namespace ObroRio.EasyAccess.ImportExport.Common.GarveDex.ImportOperations
{
    internal class HierarchyOperation : BaseOperation
    {
        public HierarchyOperation(IOperationRegister register, IImportOperationServiceProvider serviceProvider)
            : base(register, serviceProvider)
        {
        }

        /// <summary>
        /// Führt den Import durch
        /// </summary>
        /// <param name="element"></param>
        protected override void Executing(XElement element)
        {
            var serializer = this.ResolveSerializer<IHierarchyXmlSerializer>();
            var xmlElement = element.Element(serializer.CollectionElementName);
            if (xmlElement == null) return;

            // Holds pairs of parent import id and child node; it is a list, so several children
            // may share the same parent key.
            var hierarchyDict = new List<KeyValuePair<int, Data.Model.Components.Hierarchy>>();
            var failedCounter = 0;
            var hierarchies = new List<Tuple<int, Data.Model.Components.Hierarchy>>();

            // Zunächst alle Objekte deserialisieren und als Liste vorhalten, bis alle vollständig sind
            foreach (var hierarchyElement in xmlElement.Elements(serializer.ElementName))
            {
                // An exception while reading an element is not caught here and leaves Executing
                // before anything is saved.
                var hierarchy = serializer.ReadEntity(hierarchyElement);

                // LockingPlan setzen
                hierarchy.LockingplanId = LockingPlanId;

                var importId = serializer.GetImportId(hierarchyElement, true);

                // Counts every node read, and this count is used as the failure count only if the
                // batch save fails.
                failedCounter++;

                if (hierarchy.ParentId != null)
                {
                    // Liste mit Hierarchieabhängigkeiten
                    hierarchyDict.Add(new KeyValuePair<int, Data.Model.Components.Hierarchy>((int) hierarchy.ParentId, hierarchy));
                    // zunächst den Parent auf null setzen, damit die Referenzen greifen
                    hierarchy.ParentId = null;
                }

                hierarchies.Add(new Tuple<int, Data.Model.Components.Hierarchy>(importId, hierarchy));
            }

            foreach (var node in hierarchyDict)
            {
                try
                {
                    // If no node carries the parent's import id, Find returns null and reading
                    // Item2 throws; the error is reported, and the node is saved without a parent.
                    node.Value.Parent = hierarchies.Find(hier => hier.Item1 == node.Key).Item2;
                }
                catch (Exception ex)
                {
                    Register.OnFailure(ex);
                }
            }

            try
            {
                using (var unitOfWork = CreateUnitOfWork())
                {
                    foreach (var hierarchy in hierarchies)
                    {
                        unitOfWork.SetEntityState(hierarchy.Item2, System.Data.Entity.EntityState.Added);
                    }
                    unitOfWork.SaveChanges();
                    Counter = Counter + hierarchies.Count;

                    // Cache updaten
                    foreach (var ih in hierarchies)
                        EntityCache.AddRecord(ih.Item1, ih.Item2);
                }
            }
            catch (Exception ex)
            {
                Register.OnFailure(ex);
                // Nothing from the batch counts as imported: the failure count becomes the number
                // of nodes read, and Counter is reset to zero.
                FailedCounter = failedCounter;
                Counter = 0;
            }
        }
    }
}
