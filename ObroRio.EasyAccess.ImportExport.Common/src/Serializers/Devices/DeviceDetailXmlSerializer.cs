/*
 * Maps DeviceDetails to and from a Detail element that carries a synchronization flag, an optional
 * last synchronization date and the memory used by the locking plan. Dates are converted by the
 * base class helpers ParseDate and ConvertDateToXml.
 */
using System.Xml.Linq;
using ObroRio.EasyAccess.Data.Model.Devices;

namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.Devices
{
    public class DeviceDetailXmlSerializer : EntityXmlSerializer, IDeviceDetailXmlSerializer
    {
        private readonly XName xElementName = XName.Get("Detail", Namespace);
        private readonly XName xCollectionElementName = XName.Get("Details", Namespace);
        private readonly XName xIsSynchronized = XName.Get("IsSynchronized", Namespace);
        private readonly XName xLastSynchronization = XName.Get("LastSynchronization", Namespace);
        private readonly XName xMemoryUsed = XName.Get("MemoryUsedByLockingPlan", Namespace);

        public override XName ElementName
        {
            get { return this.xElementName; }
        }

        public XName CollectionElementName
        {
            get 
            { 
                return   this.xCollectionElementName; 
            }
        }

        public DeviceDetails ReadEntity(XElement element)
        {
            DeviceDetails device = new DeviceDetails();
            // MemoryUsedByLockingPlan is required, because the long cast throws if the element is
            // missing or is not an integer.
            device.MemoryUsedByLockingPlan = (long)element.Element(this.xMemoryUsed);

            var lastSync = this.ParseDate(this.GetChildElementValue(element, this.xLastSynchronization));
            // When ParseDate returns null, LastSynchronization is left as the new object holds it.
            if (lastSync != null)
            {
                device.LastSynchronization = lastSync.Value;
            }

            return device;
        }

        public XElement WriteEntity(DeviceDetails entity)
        {
            XElement element = new XElement(this.xElementName);
            // IsSynchronized is always written as 0, and ReadEntity never reads it back.
            element.Add(new XElement(this.xIsSynchronized, 0));

            // LastSynchronization is written only when it has a value, which matches the null
            // check in ReadEntity.
            if (entity.LastSynchronization != null)
            {
                element.Add(new XElement(this.xLastSynchronization, this.ConvertDateToXml(entity.LastSynchronization.Value)));    
            }
            
            element.Add(new XElement(this.xMemoryUsed, entity.MemoryUsedByLockingPlan));
            return element;
        }
    }
}
