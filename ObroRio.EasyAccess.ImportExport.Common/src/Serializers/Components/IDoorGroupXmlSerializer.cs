using ObroRio.EasyAccess.Data.Model.Components;
using System.Xml.Linq;

namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.Components
{
    public interface IDoorGroupXmlSerializer : IMainEntityXmlSerializer<DoorGroup>
    {
        /// <summary>
        /// Gets the collection element.
        /// </summary>
        XName CollectionElementName { get; }

        /// <summary>
        /// Reads the electronic components links.
        /// </summary>
        int[] GetElectronicComponentsCodes(XElement doorGroupElement);
    }
}
