/*
 * Reads and writes EntityChange entities, names their collection element, and reads nullable
 * component, medium, UiuDevice and VntDevice ids from an element.
 */
using ObroRio.EasyAccess.Data.Model.Jobs;
using System.Xml.Linq;

namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.Jobs
{
    public interface IEntityChangeXmlSerializer : IMainEntityXmlSerializer<EntityChange>
    {
        XName CollectionElementName { get; }

        int? GetComponentId(XElement element);
        int? GetMediumId(XElement element);
        int? GetUiuDeviceId(XElement element);
        int? GetVntDeviceId(XElement element);
    }
}
