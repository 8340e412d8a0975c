/*
 * Imports electronic locking devices from the import XML into the current locking plan, one
 * element at a time. Each device is deserialized and given the current plan id. Its hierarchy
 * reference is replaced by the id of the cached hierarchy record, and its denied electronic media
 * are taken from the entity cache. It is then saved by itself within one shared unit of work.
 * Saved devices are added to the cache under their import id and counted, while failures are
 * reported to the register and counted separately, so one bad element does not stop the rest.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Imports;
using ObroRio.EasyAccess.Data.Model.Devices;
using ObroRio.EasyAccess.ImportExport.Common.Operations.Import.Common;
using ObroRio.EasyAccess.ImportExport.Common.Registers;
using ObroRio.EasyAccess.ImportExport.Common.Serializers;
using ObroRio.EasyAccess.ImportExport.Common.Serializers.Components;
using ObroRio.EasyAccess.ImportExport.Common.Serializers.Devices;
using ObroRio.EasyAccess.ImportExport.Common.Serializers.Media;
using ObroRio.EasyAccess.ImportExport.Common.Serializers.Visualization;

namespace ObroRio.EasyAccess.ImportExport.Common.GarveDex.ImportOperations
{
    internal class ElmDeviceOperation : BaseOperation
    {
        public ElmDeviceOperation(IOperationRegister register, IImportOperationServiceProvider serviceProvider)
            : base(register, serviceProvider)
        {
        }

        /// <summary>
        /// Führt den Import durch
        /// </summary>
        /// <param name="element"></param>
        protected override void Executing(XElement element)
        {
            var serializer = this.ResolveSerializer<IElmDeviceXmlSerializer>();
            // A missing collection element means there is nothing to import, and the operation
            // returns without opening a unit of work.
            var xmlElement = element.Element(serializer.CollectionElementName);
            if (xmlElement == null) return;

            using (var unitOfWork = CreateUnitOfWork())
            {
                foreach (var devicesElement in xmlElement.Elements(serializer.ElementName))
                {
                    ElmDevice elmDev = null;

                    try
                    {
                        // Objekt deserialisieren
                        elmDev = serializer.ReadEntity(devicesElement);

                        // LockingPlan setzen
                        elmDev.LockingplanId = LockingPlanId;

                        // Anlagenbereich setzen
                        if (elmDev.HierarchyId != null) elmDev.HierarchyId = EntityCache.GetRecord<Data.Model.Components.Hierarchy>((int)elmDev.HierarchyId).Id;

                        // Medien
                        var deniedMedia = serializer.GetDeniedMediaCodes(devicesElement);
                        // Only cached media that are electronic and whose code appears in the
                        // denied list are kept; an empty denied list yields an empty list, so the
                        // device gets no denied media.
                        var electronicMedias = EntityCache.GetRecords<Data.Model.Media.Medium>().OfType<Data.Model.Media.ElectronicMediumBase>().Where(em => deniedMedia.Contains(em.MediumCode)).ToList();
                        foreach (var electronicMedia in electronicMedias)
                        {
                            unitOfWork.Context.Media.Attach(electronicMedia); // existing items must be attached via the context
                        }
                        elmDev.DeniedMedia = electronicMedias;

                        // eintragen
                        unitOfWork.SetEntityState(elmDev, System.Data.Entity.EntityState.Added);
                        // Saving after each element gives every device its own database write, so
                        // an error stops only this device.
                        unitOfWork.SaveChanges();

                        // Cache updaten
                        var importId = serializer.GetImportId(devicesElement, true);
                        // Only saved devices reach the cache, so later lookups by this import id
                        // find a stored record.
                        EntityCache.AddRecord<ElmDevice>(importId, elmDev);
                        Counter++;
                    }
                    catch (Exception ex)
                    {
                        // Detaching the failed device stops the next SaveChanges in this unit of
                        // work from trying to insert it again.
                        if (elmDev != null) unitOfWork.SetEntityState(elmDev, System.Data.Entity.EntityState.Detached);
                        Register.OnFailure(ex);
                        FailedCounter++;
                    }
                }
            }
        }
    }
}
