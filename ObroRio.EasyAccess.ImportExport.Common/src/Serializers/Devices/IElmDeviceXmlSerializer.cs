/*
 * Reads and writes ElmDevice entities, names their collection element and reads a device's denied
 * media codes.
 */
using ObroRio.EasyAccess.Data.Model.Devices;
using System.Collections.Generic;
using System.Xml.Linq;

namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.Devices
{
    public interface IElmDeviceXmlSerializer : IMainEntityXmlSerializer<ElmDevice>
    {
        XName CollectionElementName { get; }
        IEnumerable<int> GetDeniedMediaCodes(XElement element);
    }
}
