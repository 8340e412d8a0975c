/*
 * Reads and writes Device entities and names the element that holds their collection.
 */
using ObroRio.EasyAccess.Data.Model.Devices;
using System.Xml.Linq;

namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.Devices
{
    public interface IDeviceXmlSerializer : IMainEntityXmlSerializer<Device>
    {
        XName CollectionElementName { get; }
    }
}
