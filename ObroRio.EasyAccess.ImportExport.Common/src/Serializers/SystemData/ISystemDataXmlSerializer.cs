using System.Xml.Linq;

namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.SystemData
{
    /// <summary>
    /// Serializer of system data.
    /// </summary>
    public interface ISystemDataXmlSerializer : IEntityXmlSerializer
    {
        /// <summary>
        /// Writes the root element of a system data export.
        /// </summary>
        XElement WriteRootElement();
    }
}
