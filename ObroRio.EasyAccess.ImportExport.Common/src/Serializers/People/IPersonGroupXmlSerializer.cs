using ObroRio.EasyAccess.Data.Model.People;
using System.Xml.Linq;

namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.People
{
    /// <summary>
    /// Serializer for person groups. The groups are nested under the person definitions element.
    /// </summary>
    public interface IPersonGroupXmlSerializer : IMainEntityXmlSerializer<PersonGroup>
    {
        /// <summary>
        /// Gets the person definitions element.
        /// </summary>
        XName DefinitionsElementName { get; }

        /// <summary>
        /// Gets the person groups element.
        /// </summary>
        XName CollectionElementName { get; }
    }
}
