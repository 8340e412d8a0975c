/*
 * Imports floor plans one at a time from the items under a collection element into the current
 * locking plan. Each floor plan takes its thumbnail and plan image bytes from the attachment
 * dictionary by file name. Its hierarchy reference is replaced by a cached record's id, and it is
 * saved in its own unit of work. A failure anywhere in one floor plan is recorded and counted, and
 * the loop moves on.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.IO;
using System.Xml.Linq;
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Imports;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Visualization;
using ObroRio.EasyAccess.ImportExport.Common.Operations.Import.Common;
using ObroRio.EasyAccess.ImportExport.Common.Registers;
using ObroRio.EasyAccess.ImportExport.Common.Serializers;
using ObroRio.EasyAccess.ImportExport.Common.Serializers.Visualization;


namespace ObroRio.EasyAccess.ImportExport.Common.GarveDex.ImportOperations; 

internal class FloorPlanOperation : BaseOperation {
    private readonly Dictionary<string, MemoryStream> attachments;

    public FloorPlanOperation(Dictionary<string, MemoryStream> attachments, IOperationRegister register, IImportOperationServiceProvider serviceProvider) :
        base(register, serviceProvider) {
        this.attachments = attachments;
    }

    protected override void Executing(XElement element) {
        IFloorPlanXmlSerializer serializer = ResolveSerializer<IFloorPlanXmlSerializer>();

        XElement? rootElement = element.Element(serializer.CollectionElementName);
        // Without the collection element nothing is imported and neither counter changes.
        if (rootElement == null) {
            return;
        }

        foreach (XElement el in rootElement.Elements(serializer.ElementName)) {
            try {
                FloorPlan floorPlan = serializer.ReadEntity(el);
                floorPlan.LockingplanId = LockingPlanId;
                int importId = serializer.GetImportId(el, true);

                string thumbnailFile = serializer.ReadThumbnailFileName(el);
                string floorPlanImageFile = serializer.ReadFloorPlanImageName(el);

                // A blank or unknown file name leaves the image unset. ToArray copies the full
                // buffer without moving or disposing the shared stream.
                if (!string.IsNullOrWhiteSpace(thumbnailFile) && attachments.TryGetValue(thumbnailFile, out MemoryStream? ms)) {
                    floorPlan.Thumbnail = ms.ToArray();
                }

                if (!string.IsNullOrWhiteSpace(floorPlanImageFile) && attachments.TryGetValue(floorPlanImageFile, out ms)) {
                    floorPlan.FloorPlanImage = new FloorPlanImage {
                        Bitmap = ms.ToArray()
                    };
                }

                // HierarchyId is not nullable here, so every floor plan goes through the cache
                // lookup before it is saved.
                floorPlan.HierarchyId = EntityCache.GetRecord<Hierarchy>(floorPlan.HierarchyId).Id;

                // A separate unit of work for each floor plan means one failing save does not undo
                // the saves before it.
                using (IImportUnitOfWork uow = CreateUnitOfWork()) {
                    uow.SetEntityState(floorPlan, EntityState.Added);
                    uow.SaveChanges();
                }

                Counter++;
                // The cache entry is added only after the save succeeds, so a failed floor plan
                // cannot be resolved by its import id later.
                EntityCache.AddRecord(importId, floorPlan);
            }
            catch (Exception ex) {
                Register.OnFailure(ex);
                FailedCounter++;
            }
        }
    }
}
