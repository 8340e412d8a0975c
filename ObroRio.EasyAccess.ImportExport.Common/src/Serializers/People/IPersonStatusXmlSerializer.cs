using ObroRio.EasyAccess.Data.Model.People;
using System.Xml.Linq;

namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.People
{
    /// <summary>
    /// Serializer for person statuses. The statuses are nested under the person definitions
    /// element.
    /// </summary>
    public interface IPersonStatusXmlSerializer : IMainEntityXmlSerializer<PersonStatus>
    {
        /// <summary>
        /// Gets the person definitions element.
        /// </summary>
        XName DefinitionsElementName { get; }

        /// <summary>
        /// Gets the person statuses element.
        /// </summary>
        XName CollectionElementName { get; }
    }
}
