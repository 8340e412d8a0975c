/*
 * Maps Device entities to and from Device elements and hands the nested locking-plan details to an
 * injected detail serializer. ReadEntity first builds the device with the generic
 * DeserializeSeaEntity extension. It then fills LockingPlanDetails from the child collection whose
 * element names the detail serializer supplies. WriteEntity uses the generic Serialize extension
 * and adds the entity id as the index attribute.
 */
using System.Collections.ObjectModel;
using System.Xml.Linq;
using ObroRio.EasyAccess.Data.Model.Devices;
using ObroRio.EasyAccess.Data.Model.Extensions;

namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.Devices
{
    public class DeviceXmlSerializer : EntityXmlSerializer, IDeviceXmlSerializer
    {
        private readonly XName xElementName = XName.Get("Device", Namespace);
        private readonly XName xCollectionElementName = XName.Get("Devices", Namespace);
        private readonly XName xName = XName.Get("Name", Namespace);
        private readonly XName xSerialNumber = XName.Get("SerialNumber", Namespace);
        private readonly XName xFirmware = XName.Get("FirmwareVersion", Namespace);
        private readonly XName xMemoryUsed = XName.Get("MemoryUsed", Namespace);
        private readonly XName xInstalledMemory = XName.Get("InstalledMemory", Namespace);
        private readonly XName xInstalledRam = XName.Get("InstalledRam", Namespace);
        /// <summary>
        /// This serializer supplies both the collection and item element names and the reading of
        /// each detail, so the nested XML must use the names it reports.
        /// </summary>
        private readonly IDeviceDetailXmlSerializer detailSerializer;

        /// <summary>
        /// Initializes a new instance of the DeviceXmlSerializer class.
        /// </summary>
        public DeviceXmlSerializer(IDeviceDetailXmlSerializer detailSerializer)
        {
            this.detailSerializer = detailSerializer;
        }

        public override XName ElementName
        {
            get { return this.xElementName; }
        }

        public XName CollectionElementName
        {
            get { return this.xCollectionElementName; }
        }

        public Device ReadEntity(XElement element)
        {           
            Device device = element.DeserializeSeaEntity<Device>();
            // Anything the generic deserializer placed in LockingPlanDetails is replaced here. The
            // list therefore holds only the details read below, and it is empty, not null, when
            // there is no details child.
            device.LockingPlanDetails = new Collection<DeviceDetails>();

            XElement detailsElement = element.Element(this.detailSerializer.CollectionElementName);
            if (detailsElement != null)
            {
                // Example: a details element with two matching children adds two DeviceDetails in
                // document order, and children with other names are ignored.
                foreach (XElement detailElement in detailsElement.Elements(this.detailSerializer.ElementName))
                {
                    DeviceDetails detail = this.detailSerializer.ReadEntity(detailElement);
                    device.LockingPlanDetails.Add(detail);
                }
            }

            return device;
        }

        public XElement WriteEntity(Device entity)
        {
            XElement element = entity.Serialize(this.xElementName); 
            element.SetAttributeValue(XIdx, entity.Id);
            return element;
        }
    }
}
