/*
 * Reads and writes black lists. Reading returns a map from an int key to a sequence of ints.
 * Writing takes the entities themselves, ElectronicComponent keys each paired with their
 * ElectronicMediumBase media, and returns one XElement.
 */
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Media;
using System.Collections.Generic;
using System.Xml.Linq;

namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.Components
{
    public interface IBlackListXmlSerializer : IEntityXmlSerializer
    {
        /// <summary>
        /// Name of the collection elements.
        /// </summary>
        XName CollectionElementName { get; }

        /// <summary>
        /// Reads the black list.
        /// </summary>
        Dictionary<int, IEnumerable<int>> ReadBlackList(XElement blackListElement);

        XElement WriteBlackList(Dictionary<ElectronicComponent, IEnumerable<ElectronicMediumBase>> blackListRecords);
    }
}
