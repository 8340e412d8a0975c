/*
 * Reads and writes MediaDepot entities and names the element that holds their collection.
 */
using ObroRio.EasyAccess.Data.Model.Media;
using System.Xml.Linq;

namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.Media
{
    public interface IDepotXmlSerializer : IMainEntityXmlSerializer<MediaDepot>
    {
        XName CollectionElementName { get; }
    }
}
