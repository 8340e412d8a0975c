/*
 * Reads and writes UiuDevice entities. Components are read with the device's code passed in, and
 * assigned components are written as a sequence of separate elements.
 */
using ObroRio.EasyAccess.Data.Model.GarbeRia;
using System.Collections.Generic;
using System.Xml.Linq;

namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.GarbeRia
{
    public interface IUiuDeviceSerializer : IMainEntityXmlSerializer<UiuDevice>
    {
        UiuComponent[] GetComponents(XElement element, int uiuDeviceCode);
        IEnumerable<XElement> WriteAssignedComponents(UiuDevice device);
    }
}
