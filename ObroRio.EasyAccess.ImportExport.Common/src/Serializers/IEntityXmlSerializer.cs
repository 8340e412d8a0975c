using System.Xml.Linq;

namespace ObroRio.EasyAccess.ImportExport.Common.Serializers
{
    /// <summary>
    /// Base contract for every XML serializer.
    /// </summary>
    public interface IEntityXmlSerializer
    {
        /// <summary>
        /// Name of the XML element for a single entity.
        /// </summary>
        XName ElementName { get; }

        /// <summary>
        /// Gets import Id from given element.
        /// </summary>
        int GetImportId(XElement element, bool mandatory = true);
    }
}
