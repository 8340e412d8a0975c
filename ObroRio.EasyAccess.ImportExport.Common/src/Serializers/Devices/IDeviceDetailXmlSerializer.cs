/*
 * Reads and writes DeviceDetails entities and names the element that holds their collection.
 */
using ObroRio.EasyAccess.Data.Model.Devices;
using System.Xml.Linq;

namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.Devices
{
    public interface IDeviceDetailXmlSerializer : IMainEntityXmlSerializer<DeviceDetails>
    {
        XName CollectionElementName { get; }
    }
}
