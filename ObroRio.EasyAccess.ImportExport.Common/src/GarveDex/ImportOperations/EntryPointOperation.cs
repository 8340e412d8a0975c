/*
 * Imports entry points from XML child elements into the current locking plan. Each element is
 * read, and its component and hierarchy references are replaced by the ids of records already in
 * the entity cache. A picture named in the element is loaded from the attachment dictionary into a
 * photo. Elements that fail are counted and skipped, and the rest go into one bulk insert. Only
 * after that save succeeds are they counted and added to the cache under their import ids for
 * later operations.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.IO;
using System.Xml.Linq;
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Imports;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Helpers;
using ObroRio.EasyAccess.ImportExport.Common.Operations.Import.Common;
using ObroRio.EasyAccess.ImportExport.Common.Registers;
using ObroRio.EasyAccess.ImportExport.Common.Serializers;
using ObroRio.EasyAccess.ImportExport.Common.Serializers.Components;


namespace ObroRio.EasyAccess.ImportExport.Common.GarveDex.ImportOperations; 

internal class EntryPointOperation : BaseOperation {
    /// <summary>
    /// Attachment streams keyed by the value of the picture element. This class copies from them
    /// and never disposes them.
    /// </summary>
    private readonly Dictionary<string, MemoryStream> attachments;

    public EntryPointOperation(Dictionary<string, MemoryStream> attachments, IOperationRegister register, IImportOperationServiceProvider serviceProvider) :
        base(register, serviceProvider) {
        this.attachments = attachments;
    }

    protected override void Executing(XElement element) {
        IEntryPointXmlSerializer serializer = ResolveSerializer<IEntryPointXmlSerializer>();

        List<EntryPoint> entryPoints = new();
        // Runs parallel to entryPoints and keeps each entity's import id for the cache step that
        // follows a successful save.
        List<Tuple<int, EntryPoint>> entries = new();
        foreach (XElement el in element.Elements(serializer.ElementName)) {
            // An entry point whose read, lookup or import id fails is counted as failed and left out
            // of the batch. The other entry points still import.
            try {
                EntryPoint entryPoint = serializer.ReadEntity(el);
                entryPoint.LockingplanId = LockingPlanId;
                int importId = serializer.GetImportId(el, true);

                if (entryPoint.ElectronicComponentId.HasValue)
                {
                    entryPoint.ElectronicComponentId = EntityCache.GetRecord<ElectronicComponent>(entryPoint.ElectronicComponentId.Value).Id;
                }

                if (entryPoint.MechanicalComponentId.HasValue) {
                    entryPoint.MechanicalComponentId = EntityCache.GetRecord<MechanicalComponent>(entryPoint.MechanicalComponentId.Value).Id;
                }

                XElement? pictureElement = el.Element(serializer.XPicturePath);
                MemoryStream? currentStream = null;
                // Any error while reading the picture is ignored, so the entry point still imports
                // even if its picture cannot be read.
                try {
                    if (pictureElement != null && attachments.TryGetValue(pictureElement.Value, out MemoryStream? sharedStream)) {
                        // ToArray copies the whole buffer whatever the shared stream's position,
                        // so the image helper reads a fresh stream from its start.
                        currentStream = new MemoryStream(sharedStream.ToArray());
                        entryPoint.Photo = new EntryPointPhoto();
                        ImageHelper.SetFullImage(currentStream, entryPoint.Photo);
                    }
                }
                catch {
                }
                finally {
                    // Only the private copy is disposed; the attachment stream stays in the shared
                    // dictionary and can be read again.
                    if (currentStream != null) {
                        currentStream.Dispose();
                        currentStream = null;
                    }
                }

                if (entryPoint.HierarchyId.HasValue) {
                    entryPoint.HierarchyId = EntityCache.GetRecord<Hierarchy>(entryPoint.HierarchyId.Value).Id;
                }

                entryPoints.Add(entryPoint);
                entries.Add(new Tuple<int, EntryPoint>(importId, entryPoint));
            }
            catch (Exception ex) {
                Register.OnFailure(ex);
                FailedCounter++;
            }
        }

        using (IImportUnitOfWork uow = CreateUnitOfWork()) {
            try {
                // batch insert
                uow.BulkInsert(entryPoints);
                uow.SaveChanges();

                // Counter is added to rather than assigned, and only once SaveChanges has
                // succeeded.
                Counter += entryPoints.Count;

                foreach (Tuple<int, EntryPoint> entry in entries) {
                    EntityCache.AddRecord(entry.Item1, entry.Item2);
                }
            }
            catch (Exception ex) {
                Register.OnFailure(ex);

                // The batch failure is added to the per-element failures counted earlier, so
                // FailedCounter covers both.
                FailedCounter += entryPoints.Count;
            }
        }
    }
}
