/*
 * Reads and writes EntryPointMapPosition entities and names the element that holds their
 * collection.
 */
using ObroRio.EasyAccess.Data.Model.Visualization;
using System.Xml.Linq;

namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.Visualization
{
    public interface IEntryPointPositionXmlSerializer : IMainEntityXmlSerializer<EntryPointMapPosition>
    {
        // <summary>
        /// Gets the collection element.
        /// </summary>
        XName CollectionElementName { get; }
    }
}
