/*
 * Reads and writes ComponentStatus entities and names the element that holds their collection.
 */
using ObroRio.EasyAccess.Data.Model.Components;
using System.Xml.Linq;

namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.Components
{
    public interface IComponentStatusXmlSerializer : IMainEntityXmlSerializer<ComponentStatus>
    {
        XName CollectionElementName { get; }
    }
}
