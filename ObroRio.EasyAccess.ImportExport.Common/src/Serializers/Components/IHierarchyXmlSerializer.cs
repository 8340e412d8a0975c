using ObroRio.EasyAccess.Data.Model.Components;
using System.Xml.Linq;

namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.Components
{
    /// <summary>
    /// Serializer for hierarchy entries.
    /// </summary>
    public interface IHierarchyXmlSerializer : IMainEntityXmlSerializer<Hierarchy>
    {
        /// <summary>
        /// Gets the hierarchy collection element.
        /// </summary>
        XName CollectionElementName { get; }
    }
}
